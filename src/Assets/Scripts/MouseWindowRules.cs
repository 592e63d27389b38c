/*
 * Lets the mouse pick up a window by its header and drag it. A press on a header reparents the
 * window to the camera and records offsets, each held frame moves the window under the cursor and
 * eases the camera after it, and a press elsewhere drops the window back into its workspace at its
 * old depth. A second press within half a second counts as a double click and leaves the window
 * unlifted. Nothing runs in full screen or outside mouse input state.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MouseWindowRules : MonoBehaviour
{
    CameraController cameraController;
    GameManager gameManager;
    Ray ray;
    int headerMask;

    /// <summary>
    /// Longest gap in seconds between two presses that still counts as a double click; e.g. presses
    /// at 10.0 s and 10.4 s give 0.4 ≤ 0.5.
    /// </summary>
    float timeThreshold = 0.5f;
    private float lastTapTime;

    public WindowEntity activeWindow;

    /// <summary>
    /// Rate for the exponential easing of the camera target while dragging; higher values follow
    /// the cursor faster.
    /// </summary>
    private float decay = 3f;

    public bool isDragging;

    /// <summary>
    /// Window's local z inside its workspace, saved before it is lifted onto the camera and
    /// restored when it is dropped.
    /// </summary>
    private float positionZ;

    public bool isDoubleClick;

    /// <summary>
    /// dragOffset keeps the grabbed point of the window under the cursor; cameraDistance is the
    /// camera position minus the cursor's world point at grab time, so the camera target keeps that
    /// offset.
    /// </summary>
    private Vector3 dragOffset;
    private Vector3 cameraDistance;


    void Awake()
    {
        gameManager = GetComponent<GameManager>();
        cameraController = GameObject.FindWithTag("Player").GetComponent<CameraController>();
        headerMask = LayerMask.GetMask("Header");
    }

    void Update()
    {
        ray = cameraController.mainCamera.ScreenPointToRay(Input.mousePosition);

        if (!gameManager.controlHeaderState.isFullScreen && cameraController.inputState == InputState.Mouse)
        {
            if (Mouse.current.leftButton.wasPressedThisFrame && gameManager.cursorController.isDefaultCursor) 
            {
                if (Physics.Raycast(ray, out var hit, Mathf.Infinity, headerMask) && hit.collider.CompareTag("Header"))
                {
                    SetActiveWindow(hit);
                    // Returning skips the drag and release checks on the press frame, so the first
                    // move happens next frame.
                    return;
                }
                else
                {
                    // A press that misses every header drops any active window back into its
                    // workspace.
                    ResetMouseWindow();
                }
            }

            if (isDragging && Mouse.current.leftButton.isPressed && activeWindow != null)
            {
                gameManager.cursorController.SetCursorImage(9);
                Vector3 mouseWorldPosition = WindowHelper.GetMouseWorldOnPlane(activeWindow.transform.position.z, cameraController.mainCamera);
                // Both points lie on the window's own z plane, so the window moves only in x and
                // y.
                activeWindow.transform.position = mouseWorldPosition + dragOffset;

                // Kept equal to the dragged position so the stored target matches where the window
                // was left.
                activeWindow.targetPosition = activeWindow.transform.position;

                Vector3 targetCamera = cameraDistance + WindowHelper.GetMouseWorldOnPlane(activeWindow.transform.position.z, cameraController.mainCamera);
                
                Vector3 targetCameraPos = new Vector3(
                    targetCamera.x,
                    targetCamera.y,
                    cameraController.targetPosition.z
                );
                
                // 1 - exp(-decay·dt) makes the easing independent of frame rate: at 60 fps dt ≈
                // 0.0167, giving about 0.049, so the target closes about 4.9% of the remaining gap
                // each frame; z stays at the camera's own target z.
                cameraController.targetPosition = Vector3.Lerp(cameraController.targetPosition, targetCameraPos, 1f - Mathf.Exp(-decay * Time.deltaTime));
            }

            if (Mouse.current.leftButton.wasReleasedThisFrame) 
            {
                isDragging = false;
            }
        }
    }

    /// <summary>
    /// Accepts either a raycast hit on a header, whose parent holds the WindowEntity, or a window
    /// passed directly; a hit takes precedence.
    /// </summary>
    public void SetActiveWindow(RaycastHit? hit=null, WindowEntity windowEntity=null) 
    {
        WindowEntity newActiveWindow = windowEntity;

        if (hit != null) 
        {
            newActiveWindow = hit.Value.collider.transform.parent.gameObject.GetComponent<WindowEntity>();
        }

        if (activeWindow != newActiveWindow) 
        {
            // Switching to another window first drops the old one back into its workspace.
            if (activeWindow != null)
            {
                ResetMouseWindow();
            }
            activeWindow = newActiveWindow;   
        }

        // Only counts presses made this frame; once isDoubleClick is true it is not re-evaluated
        // until ResetMouseWindow clears it.
        if (Mouse.current.leftButton.wasPressedThisFrame && activeWindow != null && !isDoubleClick) 
        {
            SetDoubleTap();
        }

        // A double click stops here, so the window is neither lifted onto the camera nor dragged.
        if (isDoubleClick)
        {
            return;
        }

        // The depth is saved only while the window still sits under its workspace, so a window
        // already on the camera keeps the depth saved earlier.
        if (activeWindow.transform.parent.CompareTag(activeWindow.workspaceEntity.tag)) 
        { 
            positionZ = activeWindow.transform.localPosition.z;
        }

        // World position is kept, so the window does not jump but from now on moves with the
        // camera.
        activeWindow.transform.SetParent(cameraController.transform, true);
        activeWindow.controlWindow.controlWindowUi.SetSelectedButtons();

        Vector3 mouseWorldPosition = WindowHelper.GetMouseWorldOnPlane(activeWindow.transform.position.z, cameraController.mainCamera);
        // Offsets are taken at press time so the drag loop can add them to the live cursor point.
        dragOffset = activeWindow.transform.position - mouseWorldPosition;
        cameraDistance = cameraController.transform.position - WindowHelper.GetMouseWorldOnPlane(activeWindow.transform.position.z, cameraController.mainCamera);
        isDragging = true;
    }

    /// <summary>
    /// Returns the active window to its workspace at the saved local depth unless it was double
    /// clicked, then re-enables its collider, restores default icons and clears full screen, the
    /// double-click flag and the active window; with no active window it does nothing.
    /// </summary>
    public void ResetMouseWindow()
    {
        if (activeWindow == null)
        {
            return;
        }

        activeWindow.transform.SetParent(activeWindow.workspaceEntity.transform, true);
        
        if (!isDoubleClick)
        {
            activeWindow.transform.localPosition = new Vector3(activeWindow.transform.localPosition.x, activeWindow.transform.localPosition.y, positionZ);
        }
        
        activeWindow.targetPosition = activeWindow.transform.position;
        activeWindow.boxCollider.enabled = true;
        activeWindow.controlWindow.controlWindowUi.SetDefaultButtons();
        gameManager.controlHeaderState.isFullScreen = false;
        isDoubleClick = false;
        activeWindow = null;
    }

    /// <summary>
    /// Flags a double click when this press comes within timeThreshold of the previously recorded
    /// press, then records this press time.
    /// </summary>
    private void SetDoubleTap()
    {
        float timeSinceLastTap = Time.time - lastTapTime;
        isDoubleClick = timeSinceLastTap <= timeThreshold;
        lastTapTime = Time.time;
    }
}
