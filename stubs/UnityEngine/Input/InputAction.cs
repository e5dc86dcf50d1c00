// Stand-in for Unity's API (input): only the members the game's scripts call; not Unity's code.
using System;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public class InputAction
    {
        public string name;
#pragma warning disable CS0649 // set only by JsonUtility, from src/Data/InputActions.json
        [SerializeField] private string binding;
#pragma warning restore CS0649

        // Runtime state: never serialized, valid with zero values when the JSON reader skips constructors.
        [NonSerialized] internal InputActionMap map;
        [NonSerialized] private bool pressed;
        [NonSerialized] private Vector2 value;
        [NonSerialized] private int pressFrame;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputActionMap actionMap
        {
            get { return map; }
        }

        // One control per action, named by its binding; none when the binding is empty.
        public InputControl[] controls
        {
            get
            {
                if (string.IsNullOrEmpty(binding))
                {
                    return new InputControl[0];
                }
                return new InputControl[] { new InputControl(binding) };
            }
        }

        private bool Live
        {
            get { return map == null || map.enabled; }
        }

        public T ReadValue<T>()
        {
            if (!Live)
            {
                return default(T);
            }
            return Convert<T>(pressed, value);
        }

        public bool IsPressed()
        {
            return Live && pressed;
        }

        public bool WasPressedThisFrame()
        {
            // pressFrame is 0 until the first press (frame numbers recorded here start at 1).
            return Live && pressFrame != 0 && pressFrame == Time.frameCount;
        }

        // Stand-in hooks: the keyboard, for the start and tests.
        public void Press()
        {
            Press(new Vector2(0f, 0f));
        }

        // A new press raises started then performed; pressing again while held only changes the
        // value and raises performed. Nothing is raised while the map is disabled.
        public void Press(Vector2 newValue)
        {
            bool wasPressed = pressed;
            pressed = true;
            value = newValue;
            if (!wasPressed)
            {
                pressFrame = Time.frameCount + 1;
                Raise(started, "started", Phase.Started);
            }
            Raise(performed, "performed", Phase.Performed);
        }

        // Released and never pressed.
        internal void ResetState()
        {
            pressed = false;
            value = new Vector2(0f, 0f);
            pressFrame = 0;
        }

        public void Release()
        {
            if (!pressed)
            {
                return;
            }
            pressed = false;
            value = new Vector2(0f, 0f);
            Raise(canceled, "canceled", Phase.Canceled);
        }

        private void Raise(Action<CallbackContext> handlers, string eventName, Phase phase)
        {
            if (handlers == null || !Live)
            {
                return;
            }
            CallbackContext context = new CallbackContext(this, phase, pressed, value);
            // Each listener runs on its own; an exception is logged and the rest still run.
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                if (!Live)
                {
                    return;
                }
                try
                {
                    ((Action<CallbackContext>)handler)(context);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().FullName + " while executing '" + eventName + "' callbacks of '" + name + "': " + e.Message);
                }
            }
        }

        private static T Convert<T>(bool isPressed, Vector2 v)
        {
            object result = null;
            if (typeof(T) == typeof(Vector2))
            {
                result = v;
            }
            else if (typeof(T) == typeof(float))
            {
                float amount = (float)Math.Sqrt(v.x * v.x + v.y * v.y);
                result = isPressed ? (amount > 0f ? amount : 1f) : 0f;
            }
            else if (typeof(T) == typeof(bool))
            {
                result = isPressed;
            }
            return result == null ? default(T) : (T)result;
        }

        internal enum Phase
        {
            Started,
            Performed,
            Canceled
        }

        public struct CallbackContext
        {
            private readonly InputAction source;
            private readonly Phase phase;
            private readonly bool isPressed;
            private readonly Vector2 value;

            internal CallbackContext(InputAction source, Phase phase, bool isPressed, Vector2 value)
            {
                this.source = source;
                this.phase = phase;
                this.isPressed = isPressed;
                this.value = value;
            }

            public bool started
            {
                get { return source != null && phase == Phase.Started; }
            }

            public bool performed
            {
                get { return source != null && phase == Phase.Performed; }
            }

            public bool canceled
            {
                get { return source != null && phase == Phase.Canceled; }
            }

            public T ReadValue<T>()
            {
                return Convert<T>(isPressed, value);
            }
        }
    }
}
