// The host's part: the typed commands that the README lists. Each input command runs one frame; `show` prints the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

/// <summary>
/// Host keeps no state of its own. Every command acts through Scene, Engine, the Input System's
/// current mouse and keyboard, and the three plugin setters below.
/// </summary>
public static class Host
{
    // what the trackpad plugin's stand-in hands back to the scripts
    [DllImport("UnityTrackpadPlugin")]
    static extern void SetMagnificationDelta(float value);
    /// <summary>
    /// Run never clears the pinch and pan values it sets. A pinch or pan therefore stays in effect
    /// on every later frame until another pinch or pan command replaces it, which is why the tests
    /// send "pan 0 0" to stop.
    /// </summary>
    [DllImport("UnityTrackpadPlugin")]
    static extern void SetPanDelta(float x, float y);
    [DllImport("UnityTrackpadPlugin")]
    static extern void SetMouseScrollDeltaY(float value);

    // builds the scene and lets it run for a second, as Unity would before the first input
    public static void Start()
    {
        // The plugin values are zeroed before the scene is built, so that values left over from an
        // earlier session or test don't act on the first frames.
        SetMagnificationDelta(0);
        SetPanDelta(0, 0);
        SetMouseScrollDeltaY(0);
        Scene.Build();
        // Fifty frames pass with no input, so every command starts from a settled scene.
        for (int i = 0; i < 50; i++) Engine.Frame();
    }

    // runs one command; returns the lines of `show` that it changed (or the whole of it, for `show`)
    public static string Run(string command)
    {
        // Repeated spaces are dropped, so a blank or all-space line gives zero words.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty line returns "" and Program prints nothing. `show` runs no frame.
        if (words.Length == 0 || words[0] == "show") return words.Length == 0 ? "" : Show();
        // The state is taken before the input so that only the lines that changed are returned.
        var before = Show().Split('\n');
        int frames = 1;
        switch (words[0])
        {
            // A missing argument throws IndexOutOfRangeException and a bad number throws
            // FormatException. Program catches both and prints the message.
            case "mouse": Mouse.current.position.Set(new Vector2(Number(words[1]), Number(words[2]))); break;
            case "down": case "up": Button(words[1]).Press(words[0] == "down"); break;
            case "scroll":
                // Scroll goes both to the Input System's mouse and to the plugin's scroll value.
                Mouse.current.scroll.Set(new Vector2(0, Number(words[1])));
                SetMouseScrollDeltaY(Number(words[1]));
                break;
            case "pinch": SetMagnificationDelta(Number(words[1])); break;
            case "pan": SetPanDelta(Number(words[1]), Number(words[2])); break;
            // "frames 0" runs no frame and so returns "".
            case "frames": frames = int.Parse(words[1]); break;
            default: throw new ArgumentException($"unknown command: {words[0]}");
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            // The plugin's scroll value is reset after each frame, so one scroll command counts
            // for a single frame.
            SetMouseScrollDeltaY(0);
        }
        // Except is a set difference. A line equal to any earlier line is dropped, identical new
        // lines collapse into one, and lines that disappeared, such as a closed window's, are not
        // reported.
        return string.Join("\n", Show().Split('\n').Except(before));
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Any name other than left or right must be a KeyCode name such as Alpha1, Escape or UpArrow.
    /// Enum.Parse throws ArgumentException for anything else.
    /// </summary>
    static ButtonControl Button(string name) => name switch
    {
        "left" => Mouse.current.leftButton,
        "right" => Mouse.current.rightButton,
        _ => Keyboard.current[Enum.Parse<KeyCode>(name)],
    };

    public static string Show()
    {
        var manager = Scene.gameManager;
        var camera = Scene.player;
        // 0 means no cursor texture is set. A texture missing from cursorImages gives -1.
        var cursor = Cursor.texture == null ? 0 : Array.IndexOf(manager.cursorController.cursorImages, Cursor.texture);
        var wheelBody = Scene.wheel.GetComponent<Rigidbody>();
        var motion = Scene.wheel.GetComponent<MeshRenderer>().material.GetFloat(Shader.PropertyToID("_MotionAmount"));
        var lines = new List<string>
        {
            $"camera {camera.transform.position} input {camera.inputState} zoom {camera.zoomState}",
            $"workspace {manager.workspaceController.currentWorkspace.name} fullscreen {manager.controlHeaderState.isFullScreen} cursor {cursor}",
        };
        // Each window in the state is an object tagged "Window".
        foreach (var window in GameObject.FindGameObjectsWithTag("Window").Select(w => w.GetComponent<WindowEntity>()))
            lines.Add($"window {window.name}: parent {window.transform.parent?.name} position {window.transform.position} " +
                $"scale {window.transform.localScale} buttons {window.controlWindow.GetComponent<ControlWindowUi>().controlWindowState}");
        lines.AddRange(manager.workspaceController.savedTitles.Select(t => $"saved title {t.Key}: {t.Value}"));
        lines.Add($"portal camera {Scene.portalCamera.transform.position}");
        // The motion amount is printed to two decimals.
        lines.Add($"wheel angular velocity {wheelBody.angularVelocity} motion {motion:F2}");
        return string.Join("\n", lines);
    }
}
