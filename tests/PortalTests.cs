/*
 * Tests the portal. A pinch at the enter trigger moves the camera into the nested workspace and
 * makes it current, and a reverse pinch brings it back out to a fixed point. Separately, the
 * portal camera is expected to keep the main camera's offset from the trigger and to render to a
 * texture the size of the display.
 */
using UnityEngine;
using Xunit;

public class PortalTests : Play
{
    [Fact]
    public void PinchingThroughThePortalEntersTheNestedWorkspaceAndBackOut()
    {
        // the portal's enter trigger is at (40, 0, -10), its receiver in the nested workspace at (3000, 0, -30)
        Run("pan -50 0", "frames 17", "pan 0 0", "frames 30");
        float x = Player.transform.position.x;
        Run("pinch 1", "frames 10");
        Assert.Same(Scene.nestedWorkspace, Manager.workspaceController.currentWorkspace);
        var teleported = Player.transform.position;
        // The camera keeps its x offset from the trigger: it arrives at 3000 + (x - 40) and z -28.
        AssertNear(new Vector3(3000 + x - 40, 0, -28), teleported, 0.1f);
        Run("frames 20");
        AssertNear(teleported, Player.transform.position);

        Run("pinch -1", "frames 10");
        Assert.Same(Scene.mainWorkspace, Manager.workspaceController.currentWorkspace);
        AssertNear(new Vector3(40, 0, -25), Player.transform.position);
        // The nested workspace records 3000 - teleported.x, which equals 40 - x.
        Assert.Equal(3000 - teleported.x, Scene.nestedWorkspace.GetComponent<WorkspaceEntity>().lastCameraPosition.x, 2);
        Run("frames 20");
        AssertNear(new Vector3(40, 0, -25), Player.transform.position);
    }

    [Fact]
    public void PortalCameraFollowsThePlayerAndRendersToADisplaySizedTexture()
    {
        Run("pan 20 10", "frames 10");
        var offset = Player.mainCamera.transform.position - new Vector3(40, 0, -10);
        // The portal camera is placed at the receiver plus the main camera's offset from the enter
        // trigger.
        AssertNear(new Vector3(3000, 0, -30) + offset, Scene.portalCamera.transform.position);

        var portal = GameObject.Find("Portal").GetComponent<PortalEntity>();
        var texture = portal.portalCamera.targetTexture;
        Assert.Equal((1920, 1080), (texture.width, texture.height));
        Assert.Same(texture, portal.portalRenderer.materials[0].mainTexture);
    }
}
