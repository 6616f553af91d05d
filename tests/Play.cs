using UnityEngine;
using Xunit;

// The engine is one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Helpers that play the host's part.</summary>
static class Play
{
    /// <summary>Holds the keys for that many frames.</summary>
    public static void Hold(int frames, params KeyCode[] keys)
    {
        Host.Hold(keys);
        Host.Frame(frames);
    }

    public static void At(Vector3 expected, GameObject go) =>
        Assert.True(go.transform.position == expected, $"{go.name} at {go.transform.position}, expected {expected}");

    /// <summary>A scene of its own: the level's rules, Floor blocks at the given cells and the cube on start.</summary>
    public static GameObject Cube(Vector3 start, params Vector3[] floor)
    {
        Host.Start("Level1");
        Level.Rules(start);
        foreach (Vector3 at in floor) Level.Block("Floor", "Floor", at);
        return Level.Cube(start);
    }
}
