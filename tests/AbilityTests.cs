/*
 * Checks the player's abilities by holding keys with Play's helpers and then asserting positions,
 * components, speeds and camera state. It covers a blink aimed with LeftControl, the T swap
 * between cube and sphere, and the camera's follow, zoom, quarter turn and free flight. It also
 * covers the key map for each camera quadrant. Shapes looks up the PlayerShapeController on the
 * object tagged LevelRules, so the swap test can check that it tracks each newly made player.
 */
using UnityEngine;
using Xunit;
using static Play;

public class AbilityTests
{
    static PlayerShapeController Shapes => GameObject.FindWithTag("LevelRules").GetComponent<PlayerShapeController>();

    [Fact]
    public void BlinkMovesThePlayerToAFreeCellThreeAwayButNotIntoASolidOne()
    {
        // Row(-3, 3) with the wall at x = 3 gives two targets three cells away: the +x one is
        // solid and the -x one is free.
        GameObject player = Cube("Level1", new Vector3(0, 1, 0), Row(-3, 3));
        Level.Block("Wall", "Wall", new Vector3(3, 1, 0));
        Hold(2);
        Hold(1, KeyCode.LeftControl);
        GameObject hologram = GameObject.Find("Hologram(Clone)");
        LineRenderer line = GameObject.Find("Line(Clone)").GetComponent<LineRenderer>();
        At(new Vector3(0, 1, 0), hologram);
        // S aims toward the wall side, so the hologram and the player both stay at the origin; Z
        // then puts the hologram on x = -3.
        Hold(3, KeyCode.S);
        At(new Vector3(0, 1, 0), hologram);
        At(new Vector3(0, 1, 0), player);
        Hold(1);
        Hold(1, KeyCode.Z);
        At(new Vector3(-3, 1, 0), hologram);
        Assert.True(line.GetPosition(1) == new Vector3(-3, 1, 0) && line.GetPosition(0) == new Vector3(0, 1, 0));
        // A second LeftControl carries out the blink and removes both clones.
        Hold(1, KeyCode.LeftControl);
        Hold(2);
        At(new Vector3(-3, 1, 0), player);
        Assert.Null(GameObject.Find("Hologram(Clone)"));
        Assert.Null(GameObject.Find("Line(Clone)"));
    }

    [Fact]
    public void TTurnsTheCubeIntoASphereThatAcceleratesBrakesFlipsGravityAndTurnsBack()
    {
        GameObject cube = Cube("Level1", new Vector3(0, 1, 0), Row(-10, 10));
        // At XNZP the quadrant table in the theory below gives moveXP = Q, which is checked next.
        GameObject.Find("Main Camera").GetComponent<CameraController>().relative_position = CameraController.CameraRelativePosition.XNZP;
        Hold(2);
        Hold(1, KeyCode.T);
        Hold(1);
        GameObject sphere = GameObject.Find("Player");
        var controller = sphere.GetComponent<PlayerSphereController>();
        Assert.NotNull(controller);
        Assert.Same(sphere, Shapes.Player);
        At(new Vector3(0, 1, 0), sphere);
        Assert.Equal(KeyCode.Q, controller.moveXP);
        Level.Block("Wall", "Wall", new Vector3(-1, 1, 0));
        Hold(1, KeyCode.G);
        // After G the sphere passes through the wall block at x = -1, stepping to -1, -2 and -3 in
        // turn.
        for (int x = -1; x >= -3; x--)
        {
            Hold(1, controller.moveXN);
            Hold(1);
            At(new Vector3(x, 1, 0), sphere);
        }
        Hold(3, controller.moveXP);
        Hold(1, KeyCode.G);
        Hold(1);
        At(new Vector3(0, 1, 0), sphere);
        Rigidbody rb = sphere.GetComponent<Rigidbody>();
        // The asserted speeds fit 1 per frame while Q is held (3 after 3 frames) and a cap of 7.
        // With LeftShift the cap is 14, and the first released frame gives 14 × 0.8 = 11.2.
        Hold(3, KeyCode.Q);
        Assert.Equal(3f, rb.velocity.x, 3);
        Hold(10, KeyCode.Q);
        Assert.Equal(7f, rb.velocity.x, 3);
        Hold(10, KeyCode.LeftShift, KeyCode.Q);
        Assert.Equal(14f, rb.velocity.x, 3);
        Hold(1);
        Assert.Equal(11.2f, rb.velocity.x, 3);
        Hold(30);
        Hold(1, KeyCode.F);
        Assert.True(Physics.gravity.y > 0);
        float y = sphere.transform.position.y;
        Hold(10);
        Assert.True(sphere.transform.position.y > y);
        Hold(1, KeyCode.T);
        Hold(1);
        Assert.NotNull(GameObject.Find("Player").GetComponent<PlayerController>());
        Assert.Same(GameObject.Find("Player"), Shapes.Player);
    }

    [Fact]
    public void TheCameraFollowsZoomsTurnsAQuarterRemappingTheKeysAndFliesFree()
    {
        GameObject player = Example();
        Transform camera = GameObject.Find("Main Camera").transform;
        var follow = camera.GetComponent<CameraController>();
        Hold(14, KeyCode.S);
        Assert.True(camera.position == player.transform.position + new Vector3(6, 6, 6));
        // Zoom stops at three times the offset length, 3 × |(6, 6, 6)| ≈ 31.18, and idle frames
        // bring it back to (6, 6, 6).
        Hold(50, KeyCode.DownArrow);
        Assert.Equal(3 * new Vector3(6, 6, 6).magnitude, follow.offset.magnitude, 3);
        Hold(50);
        Assert.True(follow.offset == new Vector3(6, 6, 6));
        // A quarter turn swings the offset from (6, 6, 6) to (6, 6, -6), sets XPZN and remaps the
        // keys to Q, S, D, Z.
        Hold(1, KeyCode.RightArrow);
        Assert.True(follow.is_rotating);
        Hold(60);
        Assert.False(follow.is_rotating);
        Assert.True(follow.offset == new Vector3(6, 6, -6), follow.offset.ToString());
        Assert.Equal(CameraController.CameraRelativePosition.XPZN, follow.relative_position);
        var keys = player.GetComponent<PlayerController>();
        Assert.Equal((KeyCode.Q, KeyCode.S, KeyCode.D, KeyCode.Z), (keys.moveXN, keys.moveZN, keys.moveXP, keys.moveZP));
        Hold(14, KeyCode.Z);
        At(new Vector3(1, 1, 1), player);

        Hold(1, KeyCode.P);
        Hold(20, KeyCode.I);
        Assert.True(camera.position.z > player.transform.position.z - 6 + 3);
        Hold(1, KeyCode.P);
        Hold(3);
        Assert.True(camera.position == player.transform.position + new Vector3(6, 6, -6));
    }

    /// <summary>
    /// Each quarter turn shifts the four keys one place: XPZP's Z, Q, S, D becomes D, Z, Q, S at
    /// XNZP, and so on round the table.
    /// </summary>
    [Theory]
    [InlineData(CameraController.CameraRelativePosition.XPZP, KeyCode.Z, KeyCode.Q, KeyCode.S, KeyCode.D)]
    [InlineData(CameraController.CameraRelativePosition.XNZP, KeyCode.D, KeyCode.Z, KeyCode.Q, KeyCode.S)]
    [InlineData(CameraController.CameraRelativePosition.XNZN, KeyCode.S, KeyCode.D, KeyCode.Z, KeyCode.Q)]
    [InlineData(CameraController.CameraRelativePosition.XPZN, KeyCode.Q, KeyCode.S, KeyCode.D, KeyCode.Z)]
    public void KeyControllerMapsTheMoveKeysForEachCameraQuadrant(CameraController.CameraRelativePosition at, KeyCode xn, KeyCode zn, KeyCode xp, KeyCode zp)
    {
        World("Level1");
        GameObject camera = Level.Make("Main Camera", "MainCamera");
        camera.AddComponent<CameraController>().relative_position = at;
        GameObject player = Level.Make("Player", "Player");
        var controller = player.AddComponent<PlayerController>();
        player.AddComponent<KeyController>().UpdateKeys();
        Assert.Equal((xn, zn, xp, zp), (controller.moveXN, controller.moveZN, controller.moveXP, controller.moveZP));
    }
}
