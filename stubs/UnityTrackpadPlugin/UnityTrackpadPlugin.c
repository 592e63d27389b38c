/* Stand-in for the native macOS trackpad plugin that CameraController and TrackpadGestures load with DllImport.
   There is no trackpad here: once started, it hands back the gesture values that the host sets. */
static int started;
static float magnification, panX, panY, mouseScrollY;

void StartTrackpadPlugin(void) { started = 1; }
float GetMagnificationDelta(void) { return started ? magnification : 0; }
float GetPanDeltaX(void) { return started ? panX : 0; }
float GetPanDeltaY(void) { return started ? panY : 0; }
float GetMouseScrollDeltaY(void) { return started ? mouseScrollY : 0; }

/* set by the host */
void SetMagnificationDelta(float value) { magnification = value; }
void SetPanDelta(float x, float y) { panX = x; panY = y; }
void SetMouseScrollDeltaY(float value) { mouseScrollY = value; }
