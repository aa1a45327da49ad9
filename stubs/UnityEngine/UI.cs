// Stand-in for the Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and the
// immediate-mode GUI: components keep their state; events are plain listener lists that the host's
// click and type commands invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract List<Delegate> Listeners { get; }
        public void RemoveAllListeners() => Listeners.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        internal override List<Delegate> Listeners => listeners;
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        internal override List<Delegate> Listeners => listeners;
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public EventSystem() { current = this; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        Material mat;
        /// <summary>
        /// A graphic with no material gets a new one of its own here; Unity's Graphic returns the
        /// shared default material instead.
        /// </summary>
        public Material material { get => mat ??= new Material(); set => mat = value; }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public bool fillClockwise = true;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Plain fields here: Unity's minValue and maxValue setters clamp the current value again,
        /// which this stub does not.
        /// </summary>
        public float minValue, maxValue = 1f;
        public bool wholeNumbers;
        float v;

        /// <summary>Clamped to the range (rounded with wholeNumbers); a change fires onValueChanged.</summary>
        public float value
        {
            get => v;
            set
            {
                float n = Math.Max(minValue, Math.Min(maxValue, wholeNumbers ? (float)Math.Round(value) : value));
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0 }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>Labels drawn by OnGUI in the current frame; the host's screen command lists them.</summary>
    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();
        internal static void BeginFrame() => Labels.Clear();
        /// <summary>
        /// Only the text is kept and position and style are ignored; Unity draws the label on
        /// screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);
    }
}
