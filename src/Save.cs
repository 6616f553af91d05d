/*
 * Keeps completion flags for twelve levels and stores them as JSON in GameState.save under
 * Application.persistentDataPath. The first instance survives scene loads and reads the file in
 * Start; later copies destroy themselves. It writes the file on application quit, and also when
 * Left Alt, Right Alt and R are held together, which first clears every flag. SaveData mirrors the
 * public fields one for one and is what JsonUtility writes and reads.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class Save : MonoBehaviour
{
    /// <summary>
    /// [System.Serializable] lets JsonUtility handle this nested private class. Its field names
    /// become the JSON keys, so a key missing from a file loads as false.
    /// </summary>
    [System.Serializable]
    private class SaveData
    {
        public bool level1;
        public bool level2;
        public bool level3;
        public bool level4;
        public bool level5;
        public bool level6;
        public bool level7;
        public bool level8;
        public bool level9;
        public bool level10;
        public bool level11;
        public bool level12;
    }

    public Material done;

    public bool level1;
    public bool level2;
    public bool level3;
    public bool level4;
    public bool level5;
    public bool level6;
    public bool level7;
    public bool level8;
    public bool level9;
    public bool level10;
    public bool level11;
    public bool level12;

    // Use this for initialization
    void Start()
    {
        // The copy that a return to this scene brings goes, so only the kept one saves on quit.
        if (FindObjectsOfType<Save>().Length > 1)
        {
            // Destroy takes effect at the end of the frame. Returning here keeps the copy from
            // persisting or loading the file.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        LoadGame();
    }

    // Update is called once per frame
    void Update()
    {
        // GetKey is true on every frame the chord is held, so the flags are cleared and the file
        // is rewritten each of those frames.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.RightAlt) && Input.GetKey(KeyCode.R)) // reset
        {
            level1 = false;
            level2 = false;
            level3 = false;
            level4 = false;
            level5 = false;
            level6 = false;
            level7 = false;
            level8 = false;
            level9 = false;
            level10 = false;
            level11 = false;
            level12 = false;
            SaveGame();
            LoadGame();
        }
    }

    #region save and load
    public void SaveGame()
    {
        SaveData data = new SaveData();

        data.level1 = level1;
        data.level2 = level2;
        data.level3 = level3;
        data.level4 = level4;
        data.level5 = level5;
        data.level6 = level6;
        data.level7 = level7;
        data.level8 = level8;
        data.level9 = level9;
        data.level10 = level10;
        data.level11 = level11;
        data.level12 = level12;

        // WriteAllText replaces the whole file. An IO exception is not caught here.
        File.WriteAllText(Application.persistentDataPath + "/GameState.save", JsonUtility.ToJson(data));
    }

    public void LoadGame()
    {
        // With no file, as on a first run, the flags keep their current values.
        if (File.Exists(Application.persistentDataPath + "/GameState.save"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/GameState.save");
            SaveData data = null;
            // Text that JsonUtility cannot parse throws ArgumentException, which leaves data null.
            // The flags then keep their values instead of being cleared.
            try
            {
                data = JsonUtility.FromJson<SaveData>(json);
            }
            catch (System.ArgumentException)
            {
            }

            if (data != null)
            {
                level1 = data.level1;
                level2 = data.level2;
                level3 = data.level3;
                level4 = data.level4;
                level5 = data.level5;
                level6 = data.level6;
                level7 = data.level7;
                level8 = data.level8;
                level9 = data.level9;
                level10 = data.level10;
                level11 = data.level11;
                level12 = data.level12;
            }
        }
    }
    #endregion

    private void OnApplicationQuit()
    {
        SaveGame();
    }
}
