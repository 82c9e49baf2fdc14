using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as Unity generates them from its input actions asset; only what PlayerController uses.
/// </summary>
public class PlayerInputActions
{
    private readonly InputAction[] actions = { new InputAction("Move"), new InputAction("PushAction"), new InputAction("TakeAction") };

    public void Enable()
    {
        foreach (InputAction action in actions)
        {
            action.Enable();
        }
    }

    public void Disable()
    {
        foreach (InputAction action in actions)
        {
            action.Disable();
        }
    }
}
