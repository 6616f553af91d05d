/*
 * Builds the main menu in code and drives it with the mouse. Hovering bobs a label between its up
 * and down markers, spins its cube and slides the tutorial label; a click loads a scene through
 * the level transition, shrinks the logo, or quits. Pixel maps menu-plane points linearly onto a
 * screen centred at (960, 540), so (0, 0) is the centre. HoverOthersThen leaves stale hover flags
 * set on other buttons before each click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class MenuTests
{
    /// <summary>The screen point where the menu camera, ten cells back along -z, sees a point at z 0.</summary>
    static Vector3 Pixel(float x, float y) => new Vector3(960 + x / 10.264f * 960, 540 + y / 5.7735f * 540, 0);

    static GameObject Label(string name, float x, float y, string up, string down)
    {
        // The markers sit 0.1 above and below the label, and the hover test expects the bob to
        // reach exactly those heights.
        GameObject label = Level.Block(name, "Untagged", new Vector3(x, y, 0));
        Level.Make(up, position: new Vector3(x, y + 0.1f, 0));
        Level.Make(down, position: new Vector3(x, y - 0.1f, 0));
        return label;
    }

    /// <summary>The main menu: the buttons with their markers, the spinning cubes, the logo and the rolling cube.</summary>
    static void Menu()
    {
        World("Main Menu");
        // The rules object is told not to follow, and the camera is then set at z -10, the
        // distance Pixel is built for.
        Level.Rules(Vector3.zero, follow: false);
        GameObject.Find("Main Camera").transform.position = new Vector3(0, 0, -10);
        Label("SinglePlayer", 0, 0, "SinglePlayerUp", "SinglePlayerDown").AddComponent<Hover>();
        Label("MultiPlayer", 0, -2, "MultiPlayerUp", "MultiPlayerDown").AddComponent<Hover>();
        Label("Exit", 0, -4, "ExitUp", "ExitDown").AddComponent<Hover>();
        Label("BNR", 0, 3, "BNRUp", "BNRDown").AddComponent<AlwaysHover>();
        Level.Block("Tutorial", "Untagged", new Vector3(3, 0, 0)).AddComponent<TutorialHover>();
        Level.Make("TutorialLeft", position: new Vector3(2, 0, 0));
        Level.Make("TutorialRight", position: new Vector3(3, 0, 0));
        foreach (string cube in new[] { "CubeSP", "CubeMP1", "CubeMP2" }) Level.Make(cube).AddComponent<CubeRotate>();
        Level.Make("Follower", position: new Vector3(-3, 0, 0)).AddComponent<FollowSinglePlayer>();
        Level.Block("Backdrop", "Untagged", new Vector3(0, 0, 5)).transform.localScale = new Vector3(6, 6, 1);
        Level.Make("Buttons").AddComponent<Buttons>();
    }

    [Fact]
    public void HoveringSinglePlayerBobsItsLabelSpinsItsCubeAndSlidesTheTutorialLabel()
    {
        Menu();
        Transform label = GameObject.Find("SinglePlayer").transform, cube = GameObject.Find("CubeSP").transform;
        Transform tutorial = GameObject.Find("Tutorial").transform, follower = GameObject.Find("Follower").transform;
        // The Follower must match the label's height on every one of the 40 frames, not just at
        // the end.
        Host.Mouse(Pixel(0, 0));
        var heights = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            Host.Frame(1);
            heights.Add(label.position.y);
            Assert.Equal(label.position.y, follower.position.y);
        }
        Assert.Equal(0.1f, heights.Max(), 4);
        Assert.Equal(-0.1f, heights.Min(), 4);
        Assert.True(tutorial.position.x < 3f);
        Quaternion spun = cube.rotation;
        Assert.NotEqual(0f, spun.z);

        // (8, 5) maps to about (1708, 1008) and points at nothing. The hover flag must still be
        // set five frames later.
        Host.Mouse(Pixel(8, 5));
        Host.Frame(5);
        Assert.True(GameObject.Find("SinglePlayer").GetComponent<Hover>().aimedAt);

        // Pointing at (-1.5, 1.5) ends the hover: the label and cube stop where they are, and the
        // tutorial label slides back toward x 3.
        Host.Mouse(Pixel(-1.5f, 1.5f));
        Host.Frame(1);
        float stopped = label.position.y, tutorialX = tutorial.position.x;
        spun = cube.rotation;
        Host.Frame(5);
        Assert.Equal(stopped, label.position.y);
        Assert.Equal(spun.z, cube.rotation.z);
        Assert.True(tutorial.position.x > tutorialX);
    }

    /// <summary>
    /// Points for a frame each at Single player, empty space, Tutorial, empty space, then at (x, y):
    /// the flags that the earlier hovers leave set must not win the click there.
    /// </summary>
    static void HoverOthersThen(float x, float y)
    {
        foreach (Vector3 pointer in new[] { Pixel(0, 0), Pixel(8, 5), Pixel(3, 0), Pixel(8, 5), Pixel(x, y) })
        {
            Host.Mouse(pointer);
            Host.Frame(1);
        }
    }

    [Theory]
    [InlineData(3, 0, "Tutorial")]
    [InlineData(0, 0, "SinglePlayerMenu")]
    [InlineData(0, -2, "MenuMultiplayer")]
    public void AClickLoadsTheHoveredButtonsSceneThroughTheTransition(float x, float y, string scene)
    {
        Menu();
        Host.Frame(9);
        // Because the earlier hovers leave aimedAt set on other buttons, this checks that the
        // click goes to the button under the pointer.
        HoverOthersThen(x, y);
        Host.Mouse(Pixel(x, y), click: true);
        Host.Frame(2);
        // The transition flag is on two frames after the click, and the target scene is active ten
        // frames after that.
        Assert.True(GameObject.FindWithTag("LevelRules").GetComponent<LevelRulesController>().doingTransition);
        Host.Frame(10);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClickingTheLogoShrinksAndRegrowsItAndClickingExitQuits()
    {
        Menu();
        Transform logo = GameObject.Find("BNR").transform;
        // The logo must shrink to a scale of 0.3 by frame 29 and regrow to 1 by frame 59.
        Host.Mouse(Pixel(0, 3), click: true);
        Host.Frame(29);
        Assert.Equal(0.3f, logo.localScale.x, 3);
        Host.Frame(30);
        Assert.Equal(1f, logo.localScale.x, 3);
        HoverOthersThen(0, -4);
        Host.Mouse(Pixel(0, -4), click: true);
        // A false return from Host.Frame is taken as the application having quit.
        Assert.False(Host.Frame(2));
    }

    [Fact]
    public void TheMenuCubeRollsToTheEndAndStartsAgainWhileTheColoursCycle()
    {
        Menu();
        // The rolling cube starts on Begin at (0, -8, 0), and End lies two cells along x.
        GameObject cube = Level.Block("Player", "Untagged", new Vector3(0, -8, 0));
        Level.Make("PlayerSkin", parent: cube.transform);
        cube.AddComponent<PlayerRoll>();
        Level.Make("Begin", position: new Vector3(0, -8, 0));
        Level.Make("End", position: new Vector3(2, -8, 0));
        Material objective = Level.Material("objective"), small = Level.Material("small");
        Level.Make("Objective").AddComponent<ObjectiveColor>().material = objective;
        Level.Make("SmallCube").AddComponent<SmallCubeBehavior>().material = small;
        Host.Frame(1);
        Assert.Equal(new Color(1, 0, 0, 1), objective.color);
        Host.Frame(9);
        At(new Vector3(1, -8, 0), cube);
        // At frame 20 the cube is back on Begin rather than on End, so it starts again once it
        // gets to the end.
        Host.Frame(10);
        At(new Vector3(0, -8, 0), cube);
        Host.Frame(1);
        // The objective colour starts red and then becomes mostly green, then mostly blue, then
        // red again in 20-frame steps. The small cube's material must end on the same colour.
        Assert.True(objective.color.g > 0.85f && objective.color.r < 0.15f, objective.color.ToString());
        Host.Frame(20);
        Assert.True(objective.color.b > 0.85f && objective.color.g < 0.15f, objective.color.ToString());
        Host.Frame(20);
        Assert.True(objective.color.r > 0.85f && objective.color.b < 0.15f, objective.color.ToString());
        Assert.Equal(objective.color, small.color);
    }
}
