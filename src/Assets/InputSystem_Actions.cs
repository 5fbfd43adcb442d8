using UnityEngine.InputSystem;

// The class that Unity generates from the project's input actions (InputSystem_Actions.inputactions).
public class InputSystem_Actions
{
    public PlayerActions Player { get; } = new PlayerActions();

    public class PlayerActions
    {
        public InputAction ControllerBack { get; } = new InputAction("ControllerBack", "<Gamepad>/buttonEast");
    }
}
