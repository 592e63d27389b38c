/*
 * Tests window spawning with the 1 key. The new Browser window appears 20 units ahead of the
 * camera in the main workspace, and only its own close button closes it. In full screen the key
 * spawns nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnTests : Play
{
    [Fact]
    public void PressingOneSpawnsALiveWindowInFrontOfTheCamera()
    {
        Run("down Alpha1", "up Alpha1", "frames 1");

        var spawned = GameObject.Find("Browser(Clone)").GetComponent<WindowEntity>();
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Window").Length);
        Assert.Same(Scene.mainWorkspace.transform, spawned.transform.parent);
        // The state line shows z -10, so the camera here is at z -30.
        AssertNear(Player.mainCamera.transform.position + new Vector3(0, 0, 20), spawned.transform.position);
        Assert.Same(Scene.mainWorkspace.GetComponent<WorkspaceEntity>(), spawned.workspaceEntity);
        Assert.True(Physics.Raycast(new Ray(Player.transform.position, Vector3.forward), out var hit, Mathf.Infinity, -1));
        // The ray from the camera hits the spawned window's collider first, because the spawned
        // window is in front of the Document.
        Assert.Same(spawned.boxCollider, hit.collider);
        Assert.Contains("window Browser(Clone): parent Main Workspace position (0.00, 0.00, -10.00)", Host.Show());

        // its own close button closes it, not the window the scene started with
        Click(ButtonOf(spawned, ActionButton.Close));
        Assert.True(spawned == null);
        Assert.False(Document == null);

        // Full screen is entered first, so the second press of 1 leaves one window.
        Click(ButtonOf(Document, ActionButton.FullScreen));
        Run("down Alpha1", "up Alpha1", "frames 1");
        Assert.Single(GameObject.FindGameObjectsWithTag("Window"));
    }
}
