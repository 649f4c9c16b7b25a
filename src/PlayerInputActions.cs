// Written by hand in place of the class Unity generates from the PlayerInputActions input-actions
// asset, against the Input System stand-in. It holds only what GameInput uses: the Player map with
// its Interact and Move actions.
using UnityEngine.InputSystem;

public class PlayerInputActions
{
    public PlayerActions Player { get; }

    public PlayerInputActions()
    {
        Player = new PlayerActions();
    }

    public class PlayerActions
    {
        // Button, raised when E goes down.
        public InputAction Interact { get; }
        // Vector2 from the held W, A, S and D keys.
        public InputAction Move { get; }

        public PlayerActions()
        {
            Interact = new InputAction("Interact", InputActionType.Button, "<Keyboard>/e");

            Move = new InputAction("Move", InputActionType.Value);
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        public void Enable()
        {
            Interact.Enable();
            Move.Enable();
        }

        public void Disable()
        {
            Interact.Disable();
            Move.Disable();
        }
    }
}
