/*
 * Tests mouse handling of a window in mouse input mode. Pressing the header picks the window up,
 * moves it, shows the move cursor, and puts it back on a click elsewhere, while a double click
 * lets the wheel change its depth. Dragging a border scales the window within limits, and border
 * object names map to sides.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MouseWindowTests : Play
{
    /// <summary>
    /// The same cursor index that Host.Show prints: 0 for none, otherwise the position in
    /// cursorImages.
    /// </summary>
    static int CursorShown => Cursor.texture == null ? 0 : System.Array.IndexOf(Manager.cursorController.cursorImages, Cursor.texture);

    [Fact]
    public void HeaderPicksUpDragsAndPutsBackTheWindowAndADoubleClickKeepsItsNewDepth()
    {
        var window = Document;
        var header = Header(window);
        // "scroll 1" switches to mouse mode, and 20 frames let the camera settle before the press.
        Run("scroll 1", "frames 20", MouseAt(header), "down left");
        Assert.Same(Player.transform, window.transform.parent);
        Assert.Equal(ControlWindowState.Selected, window.controlWindow.controlWindowUi.controlWindowState);

        // Moving the pointer 3 units right in the header's plane moves the window's centre from x
        // 0 to x 3 and shows cursor 9, the move cursor.
        Run(MouseAt(header + new Vector3(3, 0, 0)));
        Assert.Equal(3, window.transform.position.x, 1);
        Assert.Equal(9, CursorShown);
        Run("up left", "frames 5");
        Assert.Equal(0, CursorShown);
        Assert.True(Player.transform.position.x > 0);

        // A click away from the window puts it back into the workspace at z 0.
        Run("mouse 100 100", "down left", "up left");
        Assert.Same(Scene.mainWorkspace.transform, window.transform.parent);
        Assert.Equal(0, window.transform.position.z, 3);
        Assert.Equal(ControlWindowState.Default, window.controlWindow.controlWindowUi.controlWindowState);

        // After a double click on the header, a 120 wheel step moves the window to z 4.8. The
        // window then keeps that depth when it is put back.
        Run("frames 30", MouseAt(Header(window)), "down left", "up left", "down left", "up left", "scroll 120", "frames 40");
        Assert.Equal(4.8f, window.transform.position.z, 2);
        Run("mouse 100 100", "down left", "up left");
        Assert.Same(Scene.mainWorkspace.transform, window.transform.parent);
        Assert.Equal(4.8f, window.transform.position.z, 2);
    }

    [Fact]
    public void BordersShowTheirCursorAndScaleTheWindowWithinLimits()
    {
        var window = Document;
        // The point (8, 0, 0) lies on the right border, so at scale 1 the window's half-width is
        // 8.
        Run(MouseAt(new Vector3(8, 0, 0)));
        Assert.Equal((int)Border.Right, CursorShown);
        Run(MouseAt(new Vector3(8, 2, -2)));
        Assert.Equal(0, CursorShown);

        // Dragging the right border from x 8 to x 12 widens the window from 16 to 20, so scale x
        // is 1.25. The left edge stays at -8, which puts the centre at 2.
        Run(MouseAt(new Vector3(8, 0, 0)), "down left", MouseAt(new Vector3(12, 0, 0)), "frames 2");
        AssertNear(new Vector3(1.25f, 1, 1), window.transform.localScale);
        Assert.Equal(-8, window.transform.position.x - 8 * 1.25f, 3);
        // The header's children keep a world scale of 1 while the window scales.
        Assert.All(window.headerEntity.transform.Cast<Transform>(), child => AssertNear(Vector3.one, child.lossyScale));
        var title = window.headerEntity.transform.GetChild(1).position.y;
        // The top borders are expected at the same height as the title.
        Assert.All(window.borders.Where(b => b.name.StartsWith("Top")), border => Assert.Equal(title, border.transform.position.y, 3));

        // Dragging far to either side clamps scale x between 0.5 and 3.
        Run("mouse 2500 540", "frames 2");
        Assert.Equal(3, window.transform.localScale.x, 3);
        Run("mouse 0 540", "frames 2", "up left");
        Assert.Equal(0.5f, window.transform.localScale.x, 3);
    }

    [Fact]
    public void BorderNamesMapToTheirSides()
    {
        Assert.Equal(Border.Top, BorderHelper.GetBorder("Top"));
        Assert.Equal(Border.BottomRight, BorderHelper.GetBorder("BottomRight"));
        // A name that is not a side, here the header's, maps to None.
        Assert.Equal(Border.None, BorderHelper.GetBorder("Header"));
    }
}
