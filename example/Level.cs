using UnityEngine;

/// <summary>
/// Builds the example's level in code (scene files are not written), with the objects that the
/// scripts look up by name and tag. The tests build their small scenes from the same parts.
/// </summary>
public static class Level
{
    public static GameObject Make(string name, string tag = "Untagged", Vector3 position = default, Transform parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    public static GameObject Block(string name, string tag, Vector3 position, bool trigger = false, Transform parent = null)
    {
        GameObject go = Make(name, tag, position, parent);
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    public static Material Material(string name) => new Material(Shader.Find("Standard")) { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Prefab(GameObject go)
    {
        Host.Prefab(go);
        return go;
    }

    /// <summary>
    /// What every level needs: the save (first, so that it has read its file when the rules
    /// start; made only while none exists, since it is kept across loads), the rules
    /// (TransitionController, LevelRulesController, GravityController, PlayerShapeController, in
    /// that order), audio, camera, particles and the transition canvas.
    /// The camera starts six cells up and along +x and +z from the player and, with follow, follows it.
    /// </summary>
    public static GameObject Rules(Vector3 playerStart, bool follow = true)
    {
        if (GameObject.Find("SaveController") == null) Make("SaveController").AddComponent<Save>();
        GameObject rules = Make("LevelRules", "LevelRules");
        rules.AddComponent<TransitionController>();
        rules.AddComponent<LevelRulesController>().done = Material("done");
        rules.AddComponent<GravityController>();
        PlayerShapeController shapes = rules.AddComponent<PlayerShapeController>();
        shapes.cube = Prefab(Cube(Vector3.zero));
        shapes.sphere = Prefab(Sphere());

        GameObject audio = Make("AudioController");
        audio.AddComponent<AudioSource>();
        AudioController clips = audio.AddComponent<AudioController>();
        clips.deathSound = Clip("death");
        clips.objectivesSound = Clip("objectives");
        clips.rollSound = Clip("roll");
        clips.jC = Clip("jc");
        clips.teleport = Clip("teleport");
        clips.click = Clip("click");
        clips.splash = Clip("splash");
        clips.leaf = Clip("leaf");

        GameObject camera = Make("Main Camera", "MainCamera", playerStart + new Vector3(6, 6, 6));
        camera.AddComponent<Camera>();
        if (follow) camera.AddComponent<CameraController>();
        Make("Gravity Particles").AddComponent<ParticleSystem>();
        Make("Gravity SubParticles").AddComponent<ParticleSystem>();
        GameObject canvas = Make("TransitionCanvas", "TransitionCanvas");
        Make("Image", parent: canvas.transform);
        return rules;
    }

    /// <summary>
    /// The cube's body, named and tagged Player: its skin (a trigger, so that god mode, which makes
    /// only the body's own collider a trigger, passes through geometry), its kinematic core, which
    /// blink sweeps, and six detectors one cell away.
    /// </summary>
    public static GameObject Body(Vector3 position)
    {
        GameObject player = Make("Player", "Player", position);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<MeshRenderer>();
        Block("PlayerSkin", "PlayerSkin", position, true, player.transform);
        GameObject core = Make("PlayerCore", position: position, parent: player.transform);
        core.AddComponent<Rigidbody>().isKinematic = true;
        core.AddComponent<BoxCollider>();
        GameObject detectors = Make("Detectors", position: position, parent: player.transform);
        detectors.AddComponent<DetectorController>();
        Sensor<DetectorXN>(detectors, new Vector3(-1, 0, 0));
        Sensor<DetectorXP>(detectors, new Vector3(1, 0, 0));
        Sensor<DetectorYN>(detectors, new Vector3(0, -1, 0));
        Sensor<DetectorYP>(detectors, new Vector3(0, 1, 0));
        Sensor<DetectorZN>(detectors, new Vector3(0, 0, -1));
        Sensor<DetectorZP>(detectors, new Vector3(0, 0, 1));
        return player;
    }

    /// <summary>The cube player: its body with PlayerController, BlinkAbility, KeyController and DeathController.</summary>
    public static GameObject Cube(Vector3 position)
    {
        GameObject player = Body(position);
        player.AddComponent<PlayerController>();
        BlinkAbility blink = player.AddComponent<BlinkAbility>();
        blink.hologramOriginal = Prefab(Make("Hologram"));
        blink.lineOriginal = Prefab(Make("Line"));
        blink.lineOriginal.AddComponent<LineRenderer>();
        player.AddComponent<KeyController>();
        player.AddComponent<DeathController>().remains = Prefab(Make("Remains"));
        return player;
    }

    static void Sensor<T>(GameObject detectors, Vector3 offset) where T : MonoBehaviour
    {
        GameObject sensor = Block(typeof(T).Name, "Untagged", detectors.transform.position + offset, true, detectors.transform);
        sensor.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        sensor.AddComponent<T>();
    }

    /// <summary>The sphere player, also named Player, for the shape change; its skin is a trigger, as the cube's is.</summary>
    public static GameObject Sphere()
    {
        GameObject player = Make("Player", "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>();
        player.AddComponent<MeshRenderer>();
        player.AddComponent<PlayerSphereController>();
        player.AddComponent<KeyController>();
        player.AddComponent<DeathController>().remains = Prefab(Make("Remains"));
        GameObject skin = Make("PlayerSkin", "PlayerSkin", parent: player.transform);
        skin.AddComponent<SphereCollider>().isTrigger = true;
        return player;
    }

    /// <summary>The exit to nextLevel, with its particles, and the objectives to collect first.</summary>
    public static ExitController Exit(Vector3 at, string nextLevel, params Vector3[] objectives)
    {
        GameObject parent = Make("Objectives");
        foreach (Vector3 objective in objectives)
            Block("Objective", "Untagged", objective, true, parent.transform).AddComponent<ObjectiveController>();
        GameObject particles = Make("ExitParticles", position: at);
        ExitController exit = Block("Exit", "Untagged", at, true).AddComponent<ExitController>();
        exit.nextLevel = nextLevel;
        exit.mat = Material("open exit");
        exit.system = particles.AddComponent<ParticleSystem>();
        return exit;
    }

    /// <summary>
    /// Level1: a 5 by 3 floor, a Wall, a WallClimb, one ceiling block over the start, two
    /// objectives and the exit to Level2. Returns the player.
    /// </summary>
    public static GameObject Build()
    {
        var start = new Vector3(0, 1, 0);
        Rules(start);
        for (int x = -1; x <= 3; x++)
            for (int z = -1; z <= 1; z++)
                Block("Floor", "Floor", new Vector3(x, 0, z));
        Block("Ceiling", "Floor", new Vector3(0, 3, 0));
        Block("Wall", "Wall", new Vector3(1, 1, -1));
        Block("WallClimb", "WallClimb", new Vector3(2, 1, 0));
        Exit(new Vector3(-1, 1, 1), "Level2", new Vector3(3, 1, 1), new Vector3(1, 1, 1));
        return Cube(start);
    }
}
