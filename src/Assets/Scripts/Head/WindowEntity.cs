/*
 * Collects the parts of one movable window that the window rules and resizing scripts reach
 * through it. It fills the rigidbody, collider, target position, canvas camera and workspace at
 * startup.
 */
using UnityEngine;

public class WindowEntity : MonoBehaviour
{
    public WindowType windowType;

    public HeaderEntity headerEntity;

    public GameObject bodyPanel;

    public BoxCollider headerCollider;

    public GameObject[] borders;

    public Rigidbody rb;

    public BoxCollider boxCollider;

    public Vector3 targetPosition;

    public WorkspaceEntity workspaceEntity;

    public ControlWindow controlWindow;

    public Canvas canvas;

    public int id;

    private void Awake() 
    {
        rb = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();
        targetPosition = rb.position;
        canvas.worldCamera = GameObject.FindWithTag("Player").GetComponent<CameraController>().mainCamera;
    }

    private void Start() 
    {
        // Done in Start, so the window must already be a direct child of an object carrying
        // WorkspaceEntity by then.
        workspaceEntity = transform.parent.gameObject.GetComponent<WorkspaceEntity>();
    }
}
