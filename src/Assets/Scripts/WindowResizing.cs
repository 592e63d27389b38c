/*
 * Resizes a window by dragging one of its border colliders. Each frame a mouse ray on the Border
 * layer picks the hovered side, sets the matching cursor and, on a press, stores the window, the
 * cursor's start point, scale and position. While the button is held, ResizeWindow turns the drag
 * into a clamped scale and shifted centre, eases the window toward them and rescales header parts
 * so they keep their size. BorderHelper maps collider names to sides and sides to growth
 * directions. Nothing runs in full screen or while the mouse rules drag a header.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class BorderHelper
{
    /// <summary>
    /// Sign of growth per side: +1 grows when the cursor moves in that axis' positive direction, -1
    /// in the negative, 0 leaves the axis alone; corners set both.
    /// </summary>
    public static readonly Dictionary<Border, Vector2> sideDirections = new() {
        { Border.Left, new Vector2(-1f, 0f) },
        { Border.Right, new Vector2(1f, 0f) },
        { Border.Top, new Vector2(0f, 1f) },
        { Border.Bottom, new Vector2(0f, -1f) },
        { Border.TopLeft, new Vector2(-1f, 1f) },
        { Border.TopRight, new Vector2(1f, 1f) },
        { Border.BottomLeft, new Vector2(-1f, -1f) },
        { Border.BottomRight, new Vector2(1f, -1f) }
    };

    /// <summary>
    /// Any other collider name gives None, which has no direction, so ResizeWindow does nothing for
    /// it.
    /// </summary>
    public static Border GetBorder(string colliderName)
    {
        return colliderName switch
        {
            "Top"         => Border.Top,
            "Bottom"      => Border.Bottom,
            "Left"        => Border.Left,
            "Right"       => Border.Right,
            "TopLeft"     => Border.TopLeft,
            "TopRight"    => Border.TopRight,
            "BottomLeft"  => Border.BottomLeft,
            "BottomRight" => Border.BottomRight,
            _ => Border.None
        };
    }
}

public class WindowResizing : MonoBehaviour
{
    GameManager gameManager;
    
    public Camera mainCamera;

    private bool isResizing;
    private Border side;
    private Vector3 initialScale, initialPos;
    
    /// <summary>
    /// Scale bounds of 0.5 to 3 on x and y applied to each resize.
    /// </summary>
    private Vector3 minimumScale = new Vector3(0.5f, 0.5f, 1f);
    private Vector3 maximumScale = new Vector3(3f, 3f, 1f);

    public WindowEntity windowEntity = null;
    private Vector3 dragStartPosition;

    Ray ray;
    int borderMask;

    void Awake()
    {
        gameManager = GetComponent<GameManager>();
        borderMask = LayerMask.GetMask("Border");
    }

    void Update()
    {
        if (!gameManager.controlHeaderState.isFullScreen)
        {
            ray = mainCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out var hit, Mathf.Infinity, borderMask) && hit.collider.CompareTag("Border") && !gameManager.mouseWindowRules.isDragging) 
            {    
                if (!isResizing)
                {
                    // The side is locked once a resize starts, so crossing another border mid-drag
                    // does not change it.
                    side = BorderHelper.GetBorder(hit.collider.name);
                }
                
                // The side's enum value doubles as the cursor image index.
                gameManager.cursorController.SetCursorImage((int)side);

                if (Mouse.current.leftButton.wasPressedThisFrame) 
                {
                    // The border's grandparent holds the WindowEntity.
                    windowEntity = hit.collider.transform.parent.parent.gameObject.GetComponent<WindowEntity>();
                    dragStartPosition = WindowHelper.GetMouseWorldOnPlane(windowEntity.transform.position.z, mainCamera);
                    initialScale = windowEntity.transform.localScale;
                    initialPos = windowEntity.transform.position;
                    isResizing = true;
                }
            }
            else
            {
                // Resets the cursor whenever no border is under the pointer, including mid-resize.
                gameManager.cursorController.SetCursorImage(0);
            }

            if (Mouse.current.leftButton.wasReleasedThisFrame) 
            {
                isResizing = false;
            }

            if (isResizing && !gameManager.mouseWindowRules.isDragging)
            {
                ResizeWindow(windowEntity);
            }
        }
    }

    private void ResizeWindow(WindowEntity windowEntity)
    {   
        // Skipped while the window's main collider is disabled, as it is while a trackpad
        // selection holds the window.
        if (windowEntity.boxCollider != null && windowEntity.boxCollider.enabled == true) 
        {
            var newScale = initialScale;
            var newPos = initialPos;
            // bounds.size is the current world size; dividing by the current scale and multiplying
            // by the start scale gives the size at the start of the drag, e.g. width 4 at scale 2
            // with start scale 1 gives 2.
            var initialSize = windowEntity.GetComponent<Collider>().bounds.size;

            Vector3 captureSize = new Vector3(
                initialSize.x / windowEntity.transform.localScale.x * initialScale.x,
                initialSize.y / windowEntity.transform.localScale.y * initialScale.y,
                1f
            );

            Vector3 dragDelta = WindowHelper.GetMouseWorldOnPlane(windowEntity.transform.position.z, mainCamera) - dragStartPosition;
            Vector3 pixelDelta = Vector3.zero;

            if (!BorderHelper.sideDirections.TryGetValue(side, out var sideDir))
            {
                return;
            }

            // The drag becomes a fraction of the start size, signed by side; e.g. on the right
            // border with start width 2, dragging +1 gives 0.5 and scale 1 → 1.5, while on the
            // left border the same drag gives -0.5 and scale 0.5.
            pixelDelta.x = dragDelta.x / captureSize.x * sideDir.x;
            pixelDelta.y = dragDelta.y / captureSize.y * sideDir.y;

            newScale.x = Mathf.Clamp(initialScale.x * (1f + pixelDelta.x), minimumScale.x, maximumScale.x);
            newScale.y = Mathf.Clamp(initialScale.y * (1f + pixelDelta.y), minimumScale.y, maximumScale.y);
            // Depth scale follows height scale.
            newScale.z = newScale.y;
            
            if (sideDir.x != 0)
            {
                // Once the current scale has caught up with newScale, initialSize / newScale is
                // the size per unit of scale, so the centre moves by half the size change toward
                // the dragged side and the opposite edge stays put; e.g. unit width 2 and scale 1
                // → 1.5 move x by 0.5.
                newPos.x = initialPos.x + sideDir.x * initialSize.x / newScale.x / 2 * (newScale.x - initialScale.x);
            }
            
            if (sideDir.y != 0) 
            {
                newPos.y = initialPos.y + sideDir.y * initialSize.y / newScale.y / 2 * (newScale.y - initialScale.y);
            }

            SetHeaderParentSize(newScale, newPos);
            SetHeaderChildSize();
            SetBorderTopPosition();
        }
    }

    private void SetHeaderParentSize(Vector3 newScale, Vector3 newPos) 
    {
        var currentScale = windowEntity.transform.localScale;
        var currentPos = windowEntity.transform.position;

        // t = deltaTime × 100 is clamped to 1 by Lerp, so below 100 fps the window snaps to the
        // target; above that it closes part of the gap each frame, e.g. 144 fps gives t ≈ 0.69.
        currentScale = Vector3.Lerp(currentScale, newScale, Time.deltaTime * 100f);
        currentPos = Vector3.Lerp(currentPos, newPos, Time.deltaTime * 100f);

        windowEntity.transform.localScale = currentScale;
        windowEntity.transform.position = currentPos;

        // Header y scale is the inverse of the window's so the header keeps its height; x is
        // inherited from the window.
        windowEntity.headerEntity.transform.localScale = new Vector3(1, 1 / windowEntity.transform.localScale.y, windowEntity.transform.localScale.z);
    }

    private void SetHeaderChildSize() 
    {
        foreach (Transform child in windowEntity.headerEntity.transform) 
        {
            // Each header child cancels the window's x scale so it keeps its width.
            child.localScale = new Vector3(1 / windowEntity.transform.localScale.x, 1, windowEntity.transform.localScale.z);
        }
    }

    /// <summary>
    /// Moves the top, top-left and top-right borders to the height of the header's last child,
    /// keeping them on the header after a resize.
    /// </summary>
    private void SetBorderTopPosition() 
    {
        foreach (var border in windowEntity.borders)
        {
            if (border.name == "Top" || border.name == "TopLeft" || border.name == "TopRight")
            {
                border.transform.position = new Vector3(
                    border.transform.position.x,
                    windowEntity.headerEntity.transform.GetChild(windowEntity.headerEntity.transform.childCount - 1).position.y,
                    border.transform.position.z
                );
            }
        }
    }
}
