// Stand-in for Unity's Input System package: actions bound to keyboard keys ("<Keyboard>/e") or to a
// 2D-vector composite of four keys, read from the keys the engine stand-in presses.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Keyboard imitation of Input System actions: Poll raises performed for enabled single-key
    /// actions on key down, and ReadValue reads held keys through Input.
    /// </summary>
    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        private readonly KeyCode? key;
        private readonly Dictionary<string, KeyCode> parts = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled => enabledActions.Contains(this);

        /// <summary>Raised in the frame its key goes down.</summary>
        public event Action<CallbackContext> performed;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null)
                key = KeyOf(binding);
        }

        private static KeyCode KeyOf(string path) => Enum.Parse<KeyCode>(path.Substring(path.LastIndexOf('/') + 1), true);

        /// <summary>
        /// The composite name is ignored and the parts always act as a 2D vector, unlike Unity,
        /// which offers other composite kinds.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public void Enable()
        {
            if (!enabled)
                enabledActions.Add(this);
        }

        public void Disable() => enabledActions.Remove(this);

        /// <summary>A Vector2 from the held keys of the composite (right minus left, up minus down), or 1/0 for a key.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            float Held(string part) => parts.TryGetValue(part, out KeyCode k) && Input.GetKey(k) ? 1 : 0;
            if (typeof(TValue) == typeof(Vector2))
                return (TValue)(object)new Vector2(Held("Right") - Held("Left"), Held("Up") - Held("Down"));
            return (TValue)(object)(key is KeyCode k && Input.GetKey(k) ? 1f : 0f);
        }

        internal static void Poll()
        {
            foreach (InputAction action in enabledActions.ToArray())
            {
                if (!(action.key is KeyCode k) || !Input.GetKeyDown(k))
                    continue;
                try
                {
                    action.performed?.Invoke(new CallbackContext(action));
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }

        public struct CompositeSyntax
        {
            private readonly InputAction action;

            internal CompositeSyntax(InputAction action) => this.action = action;

            public CompositeSyntax With(string name, string binding)
            {
                action.parts[name] = KeyOf(binding);
                return this;
            }
        }

        public struct CallbackContext
        {
            public InputAction action { get; }

            internal CallbackContext(InputAction action) => this.action = action;

            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }
    }
}
