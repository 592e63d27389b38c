/*
 * Acts as the shared lookup that other scripts reach by name or tag to get the window, workspace,
 * cursor and camera components. Awake fills each field from components on its own GameObject,
 * except cameraController.
 */
using UnityEngine;


/// Manages external scripts that handles all the game components
public class GameManager : MonoBehaviour
{
    // Entities tracked by here
    //  add another outside script here
    public InstantiateWindowController instantiateWindowController;
    public WorkspaceController workspaceController;
    public WindowResizing windowResizing;
    public CursorController cursorController;
    public TrackpadWindowRules trackpadWindowRules; 
    public MouseWindowRules mouseWindowRules;

    public ControlHeaderState controlHeaderState;

    public CameraController cameraController;

    void Awake()
    {
        instantiateWindowController = GetComponent<InstantiateWindowController>();
        workspaceController = GetComponent<WorkspaceController>();
        windowResizing = GetComponent<WindowResizing>();
        cursorController = GetComponent<CursorController>();
        trackpadWindowRules = GetComponent<TrackpadWindowRules>();
        mouseWindowRules = GetComponent<MouseWindowRules>();
        controlHeaderState = GetComponent<ControlHeaderState>();
        // Needs an object tagged "Player" with a CameraController, or this throws.
        cameraController = GameObject.FindWithTag("Player").GetComponent<CameraController>();
    }
}
