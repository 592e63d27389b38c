/*
 * Lets a trackpad click on a window header lift that window onto the camera so it travels with it,
 * and keeps it in front of other windows. There is no cursor drag: selection disables the window's
 * colliders, and ResetTrackpadWindow puts it back under its workspace, restores its saved world
 * depth through a coroutine and re-enables the colliders after a delay. Each frame a ray cast
 * backwards from the lifted window pushes it in front of any window it finds. A double tap leaves
 * the window unlifted, and nothing runs in full screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class TrackpadWindowRules : MonoBehaviour
{
    CameraController cameraController;
    GameManager gameManager;
    Ray ray;
    int headerMask;

    float timeThreshold = 0.5f;
    private float lastTapTime;

    public WindowEntity activeWindow;

    public bool isDoubleTap;

    public bool escPressed;
    
    /// <summary>
    /// World z saved before the window is lifted, unlike the mouse rules which save local z.
    /// </summary>
    private float positionZ;

    /// <summary>
    /// True after OverlappedWindow has moved the window in front of another; it blocks
    /// SetCameraParent and stops a second push until the ray no longer hits a window.
    /// </summary>
    public bool isOverlapped;

    void Awake()
    {
        gameManager = GetComponent<GameManager>();
        cameraController = GameObject.FindWithTag("Player").GetComponent<CameraController>();
        headerMask = LayerMask.GetMask("Header");
    }

    void Update()
    {
        if (!gameManager.controlHeaderState.isFullScreen)
        {
            ray = cameraController.mainCamera.ScreenPointToRay(Input.mousePosition);

            // Only presses in trackpad input state with the default cursor select a window;
            // OverlappedWindow still runs every frame.
            if (Mouse.current.leftButton.wasPressedThisFrame && cameraController.inputState == InputState.Trackpad 
            && gameManager.cursorController.isDefaultCursor) 
            {
                if (Physics.Raycast(ray, out var hit, Mathf.Infinity, headerMask) && hit.collider.CompareTag("Header"))
                {
                    SetActiveWindow(hit);
                }
            }

            OverlappedWindow();
        }
    }

    public void SetActiveWindow(RaycastHit? hit=null, WindowEntity windowEntity=null) 
    {
        WindowEntity newActiveWindow = windowEntity;

        if (hit != null) 
        {
            newActiveWindow = hit.Value.collider.transform.parent.gameObject.GetComponent<WindowEntity>();
        }

        if (activeWindow != newActiveWindow) 
        {
            if (activeWindow != null)
            {
                ResetTrackpadWindow();
            }
            activeWindow = newActiveWindow;   
        }

        // Disabling happens at once; the coroutine only waits when enabling.
        StartCoroutine(SetCollider(activeWindow, false));

        if (Mouse.current.leftButton.wasPressedThisFrame && activeWindow != null && !isDoubleTap) 
        {
          SetDoubleTap();
        }

        if (isDoubleTap) 
        {
            return;
        }

        // Saved only while the window is under its workspace, so re-selecting a lifted window
        // keeps the earlier depth.
        if (activeWindow.transform.parent.CompareTag(activeWindow.workspaceEntity.tag))
        { 
            positionZ = activeWindow.transform.position.z;
        }

        activeWindow.transform.SetParent(cameraController.transform, true);
        activeWindow.controlWindow.controlWindowUi.SetSelectedButtons();
    }

    /// <summary>
    /// This and the two methods below let other scripts move the active window between parents and
    /// resave its depth without resetting it; world pose is kept each time.
    /// </summary>
    public void SetWorkspaceParent() 
    {
        if (activeWindow != null)
        { 
            activeWindow.transform.SetParent(activeWindow.workspaceEntity.transform, true);
        }
    }

    /// <summary>
    /// Refuses while isOverlapped is set.
    /// </summary>
    public void SetCameraParent() 
    {
        if (activeWindow != null && !isOverlapped)
        { 
            activeWindow.transform.SetParent(cameraController.transform, true);
        }
    }

    public void SetPositionZ() 
    {
        if (activeWindow != null)
        { 
            positionZ = activeWindow.transform.position.z;
        }
    }

    /// <summary>
    /// Only acts in trackpad input state with an active window.
    /// </summary>
    public void ResetTrackpadWindow()
    {
        if (cameraController.inputState == InputState.Trackpad && activeWindow != null)
        {
            activeWindow.transform.SetParent(activeWindow.workspaceEntity.transform, true);

            // Zeroing the last tap time keeps the next press from pairing with one made before the
            // reset as a double tap.
            lastTapTime = 0;

            // The window is passed in because activeWindow is cleared below before these
            // coroutines run their later steps.
            StartCoroutine(WaitForOldPosition(activeWindow, positionZ));

            StartCoroutine(SetCollider(activeWindow, true));
            
            activeWindow.controlWindow.controlWindowUi.SetDefaultButtons();
            gameManager.controlHeaderState.isFullScreen = false;
            isDoubleTap = false;
            escPressed = false;
            isOverlapped = false;
            activeWindow = null;
        }
    }

    /// <summary>
    /// Every 0.1 s sets the window's z back to positionZ until the whole-number parts match; e.g. z
    /// 12.2 against 12.7 both floor to 12, so the loop ends without a change. A destroyed window
    /// also ends it.
    /// </summary>
    private IEnumerator WaitForOldPosition(WindowEntity window, float positionZ)
    {
        while (window != null)
        {
            if (Mathf.FloorToInt(window.transform.position.z) == Mathf.FloorToInt(positionZ))
            {
                break;
            }

            window.transform.position = new Vector3(window.transform.position.x, window.transform.position.y, positionZ);

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Switches the window's main collider and every border's BoxCollider together; enabling waits
    /// 0.25 s first, disabling does not. Each border must carry a BoxCollider.
    /// </summary>
    private IEnumerator SetCollider(WindowEntity activeWindow, bool status) 
    {
        if (status)
        {
            yield return new WaitForSeconds(0.25f);
        }

        activeWindow.boxCollider.enabled = status;

        foreach (var border in activeWindow.borders)
        {
            border.GetComponent<BoxCollider>().enabled = status;
        }
    }

    private void SetDoubleTap()
    {
        float timeSinceLastTap = Time.time - lastTapTime;
        isDoubleTap = timeSinceLastTap <= timeThreshold;
        lastTapTime = Time.time;
    }

    /// <summary>
    /// Runs only for a lifted, non-double-tapped window whose parent is the Player-tagged camera
    /// object.
    /// </summary>
    private void OverlappedWindow()
    {
        if (activeWindow != null && !isDoubleTap && activeWindow.transform.parent.CompareTag("Player"))
        {
            Vector3 origin = activeWindow.transform.position;
            Vector3 direction = -activeWindow.transform.forward * 100;
            // Draws the 100-unit probe in the editor's Scene view only.
            Debug.DrawRay(origin, direction, Color.red);

            // Looks up to 100 units along the window's back direction for another object tagged
            // Window.
            if (Physics.Raycast(origin, -activeWindow.transform.forward, out RaycastHit hit, 100) && 
                hit.collider.CompareTag("Window") && hit.collider.gameObject != activeWindow.gameObject)
            {
                if (!isOverlapped)
                {
                    // Puts the active window 10 units below the hit window's z.
                    float newPosZ = hit.transform.position.z - 10;

                    // Too close to the camera falls back to 10 units beyond it; e.g. camera z -30
                    // and hit z -12 give -22, and 30 - 22 = 8 < 15, so z becomes -20; a hit at z
                    // 20 gives 10 and 20 ≥ 15 keeps it.
                    if (Mathf.Abs(cameraController.transform.position.z) - Mathf.Abs(newPosZ) < 15)
                    {
                        newPosZ = cameraController.transform.position.z + 10;
                    }

                    activeWindow.transform.position = new Vector3(
                        activeWindow.transform.position.x,
                        activeWindow.transform.position.y,
                        newPosZ);

                    // The other window is pushed 2 units further along z to widen the gap.
                    hit.transform.position = new Vector3(
                        hit.transform.position.x,
                        hit.transform.position.y,
                        hit.transform.position.z + 2f
                    );

                    isOverlapped = true;
                }
            }
            else if (isOverlapped)
            {
                // Clearing once the ray finds no other window allows the next overlap to shift the
                // window again.
                isOverlapped = false;
            }
        }
    }
}
