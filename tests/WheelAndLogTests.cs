/*
 * Tests that the arrow keys spin the wheel within a limit and set its shader's motion amount. Also
 * checks, by capturing standard output, what the plugin logs for a pinch and a pan.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WheelAndLogTests : Play
{
    [Fact]
    public void ArrowKeysSpinTheWheelWithinItsLimitsAndSetItsMotionAmount()
    {
        var body = Scene.wheel.GetComponent<Rigidbody>();
        var material = Scene.wheel.GetComponent<MeshRenderer>().material;
        Run("down UpArrow", "frames 3", "up UpArrow");
        // UpArrow held over three frames gives an angular velocity x of -8 and a motion amount of
        // 0.08.
        Assert.Equal(-8, body.angularVelocity.x, 3);
        Assert.Equal(0.08f, material.GetFloat(Shader.PropertyToID("_MotionAmount")), 3);

        Run("down DownArrow", "frames 80", "up DownArrow");
        // DownArrow held for 80 frames reaches the limit of 100, with motion -0.25.
        Assert.Equal(100, body.angularVelocity.x, 3);
        Assert.Equal(-0.25f, material.GetFloat(Shader.PropertyToID("_MotionAmount")), 3);
    }

    [Fact]
    public void TrackpadGesturesLogTheStartEachNewPinchAndEachFramesPan()
    {
        var log = new StringWriter();
        var standardOutput = Console.Out;
        Console.SetOut(log);
        try
        {
            // The scene is built again after the output is redirected, so the plugin's start line
            // is captured as the first line.
            Host.Start();
            Run("pinch 0.5", "pan 3 4", "frames 2");
        }
        finally
        {
            // Standard output is restored even when a command throws.
            Console.SetOut(standardOutput);
        }
        var lines = log.ToString().Split(Environment.NewLine);
        Assert.Equal("Started Trackpad Plugin", lines[0]);
        // The pinch stays set for all four frames but is logged once. The pan, set for three
        // frames, is logged three times.
        Assert.Single(lines, "Pinch Zoom: 0.5");
        Assert.Equal(3, Array.FindAll(lines, l => l == "Pan Gesture: (3, 4)").Length);
    }
}
