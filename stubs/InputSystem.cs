// Stand-in for Unity's Input System package: PlayerInput as the host joins it, and InputAction
// values that the host gives (by action name for the keyboard, or in a callback's context).
using System.Collections.Generic;

namespace UnityEngine.InputSystem;

public class PlayerInput : MonoBehaviour
{
    public int playerIndex;
    public string currentControlScheme;
}

public class InputAction
{
    // What the keyboard gives each action, by action name; the host sets it.
    public static readonly Dictionary<string, object> keyboard = new Dictionary<string, object>();
    public readonly string name;
    bool enabled;

    public InputAction(string name)
    {
        this.name = name;
    }

    public void Enable()
    {
        enabled = true;
    }

    // A disabled action reads its default value.
    public T ReadValue<T>() where T : struct
    {
        return enabled && keyboard.TryGetValue(name, out object value) ? (T)value : default;
    }

    public struct CallbackContext
    {
        readonly object value;

        public CallbackContext(object value)
        {
            this.value = value;
        }

        public T ReadValue<T>() where T : struct
        {
            return value is T typed ? typed : default;
        }
    }
}
