/*
 * Runs the multiplayer player code in one process: PlayerControllerMulti with its own camera, the
 * MultiPlayerMovement and ClientScript cubes, and the multiplayer objectives, exit, level pads,
 * turrets, death, end of map and switches. Host.LocalPlayer marks which cube is local, and the
 * tests check that only that cube answers keys. After Host.PureClient the tests expect reloads and
 * level changes no longer to happen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class MultiplayerTests
{
    /// <summary>A multiplayer player: the cube's body with PlayerControllerMulti, PlayerHitBox, Respawn, KeyController and its own camera.</summary>
    static GameObject Player(Vector3 at)
    {
        // The camera is a child at +(6, 6, 6) and starts disabled. The first test expects only the
        // local player's camera to be enabled after a frame.
        GameObject player = Level.Body(at);
        player.AddComponent<PlayerControllerMulti>();
        player.AddComponent<PlayerHitBox>();
        player.AddComponent<Respawn>();
        player.AddComponent<KeyController>();
        GameObject camera = Level.Make("Main Camera", "MainCamera", at + new Vector3(6, 6, 6), player.transform);
        camera.AddComponent<Camera>().enabled = false;
        camera.AddComponent<CameraControllerMulti>();
        return player;
    }

    /// <summary>A multiplayer level: the rules, a floor, a WallClimb, the NetworkManager, the spawn point and two players, the second local.</summary>
    static GameObject Arena()
    {
        // The other player is made first, at (0, 1, 3), and the local one second, at the start (0,
        // 1, 0). Spawn Point 1 at (3, 1, 0) is where O puts the local cube.
        Level.Rules(new Vector3(0, 1, 0));
        foreach (Vector3 at in Row(0, 3).Append(new Vector3(0, 0, 3))) Level.Block("Floor", "Floor", at);
        Level.Block("WallClimb", "WallClimb", new Vector3(2, 1, 0));
        Level.Make("NetworkManager").AddComponent<NetworkManager>();
        Level.Make("Spawn Point 1", position: new Vector3(3, 1, 0));
        Player(new Vector3(0, 1, 3));
        GameObject local = Player(new Vector3(0, 1, 0));
        Host.LocalPlayer(local);
        return local;
    }

    static GameObject Reloading(string scene)
    {
        World(scene);
        // Every later scene load rebuilds the arena, so after a reload GameObject.Find("Player")
        // returns a new object that NotSame can tell from the old one.
        SceneManager.sceneLoaded += (s, m) => Arena();
        return Arena();
    }

    [Fact]
    public void OnlyTheLocalCubeRollsClimbsFliesFlipsGravityAndRespawns()
    {
        GameObject local = Reloading("MP1");
        GameObject other = Others(local);
        Hold(1);
        // After one frame the local cube has the enabled camera and is green, and the other has
        // neither.
        Assert.True(local.transform.FindChild("Main Camera").GetComponent<Camera>().enabled);
        Assert.False(other.transform.FindChild("Main Camera").GetComponent<Camera>().enabled);
        Assert.Equal(Color.green, local.GetComponent<MeshRenderer>().material.color);
        Assert.NotEqual(Color.green, other.GetComponent<MeshRenderer>().material.color);
        // After RollsClimbsAndFlies, G followed by 40 frames leaves the local cube on top of the
        // WallClimb at (2, 2, 0).
        RollsClimbsAndFlies(local);
        Hold(1, KeyCode.G);
        Hold(40);
        At(new Vector3(2, 2, 0), local);
        // O moves only the local cube to the spawn point; the other stays at (0, 1, 3).
        Hold(1, KeyCode.O);
        At(new Vector3(3, 1, 0), local);
        At(new Vector3(0, 1, 3), other);
        Hold(1, KeyCode.F);
        Assert.True(Physics.gravity.y > 0);
    }

    static GameObject Others(GameObject local)
    {
        // Both players are named Player. Renaming the local one for the Find call makes Find
        // return the other player, and the name is then restored.
        local.name = "Local";
        GameObject other = GameObject.Find("Player");
        local.name = "Player";
        return other;
    }

    [Fact]
    public void RAndEnemyTriggersMakeTheServerAloneReloadTheSceneForEveryone()
    {
        GameObject local = Reloading("MP1");
        Hold(2);
        // R reloads at once, so Find then yields a new Player, but a second R on the very next
        // frame does not reload.
        Hold(1, KeyCode.R);
        GameObject reloaded = GameObject.Find("Player");
        Assert.NotSame(local, reloaded);
        Hold(1, KeyCode.R);
        Assert.Same(reloaded, GameObject.Find("Player"));
        // A trigger tagged EnemyBody or ShootingEnemy placed on the cube reloads the scene within
        // three frames.
        foreach (string tag in new[] { "EnemyBody", "ShootingEnemy" })
        {
            Level.Block("Enemy", tag, reloaded.transform.position, true);
            Hold(3);
            Assert.NotSame(reloaded, GameObject.Find("Player"));
            reloaded = GameObject.Find("Player");
        }

        // As a pure client, neither R nor an enemy trigger reloads the scene.
        Host.PureClient();
        Hold(1, KeyCode.R);
        Level.Block("Enemy", "EnemyBody", reloaded.transform.position, true);
        Hold(3);
        Assert.Same(reloaded, GameObject.Find("Player"));
    }

    [Fact]
    public void TheLocalCameraFollowsZoomsAndTurnsRemappingItsPlayersKeys()
    {
        GameObject local = Reloading("MP1");
        var camera = local.transform.FindChild("Main Camera").GetComponent<CameraControllerMulti>();
        var otherCamera = Others(local).transform.FindChild("Main Camera").GetComponent<CameraControllerMulti>();
        // The camera keeps its (6, 6, 6) offset from the cube as the cube rolls.
        Hold(14, KeyCode.S);
        Assert.True(camera.transform.position == local.transform.position + new Vector3(6, 6, 6));
        // Holding DownArrow for 50 frames zooms the local camera out to three times the offset
        // length, 3 × 6√3 ≈ 31.18, while the other camera is unchanged. Fifty idle frames bring
        // the offset back.
        Hold(50, KeyCode.DownArrow);
        Assert.Equal(3 * new Vector3(6, 6, 6).magnitude, camera.offset.magnitude, 3);
        Assert.True(otherCamera.offset == new Vector3(6, 6, 6));
        Hold(50);
        Assert.True(camera.offset == new Vector3(6, 6, 6));
        // A short RightArrow press turns the offset from (6, 6, 6) to (6, 6, -6) within 60 frames,
        // a quarter turn about y. It also remaps the keys so that Q moves along -x, as the roll
        // from (1, 1, 0) back to (0, 1, 0) shows.
        Hold(5, KeyCode.RightArrow);
        Hold(60);
        Assert.False(camera.is_rotating);
        Assert.True(camera.offset == new Vector3(6, 6, -6), camera.offset.ToString());
        Assert.Equal(CameraControllerMulti.CameraRelativePosition.XPZN, camera.relative_position);
        var keys = local.GetComponent<PlayerControllerMulti>();
        Assert.Equal((KeyCode.Q, KeyCode.S, KeyCode.D, KeyCode.Z), (keys.moveXN, keys.moveZN, keys.moveXP, keys.moveZP));
        Hold(14, KeyCode.Q);
        At(new Vector3(0, 1, 0), local);
        // The other player's camera keeps XPZP, so the turn applies only to the local camera.
        Assert.Equal(CameraControllerMulti.CameraRelativePosition.XPZP, otherCamera.relative_position);
    }

    /// <summary>
    /// The earlier multiplayer cube: MultiPlayerMovement on an object named PlayerMulti, on a floor
    /// whose top is at y 0, made after the other player's at (0, 0.5, 3).
    /// </summary>
    static GameObject Mover(bool local, params Vector3[] floor)
    {
        World("MP1");
        // Each floor cell is lowered by 0.5 to match cubes centred at y 0.5.
        foreach (Vector3 at in floor) Level.Block("Floor", "Floor", at - new Vector3(0, 0.5f, 0));
        GameObject player = null;
        // The loop makes a PlayerMulti at z 3 and then one at z 0. Only the second is kept in
        // player, so only it can be made local.
        foreach (float z in new[] { 3f, 0f })
        {
            player = Level.Make("PlayerMulti", "Player", new Vector3(0, 0.5f, z));
            player.AddComponent<Rigidbody>();
            player.AddComponent<BoxCollider>();
            player.AddComponent<MeshRenderer>();
            player.AddComponent<MultiPlayerMovement>();
        }
        if (local) Host.LocalPlayer(player);
        return player;
    }

    [Fact]
    public void MultiPlayerMovementRollsJumpsAndIsBlockedOrClimbsByNamedContacts()
    {
        GameObject player = Mover(true, Row(0, 2).Append(new Vector3(1, 0, 1)).ToArray());
        Assert.Equal(Color.green, player.GetComponent<MeshRenderer>().material.color);
        // Here D rolls along +x, LeftShift with Z moves a cell along +z in seven frames, and Space
        // with D jumps above y 1.5 before landing back on (1, 0.5, 1).
        Hold(14, KeyCode.D);
        Hold(2);
        At(new Vector3(1, 0.5f, 0), player);
        Hold(7, KeyCode.LeftShift, KeyCode.Z);
        Hold(2);
        At(new Vector3(1, 0.5f, 1), player);
        Hold(1, KeyCode.Space, KeyCode.D);
        Hold(12);
        Assert.True(player.transform.position.y > 1.5f);
        Hold(70);
        At(new Vector3(1, 0.5f, 1), player);

        player = Mover(true, Row(0, 1));
        GameObject block = Level.Block("Block", "Untagged", new Vector3(1, 0.5f, 0));
        // A thin LeftDetector on the block's -x face stops the roll. Renamed LeftClimbDetector,
        // the same contact lets the cube climb to (1, 1.5, 0), so the outcome depends on the
        // contact's name.
        GameObject side = Level.Block("LeftDetector", "Untagged", new Vector3(0.5f, 0.5f, 0), false, block.transform);
        side.transform.localScale = new Vector3(0.1f, 0.9f, 0.9f);
        Hold(2);
        Hold(16, KeyCode.D);
        At(new Vector3(0, 0.5f, 0), player);
        side.name = "LeftClimbDetector";
        Hold(2);
        Hold(23, KeyCode.D);
        At(new Vector3(1, 1.5f, 0), player);
    }

    [Fact]
    public void MultiPlayerMovementCheatsResetsRemapsAndIgnoresKeysUnlessLocal()
    {
        // The cube is not local, so D leaves it where it is.
        GameObject player = Mover(false, Row(0, 3));
        Hold(14, KeyCode.D);
        At(new Vector3(0, 0.5f, 0), player);

        player = Mover(true, Row(0, 3));
        var movement = player.GetComponent<MultiPlayerMovement>();
        // G turns off gravity, and D then moves the cube one cell a frame: two cells in two
        // frames.
        Hold(1, KeyCode.G);
        Assert.False(player.GetComponent<Rigidbody>().useGravity);
        Hold(2, KeyCode.D);
        At(new Vector3(2, 0.5f, 0), player);
        Hold(1, KeyCode.G);
        // R after leaving god mode puts the cube at (0, 0.52, 0), just above its start, and 30
        // frames let it settle.
        Hold(1, KeyCode.R);
        At(new Vector3(0, 0.52f, 0), player);
        Hold(30);
        // The new cameraPosition takes effect through UpdateKeys, after which Q rolls the cube
        // along +x.
        movement.cameraPosition = MultiPlayerMovement.CameraPosition.XminZplus;
        movement.UpdateKeys();
        Hold(14, KeyCode.Q);
        Hold(2);
        At(new Vector3(1, 0.5f, 0), player);
        // An EnemyBody trigger sends the cube to the origin for one frame and then to its start at
        // (0, 0.5, 0).
        Level.Block("Enemy", "EnemyBody", player.transform.position, true);
        Hold(1);
        At(Vector3.zero, player);
        Hold(1);
        At(new Vector3(0, 0.5f, 0), player);
    }

    /// <summary>A cube driven by ClientScript, with its own AudioController.</summary>
    static GameObject Client(Vector3 at)
    {
        GameObject cube = Level.Body(at);
        cube.AddComponent<AudioSource>();
        // Each client cube has its own AudioController with a clip named roll, which is the clip
        // the test counts.
        cube.AddComponent<AudioController>().rollSound = new AudioClip { name = "roll" };
        cube.AddComponent<ClientScript>();
        return cube;
    }

    [Fact]
    public void OnlyTheLocalClientCubeRollsClimbsAndFlies()
    {
        World("MP1");
        Level.Rules(new Vector3(0, 1, 0));
        foreach (Vector3 at in Row(0, 2).Append(new Vector3(0, 0, 3))) Level.Block("Floor", "Floor", at);
        Level.Block("WallClimb", "WallClimb", new Vector3(2, 1, 0));
        // The other cube is made first. After RollsClimbsAndFlies it has not moved, and exactly
        // two roll sounds have played.
        GameObject other = Client(new Vector3(0, 1, 3)), local = Client(new Vector3(0, 1, 0));
        Host.LocalPlayer(local);
        RollsClimbsAndFlies(local);
        At(new Vector3(0, 1, 3), other);
        Assert.Equal(2, Host.Sounds.Count(s => s.clip == "roll"));
    }

    /// <summary>A multiplayer level with the NetworkManager and the local player on start.</summary>
    static GameObject Multi(string scene, Vector3 start, params Vector3[] floor)
    {
        World(scene);
        Level.Rules(start);
        foreach (Vector3 at in floor) Level.Block("Floor", "Floor", at);
        Level.Make("NetworkManager").AddComponent<NetworkManager>();
        GameObject local = Player(start);
        Host.LocalPlayer(local);
        return local;
    }

    /// <summary>Objectives at x 1 and 2, the exit to MP2 at (3, 0, 0) with its particles, and a pad to MP3 at x 4.</summary>
    static ExitControllerMulti ExitAndPad()
    {
        // Two objectives at x 1 and x 2 share the Objectives parent. The exit is at x 3, and the
        // pad to MP3 is beyond it at x 4.
        GameObject objectives = Level.Make("Objectives");
        foreach (int x in new[] { 1, 2 })
            Level.Block("Objective", "Untagged", new Vector3(x, 1, 0), true, objectives.transform).AddComponent<ObjectiveControllerMulti>();
        GameObject particles = Level.Make("ExitParticles");
        var exit = Level.Block("Exit", "Untagged", new Vector3(3, 0, 0), true).AddComponent<ExitControllerMulti>();
        exit.nextLevel = "MP2";
        exit.mat = Level.Material("open exit");
        exit.system = particles.AddComponent<ParticleSystem>();
        GameObject pad = Level.Block("Pad", "Untagged", new Vector3(4, 0.55f, 0), true);
        pad.transform.localScale = new Vector3(1, 0.1f, 1);
        pad.AddComponent<LevelSelectMulti>().level = "MP3";
        return exit;
    }

    [Fact]
    public void MultiplayerObjectivesOpenTheExitAndTheExitOrAPadMakeTheServerChangeLevel()
    {
        Multi("MP1", new Vector3(0, 1, 0), Row(0, 4));
        ExitControllerMulti exit = ExitAndPad();
        GameObject particles = GameObject.Find("ExitParticles");
        // Each objective taken lowers nbObjectives by one and plays the objectives clip. The last
        // one also activates the exit particles, sets the open material and plays jc just before
        // objectives.
        Hold(14, KeyCode.S);
        Assert.Equal(1, exit.nbObjectives);
        Assert.Equal("objectives", Sounds.Last(s => s != "roll"));
        Hold(14, KeyCode.S);
        Assert.Equal(0, exit.nbObjectives);
        Assert.True(particles.activeSelf);
        Assert.Same(exit.mat, exit.GetComponent<MeshRenderer>().material);
        Assert.Equal(new[] { "jc", "objectives" }, Sounds.Where(s => s != "roll").TakeLast(2));
        // Half a roll onto the open exit keeps MP1; finishing the roll switches to MP2.
        Hold(7, KeyCode.S);
        Assert.Equal("MP1", SceneManager.GetActiveScene().name);
        Hold(7);
        Assert.Equal("MP2", SceneManager.GetActiveScene().name);

        // Starting at x 3 with both objectives untaken, the cube reaches MP3 through the pad at x
        // 4 alone.
        Multi("MP1", new Vector3(3, 1, 0), Row(3, 4));
        ExitAndPad();
        Hold(14, KeyCode.S);
        Assert.Equal("MP3", SceneManager.GetActiveScene().name);

        Multi("MP1", new Vector3(0, 1, 0), Row(0, 4));
        ExitAndPad();
        // A pure client that crosses both objectives, the exit and the pad stays in MP1.
        Host.PureClient();
        for (int i = 0; i < 4; i++) Hold(14, KeyCode.S);
        Hold(20);
        Assert.Equal("MP1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AMultiplayerTurretFiresWhileAPlayerIsInRangeFacingIt()
    {
        GameObject local = Multi("MP1", new Vector3(0, 1, 0), Row(0, 0));
        // The rotating turret is ten cells away with range 6 and must not fire. The fixed one at x
        // 20 has its player set directly and fires Bolts anyway, with two alive at frame 70 and no
        // error logged.
        var turret = Level.Make("Turret", position: new Vector3(0, 1, 10)).AddComponent<ShootingEnemyMulti>();
        turret.projectile = Projectile("Shot");
        turret.rotate = true;
        turret.range = 6;
        Level.Block("Detection", "Untagged", turret.transform.position, true, turret.transform).AddComponent<ShootingDetection>();
        var always = Level.Make("Fixed Turret", position: new Vector3(20, 1, 0)).AddComponent<ShootingEnemyMulti>();
        always.projectile = Projectile("Bolt");
        always.player = local;
        Host.Frame(70);
        Assert.Empty(Host.Errors);
        Assert.Equal(0, Shots("Shot"));
        Assert.Equal(2, Shots("Bolt"));
        // At three cells the turret faces the cube and fires at least once over 70 frames.
        turret.transform.position = new Vector3(0, 1, 3);
        int most = 0;
        for (int i = 0; i < 70; i++, Host.Frame(1)) most = System.Math.Max(most, Shots("Shot"));
        Assert.True(most > 0);
        Assert.True(turret.transform.forward == Vector3.back);
        // Moved out to z 20, the turret gets 60 frames for its shots to clear. It must then fire
        // none over 70 frames and log no new errors.
        turret.transform.position = new Vector3(0, 1, 20);
        Host.Frame(60);
        int logged = Host.Errors.Count;
        for (int i = 0; i < 70; i++, Host.Frame(1)) Assert.Equal(0, Shots("Shot"));
        Assert.Equal(logged, Host.Errors.Count);
        Assert.Equal(3f, turret.projectile.GetComponent<ProjectileController>().travelTime);
    }

    [Fact]
    public void MultiplayerDeathHidesThePlayerAndTheEndOfTheMapPutsItBack()
    {
        GameObject local = Multi("MP1", new Vector3(0, 1, 0), Row(0, 0));
        // The EndOfMapControllerMulti block under x 1 puts the falling cube back at its start, (0,
        // 1, 0), within 74 frames.
        Level.Block("EndOfMap", "Untagged", new Vector3(1, -3, 0)).AddComponent<EndOfMapControllerMulti>();
        var death = Level.Make("Death", position: new Vector3(5, 1, 5)).AddComponent<DeathControllerMulti>();
        death.remains = Level.Make("Remains");
        Host.Prefab(death.remains);
        Hold(14, KeyCode.S);
        Hold(60);
        At(new Vector3(0, 1, 0), local);
        // Calling LauchDestruction directly plays the death clip at 0.2, leaves Remains(Clone) at
        // the Death object's position and hides the local player.
        death.LauchDestruction();
        Assert.Equal(("death", 0.2f), Host.Sounds.Last());
        At(new Vector3(5, 1, 5), GameObject.Find("Remains(Clone)"));
        Assert.False(local.activeSelf);
    }

    [Fact]
    public void AMultiplayerSwitchTogglesThenRestsForASecond()
    {
        Cube("MP1", new Vector3(0, 1, 0), Row(0, 1));
        GameObject parent = Level.Make("Switches");
        parent.AddComponent<SwitchParentController>().gate = Level.Block("Gate", "Wall", new Vector3(5, 1, 0));
        GameObject button = Level.Block("Switch", "Untagged", new Vector3(1, 0.55f, 0), true, parent.transform);
        button.transform.localScale = new Vector3(1, 0.1f, 1);
        SwitchController mp = button.AddComponent<SwitchController>();
        mp.mp = true;
        // With mp set, the switch turns on, ignores a press 28 frames later, and turns off on a
        // press made after 20 more idle frames.
        Hold(14, KeyCode.S);
        Assert.True(mp.onOff);
        Hold(14, KeyCode.Z);
        Hold(14, KeyCode.S);
        Assert.True(mp.onOff);
        Hold(14, KeyCode.Z);
        Hold(20);
        Hold(14, KeyCode.S);
        Assert.False(mp.onOff);
    }
}
