// The host's part: builds the scene the scripts expect, as Unity would load the project's scene and window prefabs.
// Sizes are world units; the camera looks along +z at the main workspace from 30 units away.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build wires the whole scene in code: the manager object, the player, two workspaces, the window
/// prefabs and one live window, the portal and the wheel. The public static fields keep the pieces
/// that other code reads back.
/// </summary>
public static class Scene
{
    public static GameManager gameManager;
    public static CameraController player;
    /// <summary>
    /// Main sits at the origin and nested 3000 units along x. With 2000-unit floors centred on
    /// each, main spans x -1000 to 1000 and nested 2000 to 4000, so the floors never meet.
    /// </summary>
    public static GameObject mainWorkspace, nestedWorkspace, wheel;
    public static PortalCamera portalCamera;

    /// <summary>
    /// Engine.Reset empties the engine's lists first, so a second Build replaces the scene rather
    /// than adding to it. Components added here only queue for Awake and Start on the next
    /// Engine.Frame, so all wiring below must be done before that frame.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        var managerObject = new GameObject("GameManager") { tag = "GameManager" };
        gameManager = managerObject.AddComponent<GameManager>();
        var instantiate = managerObject.AddComponent<InstantiateWindowController>();
        var workspaces = managerObject.AddComponent<WorkspaceController>();
        var resizing = managerObject.AddComponent<WindowResizing>();
        // Ten textures are needed because the Border values 0 to 8 index cursors directly and
        // index 9 is the move cursor.
        managerObject.AddComponent<CursorController>().cursorImages = Enumerable.Range(0, 10).Select(i => new Texture2D(32, 32) { name = $"cursor {i}" }).ToArray();
        managerObject.AddComponent<TrackpadWindowRules>();
        managerObject.AddComponent<MouseWindowRules>();
        managerObject.AddComponent<ControlHeaderState>();

        var playerObject = Child(null, "Player", new Vector3(0, 0, -30), tag: "Player");
        player = playerObject.AddComponent<CameraController>();
        playerObject.AddComponent<TrackpadGestures>();
        playerObject.AddComponent<Rigidbody>();
        Box(playerObject, Vector3.zero, new Vector3(2, 2, 2));
        player.mainCamera = Child(playerObject, "Main Camera", Vector3.zero, tag: "MainCamera").AddComponent<Camera>();

        mainWorkspace = Workspace("Main Workspace", Vector3.zero);
        nestedWorkspace = Workspace("Nested Workspace", new Vector3(3000, 0, 0));
        workspaces.currentWorkspace = mainWorkspace;
        resizing.mainCamera = instantiate.mainCamera = player.mainCamera;
        instantiate.mainWorkspace = mainWorkspace;
        instantiate.windows = new List<GameObject> { Window(WindowType.Document), Window(WindowType.Browser) };
        // GetField must find a private instance field of exactly this name; otherwise SetValue is
        // called on null and throws.
        SetSerializedField(instantiate, "zOffeset", 20f);
        // This must run once the prefab trees are complete and before any Frame. It drops each
        // tree from the live objects and from the queued behaviours, so the prefabs never get
        // Awake or Start.
        foreach (var prefab in instantiate.windows) Engine.MakePrefab(prefab);
        // The one live window is a clone of the Document prefab, renamed to drop the "(Clone)"
        // suffix. SetParent keeps its world position, which stays the origin because the main
        // workspace sits there.
        var window = Object.Instantiate(instantiate.windows[0], Vector3.zero, Quaternion.identity);
        window.name = "Document";
        window.transform.SetParent(mainWorkspace.transform);

        // the portal in the main workspace leads into the nested one; each side has a trigger and a receiver
        var portalObject = Child(mainWorkspace, "Portal", new Vector3(40, 0, -10));
        var portal = portalObject.AddComponent<PortalEntity>();
        portalObject.AddComponent<PortalTextureSetup>();
        portal.portalRenderer = Child(portalObject, "Portal Surface", Vector3.zero).AddComponent<MeshRenderer>();
        portal.portalWorkspace = nestedWorkspace;
        portal.previousWorkspace = mainWorkspace;
        // The main receiver is 15 units back along z from the portal, at world (40, 0, -25); the
        // nested receiver is at world (3000, 0, -30).
        var mainReceiver = Child(portalObject, "Receiver", new Vector3(0, 0, -15)).transform;
        var nestedReceiver = Child(nestedWorkspace, "Receiver", new Vector3(0, 0, -30)).transform;
        // Both triggers share the one PortalEntity. The enter trigger is paired with the nested
        // receiver, and the exit trigger, at world (3000, 0, -40), is paired with the main
        // receiver.
        portal.portalEnterCollider = Trigger(portalObject, "Portal Enter", Vector3.zero, -90, portal, nestedReceiver);
        portal.portalExitCollider = Trigger(nestedWorkspace, "Portal Exit", new Vector3(0, 0, -40), 90, portal, mainReceiver);
        var portalCameraObject = Child(nestedWorkspace, "Portal Camera", new Vector3(0, 0, -30));
        portal.portalCamera = portalCameraObject.AddComponent<Camera>();
        portalCamera = portalCameraObject.AddComponent<PortalCamera>();
        portalCamera.portal = nestedReceiver;
        portalCamera.otherPortal = portal.portalEnterCollider.transform;
        SetSerializedField(portalCamera, "portalEntity", portal);

        wheel = Child(null, "Wheel", new Vector3(-40, 0, 0));
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheel.AddComponent<Rigidbody>();
        wheelController.acceleration = 2;
        wheelController.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// A workspace is a tagged root with a Ground-tagged floor 20 units below it; the 1-unit-thick
    /// box puts the floor's top face at y -19.5.
    /// </summary>
    static GameObject Workspace(string name, Vector3 position)
    {
        var workspace = Child(null, name, position, tag: "Workspace");
        var floor = Child(workspace, "Floor", new Vector3(0, -20, 0), tag: "Ground");
        Box(floor, Vector3.zero, new Vector3(2000, 1, 2000));
        workspace.AddComponent<WorkspaceEntity>().floor = floor;
        return workspace;
    }

    static GameObject Trigger(GameObject parent, string name, Vector3 position, float angle, PortalEntity portal, Transform receiver)
    {
        // rotated so that its up points along the way through it
        var trigger = Child(parent, name, position);
        trigger.transform.localRotation = Quaternion.Euler(angle, 0, 0);
        // Turned 90 degrees about x, the 30 x 6 x 30 box becomes a 30 by 30 panel that is 6 units
        // deep along z. As a trigger it reports overlaps instead of blocking.
        Box(trigger, Vector3.zero, new Vector3(30, 6, 30)).isTrigger = true;
        var teleporter = trigger.AddComponent<PortalTeleporter>();
        teleporter.portalEntity = portal;
        teleporter.reciever = receiver;
        return trigger;
    }

    // a 16x9 window: header on top (title area left, three buttons right), eight borders, a body panel
    static GameObject Window(WindowType type)
    {
        var root = Child(null, type.ToString(), Vector3.zero, tag: "Window");
        var window = root.AddComponent<WindowEntity>();
        window.windowType = type;
        root.AddComponent<Rigidbody>();
        // Centred 0.5 up, the 10-unit height spans y -4.5 to 5.5, covering both the body and the
        // header row at y 5.
        Box(root, new Vector3(0, 0.5f, 0), new Vector3(16, 10, 0.2f));
        window.canvas = root.AddComponent<Canvas>();

        var header = Child(root, "Header", new Vector3(0, 5, 0), "Header", "Header");
        window.headerEntity = header.AddComponent<HeaderEntity>();
        // In header space this collider covers x -8 to 4 and the controls box covers x 4.2 to 7.8,
        // so the title area and the buttons never share a collider.
        window.headerCollider = Box(header, new Vector3(-2, 0, 0), new Vector3(12, 1, 0.2f));
        var controls = Child(header, "Controls", new Vector3(6, 0, 0), layer: "ControlWindow");
        Box(controls, Vector3.zero, new Vector3(3.6f, 1, 0.2f));
        window.controlWindow = controls.AddComponent<ControlWindow>();
        window.controlWindow.windowEntity = window;
        window.headerEntity.controlWindowUi = window.controlWindow;
        var ui = controls.AddComponent<ControlWindowUi>();
        ui.defaultIcon = Icons[0];
        ui.hoveredIcons = Icons.Skip(1).Take(3).ToList();
        ui.selectedIcons = Icons.Skip(4).ToList();
        // Each button is placed at ((int)action - 1) * 1.2 along x, giving TrueToSize -1.2,
        // FullScreen 0 and Close 1.2, and the children are created in enum order. The UI layer is
        // the mask the engine's click raycast uses.
        foreach (var action in new[] { ActionButton.TrueToSize, ActionButton.FullScreen, ActionButton.Close })
        {
            var buttonObject = Child(controls, action.ToString(), new Vector3(((int)action - 1) * 1.2f, 0, 0), layer: "UI");
            Box(buttonObject, Vector3.zero, new Vector3(1, 1, 0.2f));
            var button = buttonObject.AddComponent<Button>();
            button.image = buttonObject.AddComponent<Image>();
            button.image.sprite = ui.defaultIcon;
        }
        window.headerEntity.title = Child(header, "Title", new Vector3(-2, 0.4f, 0)).AddComponent<TMP_InputField>();
        window.headerEntity.title.text = $"Untitled {type}";

        var borders = Child(root, "Borders", Vector3.zero);
        // The order is Top, Bottom, Left, Right, then the four corners: the Border enum without
        // None, so borders[i] is side i + 1. The side edges span y -4.5 to 5.4, meeting the top
        // and bottom rows.
        window.borders = new[]
        {
            Border(borders, "Top", 0, 5.4f, 16, 0.2f), Border(borders, "Bottom", 0, -4.5f, 16, 0.2f),
            Border(borders, "Left", -8, 0.45f, 0.2f, 9.9f), Border(borders, "Right", 8, 0.45f, 0.2f, 9.9f),
            Border(borders, "TopLeft", -8, 5.4f, 0.4f, 0.4f), Border(borders, "TopRight", 8, 5.4f, 0.4f, 0.4f),
            Border(borders, "BottomLeft", -8, -4.5f, 0.4f, 0.4f), Border(borders, "BottomRight", 8, -4.5f, 0.4f, 0.4f),
        };
        window.bodyPanel = Child(root, "Body", Vector3.zero);
        return root;
    }

    // blank placeholders: the default icon, three hovered, three selected
    static readonly List<Sprite> Icons = Enumerable.Range(0, 7).Select(i => new Sprite { name = $"icon {i}" }).ToList();

    static GameObject Border(GameObject parent, string name, float x, float y, float width, float height)
    {
        var border = Child(parent, name, new Vector3(x, y, 0), "Border", "Border");
        Box(border, Vector3.zero, new Vector3(width, height, 0.2f));
        return border;
    }

    /// <summary>
    /// Passing false to SetParent leaves the local values untouched, so localPosition is relative
    /// to parent; a null parent makes a root object.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition, string tag = "Untagged", string layer = "Default")
    {
        var child = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        child.transform.SetParent(parent?.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    static BoxCollider Box(GameObject gameObject, Vector3 center, Vector3 size)
    {
        var box = gameObject.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    // private [SerializeField] fields, set as Unity's loader would
    static void SetSerializedField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
