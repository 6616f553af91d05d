using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Helpers that play the host's part.</summary>
static class Play
{
    public static readonly string DataDir = Path.Combine(Path.GetTempPath(), "standin-tests-" + Environment.ProcessId);
    public static string SaveFile => Path.Combine(DataDir, "GameState.save");

    /// <summary>An empty world for the scene, whose persistent data folder holds no save yet.</summary>
    public static void World(string scene)
    {
        Host.Start(scene);
        Directory.CreateDirectory(DataDir);
        File.Delete(SaveFile);
        Host.DataPath(DataDir);
    }

    /// <summary>Holds the keys for that many frames.</summary>
    public static void Hold(int frames, params KeyCode[] keys)
    {
        Host.Hold(keys);
        Host.Frame(frames);
    }

    public static void At(Vector3 expected, GameObject go) =>
        Assert.True(go.transform.position == expected, $"{go.name} at {go.transform.position}, expected {expected}");

    /// <summary>Whether the cube's own skin is tipped over, as in a roll.</summary>
    public static bool Tipped(GameObject cube) => Math.Abs(cube.transform.FindChild("PlayerSkin").localRotation.w) < 0.99f;

    /// <summary>From (0, 1, 0), with a WallClimb at (2, 1, 0): rolls one cell tipping its own skin, climbs onto it, then flies two up in god mode.</summary>
    public static void RollsClimbsAndFlies(GameObject cube)
    {
        Hold(6, KeyCode.S);
        Assert.True(Tipped(cube));
        Hold(8, KeyCode.S);
        At(new Vector3(1, 1, 0), cube);
        Hold(23, KeyCode.S);
        At(new Vector3(2, 2, 0), cube);
        Hold(5);
        Hold(1, KeyCode.G);
        Hold(2, KeyCode.Space);
        At(new Vector3(2, 4, 0), cube);
    }

    /// <summary>Floor cells along x at y 0.</summary>
    public static Vector3[] Row(int from, int to) => Enumerable.Range(from, to - from + 1).Select(x => new Vector3(x, 0, 0)).ToArray();

    /// <summary>
    /// A scene of its own: the level's rules, Floor blocks at the given cells and the cube on start.
    /// A reload of the scene builds the same again.
    /// </summary>
    public static GameObject Cube(string scene, Vector3 start, params Vector3[] floor)
    {
        World(scene);
        SceneManager.sceneLoaded += (s, mode) => { if (s.name == scene) Build(start, floor); };
        return Build(start, floor);
    }

    static GameObject Build(Vector3 start, Vector3[] floor)
    {
        Level.Rules(start);
        foreach (Vector3 at in floor) Level.Block("Floor", "Floor", at);
        return Level.Cube(start);
    }

    /// <summary>The example's level.</summary>
    public static GameObject Example()
    {
        World("Level1");
        return Level.Build();
    }

    public static GameObject Projectile(string name)
    {
        GameObject projectile = Level.Block(name, "Untagged", Vector3.zero, true);
        projectile.AddComponent<Rigidbody>().useGravity = false;
        projectile.AddComponent<ProjectileController>();
        Level.Make("Trail", parent: projectile.transform);
        Host.Prefab(projectile);
        return projectile;
    }

    public static ShootingEnemyController Turret(Vector3 at, string projectile)
    {
        var turret = Level.Make("Turret", position: at).AddComponent<ShootingEnemyController>();
        turret.projectile = Projectile(projectile);
        turret.bulletSpeed = 300;
        return turret;
    }

    /// <summary>How many live copies of the projectile there are: Find sees each in turn while the others are renamed.</summary>
    public static int Shots(string name)
    {
        var found = new System.Collections.Generic.List<GameObject>();
        for (GameObject shot; (shot = GameObject.Find(name + "(Clone)")) != null; shot.name = "counted") found.Add(shot);
        foreach (GameObject shot in found) shot.name = name + "(Clone)";
        return found.Count;
    }

    public static string[] Sounds => Host.Sounds.Select(s => s.clip).ToArray();
}
