/*
 * Moves the camera rig's Rigidbody using a native trackpad plugin (pinch and two-finger pan) and
 * mouse input (wheel zoom, right-button drag). Update reads input each frame and writes
 * targetPosition, and FixedUpdate either moves the Rigidbody directly while dragging or coasting
 * on inertia, or eases it toward targetPosition. GetFloorClamp and GetMaxZDistance linecast from
 * the current to the proposed position to stop movement at the ground or in front of a non-ground
 * collider. The input paths also switch gameManager's trackpad and mouse window rules and set
 * inputState to the device that last acted. Both update loops do nothing while
 * controlHeaderState.isFullScreen is true.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraController : MonoBehaviour
{
    //plugin calls backs
    [DllImport("UnityTrackpadPlugin")]
    private static extern void StartTrackpadPlugin();
    [DllImport("UnityTrackpadPlugin")]
    private static extern float GetMagnificationDelta();
    [DllImport("UnityTrackpadPlugin")]
    public static extern float GetPanDeltaX();
    [DllImport("UnityTrackpadPlugin")]
    public static extern float GetPanDeltaY();
    [DllImport("UnityTrackpadPlugin")]
    private static extern float GetMouseScrollDeltaY();

    /// <summary>
    /// Records which device last drove the camera; ControlWindow reads it to choose which window
    /// rules receive the active window.
    /// </summary>
    public InputState inputState = InputState.Trackpad;
    public float panSpeed = 2f;
    /// <summary>
    /// Minimum average drag speed, in world units per second, that a right-drag must reach for
    /// movement to continue after release.
    /// </summary>
    public float panInertiaThreshold = 1.5f;
    public float trackpadZoomSpeed = 2f;
    public float mouseWheelSpeed = 100f;
    
    /// <summary>
    /// Used as the rate in 1 - exp(-scrollDecay * dt) for scroll decay, inertia decay and easing;
    /// with 10 and a 0.02 s physics step the factor is about 0.18, so each step covers roughly 18%
    /// of the remaining distance.
    /// </summary>
    public float scrollDecay = 10f;
    public ZoomState zoomState = ZoomState.ZoomIdle;

    private GameManager gameManager;
    private PlayerInputAction inputActions;
    public Camera mainCamera;
    public Rigidbody rb;
    private Collider playerCollider;
    /// <summary>
    /// Position that FixedUpdate eases toward; written by the zoom and pan paths, the drag code,
    /// GetMaxZDistance, ResetCamera and TeleportTo.
    /// </summary>
    public Vector3 targetPosition;
    private bool isDragging = false;
    private Vector3 panInertia = Vector3.zero;
    private Vector2 lastMousePos;
    /// <summary>
    /// Movement and time summed over one right-drag, averaged on release to get the inertia
    /// velocity.
    /// </summary>
    private Vector3 totalDragDelta = Vector3.zero;
    private float totalDragTime = 0f;
    public Vector2 scrollVelocity;

    // Pinch Trackpad differences (from press and trackpad)
    private float lastZoom = 0f;
    /// <summary>
    /// True when the plugin reports mouse scroll this frame; it selects the mouse-zoom branch in
    /// Update instead of the trackpad pan branch.
    /// </summary>
    public bool isMouseScroll;
    public float panDeltaX;
    public float panDeltaY;

    /// <summary>
    /// inputActions is created in Awake, which Unity runs before the first OnEnable of the same
    /// component.
    /// </summary>
    private void OnEnable() {
        inputActions.Enable();
    }

    private void OnDisable() {
        inputActions.Disable();
    }

    void Awake()
    {
        // Needs a scene object named "GameManager" carrying a GameManager component, or this line
        // throws.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inputActions = new PlayerInputAction();
        
        // Overwrites any Inspector value: with the default trackpadZoomSpeed of 2 this gives 100.
        mouseWheelSpeed = trackpadZoomSpeed * 50f;
        
        // Get the Rigidbody component
        rb = GetComponent<Rigidbody>();
        // This collider is disabled by OnCollisionStay and turned back on by several input paths
        // below.
        playerCollider = GetComponent<BoxCollider>();
        // The Rigidbody is moved only through MovePosition, so gravity and rotation are off;
        // continuous detection stops fast moves from passing through colliders, and interpolation
        // smooths rendering between physics steps.
        rb.useGravity = false;
        rb.freezeRotation = true;
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rb.interpolation = RigidbodyInterpolation.Interpolate;

        if (mainCamera == null) {
            mainCamera = Camera.main;
        }

        // Starting the target at the current position keeps FixedUpdate from moving the rig on its
        // first step.
        targetPosition = transform.position;
        StartTrackpadPlugin();
    }

    /// <summary>
    /// The first line maps zero to ZoomOut; the checks that follow then correct zero to ZoomIdle,
    /// so 0 gives Idle, 0.3 gives ZoomIn and -0.3 gives ZoomOut.
    /// </summary>
    public void SetZoomState(float scrollValue) {
        zoomState = (scrollValue > 0) ? ZoomState.ZoomIn : ZoomState.ZoomOut;

        // returned to Idle
        if(scrollValue == 0 && zoomState != ZoomState.ZoomIdle) {
            zoomState = ZoomState.ZoomIdle;
        } else if (scrollValue > 0 && zoomState != ZoomState.ZoomIn) {
            zoomState = ZoomState.ZoomIn;
        } else if (scrollValue < 0 && zoomState != ZoomState.ZoomOut) {
            zoomState = ZoomState.ZoomOut;
        }
    }

    void Update()
    {  
        // dont do anything if we are in fullscreen
        if (!gameManager.controlHeaderState.isFullScreen) {
            // scroll wheel behavior
            Vector2 scrollDelta = inputActions.Player.MouseWheel.ReadValue<Vector2>();
            // trackpad pan deltas
            panDeltaY = GetPanDeltaY();
            panDeltaX = GetPanDeltaX();

            // get scroll values for both trackpad, mouse scroll
            if (Mathf.Abs(GetMouseScrollDeltaY()) > 0.0001f) isMouseScroll = true;
            else isMouseScroll = false;
            
                // A pinch counts only when this value differs from lastZoom, so a value repeated
                // across frames is not applied again.
                float currentZoom = GetMagnificationDelta();

                // TRACKPAD PINCH (zoom)
                if (lastZoom != currentZoom) {
                    gameManager.trackpadWindowRules.SetWorkspaceParent();
                    gameManager.mouseWindowRules.ResetMouseWindow();
                    inputState = InputState.Trackpad;

                    scrollVelocity = Vector2.zero;
                    // Any earlier scroll velocity is discarded and replaced by the pinch value
                    // times 1000; for 0.01, trackpadZoomSpeed 2 and a 1/60 s frame the step is 10
                    // * 2 / 60, about 0.33 units along the camera's forward.
                    scrollVelocity += currentZoom * Vector2.up * 1000;
                    Vector3 scrollMovement = mainCamera.transform.forward * scrollVelocity.y * trackpadZoomSpeed * Time.deltaTime;
                    targetPosition += scrollMovement;
                    // x and y are read before GetMaxZDistance runs, so if that method resets
                    // targetPosition to the Rigidbody's x and y, this assignment still keeps the
                    // moved x and y and takes only the returned z.
                    targetPosition = new Vector3(targetPosition.x, targetPosition.y, GetMaxZDistance(rb.position, targetPosition));
                    lastZoom = currentZoom;
                    SetZoomState(lastZoom);

                    // reset collider for collision stop
                    if (lastZoom < 0) {
                        if (playerCollider.enabled == false) {
                            playerCollider.enabled = true;
                        }
                    }
                }
                // when if there is no movement
                scrollVelocity = Vector2.Lerp(scrollVelocity, Vector2.zero, 1 - Mathf.Exp(-scrollDecay * Time.deltaTime));

            // linear velocity-based zoom when scrolling (high precision mouse scroll)
            if (isMouseScroll) {
                gameManager.trackpadWindowRules.ResetTrackpadWindow();
                inputState = InputState.Mouse;

                // mouse always move in scroll direction
                if ((Mathf.Abs(scrollDelta.y) > 0.01f)) {
                    // Wheel ticks add onto scrollVelocity, so fast repeated scrolling builds speed
                    // until the decay below wears it down.
                    scrollVelocity += scrollDelta;
                    // The sign is flipped, so scrolling with negative y reports ZoomIn.
                    SetZoomState(scrollDelta.y * -1);

                    // This tests lastZoom, the last trackpad pinch value, not the wheel direction.
                    if (lastZoom < 0) {
                        if (playerCollider.enabled == false) {
                            playerCollider.enabled = true;
                        }
                    }
                }

                // mouse wheel behavior
                if (scrollVelocity.sqrMagnitude > 0.001f) {
                    // Runs only while the squared velocity is above 0.001, and decays the velocity
                    // in the same step.
                    Vector3 scrollMovement = mainCamera.transform.forward * scrollVelocity.y * trackpadZoomSpeed * Time.deltaTime;
                    targetPosition += scrollMovement;
                    targetPosition = new Vector3(targetPosition.x, targetPosition.y, GetMaxZDistance(rb.position, targetPosition));
                    scrollVelocity = Vector2.Lerp(scrollVelocity, Vector2.zero, 1 - Mathf.Exp(-scrollDecay * Time.deltaTime));
                }
                
                if(!gameManager.mouseWindowRules.isDoubleClick) {
                gameManager.mouseWindowRules.ResetMouseWindow();
                }
            // when using Trackpad for panning (side to side, up and down)
            } else {
                // In the pan branch the collider comes back on for a negative wheel value or any
                // pan delta above 0.01.
                if (playerCollider.enabled == false) {
                    if (scrollDelta.y < 0 || Mathf.Abs(panDeltaX) > 0.01f || Mathf.Abs(panDeltaY) > 0.01f) {
                        playerCollider.enabled = true;
                    }
                }
                
                // TRACKPAD PAN behavior (other than zoom)
                if (Mathf.Abs(panDeltaX) > 1 || Mathf.Abs(panDeltaY) > 1) {
                    gameManager.mouseWindowRules.ResetMouseWindow();

                    inputState = InputState.Trackpad;
                    gameManager.trackpadWindowRules.SetCameraParent();
                    // Escape sets escPressed only while a trackpad window is active; while the
                    // flag is set, Update returns here and targetPosition stays unchanged.
                    if(Keyboard.current.escapeKey.wasPressedThisFrame && gameManager.trackpadWindowRules.activeWindow != null) 
                        gameManager.trackpadWindowRules.escPressed = true;
                    if(gameManager.trackpadWindowRules.escPressed) return;
                    
                    // Plugin deltas are scaled down by 10; a panDeltaY of 20 with panSpeed 2 gives
                    // 4 units.
                    float zMovement = panDeltaY / 10 * panSpeed;
                    Vector3 newTargetPos = Vector3.one;

                    // A normal pan moves along the camera's right and up, with x negated so the
                    // view follows the fingers; in double-tap mode the vertical delta moves along
                    // the camera's forward instead.
                    if(!gameManager.trackpadWindowRules.isDoubleTap)
                        newTargetPos = rb.position + (-panDeltaX / 10) * panSpeed * mainCamera.transform.right + zMovement * mainCamera.transform.up;
                    else {
                        newTargetPos = rb.position + (-zMovement) * mainCamera.transform.forward;
                        gameManager.trackpadWindowRules.SetPositionZ();
                    }
                    targetPosition = GetFloorClamp(rb.position, newTargetPos);
                } else if (Mathf.Abs(panDeltaX) < 1 && Mathf.Abs(panDeltaY) < 1) {
                    // pan ending
                    if (gameManager.trackpadWindowRules.escPressed || Keyboard.current.escapeKey.wasPressedThisFrame) {
                        // When the pan has ended and Escape is pending with an active trackpad
                        // window, the camera target is snapped to the current transform and the
                        // window rules are reset.
                        if (gameManager.trackpadWindowRules.activeWindow != null) {
                            ResetCamera();
                            gameManager.trackpadWindowRules.ResetTrackpadWindow();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs per physics step: right-drag moves the Rigidbody directly, release may start inertia,
    /// and otherwise the Rigidbody eases toward targetPosition.
    /// </summary>
    private void FixedUpdate() {        
        // dont do anything if we are in fullscreen
        if (!gameManager.controlHeaderState.isFullScreen) {
            // A right-drag is ignored while the mouse window rules report their own drag.
            if (Mouse.current.rightButton.isPressed && !gameManager.mouseWindowRules.isDragging) {
            Vector2 currentMousePos = Mouse.current.position.ReadValue();
                
            // enable collider again
            if (playerCollider.enabled == false) {
                playerCollider.enabled = true;
            }

                // The first step of a drag only records the start point, so a stale lastMousePos
                // cannot cause a jump.
                if (!isDragging) {
                    isDragging = true;
                    lastMousePos = currentMousePos;
                    panInertia = Vector3.zero;
                    totalDragDelta = Vector3.zero;
                    totalDragTime = 0f;
                } else {
                    Vector2 delta = currentMousePos - lastMousePos;
                    lastMousePos = currentMousePos;

                    // Pan based on drag, proportional to screen movement
                    Vector3 right = mainCamera.transform.right;
                    Vector3 up = mainCamera.transform.up;
                    // A 10 pixel move right with panSpeed 2 and a 0.02 s step moves 0.4 units
                    // toward the camera's left.
                    Vector3 movement = (-right * delta.x - up * delta.y) * panSpeed * Time.fixedDeltaTime;

                    Vector3 newPosition = rb.position + movement;
                    rb.MovePosition(GetFloorClamp(rb.position, newPosition));

                    // normal lerp for smoothing
                    targetPosition = GetFloorClamp(rb.position, newPosition);

                    // Accumulate for inertia calculation
                    totalDragDelta += movement;
                    totalDragTime += Time.fixedDeltaTime;
                }
            } else if (isDragging) {
                isDragging = false;

                    // Mathf.Max guards the division when a drag ends after its first step; 3 units
                    // over 0.5 s gives 6 units per second, which passes the 1.5 threshold and
                    // becomes the inertia.
                    Vector3 avgVelocity = totalDragDelta / Mathf.Max(totalDragTime, 0.0001f);
                if (avgVelocity.magnitude > panInertiaThreshold)
                        panInertia = avgVelocity;
                    else
                        panInertia = Vector3.zero;
            }

                // Inertia after releasing the mouse
            if (!isDragging && panInertia.sqrMagnitude > 0.001f) {
                // Inertia moves the rig and then decays each step until its squared magnitude
                // drops to 0.001 or below.
                Vector3 newPosition = rb.position + panInertia * Time.fixedDeltaTime;
                rb.MovePosition(GetFloorClamp(rb.position, newPosition));
                
                // normal lerp for smoothing
                targetPosition = GetFloorClamp(rb.position, newPosition);
                
                panInertia = Vector3.Lerp(panInertia, Vector3.zero, 1 - Mathf.Exp(-scrollDecay * Time.fixedDeltaTime));
            } else if (targetPosition != rb.position) {
                // Normal lerp using trackpad
                Vector3 newPosition = Vector3.Lerp(rb.position, targetPosition, 1 - Mathf.Exp(-scrollDecay * Time.fixedDeltaTime));
                // Both the Rigidbody and the transform are moved to the clamped eased position.
                rb.MovePosition(GetFloorClamp(rb.position, newPosition));
                transform.position = GetFloorClamp(transform.position, newPosition);
            }
        }
    }

    /// <summary>
    /// Setting the target and Rigidbody to the transform's position ends any pending easing or
    /// zoom.
    /// </summary>
    public void ResetCamera() {
        targetPosition = transform.position;
        rb.position = transform.position;
    }

    /// <summary>
    /// With a clear line, y is raised to at least 10 above the current workspace floor (floor at 0
    /// and new y 4 gives 10); a Ground hit returns the hit point, and any other hit returns the new
    /// position unchanged.
    /// </summary>
    public Vector3 GetFloorClamp(Vector3 rbPosition, Vector3 newPosition) {
        RaycastHit hit;
        if (!Physics.Linecast(rbPosition, newPosition, out hit)) {
            float floorMinY = gameManager.workspaceController.currentWorkspace.GetComponent<WorkspaceEntity>().floor.transform.position.y + 10.0f;

            return new Vector3(
                newPosition.x,
                Mathf.Clamp(newPosition.y, floorMinY, Mathf.Infinity),
                newPosition.z
            );
        }

        if (hit.collider.CompareTag("Ground")) {
            return hit.point;
        }

        return newPosition;
    }

    /// <summary>
    /// On a non-ground hit, z becomes the collider's bounds center z minus its local scale z
    /// (center 50, scale 1 gives 49), and targetPosition is also reset to the Rigidbody's x and y
    /// with that z.
    /// </summary>
    public float GetMaxZDistance(Vector3 rbPosition, Vector3 newPosition) {
        RaycastHit hit;
        if (!Physics.Linecast(rbPosition, newPosition, out hit)) {
            return newPosition.z;   // normal case
        }

        Collider hitCollider = hit.collider;

        if (!hit.collider.CompareTag("Ground")) {
            targetPosition = new Vector3(
                rb.position.x, 
                rb.position.y, 
                hitCollider.bounds.center.z - hitCollider.transform.localScale.z
            );
            return hitCollider.bounds.center.z - hitCollider.transform.localScale.z;
        } else {
            return newPosition.z;   // fallback
        } 
    }

    /// <summary>
    /// Setting both the target and the Rigidbody leaves FixedUpdate nothing to ease toward.
    /// </summary>
    public void TeleportTo(Vector3 position)
    {
        targetPosition = position;
        rb.position = position;
    }

    /// <summary>
    /// Inertia stops on any sustained contact, and the collider is disabled when a contact normal
    /// has a positive component along the rig's forward; the input paths above enable it again.
    /// </summary>
    private void OnCollisionStay(Collision collision) {
        // Stop panInertia if colliding with window
        panInertia = Vector3.zero;

        foreach (ContactPoint contact in collision.contacts) {
            //if camera moves forward (-z) and hits window, disable the collider (being pushed by the window)
            Vector3 hitNormal = contact.normal;
            float dot = Vector3.Dot(transform.forward, hitNormal);

            if (dot > 0f) {
                playerCollider.enabled = false;
            }
        }
    }
}
