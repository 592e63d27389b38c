/*
 * Base of the test classes: it rebuilds the example scene before each test and runs commands as a
 * user would type them. Its helpers turn world points into pointer commands and find the scene's
 * manager, camera and Document window. All tests share the static scene, devices and plugin
 * values, so parallel runs are turned off for the whole assembly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs typed commands against the example's scene, as a user would at its prompt.
public abstract class Play
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test starts from a freshly built scene.
    /// </summary>
    protected Play() => Host.Start();

    protected static GameManager Manager => Scene.gameManager;
    protected static CameraController Player => Scene.player;
    protected static WindowEntity Document => GameObject.Find("Document").GetComponent<WindowEntity>();

    protected static void Run(params string[] commands)
    {
        // The lines returned by each command are discarded; tests read the scene directly.
        foreach (var command in commands) Host.Run(command);
    }

    // the command that puts the pointer on a world point (the camera looks along +z)
    protected static string MouseAt(Vector3 point)
    {
        var camera = Player.mainCamera.transform.position;
        // This assumes a 1080-pixel-high screen centred at (960, 540) with a 60-degree vertical
        // view. For a point 30 units ahead of the camera, 540 / (30 × tan 30°) ≈ 31.2 pixels per
        // unit, so x 8 maps to about 1209.
        float pixelsPerUnit = 540 / ((point.z - camera.z) * MathF.Tan(MathF.PI / 6));
        return FormattableString.Invariant($"mouse {960 + (point.x - camera.x) * pixelsPerUnit} {540 + (point.y - camera.y) * pixelsPerUnit}");
    }

    protected static void Click(Vector3 point) => Run(MouseAt(point), "down left", "up left");

    /// <summary>
    /// A point 2 units left of the header's centre.
    /// </summary>
    protected static Vector3 Header(WindowEntity window) => window.headerEntity.transform.position + new Vector3(-2, 0, 0);
    /// <summary>
    /// The buttons are indexed in ActionButton order.
    /// </summary>
    protected static Vector3 ButtonOf(WindowEntity window, ActionButton action) => window.controlWindow.buttons[(int)action].transform.position;

    /// <summary>
    /// The tolerance applies to the distance between the two points, not to each axis.
    /// </summary>
    protected static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");
}
