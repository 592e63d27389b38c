/*
 * Tests window handling in trackpad mode, the starting state. A click on the header picks the
 * window up and turns off its colliders. Pans then carry the window, a pinch leaves it, and Escape
 * puts it back, with the colliders turned on again some frames later. A double tap lets a vertical
 * pan move the window in depth, and a carried window is brought in front of one it overlaps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackpadWindowTests : Play
{
    /// <summary>
    /// True only when the window's own collider and every border collider are enabled.
    /// </summary>
    static bool CollidersOn(WindowEntity window) => window.boxCollider.enabled && window.borders.All(b => b.GetComponent<BoxCollider>().enabled);

    [Fact]
    public void ClickedHeaderIsCarriedByPansLeftByPinchesAndPutBackByEsc()
    {
        var window = Document;
        Click(Header(window));
        Assert.Same(Player.transform, window.transform.parent);
        Assert.False(window.boxCollider.enabled || window.borders.Any(b => b.GetComponent<BoxCollider>().enabled));
        Assert.Equal(ControlWindowState.Selected, window.controlWindow.controlWindowUi.controlWindowState);

        // The window follows the camera's x while it is carried.
        Run("pan -50 0", "frames 5", "pan 0 0", "frames 20");
        Assert.Equal(Player.transform.position.x, window.transform.position.x, 3);
        Assert.True(window.transform.position.x > 10);

        Run("pinch 0.1");
        Assert.Same(Scene.mainWorkspace.transform, window.transform.parent);
        // Escape puts the window back at z 0 in the Default state, but its colliders stay off for
        // a while.
        Run("pan -50 0", "frames 3", "down Escape", "up Escape", "pan 0 0");
        var camera = Player.transform.position;
        Assert.Same(Scene.mainWorkspace.transform, window.transform.parent);
        Assert.Equal(0, window.transform.position.z, 3);
        Assert.Equal(ControlWindowState.Default, window.controlWindow.controlWindowUi.controlWindowState);
        Assert.False(CollidersOn(window));
        // After 13 frames the colliders are on again, and the camera hasn't moved since the
        // put-back.
        Run("frames 13");
        Assert.True(CollidersOn(window));
        AssertNear(camera, Player.transform.position);
    }

    [Fact]
    public void DoubleTapMakesAVerticalPanMoveWindowAndCameraInDepth()
    {
        var window = Document;
        Run(MouseAt(Header(window)), "down left", "up left", "down left", "up left", "pan 0 -5", "frames 30");
        // During the vertical pan the window stays 30 units ahead of the camera.
        Assert.Equal(Player.transform.position.z + 30, window.transform.position.z, 3);
        Assert.True(window.transform.position.z > 4);

        Run("pan 0 0", "down Escape", "up Escape", "frames 20");
        float depth = window.transform.position.z;
        Assert.Same(Scene.mainWorkspace.transform, window.transform.parent);
        Assert.True(depth > 4);
        Run("frames 20");
        // The depth set by the pan is kept after Escape.
        Assert.Equal(depth, window.transform.position.z, 3);
    }

    [Fact]
    public void CarriedWindowComesInFrontOfTheOneItOverlapsAndGoesBackToItsDepthWhenTheOtherIsTaken()
    {
        Run("down Alpha1", "up Alpha1");
        var other = GameObject.Find("Browser(Clone)");
        Click(Header(Document));

        // While the Document is carried over the spawned window, the Document is expected at z -20
        // and the spawned one at z -8.
        Assert.Equal(-20, Document.transform.position.z, 3);
        Assert.Equal(-8, other.transform.position.z, 3);

        Run("frames 30");
        Click(Header(other.GetComponent<WindowEntity>()));
        Run("frames 30");
        Assert.Same(Player.transform, other.transform.parent);
        // Once the other window is taken, the Document goes back to z 0.
        Assert.Equal(0, Document.transform.position.z, 3);
    }
}
