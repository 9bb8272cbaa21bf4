// Stand-in for Unity's UI components (UnityEngine.UI), UnityEvent/UnityAction
// (UnityEngine.Events) and the UnityEngine.EventSystems namespace. The components hold their
// values; nothing is drawn (EngineLoop.Show lists them as text, EngineLoop.Click/Type drive them).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Calls the listeners present when it starts, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only here so that the namespace exists; the stand-in has no event system.</summary>
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        string value = string.Empty;

        public string text
        {
            get => value;
            set => this.value = value ?? string.Empty;
        }

        public int fontSize { get; set; } = 14;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        internal override Component CloneFor(GameObject owner)
        {
            var b = (Button)base.CloneFor(owner);
            b.onClick = new UnityEvent();
            return b;
        }
    }

    public class InputField : Behaviour
    {
        string value = string.Empty;

        public UnityEvent<string> onValueChanged { get; private set; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; private set; } = new UnityEvent<string>();

        /// <summary>Setting a different value raises onValueChanged with it.</summary>
        public string text
        {
            get => value;
            set
            {
                value ??= string.Empty;
                if (value == this.value)
                    return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var f = (InputField)base.CloneFor(owner);
            f.onValueChanged = new UnityEvent<string>();
            f.onEndEdit = new UnityEvent<string>();
            return f;
        }
    }

    public class Slider : Behaviour
    {
        float current;

        /// <summary>Kept within the slider's range, 0 to 1.</summary>
        public float value
        {
            get => current;
            // The range is fixed at 0 to 1 in this stub and setting it raises no event; Unity's
            // Slider clamps to its minValue and maxValue, which default to 0 and 1 but can be
            // changed, and raises onValueChanged when the value changes.
            set => current = System.Math.Clamp(value, 0f, 1f);
        }
    }

    public class RectMask2D : Behaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }
}
