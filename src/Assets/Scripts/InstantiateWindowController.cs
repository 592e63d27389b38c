/*
 * Spawns a window when the 1 key is pressed, but only when not in fullscreen and when neither the
 * trackpad nor the mouse rules hold an active window. The window is placed zOffeset units in front
 * of the camera and parented under mainWorkspace.
 */
using System.Collections.Generic;
using UnityEngine;


public class InstantiateWindowController : MonoBehaviour
{
    public Camera mainCamera;

    public  GameObject mainWorkspace;

    public List<GameObject> windows;


    [SerializeField] private float zOffeset;
    private const int ceilingIncrement = 2000;
    private Vector3 lastInstantiatedPosition = new Vector3(0, ceilingIncrement, 0);

    private GameManager gameManager;

    /// <summary>
    /// Looked up with GetComponent on every access rather than cached.
    /// </summary>
    private WorkspaceController workspaceController {
        get { return GetComponent<WorkspaceController>(); }
    }

    private void Awake() {
        gameManager = GetComponent<GameManager>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1) && !gameManager.controlHeaderState.isFullScreen
            && gameManager.trackpadWindowRules.activeWindow == null
            && gameManager.mouseWindowRules.activeWindow == null) { 
            Vector3 position = mainCamera.transform.position + mainCamera.transform.forward * zOffeset;


            // Always spawns windows[1], so the list needs at least two entries.
            Instantiate(windows[1], position, Quaternion.identity).transform.SetParent(mainWorkspace.transform);         
        }
    }
}
