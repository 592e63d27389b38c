/*
 * Drives the camera through typed commands: wheel steps, a right-button drag and its glide, and
 * trackpad pinches and pans. Each test checks the camera's position after a set number of frames,
 * starting from the fresh scene that Play builds.
 */
using UnityEngine;
using Xunit;

public class CameraTests : Play
{
    [Fact]
    public void WheelStepsZoomAlongForwardAndStopInFrontOfAWindow()
    {
        Run("scroll 120", "frames 40");
        Assert.Equal(InputState.Mouse, Player.inputState);
        AssertNear(new Vector3(0, 0, -25.2f), Player.transform.position);

        // A -60 step moves the camera back 2.4 from z -25.2, so the expected z is -27.6.
        Run("scroll -60", "frames 40");
        AssertNear(new Vector3(0, 0, -27.6f), Player.transform.position);

        // the window's centre is at z 0 and its scale 1
        Run("scroll 1000", "frames 60");
        // A large wheel step would pass the window, but the camera is expected to stop at z -1,
        // one unit in front of the window's centre.
        AssertNear(new Vector3(0, 0, -1), Player.transform.position);
    }

    [Fact]
    public void RightDragPansAgainstTheDragGlidesOnAndKeepsAboveTheFloor()
    {
        // A 100-pixel drag to the left moves the camera 4 units toward +x, against the drag.
        Run("mouse 960 540", "down right", "mouse 860 540");
        AssertNear(new Vector3(4, 0, -30), Player.transform.position);

        Run("up right");
        // The release frame moves the camera 4 units further. After that it glides and comes to
        // rest: ten more frames change x by less than 0.001.
        AssertNear(new Vector3(8, 0, -30), Player.transform.position);
        Run("frames 100");
        float glided = Player.transform.position.x;
        Assert.InRange(glided, 24, 28);
        Run("frames 10");
        Assert.Equal(glided, Player.transform.position.x, 3);

        // the floor's top is at y -19.5: no lower than floor + 10, unless the line, here of the glide, reaches the floor
        Run("mouse 960 540", "down right", "mouse 960 915");
        // The drag is expected to hold the camera at y -10. The glide after release then ends at
        // the floor's top, y -19.5.
        Assert.Equal(-10, Player.transform.position.y, 3);
        Run("up right");
        Assert.Equal(-19.5f, Player.transform.position.y, 3);
    }

    [Fact]
    public void TrackpadPinchZoomsAndPansMoveSidewaysAndUp()
    {
        // The pinch value stays set, so it acts on all 40 frames.
        Run("pinch 0.1", "frames 40");
        Assert.Equal(ZoomState.ZoomIn, Player.zoomState);
        AssertNear(new Vector3(0, 0, -26), Player.transform.position);

        Run("pinch -0.05", "frames 40");
        Assert.Equal(ZoomState.ZoomOut, Player.zoomState);
        AssertNear(new Vector3(0, 0, -28), Player.transform.position);

        Run("pan 20 0", "pan 0 0", "frames 40", "pan 0 20", "pan 0.5 0.5", "frames 40");
        // A positive pan x of 20 moved the camera to x -4 and a positive pan y of 20 moved it to y
        // +4.
        AssertNear(new Vector3(-4, 4, -28), Player.transform.position);
    }
}
