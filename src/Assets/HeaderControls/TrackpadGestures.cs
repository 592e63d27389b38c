/*
 * Starts the native trackpad plugin, as CameraController.Awake also does, and logs its readings
 * every frame: each pan reading is logged, while a pinch reading is logged only when it is new.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class TrackpadGestures : MonoBehaviour
{
    private float lastZoom;  
    
    private CameraController cameraController;

    // Trackpad DLL imports
    [DllImport("UnityTrackpadPlugin")]
    private static extern void StartTrackpadPlugin();
    [DllImport("UnityTrackpadPlugin")]
    private static extern float GetMagnificationDelta();
    [DllImport("UnityTrackpadPlugin")]
    private static extern float GetPanDeltaX();
    [DllImport("UnityTrackpadPlugin")]
    private static extern float GetPanDeltaY();
    
    void Start()
    {
        StartTrackpadPlugin();
        Debug.Log("Started Trackpad Plugin");
        cameraController = GetComponent<CameraController>();
    }

    void Update()
    {
        float deltaZoom = GetMagnificationDelta();
        float deltaPanX = GetPanDeltaX();
        float deltaPanY = GetPanDeltaY();
         
        // A pinch value is logged only when its magnitude is above 0.001 and it differs from the
        // last logged value, so repeated readings are suppressed.
        if (Mathf.Abs(deltaZoom) > 0.001f && deltaZoom != lastZoom) {
            lastZoom = deltaZoom;
            Debug.Log("Pinch Zoom: " + deltaZoom);
        }

        Debug.Log($"Pan Gesture: ({deltaPanX}, {deltaPanY})");
         
    }
}
