using UnityEngine.InputSystem;

/// What the Input System generates from the project's input actions: map Player, action MouseWheel (Vector2) on <Mouse>/scroll
public class PlayerInputAction
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.MouseWheel.Enable();
    }

    public void Disable()
    {
        Player.MouseWheel.Disable();
    }

    public class PlayerActions
    {
        public InputAction MouseWheel { get; } = new InputAction("MouseWheel", binding: "<Mouse>/scroll");
    }
}
