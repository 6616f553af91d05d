/*
 * Drives level objects through frames of play and checks the results: teleporters, plates,
 * switches and gates, moving, falling and lift platforms, water, patrolling and shooting enemies,
 * end-of-map and reset surfaces, hints and the tutorial hologram. Each test builds its objects
 * with the Level helpers and the statically imported Play helpers, steps time with Hold or
 * Host.Frame, and then asserts positions with At, played sounds and object state. Several tests
 * build a second or third scene inside the same method, and each one is set up only after the
 * earlier scene's assertions have run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

public class LevelObjectTests
{
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>A trigger tall enough to hold the PlayerSkin standing on it, with a solid Floor deck as its child.</summary>
    static GameObject Platform(Vector3 deck)
    {
        // The trigger is centred 0.25 above the deck and scaled to 1.5 in y. Moving adds the same
        // 0.25 to its waypoints, so the platform's own position is what travels between them.
        GameObject platform = Level.Block("Platform", "Untagged", deck + new Vector3(0, 0.25f, 0), true);
        platform.transform.localScale = new Vector3(1, 1.5f, 1);
        // Assigning transform.parent keeps the deck's world position, so the deck stays at the
        // given point under the raised, stretched trigger and moves with the platform from then
        // on.
        Level.Block("Deck", "Floor", deck).transform.parent = platform.transform;
        return platform;
    }

    /// <summary>
    /// Makes one bare transform per position, in argument order. The moving-platform and enemy
    /// tests pass them as ordered routes.
    /// </summary>
    static Transform[] Points(params Vector3[] at) => at.Select(p => Level.Make("Point", position: p).transform).ToArray();

    static TeleporterController Pad(Vector3 at, GameObject particles)
    {
        // The pad is flattened to 0.1 in y at height 0.55, the same placement the plate and switch
        // tests use for their pressure triggers.
        GameObject pad = Level.Block("Teleporter", "Untagged", at, true);
        pad.transform.localScale = new Vector3(1, 0.1f, 1);
        TeleporterController teleporter = pad.AddComponent<TeleporterController>();
        // Both pads in a test share one particles object, and the first test expects it to be
        // moved to the pad the cube arrives at.
        teleporter.particles = particles;
        return teleporter;
    }

    [Fact]
    public void ATeleporterSendsThePlayerAboveItsDestinationWhichWaitsUntilItIsLeft()
    {
        // The pads at x 1 and x 4 point at each other. Row(0, 5) supplies the cells the cube rolls
        // over, so it can step off the destination pad and back onto it.
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 5));
        GameObject particles = Level.Make("Teleport Particles");
        ParticleSystem burst = particles.AddComponent<ParticleSystem>();
        TeleporterController a = Pad(new Vector3(1, 0.55f, 0), particles), b = Pad(new Vector3(4, 0.55f, 0), particles);
        a.destination = b.gameObject;
        b.destination = a.gameObject;
        // Rolling onto pad a must deliver the cube above b at (4, 1, 0), play the teleport clip at
        // volume 0.08, and start the shared burst at b's own position.
        Hold(14, KeyCode.S);
        Hold(5);
        At(new Vector3(4, 1, 0), player);
        Assert.Contains(("teleport", 0.08f), Host.Sounds);
        Assert.True(burst.isPlaying);
        At(new Vector3(4, 0.55f, 0), particles);
        // Twenty idle frames on b must not bounce the cube back to a, because the destination pad
        // stays inert until the cube has left it.
        Hold(20);
        At(new Vector3(4, 1, 0), player);
        // Leaving b for x 3 and rolling back onto it re-arms the pad, so this second arrival sends
        // the cube to a at (1, 1, 0).
        Hold(14, KeyCode.Z);
        Hold(14, KeyCode.S);
        Hold(5);
        At(new Vector3(1, 1, 0), player);

        // In the second scene b hangs at y 2.45, just under a Floor block at y 3. Pad a also flips
        // gravity, and b delivers the cube below itself rather than above.
        player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 1));
        Level.Block("Ceiling", "Floor", new Vector3(4, 3, 0));
        particles = Level.Make("Teleport Particles");
        particles.AddComponent<ParticleSystem>();
        a = Pad(new Vector3(1, 0.55f, 0), particles);
        b = Pad(new Vector3(4, 2.45f, 0), particles);
        a.destination = b.gameObject;
        b.destination = a.gameObject;
        a.changeGravity = true;
        b.teleportAbove = false;
        Hold(14, KeyCode.S);
        Hold(20);
        // With gravity pointing up, the cube must rest at (4, 2, 0) under b. GameObject.Find
        // returns only active objects, so the last check also needs an active Gravity Particles
        // object; without one it fails with a null reference.
        Assert.True(Physics.gravity.y > 0);
        At(new Vector3(4, 2, 0), player);
        Assert.False(GameObject.Find("Gravity Particles").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void APlateOpensItsGateOnceAndSwitchesSinkTheirGateWhileAllAreOn()
    {
        // A plate at x 1 opens a two-high gate at x 5 that has a GatePart child. Row(0, 3) leaves
        // room to step off the plate and back on.
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 3));
        GameObject gate = Level.Block("Gate", "Wall", new Vector3(5, 1, 0));
        gate.transform.localScale = new Vector3(1, 2, 1);
        GameObject part = Level.Block("GatePart", "Wall", new Vector3(5, 1, 0), false, gate.transform);
        GameObject plate = Level.Block("Plate", "Untagged", new Vector3(1, 0.55f, 0), true);
        plate.transform.localScale = new Vector3(1, 0.1f, 1);
        plate.AddComponent<GateController>().gate = gate;
        Hold(14, KeyCode.S);
        // GameObject.Find sees only active objects, so null here means the first press destroyed
        // or deactivated GatePart.
        Assert.Null(GameObject.Find("GatePart"));
        // Sounds.Last skips the roll clips, so the click must be the newest of the other sounds.
        Assert.Equal("click", Sounds.Last(s => s != "roll"));
        // Right after the press the gate is part of the way down; sixty frames later it has
        // settled at y -1.01.
        Assert.InRange(gate.transform.position.y, -0.9f, 0.9f);
        Hold(60);
        At(new Vector3(5, -1.01f, 0), gate);
        // Stepping off and back on must neither move the gate again nor play a second click,
        // because the plate works only once.
        Hold(14, KeyCode.Z);
        Hold(14, KeyCode.S);
        Hold(70);
        At(new Vector3(5, -1.01f, 0), gate);
        Assert.Single(Sounds, s => s == "click");

        // Two switches are children of the object that holds a SwitchParentController. That
        // controller is given the gate but not the switches.
        player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 3));
        gate = Level.Block("Gate", "Wall", new Vector3(5, 1, 0));
        GameObject parent = Level.Make("Switches");
        parent.AddComponent<SwitchParentController>().gate = gate;
        Material on = Level.Material("on"), off = Level.Material("off");
        SwitchController[] switches = new[] { 1, 2 }.Select(x =>
        {
            GameObject button = Level.Block("Switch", "Untagged", new Vector3(x, 0.55f, 0), true, parent.transform);
            button.transform.localScale = new Vector3(1, 0.1f, 1);
            SwitchController s = button.AddComponent<SwitchController>();
            s.on = on;
            s.off = off;
            return s;
        }).ToArray();
        // Pressing only the first switch turns it on and gives it the on material. The gate must
        // still be up after 70 frames because the second switch is off.
        Hold(14, KeyCode.S);
        Assert.True(switches[0].onOff);
        Assert.Same(on, switches[0].GetComponent<MeshRenderer>().material);
        Hold(70);
        At(new Vector3(5, 1, 0), gate);
        // With both switches on, the gate sinks to y 0 and its renderer is switched off.
        Hold(14, KeyCode.S);
        Hold(70);
        At(new Vector3(5, 0, 0), gate);
        Assert.False(gate.GetComponent<Renderer>().enabled);
        // Rolling back onto the first switch turns it off again, so stepping acts as a toggle. The
        // gate shows at once and rises back to y 1.
        Hold(14, KeyCode.Z);
        Assert.False(switches[0].onOff);
        Assert.Same(off, switches[0].GetComponent<MeshRenderer>().material);
        Assert.True(gate.GetComponent<Renderer>().enabled);
        Hold(70);
        At(new Vector3(5, 1, 0), gate);
        // The first switch is toggled on and back off 28 frames later, which catches the gate
        // mid-sink between y 0.1 and 0.9. The gate must reverse and return to y 1 rather than
        // finish sinking.
        Hold(14, KeyCode.Z);
        Hold(14, KeyCode.S);
        Hold(14, KeyCode.Z);
        Hold(14, KeyCode.S);
        Assert.InRange(gate.transform.position.y, 0.1f, 0.9f);
        Hold(70);
        At(new Vector3(5, 1, 0), gate);
    }

    /// <summary>
    /// Builds a Platform at the first point and gives it every point as a waypoint, each lifted by
    /// 0.25. At waypoint (1, 0, 3) the platform therefore sits at (1, 0.25, 3) with its deck at (1,
    /// 0, 3).
    /// </summary>
    static MovingPlatformController Moving(bool onDetection, bool keepMoving, params Vector3[] points)
    {
        MovingPlatformController platform = Platform(points[0]).AddComponent<MovingPlatformController>();
        platform.points = Points(points.Select(p => p + new Vector3(0, 0.25f, 0)).ToArray());
        platform.speed = 3;
        platform.onDetection = onDetection;
        platform.keepMoving = keepMoving;
        return platform;
    }

    [Fact]
    public void MovingPlatformsCarryThePlayerOnATimerOnceAfterATouchOrLoopingOnArrival()
    {
        // No floor cells are passed, so the cube stands on the deck of the timed platform at x 1
        // from the start.
        GameObject player = Cube("Level1", new Vector3(1, 1, 0));
        Transform timed = Moving(false, true, new Vector3(1, 0, 0), new Vector3(1, 0, 3)).transform;
        // The platform must still be at its start after 230 frames, and 80 frames later it must be
        // at the far end with the cube carried along.
        Host.Frame(230);
        At(new Vector3(1, 1, 0), player);
        Host.Frame(80);
        At(new Vector3(1, 1, 3), player);
        At(new Vector3(1, 0.25f, 3), timed.gameObject);

        player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        // With onDetection and no keepMoving, the platform idles for 60 frames until the cube
        // rolls on from x 0. It then makes one trip to z 3 and stays there for at least 100 more
        // frames.
        Transform once = Moving(true, false, new Vector3(1, 0, 0), new Vector3(1, 0, 3)).transform;
        Host.Frame(60);
        At(new Vector3(1, 0.25f, 0), once.gameObject);
        Hold(14, KeyCode.S);
        Hold(80);
        At(new Vector3(1, 1, 3), player);
        Hold(100);
        At(new Vector3(1, 0.25f, 3), once.gameObject);

        Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        // With neither flag set, the platform moves on its own. The loop records the farthest z
        // over the first 80 frames and the nearest z over the next 60.
        Transform looping = Moving(false, false, new Vector3(1, 0, 0), new Vector3(1, 0, 3)).transform;
        // Each value is seeded at the opposite end, so each assertion holds only if the platform
        // actually reaches that end.
        float farthest = 0, back = 3;
        for (int i = 0; i < 140; i++)
        {
            Host.Frame(1);
            if (i < 80) farthest = System.Math.Max(farthest, looping.position.z);
            else back = System.Math.Min(back, looping.position.z);
        }
        Assert.Equal(3f, farthest, 4);
        Assert.Equal(0f, back, 4);
    }

    [Fact]
    public void TheElevatorSwapsBetweenItsPositionsEveryResetTimeCarryingTheCube()
    {
        // The lift is itself a Floor block, its movingplatform field is its own transform, and the
        // cube starts one cell above it at the origin.
        GameObject player = Cube("Level1", new Vector3(0, 1, 0));
        GameObject lift = Level.Block("Elevator", "Floor", Vector3.zero);
        ElevatorController elevator = lift.AddComponent<ElevatorController>();
        elevator.movingplatform = lift.transform;
        elevator.position1 = Level.Make("Position1").transform;
        elevator.position2 = Level.Make("Position2", position: new Vector3(0, 3, 0)).transform;
        elevator.speed = 3;
        elevator.resettime = 2;
        // Even with currentstate empty, the first swap goes up to position2 within 70 frames and
        // carries the cube to (0, 4, 0).
        elevator.currentstate = "";
        // After that, each 120-frame step finds the lift at its other position, with the cube back
        // at (0, 1, 0) when the lift is down.
        Host.Frame(70);
        At(new Vector3(0, 3, 0), lift);
        At(new Vector3(0, 4, 0), player);
        Host.Frame(120);
        At(Vector3.zero, lift);
        At(new Vector3(0, 1, 0), player);
        Host.Frame(120);
        At(new Vector3(0, 3, 0), lift);
    }

    [Fact]
    public void AFallingPlatformWearsYellowOrangeRedThenFallsAndGoesAtTheEndOfTheMap()
    {
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        // Platform gives the falling controller a trigger body with a Floor deck child. The
        // EndOfMap trigger at y -6 is widened to 5 by 5 below it.
        GameObject platform = Platform(new Vector3(1, 0, 0));
        var falling = platform.AddComponent<FallingPlatformController>();
        falling.durability = 3;
        falling.material = Level.Material("platform");
        Level.Block("EndOfMap", "EndOfMap", new Vector3(1, -6, 0), true).transform.localScale = new Vector3(5, 1, 5);
        Host.Frame(1);
        // The material is read once after the first frame, and the same instance is checked after
        // each visit. Its colour therefore changes in place: green, then yellow, orange and red.
        Material worn = platform.GetComponent<MeshRenderer>().material;
        Assert.Equal(new Color(0, 1, 0, 1), worn.color);
        foreach (Color colour in new[] { new Color(1, 1, 0, 1), new Color(1, 0.5f, 0, 1), new Color(1, 0, 0, 1) })
        {
            // Each visit rolls on from x 0, taps T twice with a free frame between, and rolls back
            // off. Three visits step through the three colours.
            Hold(14, KeyCode.S);
            Hold(1, KeyCode.T);
            Hold(1);
            Hold(1, KeyCode.T);
            Hold(1);
            Hold(14, KeyCode.Z);
            Assert.Equal(colour, worn.color);
        }
        // Once worn out, the platform's Rigidbody has mass 2 and the platform drops below its
        // start height of 0.25 within 20 frames. Ninety frames later no active Platform remains.
        Hold(20);
        Assert.Equal(2f, platform.GetComponent<Rigidbody>().mass);
        Assert.True(platform.transform.position.y < 0.25f);
        Hold(90);
        Assert.Null(GameObject.Find("Platform"));
    }

    [Fact]
    public void ARollThatEndsInWaterSplashesInsteadOfRolling()
    {
        // The step ends in a Water trigger. Single fails if any other sound was played, a roll
        // sound included.
        Cube("Level1", new Vector3(0, 1, 0), Row(0, 1));
        Level.Block("Water", "Water", new Vector3(1, 1, 0), true);
        Hold(14, KeyCode.S);
        Assert.Equal(("splash", 0.2f), Host.Sounds.Single());
    }

    [Fact]
    public void AnEnemyPatrolsItsPointsAndKillsThePlayerUnlessInGodMode()
    {
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        // A trigger tagged EnemyBody patrols at speed 6 from (3, 1, 0), through the cube's cell at
        // (0, 1, 0), to (0, 1, 3).
        GameObject body = Level.Block("Enemy", "EnemyBody", new Vector3(3, 1, 0), true);
        EnemyController enemy = body.AddComponent<EnemyController>();
        enemy.points = Points(new Vector3(3, 1, 0), new Vector3(0, 1, 0), new Vector3(0, 1, 3));
        enemy.speed = 6;
        // With G toggled on first, the enemy passes through the cube's cell and reaches its last
        // point within 60 frames without any death sound.
        Hold(1, KeyCode.G);
        Hold(59);
        At(new Vector3(0, 1, 3), body);
        Assert.DoesNotContain("death", Sounds);
        // After G is toggled off and 50 frames pass, driving the cube with S until it meets the
        // enemy must end with the death clip at volume 0.2, the player inactive, and
        // Remains(Clone) at the player's position.
        Hold(1, KeyCode.G);
        Host.Frame(50);
        Hold(20, KeyCode.S);
        Assert.Equal(("death", 0.2f), Host.Sounds.Last());
        Assert.False(player.activeSelf);
        // An inactive object's transform can still be read, which is why the player's position
        // works as the expected place.
        At(player.transform.position, GameObject.Find("Remains(Clone)"));
        // 150 frames later Level1 is active again and has an active Player.
        Host.Frame(150);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("Player").activeSelf);
    }

    [Fact]
    public void ShootingEnemiesFireAlongTheirForwardAndProjectilesHitWallsTimeOutOrKill()
    {
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        // A wall 5 cells in front of the first turret stops its shots, and the second turret fires
        // into open space. The third turret takes the second one's projectile object, so both of
        // them fire Bullets.
        Level.Block("Wall", "Wall", new Vector3(10, 1, -5));
        ShootingEnemyController walled = Turret(new Vector3(10, 1, 0), "Shot"), open = Turret(new Vector3(-10, 1, 0), "Bullet");
        ShootingEnemyController shared = Turret(new Vector3(-12, 1, 0), "Unused");
        shared.projectile = open.projectile;
        // A 180-degree yaw makes each turret's forward (0, 0, -1), and the first Shot must move at
        // 5 cells along it.
        walled.transform.rotation = open.transform.rotation = shared.transform.rotation = Quaternion.Euler(0, 180, 0);
        open.travelTime = 1.5f;
        Host.Frame(2);
        GameObject first = GameObject.Find("Shot(Clone)");
        Assert.True(first.GetComponent<Rigidbody>().velocity == new Vector3(0, 0, -5));
        // By frame 70 only one Shot exists and it is not the first, so the first one was removed
        // at the wall. Four Bullets are alive at that point, and by frame 100 one of them has
        // timed out.
        Host.Frame(68);
        Assert.Equal(1, Shots("Shot"));
        Assert.NotSame(first, GameObject.Find("Shot(Clone)"));
        Assert.Equal(4, Shots("Bullet"));
        Host.Frame(30);
        Assert.Equal(3, Shots("Bullet"));
        // After both turrets have fired it, the shared projectile's ProjectileController reads 3
        // rather than the 1.5 set on open.
        Assert.Equal(3f, open.projectile.GetComponent<ProjectileController>().travelTime);

        // A rotating turret at z 8 with range 5 ignores the cube 8 cells away for 90 frames.
        // Raising the range to 9 makes it face the cube within one frame, and its shots then kill
        // the cube.
        ShootingEnemyController rotating = Turret(new Vector3(0, 1, 8), "Shot");
        rotating.rotate = true;
        rotating.range = 5;
        rotating.travelTime = 2;
        Object.Destroy(walled.gameObject);
        Object.Destroy(open.gameObject);
        Object.Destroy(shared.gameObject);
        Host.Frame(90);
        Assert.Equal(0, Shots("Shot"));
        Assert.True(rotating.transform.forward == Vector3.forward);
        rotating.range = 9;
        Host.Frame(1);
        Assert.True(rotating.transform.forward == Vector3.back);
        Host.Frame(130);
        Assert.Contains("death", Sounds);
        Assert.False(player.activeSelf);
        Host.Frame(150);
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void FallingIntoTheEndOfTheMapOrOntoAResetSurfaceReloadsTheScene()
    {
        // An EndOfMap trigger sits at y -3 under the empty cell at x 1. Rolling off the floor
        // drops the cube into it, and within 90 frames Player is a different object.
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        Level.Block("EndOfMap", "EndOfMap", new Vector3(1, -3, 0), true).AddComponent<EndOfMapController>();
        Hold(14, KeyCode.S);
        Hold(90);
        Assert.NotSame(player, GameObject.Find("Player"));

        player = Cube("Level1", new Vector3(0, 1, 0), Row(0, 0));
        // A plain ground block with ResetAfterFall at y -2 also gives a new Player, within 50
        // frames of landing.
        Level.Block("Ground", "Untagged", new Vector3(1, -2, 0)).AddComponent<ResetAfterFall>();
        Hold(14, KeyCode.S);
        Hold(50);
        Assert.NotSame(player, GameObject.Find("Player"));
    }

    [Fact]
    public void AHintGrowsWhileThePlayerIsInsideBobsAtItsSpeedAndFacesTheCamera()
    {
        // The hint trigger covers the cell at x 1, and its text hangs two cells above it.
        Cube("Level1", new Vector3(0, 1, 0), Row(0, 1));
        GameObject text = Level.Make("Hint Text", position: new Vector3(1, 3, 0));
        HelpScript hint = Level.Block("Hint", "Untagged", new Vector3(1, 1, 0), true).AddComponent<HelpScript>();
        hint.text = text;
        hint.speed = 3;
        // Outside the trigger the text is scaled to zero, and after ten frames at speed 3 it has
        // bobbed up to y 3.5.
        Host.Frame(1);
        Assert.True(text.transform.localScale == Vector3.zero);
        Host.Frame(9);
        At(new Vector3(1, 3.5f, 0), text);
        // After 40 frames inside the trigger, the text is full size and its forward points at Main
        // Camera to within 0.01.
        Hold(14, KeyCode.S);
        Hold(40);
        Assert.True(text.transform.localScale == new Vector3(1, 1, 1));
        Vector3 toCamera = GameObject.Find("Main Camera").transform.position - text.transform.position;
        Assert.True(Vector3.Distance(text.transform.forward, Vector3.Normalize(toCamera)) < 0.01f);
        // Leaving the trigger shrinks the text back to zero within 50 frames.
        Hold(14, KeyCode.Z);
        Hold(50);
        Assert.True(text.transform.localScale == Vector3.zero);
    }

    [Fact]
    public void TheTutorialHologramReplaysItsMovesAndFollowsAMovingWall()
    {
        // The cube stands at (10, 1, 10), away from the cells the hologram uses.
        Cube("Level1", new Vector3(10, 1, 10), new Vector3(10, 0, 10));
        GameObject floor = Level.Make("Floor"), wall = Level.Make("Wall");
        GameObject hologram = Level.Make("Tutorial Hologram", position: new Vector3(2, 1, 2));
        var tutorial = hologram.AddComponent<HologramTutoController>();
        tutorial.floor = floor;
        tutorial.wall = wall;
        tutorial.hologramOriginal = Level.Make("Hologram");
        tutorial.lineOriginal = Level.Make("Line");
        tutorial.lineOriginal.AddComponent<LineRenderer>();
        Host.Prefab(tutorial.hologramOriginal);
        Host.Prefab(tutorial.lineOriginal);
        tutorial.LaunchHologramTest = true;
        Host.Frame(110);
        // Moving the wall after 110 frames must change where the hologram ends: 300 frames later
        // it is at (0, 2, -6).
        wall.transform.position = new Vector3(1, 0, 0);
        Host.Frame(300);
        At(new Vector3(2 + 1 - 3, 2, 2 - 4 - 1 - 3), hologram);
    }
}
