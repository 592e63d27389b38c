public enum InputState
{
    Mouse,
    Trackpad
}

public enum ZoomState
{
    ZoomIdle,
    ZoomIn,
    ZoomOut
}

public enum ControlWindowState
{
    Default,
    Hovered,
    Selected
}

/// header buttons, in the order of the controls' children
public enum ActionButton
{
    TrueToSize,
    FullScreen,
    Close
}

/// a side's value is its index in CursorController.cursorImages (0 default, 9 move)
public enum Border
{
    None,
    Top,
    Bottom,
    Left,
    Right,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}

public enum WindowType
{
    Document,
    Browser
}
