/*
 * Exercises the older cube controllers frame by frame: PlayerMovement with its separate
 * SoundController, and the networked ServerScript with its own AudioController. Mover and Server
 * build the bodies. Blocker adds detector children that stop a roll or lift the cube. Hold runs
 * frames with keys down, so positions and angles are checked mid-roll and after snapping.
 * Host.Sounds records each clip with its volume. The reload tests hook SceneManager.sceneLoaded to
 * rebuild the scene, then compare the Player found afterwards with the one held before.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class OlderControllerTests
{
    /// <summary>
    /// Clips are told apart only by name, which is what Host.Sounds reports.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>The earlier cube: PlayerMovement on a body tagged Player, with the "Sound Listener" beside it.</summary>
    static GameObject Mover(Vector3 start, params Vector3[] floor)
    {
        World("Level1");
        foreach (Vector3 at in floor) Level.Block("Floor", "Floor", at);
        GameObject player = Level.Make("Player", "Player", start);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<PlayerMovement>();
        GameObject listener = Level.Make("Sound Listener");
        listener.AddComponent<AudioSource>();
        SoundController sounds = listener.AddComponent<SoundController>();
        (sounds.deathSound, sounds.objectivesSound, sounds.rollSound, sounds.jC) = (Clip("death"), Clip("objectives"), Clip("roll"), Clip("jc"));
        return player;
    }

    /// <summary>A block on the player's +x side with a detector collider on its facing side.</summary>
    static void Blocker(Vector3 at, string detector)
    {
        GameObject block = Level.Block("Block", "Untagged", at);
        // The detector sits half a cell toward the player on the block's facing side. It is thin
        // and slightly smaller than the block, so only that face carries it.
        Level.Block(detector, "Untagged", at - new Vector3(0.5f, 0, 0), false, block.transform).transform.localScale = new Vector3(0.1f, 0.9f, 0.9f);
    }

    [Fact]
    public void PlayerMovementRollsOneCellAQuarterTurnWithTheRollSoundAndSnapsToTheGrid()
    {
        // Floor spans x -1 to 1 plus one cell on each side in z, so every roll below ends on
        // floor.
        GameObject player = Mover(new Vector3(0, 1, 0), Row(-1, 1).Concat(new[] { new Vector3(0, 0, 1), new Vector3(0, 0, -1) }).ToArray());
        GameObject listener = GameObject.Find("Sound Listener");
        // Twelve frames of D give a quarter turn about z (270 degrees), and four idle frames let
        // it settle and snap to (1, 1, 0).
        Hold(12, KeyCode.D);
        Assert.Equal(270f, player.transform.eulerAngles.z, 2);
        Hold(4);
        At(new Vector3(1, 1, 0), player);
        Assert.Equal(("roll", 0.05f), Host.Sounds.Single());
        // The listener is expected to follow the player.
        At(player.transform.position, listener);
        // LeftShift with Q rolls back toward -x, tipping the other way to 90 degrees.
        Hold(6, KeyCode.LeftShift, KeyCode.Q);
        Assert.Equal(90f, player.transform.eulerAngles.z, 2);
        Hold(4);
        At(new Vector3(0, 1, 0), player);
        Hold(14, KeyCode.Z);
        Hold(2);
        At(new Vector3(0, 1, 1), player);
        // Holding S for 28 frames carries the cube two cells, from z 1 to z -1.
        Hold(28, KeyCode.S);
        Hold(2);
        At(new Vector3(0, 1, -1), player);
    }

    [Fact]
    public void ADetectorBlocksTheRollAndAClimbDetectorLetsTheCubeClimbWhileTheKeyIsHeld()
    {
        GameObject player = Mover(new Vector3(0, 1, 0), Row(0, 1));
        Blocker(new Vector3(1, 1, 0), "LeftDetector");
        Hold(2);
        // Against a plain detector, 16 frames of D leave the cube where it was.
        Hold(16, KeyCode.D);
        At(new Vector3(0, 1, 0), player);

        player = Mover(new Vector3(0, 1, 0), Row(0, 1));
        Blocker(new Vector3(1, 1, 0), "LeftClimbDetector");
        Hold(2);
        Hold(8, KeyCode.D);
        // With a climb detector, the cube rises while D is held and falls back to the start once
        // it is released. A longer hold of 23 frames lands it on the block at (1, 2, 0).
        Assert.True(player.transform.position.y > 1.5f);
        Hold(15);
        At(new Vector3(0, 1, 0), player);
        Hold(23, KeyCode.D);
        At(new Vector3(1, 2, 0), player);
    }

    [Fact]
    public void SpaceJumpsAndHopsAlongAHeldKeyAndGravityBringsItDown()
    {
        GameObject player = Mover(new Vector3(0, 1, 0), Row(0, 1));
        // A single frame of Space with D starts a hop. The highest point over the next 17 frames
        // must clear y 2.
        Hold(1, KeyCode.Space, KeyCode.D);
        float top = 0;
        for (int i = 0; i < 17; i++)
        {
            Hold(1);
            top = System.Math.Max(top, player.transform.position.y);
        }
        Assert.True(top > 2f);
        Hold(12, KeyCode.D);
        Assert.Equal(1f, player.transform.position.x);
        Hold(60);
        At(new Vector3(1, 1, 0), player);
    }

    [Fact]
    public void GTurnsGravityOffForACellAFrameAndRReloadsUnlessRolling()
    {
        GameObject player = Mover(new Vector3(0, 1, 0), Row(0, 4));
        SceneManager.sceneLoaded += (s, m) => Mover(new Vector3(0, 1, 0), Row(0, 4));
        // With gravity off, each frame of D moves one whole cell, so three frames reach x 3. A
        // second G turns gravity back on.
        Hold(1, KeyCode.G);
        Assert.False(player.GetComponent<Rigidbody>().useGravity);
        Hold(3, KeyCode.D);
        At(new Vector3(3, 1, 0), player);
        Hold(1, KeyCode.G);
        Assert.True(player.GetComponent<Rigidbody>().useGravity);
        Hold(4, KeyCode.D);
        // R held during a roll does not reload, so the same Player remains.
        Hold(2, KeyCode.D, KeyCode.R);
        Assert.Same(player, GameObject.Find("Player"));
        Hold(12);
        // After 12 idle frames the roll is over, R reloads, and the handler above builds a new
        // Player.
        Hold(1, KeyCode.R);
        Hold(1);
        Assert.NotSame(player, GameObject.Find("Player"));
    }

    [Theory]
    [InlineData(PlayerMovement.CameraPosition.XplusZmin, KeyCode.D)]
    [InlineData(PlayerMovement.CameraPosition.XplusZplus, KeyCode.S)]
    [InlineData(PlayerMovement.CameraPosition.XminZplus, KeyCode.Q)]
    [InlineData(PlayerMovement.CameraPosition.XminZmin, KeyCode.Z)]
    public void UpdateKeysTurnsTheKeysForEachCameraPosition(PlayerMovement.CameraPosition at, KeyCode right)
    {
        GameObject player = Mover(new Vector3(0, 1, 0), Row(0, 1));
        PlayerMovement movement = player.GetComponent<PlayerMovement>();
        // UpdateKeys must run after cameraPosition changes for the keys to be remapped. Each data
        // row names the key that then rolls toward +x.
        movement.cameraPosition = at;
        movement.UpdateKeys();
        Hold(14, right);
        Hold(2);
        At(new Vector3(1, 1, 0), player);
    }

    [Fact]
    public void TheSoundControllerPlaysEachClipAtItsVolume()
    {
        Mover(new Vector3(0, 1, 0), Row(0, 0));
        Host.Frame(1);
        SoundController sounds = GameObject.Find("Sound Listener").GetComponent<SoundController>();
        sounds.PlayDeathSound();
        sounds.PlayObjectivesSound();
        sounds.PlayJC();
        // Each clip is played at its own fixed volume, in call order.
        Assert.Equal(new[] { ("death", 0.2f), ("objectives", 0.4f), ("jc", 0.2f) }, Host.Sounds);
    }

    /// <summary>A cube driven by ServerScript, with its NetworkView and its own AudioController.</summary>
    static GameObject Server(Vector3 start)
    {
        GameObject cube = Level.Body(start);
        cube.AddComponent<NetworkView>();
        cube.AddComponent<AudioSource>();
        cube.AddComponent<AudioController>().rollSound = Clip("roll");
        cube.AddComponent<ServerScript>();
        return cube;
    }

    static GameObject ServerScene()
    {
        // WallClimb at (2, 1, 0) is what lets RollsClimbsAndFlies climb onto it after the first
        // roll.
        Level.Rules(new Vector3(0, 1, 0));
        foreach (Vector3 at in Row(0, 4)) Level.Block("Floor", "Floor", at);
        Level.Block("WallClimb", "WallClimb", new Vector3(2, 1, 0));
        return Server(new Vector3(0, 1, 0));
    }

    [Fact]
    public void TheOwnedServerCubeRollsClimbsFliesAndRReloads()
    {
        World("Level1");
        GameObject cube = ServerScene();
        SceneManager.sceneLoaded += (s, m) => ServerScene();
        RollsClimbsAndFlies(cube);
        // Each roll the cube makes plays the roll clip at 0.03, and two are expected.
        Assert.Equal(2, Host.Sounds.Count(s => s == ("roll", 0.03f)));
        Hold(1, KeyCode.R);
        Hold(1);
        Assert.NotSame(cube, GameObject.Find("Player"));
    }

    [Fact]
    public void AServerCubesCopyGlidesToEachSyncedPositionAndIgnoresTheKeys()
    {
        World("Level1");
        // The copy is marked remote before the owned cube exists, so the held keys move only the
        // owned one.
        GameObject copy = Server(new Vector3(0, 1, 0));
        Host.Remote(copy);
        GameObject cube = ServerScene();
        // Sync passes the owned cube's position to the copy. The first sync is taken at the start,
        // so the copy stays at (0, 1, 0). After the second sync, it covers half the cell in 7
        // frames and arrives in 14.
        Host.Sync(cube, copy);
        Hold(6, KeyCode.S);
        Assert.True(Tipped(cube) && !Tipped(copy));
        Hold(8, KeyCode.S);
        At(new Vector3(0, 1, 0), copy);
        Host.Sync(cube, copy);
        Hold(7);
        At(new Vector3(0.5f, 1, 0), copy);
        Hold(7);
        At(new Vector3(1, 1, 0), copy);
    }
}
