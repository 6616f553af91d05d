/*
 * Checks the single-player cube's movement frame by frame: ordinary and sprint rolls, walls,
 * falling with no floor, climbing, rolling back and freezing, god-mode flight, and gravity flips
 * by key or by countdown. Rolls counts roll sounds at volume 0.03, and the tests use it to tell
 * finished rolls from blocked, falling or unfinished ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MovementTests
{
    /// <summary>
    /// The volume is compared exactly as a float, so only sounds played at exactly 0.03f count.
    /// </summary>
    static int Rolls => Host.Sounds.Count(s => s.clip == "roll" && s.volume == 0.03f);

    [Fact]
    public void EachMoveKeyRollsOneCellInTwelveFramesWithTheRollSound()
    {
        GameObject player = Example();
        // At frame six the cube is half a cell along and no roll sound has played yet; the sound
        // counts only once the roll is done.
        Hold(6, KeyCode.S);
        Assert.Equal(0.5f, player.transform.position.x, 2);
        Assert.Equal(0, Rolls);
        Hold(8, KeyCode.S);
        At(new Vector3(1, 1, 0), player);
        Assert.Equal(1, Rolls);
        // S and Z move along +x and -x, D and Q along +z and -z. After the four rolls the cube is
        // back at its start.
        Hold(14, KeyCode.Z);
        At(new Vector3(0, 1, 0), player);
        Hold(14, KeyCode.D);
        At(new Vector3(0, 1, 1), player);
        Hold(14, KeyCode.Q);
        At(new Vector3(0, 1, 0), player);
        Assert.Equal(4, Rolls);
    }

    [Fact]
    public void SprintRollTakesSixFrames()
    {
        GameObject player = Example();
        // With LeftShift held, the same cell takes six frames, so the cube is halfway at frame
        // three.
        Hold(3, KeyCode.LeftShift, KeyCode.S);
        Assert.Equal(0.5f, player.transform.position.x, 2);
        Hold(5, KeyCode.LeftShift, KeyCode.S);
        At(new Vector3(1, 1, 0), player);
    }

    [Fact]
    public void WallBlocksTheRoll()
    {
        GameObject player = Example();
        Hold(14, KeyCode.S);
        // In the Example layout, Q from (1, 1, 0) is blocked and only the first roll's sound
        // plays.
        Hold(14, KeyCode.Q);
        At(new Vector3(1, 1, 0), player);
        Assert.Equal(1, Rolls);
    }

    [Fact]
    public void WithNoFloorTheCubeFallsAndCannotRollMeanwhile()
    {
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), new Vector3(0, 0, 0), new Vector3(1, -2, 0), new Vector3(2, -2, 0));
        // After 34 frames with S still held, the cube is mid-fall at x 1 and has not rolled on to
        // x 2. It rests at (1, -1, 0) on the lower floor, and no roll sound counts, not even for
        // the step off the edge.
        Hold(34, KeyCode.S);
        Assert.Equal(1f, player.transform.position.x);
        Assert.InRange(player.transform.position.y, -0.9f, 0.9f);
        Hold(30);
        At(new Vector3(1, -1, 0), player);
        Assert.Equal(0, Rolls);
    }

    [Fact]
    public void HoldingTheKeyClimbsOntoAWallClimb()
    {
        GameObject player = Example();
        Hold(14, KeyCode.S);
        // Keeping S held for the next roll climbs the cube onto (2, 2, 0), and ten idle frames
        // leave it there. The climb plays the second roll sound.
        Hold(23, KeyCode.S);
        At(new Vector3(2, 2, 0), player);
        Hold(10);
        At(new Vector3(2, 2, 0), player);
        Assert.Equal(2, Rolls);
    }

    [Fact]
    public void ReleasingPartWayRollsBackAndLeftControlFreezes()
    {
        GameObject player = Example();
        Hold(14, KeyCode.S);
        // Eight frames into the climb the cube is above y 1.5. LeftControl freezes it there even
        // with S held, and releasing both keys rolls it back to (1, 1, 0) within 12 frames.
        Hold(8, KeyCode.S);
        Vector3 part = player.transform.position;
        Assert.True(part.y > 1.5f);
        Hold(10, KeyCode.S, KeyCode.LeftControl);
        At(part, player);
        Hold(12);
        At(new Vector3(1, 1, 0), player);
    }

    [Fact]
    public void GodModeFliesOneUnitAFrameAndTurnsBack()
    {
        GameObject player = Example();
        // G turns off gravity and makes the collider a trigger. Each frame of S, Space or
        // LeftShift then moves the cube one cell: three along x, two up and one down, ending at
        // (3, 2, 0) with PlayerCore following.
        Hold(1, KeyCode.G);
        Assert.False(player.GetComponent<Rigidbody>().useGravity);
        Assert.True(player.GetComponent<Collider>().isTrigger);
        Hold(3, KeyCode.S);
        Hold(2, KeyCode.Space);
        Hold(1, KeyCode.LeftShift);
        At(new Vector3(3, 2, 0), player);
        At(new Vector3(3, 2, 0), player.transform.FindChild("PlayerCore").gameObject);
        // Leaving god mode restores gravity and collision, and the cube falls back to (3, 1, 0).
        Hold(1, KeyCode.G);
        Assert.True(player.GetComponent<Rigidbody>().useGravity);
        Assert.False(player.GetComponent<Collider>().isTrigger);
        Hold(40);
        At(new Vector3(3, 1, 0), player);
    }

    [Fact]
    public void FFlipsGravityAndTheCubeFallsToTheCeilingAndBack()
    {
        GameObject player = Example();
        Transform sensorZN = player.transform.GetComponentInChildren<DetectorZN>().transform;
        // F sets gravity to +9.81. In 40 frames the cube reaches (0, 2, 0), turned over so its x
        // and z Euler angles sum to 180, which puts DetectorZN on the +z side; a second F undoes
        // all of it.
        Hold(1, KeyCode.F);
        Assert.Equal(9.81f, Physics.gravity.y, 3);
        Hold(40);
        At(new Vector3(0, 2, 0), player);
        Assert.Equal(180f, player.transform.eulerAngles.x + player.transform.eulerAngles.z, 1);
        Assert.True(sensorZN.position.z > player.transform.position.z);
        Hold(1, KeyCode.F);
        Assert.Equal(-9.81f, Physics.gravity.y, 3);
        Hold(40);
        At(new Vector3(0, 1, 0), player);
        Assert.True(sensorZN.position.z < player.transform.position.z);
    }

    [Fact]
    public void GravityCountdownFlipsEveryCountdownFrames()
    {
        Example();
        var rules = GameObject.FindWithTag("LevelRules");
        var gravity = rules.GetComponent<GravityController>();
        // With a countdown of 10 and gravitySetCountdown on, the gravity type flips on frame 10
        // and flips back on frame 20.
        rules.GetComponent<LevelRulesController>().gravityCountdown = 10;
        rules.GetComponent<LevelRulesController>().gravitySetCountdown = true;
        Host.Frame(9);
        Assert.Equal(GravityController.GravityType.Normal, gravity.gravityType);
        Host.Frame(1);
        Assert.Equal(GravityController.GravityType.Inverted, gravity.gravityType);
        Host.Frame(10);
        Assert.Equal(GravityController.GravityType.Normal, gravity.gravityType);
    }
}
