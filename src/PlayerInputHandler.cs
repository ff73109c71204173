/*
 * Binds one PlayerInput device to the PlayerMovement and InteractionManager whose playerIndex
 * equals the device's player index, then forwards input callbacks to them. Start also marks the
 * player as joined on UIHandler, which drives the ready screen.
 */
using UnityEngine.InputSystem;
using UnityEngine;

public class PlayerInputHandler : MonoBehaviour
{
    private PlayerInput playerInput;
    private PlayerMovement mover;
    private PlayerMovement[] movers;
    public InteractionManager interactor;
    public InteractionManager[] interactors;
    private UIHandler uiHandler;
    void Start()
    {
        uiHandler = GameObject.FindGameObjectWithTag("GameController").GetComponent<UIHandler>();
        playerInput = GetComponent<PlayerInput>();
        movers = FindObjectsOfType<PlayerMovement>();
        interactors = FindObjectsOfType<InteractionManager>();
        int index = playerInput.playerIndex;
        // Index 0 counts as player one; every other index counts as player two.
        if (index == 0)
        {
            uiHandler.playerOneSet = true;
        }
        else
        {
            uiHandler.playerTwoSet = true;
        }

        
        // If several components share the index, the last one found is kept; the callbacks below
        // skip forwarding while no target is set.
        foreach (PlayerMovement move in movers)
        {
            
            if (move.playerIndex == index)
            {
                mover = move;
            }
        }
        foreach (InteractionManager interaction in interactors)
        {

            if (interaction.playerIndex == index)
            {
                interactor = interaction;
            }
        }
        // The scheme name must match the input actions asset exactly; any other scheme leaves both
        // flags unchanged.
        if (playerInput.currentControlScheme == "Keyboard&Mouse")
        {
            mover.keyboardAndMouseScheme = true;
            interactor.keyboardAndMouseScheme = true;
        }
    }
    public void OnInputMove(InputAction.CallbackContext context)
    {
        if (mover != null)
        {
            mover.move = context.ReadValue<Vector2>();
        }
    }
    public void OnInputRotate(InputAction.CallbackContext context)
    {
        if (mover != null)
        {
            // A zero stick value is ignored, so the last aim direction stays after the stick is
            // released.
            if (context.ReadValue<Vector2>() != new Vector2(0,0))
            {
                mover.rotate = context.ReadValue<Vector2>();
            }
        }
    }
    public void OnInputPickup(InputAction.CallbackContext context)
    {
        if (interactor != null)
        {
            // Button values arrive as floats; InteractionManager treats anything above zero as
            // pressed.
            interactor.buttonOne = context.ReadValue<float>();
        }
    }
    public void OnInputAlterativeAction(InputAction.CallbackContext context)
    {
        if (interactor != null)
        {
            interactor.buttonTwo = context.ReadValue<float>();
        }
    }
}
