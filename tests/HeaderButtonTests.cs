/*
 * Checks the window's three header buttons: hovered icons, full screen, and close. Clicks are made
 * by turning a button's world position into mouse commands through Play's helpers.
 */
using UnityEngine;
using Xunit;

public class HeaderButtonTests : Play
{
    [Fact]
    public void PointerOverTheControlsShowsTheirHoveredIcons()
    {
        var ui = Document.controlWindow.controlWindowUi;
        Run(MouseAt(ButtonOf(Document, ActionButton.Close)));
        // Hovering any one control switches all three buttons to their hovered icons.
        Assert.Equal(ui.hoveredIcons, ui.buttons.ConvertAll(b => b.image.sprite));

        Run("mouse 100 100");
        Assert.All(ui.buttons, b => Assert.Same(ui.defaultIcon, b.image.sprite));
    }

    /// <summary>
    /// The test runs once in each input state. "pan 0 0" leaves the player in trackpad mode and
    /// "scroll 1" switches it to mouse mode.
    /// </summary>
    [Theory]
    [InlineData("pan 0 0")] // the player starts in the trackpad state
    [InlineData("scroll 1")]
    public void FullScreenButtonFillsTheScreenStopsInputAndGoesBack(string inputState)
    {
        var window = Document;
        Run(inputState, "frames 30");
        var camera = Player.transform.position;
        Click(ButtonOf(window, ActionButton.FullScreen));
        Assert.True(Manager.controlHeaderState.isFullScreen);
        // In full screen the window sits 9.3 units ahead of the camera and 0.25 below it, with its
        // header at scale 1.
        AssertNear(camera + new Vector3(0, -0.25f, 9.3f), window.transform.position);
        AssertNear(Vector3.one, window.headerEntity.transform.localScale);

        // Every kind of input is sent while in full screen, and the camera is expected not to
        // move.
        Run("scroll 120", "pinch 0.5", "pan 50 50", "mouse 100 100", "down right", "mouse 300 300", "up right", "pan 0 0", "pinch 0", "frames 20");
        AssertNear(camera, Player.transform.position);

        Click(ButtonOf(window, ActionButton.FullScreen));
        Assert.False(Manager.controlHeaderState.isFullScreen);
        Assert.Same(Scene.mainWorkspace.transform, window.transform.parent);
        AssertNear(Vector3.zero, window.transform.position);
        Run("scroll 120", "frames 40");
        // After full screen ends, input works again: one wheel step moves the camera more than 4
        // units forward.
        Assert.True(Player.transform.position.z > camera.z + 4);
    }

    [Fact]
    public void CloseButtonSavesTheTitleAndDestroysTheWindow()
    {
        var window = Document;
        window.headerEntity.title.text = "Notes";
        Click(ButtonOf(window, ActionButton.Close));

        // The edited title is saved under the window's name, "Document 1".
        Assert.Equal("Notes", Manager.workspaceController.savedTitles["Document 1"]);
        // After Destroy, Unity's overloaded equality makes the window compare equal to null.
        Assert.True(window == null);
        // Nothing is left for a ray from the camera to hit, and the state lists no Document
        // window.
        Assert.False(Physics.Raycast(new Ray(Player.transform.position, Vector3.forward), out _, Mathf.Infinity, -1));
        Assert.DoesNotContain("window Document", Host.Show());
    }
}
