using UnityEngine.InputSystem;

/// <summary>
/// The class Unity's Input System generates from the game's input actions asset: the Player map
/// with its Move action.
/// </summary>
public class PlayerControls
{
    public PlayerActions Player = new PlayerActions();

    public void Enable()
    {
        Player.Move.Enable();
    }

    public class PlayerActions
    {
        public InputAction Move = new InputAction("Move");
    }
}
