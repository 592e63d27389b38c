/*
 * Each frame casts a ray from the mouse through the main camera against the ControlWindow layer.
 * On a hit it remembers that control window's window and shows its hover icons; on a miss it
 * restores the remembered window's default icons and forgets it.
 */
using UnityEngine;

public class ControlHeaderState : MonoBehaviour
{
    CameraController cameraController;
    GameManager gameManager;
    Ray ray;
    int controlWindowMask;

    public WindowEntity currentWindowEntity;

    /// <summary>
    /// Not set in this class; the mouse, trackpad and resizing rules skip their per-frame work
    /// while it is true.
    /// </summary>
    public bool isFullScreen;

    void Awake()
    {
        gameManager = GetComponent<GameManager>();
        cameraController = GameObject.FindWithTag("Player").GetComponent<CameraController>();
        controlWindowMask = LayerMask.GetMask("ControlWindow");
    }

    void Update()
    {
        ray = cameraController.mainCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out var hit, Mathf.Infinity, controlWindowMask))
        {
            ControlWindow controlWindow = hit.collider.GetComponent<ControlWindow>();

            if (currentWindowEntity != controlWindow.windowEntity)
            {
                currentWindowEntity = controlWindow.windowEntity;
            }

            // Checking the state first keeps the sprites from being reassigned every frame while
            // the pointer stays on the window.
            if (controlWindow != null && controlWindow.controlWindowUi.controlWindowState != ControlWindowState.Hovered)
            {
                controlWindow.controlWindowUi.SetHoverButtons();
            }
        }
        else if (currentWindowEntity != null)
        {
            currentWindowEntity.controlWindow.controlWindowUi.SetDefaultButtons();
            currentWindowEntity = null;
        }
    }
}
