/*
 * Wires a window's header buttons to fullscreen and close actions. Awake gathers the child Buttons
 * and SetControlActionButtons maps each list index to an ActionButton value, so the order of the
 * buttons decides their actions. Entering fullscreen saves the window and header transforms,
 * disables the window's collider, hands the window to the rules for the current input device,
 * moves it to a fixed local position at unit scale, and sets isFullScreen; leaving resets both
 * window rules and restores the saved position and scale. SetUiScale runs after either path and
 * picks unit or saved scales by the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// Represents the button actions for windows
public class ControlWindow : MonoBehaviour
{
    public WindowEntity windowEntity;
    public ControlWindowUi controlWindowUi;

    public List<Button> buttons;

    // game manager info
    private GameManager gameManager;
    private ControlHeaderState controlHeaderState;
    
    // previous scale 
    private Vector3 previousWindowPosition;
    private Vector3 previousWindowScale;
    private Vector3 previousUiScale;
    private Vector3 previousHeaderPanelScale;
    
    // target fullscreen position (hard codded for now)
    private Vector3 fullScreenPosition = new Vector3(0, -0.25f, 9.3f);

    private void Awake() {
        controlWindowUi = GetComponent<ControlWindowUi>();
        // Buttons come in hierarchy order, and that order is what the index mapping relies on.
        buttons = new List<Button>(GetComponentsInChildren<Button>());
        // Needs an object tagged "GameManager", or this throws.
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        controlHeaderState = gameManager.GetComponent<ControlHeaderState>();
        SetControlActionButtons();
    }

    public void SetFullScreenStatus() {
        // go to fullscreen
        if (!controlHeaderState.isFullScreen) {
            // ignore collider for others to pass through
            windowEntity.boxCollider.enabled = false;
            
            // set active window
            if (gameManager.cameraController.inputState == InputState.Trackpad) {
                gameManager.trackpadWindowRules.SetActiveWindow(null, windowEntity);
            } else {
                gameManager.mouseWindowRules.SetActiveWindow(null, windowEntity);
            }
            
            // full scrreen transforms
            SetWindowTransform();
            // The flag is flipped only after the transforms are saved and changed, so the
            // SetUiScale call below sees fullscreen and applies unit scale.
            controlHeaderState.isFullScreen = !controlHeaderState.isFullScreen;
            
            // set cursor to default
            gameManager.cursorController.SetCursorImage(0);
        } else {
            gameManager.trackpadWindowRules.ResetTrackpadWindow();
            gameManager.mouseWindowRules.ResetMouseWindow();

            // return to previous transforms
            windowEntity.transform.localScale = this.previousWindowScale;
            windowEntity.transform.position = this.previousWindowPosition;
        }
        
        SetUiScale();
    }

    public void CloseWindow() {
        // The title uses id + 1, so id 0 is saved as "<type> 1".
        gameManager.workspaceController.SaveTitle($"{windowEntity.windowType} {windowEntity.id + 1}", windowEntity);
        Destroy(windowEntity.gameObject);
    }

    public void SetControlActionButtons() {
        for (int i = 0; i < buttons.Count; i++) {
            // TrueToSize gets no listener, and indices beyond the handled values get nothing.
            switch ((ActionButton)i) {
                case ActionButton.TrueToSize:
                    break;
                case ActionButton.FullScreen:
                buttons[i].onClick.AddListener(() => { SetFullScreenStatus(); });
                    break;
                case ActionButton.Close:
                    buttons[i].onClick.AddListener(() => { CloseWindow(); });
                    break;
            }
        } 
    }

    /// <summary>
    /// Must run before the window is moved so the saved values are the windowed ones; position is
    /// saved in world space while the fullscreen position is applied as a local one.
    /// </summary>
    private void SetWindowTransform() {
        // set previous transforms
        previousWindowPosition = windowEntity.transform.position;
        previousWindowScale = windowEntity.transform.localScale;
        previousUiScale = windowEntity.controlWindow.transform.localScale;
        previousHeaderPanelScale = windowEntity.headerEntity.transform.localScale;
        
        // modify the window position
        windowEntity.transform.localScale = Vector3.one;
        windowEntity.transform.localPosition = fullScreenPosition;
    }

    private void SetUiScale() {
        // after the transfrom done -> modify the x, y scales for the headers to their original scale
        var previousScaleForUi = (gameManager.controlHeaderState.isFullScreen) ? Vector3.one : previousUiScale;
        var previousScaleForHeaderPanel = (gameManager.controlHeaderState.isFullScreen) ? Vector3.one : previousHeaderPanelScale;

        // ui scales for header only
        windowEntity.headerEntity.transform.localScale = previousScaleForHeaderPanel;

        // control window uis need to not scale
        foreach (Transform uiTransform in windowEntity.headerEntity.transform) {
            uiTransform.localScale = previousScaleForUi;
        }
    }
}
