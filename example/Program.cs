using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays Unity's part for the example level: reads moves from standard input, one a line, as
/// "KEYS FRAMES" (keys joined by '+', '-' for none), holds the keys for that many frames, then
/// prints the player's position, the active scene and the sounds played.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start("Level1");
        Level.Build();
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Level1") Level.Build(); };
        int heard = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) continue;
            string[] names = parts[0] == "-" ? new string[0] : parts[0].Split('+');
            if (parts.Length != 2 || !int.TryParse(parts[1], out int frames)
                || !names.All(k => Enum.TryParse(k, true, out KeyCode key) && Enum.IsDefined(key)))
            {
                Console.WriteLine($"? expected KEYS FRAMES, such as 'D 14' or 'LeftShift+D 8': {line}");
                continue;
            }
            KeyCode[] keys = names.Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
            Host.Hold(keys);
            bool running = Host.Frame(frames);
            GameObject player = GameObject.Find("Player");
            string sounds = string.Join(" ", Host.Sounds.Skip(heard).Select(s => $"{s.clip}@{s.volume}"));
            heard = Host.Sounds.Count;
            Console.WriteLine($"{line,-16} player {(player == null ? "none" : player.transform.position.ToString())}  scene {SceneManager.GetActiveScene().name}  sounds: {sounds}");
            if (!running) break;
        }
        Host.Hold();
        Application.Quit();
        Console.WriteLine("saved to " + Application.persistentDataPath + "/GameState.save");
    }
}
