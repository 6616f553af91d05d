/*
 * Plays levels and menus through Play's helpers and Host and checks what carries over between
 * them. It covers exits that open once their objectives are collected, the level1 to level12 save
 * flags and the JSON in SaveFile, and the done colour on menu buttons. It also covers level pads,
 * Escape's route back by scene name, reload with R and the transition canvas. Flag and SetFlag
 * reach the flags by reflection on their field names, so loops can cover all twelve. Some tests
 * add SceneManager.sceneLoaded handlers that put back objects a load removes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class LevelFlowTests
{
    static GameObject Rules => GameObject.FindWithTag("LevelRules");
    static Save Save => GameObject.Find("SaveController").GetComponent<Save>();
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// For level 7 this reads field level7; a number with no such field makes GetField return null
    /// and GetValue then throws.
    /// </summary>
    static bool Flag(Save save, int level) => (bool)typeof(Save).GetField("level" + level).GetValue(save);
    static void SetFlag(Save save, int level, bool value) => typeof(Save).GetField("level" + level).SetValue(save, value);

    [Fact]
    public void ObjectivesOpenTheExitWhichSavesAndLoadsTheNextLevel()
    {
        Cube("Level1", new Vector3(0, 1, 0), Row(0, 3));
        Hold(15);
        Hold(3, KeyCode.R);
        Hold(6);
        GameObject canvas = GameObject.FindWithTag("TransitionCanvas");
        Hold(30);
        ExitController exit = Level.Exit(new Vector3(1, 1, 0), "Level2", new Vector3(2, 1, 0), new Vector3(3, 1, 0));
        GameObject particles = GameObject.Find("ExitParticles");
        // The first roll lands on the exit at x = 1 while two objectives remain, so nothing is
        // saved; the next two rolls collect the objectives at x = 2 and 3.
        Hold(14, KeyCode.S);
        Assert.Equal(2, exit.nbObjectives);
        Assert.False(Save.level1);
        Hold(14, KeyCode.S);
        Assert.Equal(1, exit.nbObjectives);
        // The objective sound is second to last because the roll sound follows it, as the
        // three-sound check below shows.
        Assert.Equal("objectives", Sounds[^2]);
        Assert.False(particles.activeSelf);
        Hold(14, KeyCode.S);
        Assert.Equal(0, exit.nbObjectives);
        Assert.True(particles.activeSelf);
        // With no objectives left the exit shows its mat material and its particles.
        Assert.Same(exit.mat, exit.GetComponent<MeshRenderer>().material);
        Assert.Equal(new[] { "jc", "objectives", "roll" }, Sounds[^3..]);

        // G and InvertGravity(false) change gravity on the way back; after the load into Level2 it
        // must be -9.81 again.
        Hold(1, KeyCode.G);
        Rules.GetComponent<GravityController>().InvertGravity(false);
        Hold(2, KeyCode.Z);
        Hold(5);
        // Reaching the open exit saves level1 at once, but the scene changes only after the canvas
        // turns on (6 frames) and 10 more frames pass.
        Assert.True(Save.level1);
        Assert.Equal("Level1", Scene);
        Assert.False(canvas.activeSelf);
        Host.Frame(6);
        Assert.True(canvas.activeSelf);
        Host.Frame(10);
        Assert.Equal("Level2", Scene);
        Assert.Equal(-9.81f, Physics.gravity.y, 3);
        Application.Quit();
        Assert.Contains("\"level1\":true", File.ReadAllText(SaveFile));
    }

    [Theory]
    [InlineData("Level1", 1)]
    [InlineData("Level2", 2)]
    [InlineData("Level3", 3)]
    [InlineData("Level4", 4)]
    [InlineData("Level5", 5)]
    [InlineData("Level6", 6)]
    [InlineData("Level7", 7)]
    [InlineData("Level8", 8)]
    [InlineData("Level9", 9)]
    [InlineData("Level10", 10)]
    [InlineData("Level11", 11)]
    [InlineData("Level12", 12)]
    [InlineData("Tutorial", 0)]
    public void TheExitSavesOnlyItsOwnLevelAndNoneLoadsNothing(string scene, int level)
    {
        // An exit on the player's cell toward "None" sets only the flag matching the scene
        // (Tutorial, 0, sets none), and the scene stays as it is.
        Cube(scene, new Vector3(0, 1, 0), Row(0, 0));
        Level.Exit(new Vector3(0, 1, 0), "None");
        Host.Frame(20);
        for (int i = 1; i <= 12; i++) Assert.Equal(i == level, Flag(Save, i));
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void SaveSurvivesLoadsReadsItsFileAndWritesAllTwelveFlagsOnQuit()
    {
        World("Level1");
        File.WriteAllText(SaveFile, "{\"level2\":true,\"level12\":true}");
        Save save = Level.Make("SaveController").AddComponent<Save>();
        // Each load of Level1 adds a fresh SaveController, so the Single check later proves that
        // only one Save survives that load.
        SceneManager.sceneLoaded += (s, m) => { if (s.name == "Level1") Level.Make("SaveController").AddComponent<Save>(); };
        Host.Frame(1);
        Assert.True(save.level2 && save.level12 && !save.level1);
        save.level5 = true;
        SceneManager.LoadScene("Level3");
        Host.Frame(1);
        Assert.Equal("Level3", Scene);
        // The same instance after loading Level3 shows the Save is kept across loads.
        Assert.Same(save, Save);
        SceneManager.LoadScene("Level1");
        Host.Frame(2);
        Assert.Single(Object.FindObjectsOfType<Save>());
        Application.Quit();
        string json = File.ReadAllText(SaveFile);
        // Counting colons counts key–value pairs: twelve colons mean one entry per flag, level1 to
        // level12.
        Assert.Equal(12, json.Split(':').Length - 1);
        Assert.Contains("\"level5\":true", json);
        Assert.Contains("\"level12\":true", json);
        Assert.Contains("\"level1\":false", json);
    }

    [Fact]
    public void SaveKeepsItsFlagsWithoutAFileOrWithAMalformedOneAndRoundTripsThemAll()
    {
        // A null entry writes no file and the other entry is unparsable; in both cases the flag
        // set before the first frame stays and level4 stays false.
        foreach (string file in new[] { null, "not json {" })
        {
            World("Level1");
            if (file != null) File.WriteAllText(SaveFile, file);
            Save kept = Level.Make("SaveController").AddComponent<Save>();
            kept.level3 = true;
            Host.Frame(1);
            Assert.True(kept.level3);
            Assert.False(kept.level4);
        }
        World("Level1");
        Save save = Level.Make("SaveController").AddComponent<Save>();
        Host.Frame(1);
        // i % 3 != 0 sets every flag true except level3, 6, 9 and 12, a mixed pattern that the
        // round trip must restore exactly.
        for (int i = 1; i <= 12; i++) SetFlag(save, i, i % 3 != 0);
        Application.Quit();
        // A new run after Quit means the second Save can get the flags only from the file that
        // Quit wrote.
        Host.Start("Level1");
        Save read = Level.Make("SaveController").AddComponent<Save>();
        Host.Frame(1);
        for (int i = 1; i <= 12; i++) Assert.Equal(i % 3 != 0, Flag(read, i));
    }

    [Fact]
    public void BothAltKeysWithRClearTheFlagsAndWriteAtOnce()
    {
        World("Level1");
        File.WriteAllText(SaveFile, "{\"level7\":true}");
        Save save = Level.Make("SaveController").AddComponent<Save>();
        Host.Frame(1);
        // One Alt with R leaves the flags alone; both Alts with R clear them and write the file
        // without a Quit.
        Hold(1, KeyCode.LeftAlt, KeyCode.R);
        Assert.True(save.level7);
        Hold(1, KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.R);
        Assert.False(save.level7);
        Assert.Contains("\"level7\":false", File.ReadAllText(SaveFile));
    }

    /// <summary>A menu button: its child is what gets the done material.</summary>
    static GameObject Button(string name, int depth)
    {
        GameObject button = Level.Make(name), inner = button;
        // Builds a chain of depth parts, each the child of the last; Colour walks the same chain
        // through first children to read the innermost material.
        for (int i = 0; i < depth; i++) inner = Level.Block(name + "Part", "Untagged", Vector3.zero, true, inner.transform);
        return button;
    }

    static Material Colour(GameObject button, int depth)
    {
        Transform t = button.transform;
        for (int i = 0; i < depth; i++) t = t.GetChild(0);
        return t.GetComponent<MeshRenderer>().material;
    }

    [Fact]
    public void TheLevelMenusShowTheSavedLevelsAsDone()
    {
        World("SinglePlayerMenu");
        File.WriteAllText(SaveFile, "{\"level1\":true,\"level3\":true,\"level8\":true}");
        string[] names = { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight" };
        GameObject[] buttons = names.Select(n => Button(n, 1)).ToArray();
        Level.Rules(new Vector3(0, 1, 0));
        Level.Cube(new Vector3(0, 1, 0));
        Host.Frame(1);
        Material done = Rules.GetComponent<LevelRulesController>().done;
        // File flags 1, 3 and 8 map to buttons at indices 0, 2 and 7; every other button must keep
        // another material.
        for (int i = 0; i < 8; i++) Assert.Equal(i == 0 || i == 2 || i == 7, Colour(buttons[i], 1) == done);

        World("SPM2");
        File.WriteAllText(SaveFile, "{\"level9\":true,\"level11\":true}");
        // Ten to Twelve nest two deep, so for Eleven only the inner part takes the done material
        // and its middle part does not.
        GameObject nine = Button("Nine", 1), ten = Button("Ten", 2), eleven = Button("Eleven", 2), twelve = Button("Twelve", 2);
        Level.Rules(new Vector3(0, 1, 0));
        Level.Cube(new Vector3(0, 1, 0));
        Host.Frame(1);
        done = Rules.GetComponent<LevelRulesController>().done;
        Assert.Same(done, Colour(nine, 1));
        Assert.Same(done, Colour(eleven, 2));
        Assert.NotSame(done, Colour(eleven, 1));
        Assert.NotSame(done, Colour(ten, 2));
        Assert.NotSame(done, Colour(twelve, 2));
    }

    [Fact]
    public void APadLoadsItsLevelWhenDetectorYNEntersIt()
    {
        Cube("SinglePlayerMenu", new Vector3(0, 1, 0), Row(0, 1));
        // The crate rests in the pad without gravity for thirty frames and the scene stays; Level4
        // loads only after the player rolls onto x = 1 above the pad.
        Level.Block("Pad", "Untagged", new Vector3(1, 0, 0), true).AddComponent<LevelSelectionController>().level = "Level4";
        GameObject crate = Level.Block("Crate", "Untagged", new Vector3(1, 0, 0));
        crate.AddComponent<Rigidbody>().useGravity = false;
        Host.Frame(30);
        Assert.Equal("SinglePlayerMenu", Scene);
        Hold(14, KeyCode.S);
        Hold(20);
        Assert.Equal("Level4", Scene);
    }

    [Theory]
    [InlineData("MP2", "MenuMultiplayer")]
    [InlineData("Level9", "SPM2")]
    [InlineData("Level10", "SPM2")]
    [InlineData("Level11", "SPM2")]
    [InlineData("Level12", "SPM2")]
    [InlineData("Level1", "SinglePlayerMenu")]
    [InlineData("Tutorial", "Main Menu")]
    public void EscapeGoesBackByTheSceneName(string scene, string back)
    {
        Cube(scene, new Vector3(0, 1, 0), Row(0, 0));
        // Escape must destroy NetworkManager at once, and twenty frames later the scene is the one
        // matched to the current name, for example Level9 to SPM2.
        Level.Make("NetworkManager");
        Hold(9);
        Hold(1, KeyCode.Escape);
        Assert.Null(GameObject.Find("NetworkManager"));
        Hold(20);
        Assert.Equal(back, Scene);
    }

    [Fact]
    public void RReloadsTheSceneButNeitherKeyActsWhileALoadIsUnderWay()
    {
        GameObject player = Example();
        // Each load is rebuilt by Level.Build; R and Escape in the opening frames are ignored
        // while the first load runs, so the same player remains.
        SceneManager.sceneLoaded += (s, m) => Level.Build();
        Hold(3, KeyCode.R);
        Hold(3, KeyCode.Escape);
        Hold(2);
        Assert.Same(player, GameObject.Find("Player"));
        Hold(14, KeyCode.S);
        Hold(1, KeyCode.R);
        // Escape right after R is ignored, so the scene is Level1 again rather than
        // SinglePlayerMenu, with a new player at the start cell.
        Hold(3, KeyCode.Escape);
        Hold(20);
        Assert.Equal("Level1", Scene);
        Assert.NotSame(player, GameObject.Find("Player"));
        At(new Vector3(0, 1, 0), GameObject.Find("Player"));
    }

    [Fact]
    public void TheTransitionUncoversTheSceneThenCoversItAgainOnALoad()
    {
        GameObject player = Example();
        var rules = Rules.GetComponent<LevelRulesController>();
        GameObject canvas = GameObject.FindWithTag("TransitionCanvas");
        Transform image = canvas.transform.GetChild(0);
        Host.Frame(1);
        // One frame in, the image lies between its start and -2000 on x with loading set; after
        // ten frames it rests at (-2000, -2000, 0), the canvas is off and loading is clear.
        Assert.InRange(image.localPosition.x, -1999f, -1f);
        Assert.True(rules.loading);
        Host.Frame(9);
        Assert.True(image.localPosition == new Vector3(-2000, -2000, 0));
        Assert.False(canvas.activeSelf);
        Assert.False(rules.loading);
        // R turns the canvas back on with the image on the positive x side, and four frames of S
        // leave the player where it was.
        Hold(1, KeyCode.R);
        Assert.True(canvas.activeSelf && rules.doingTransition);
        Assert.InRange(image.localPosition.x, 1f, 1999f);
        Hold(4, KeyCode.S);
        At(new Vector3(0, 1, 0), player);

        // A fresh level whose canvas is already off and whose TransitionController is deactivated
        // must still clear loading within three frames and log no errors.
        Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        GameObject.FindWithTag("TransitionCanvas").SetActive(false);
        Rules.GetComponent<TransitionController>().activated = false;
        Host.Frame(3);
        Assert.False(Rules.GetComponent<LevelRulesController>().loading);
        Assert.Empty(Host.Errors);
    }
}
