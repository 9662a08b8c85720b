// Stand-in of the Unity engine for running the game's scripts without Unity: the smaller
// namespaces (UI state without drawing, events, event systems, rendering enums).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        /// <summary>
        /// Only listeners added with AddListener run; Unity's UnityEvent also invokes persistent
        /// listeners set up in the editor.
        /// </summary>
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public abstract class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Material mat;
        public Color color { get; set; } = Color.white;
        public Material material
        {
            get => mat ?? (mat = new Material((Shader)null) { name = "Default UI Material" });
            set => mat = value;
        }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new();
    }

    // Setting value clamps it to 0..1 and, when it changes, calls onValueChanged.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float current;
        public SliderEvent onValueChanged { get; set; } = new();
        /// <summary>
        /// The range here is always 0 to 1; Unity's Slider clamps to its minValue and maxValue (0
        /// and 1 by default) and may round to whole numbers.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp(value, 0f, 1f);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
