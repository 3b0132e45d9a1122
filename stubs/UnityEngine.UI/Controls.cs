// Stand-in for Unity (UnityEngine.UI): Selectable, Button, Toggle, Slider, ScrollRect and the layout components (layout is not computed).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() => interactable && enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        private bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        private float m_Value;
        /// <summary>
        /// Clamps to 0..1 only, where Unity clamps to the slider's minValue and maxValue, which
        /// this stub does not have.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        private RectTransform m_Content;
        // On a scene object the content is the usual "Viewport/Content" child.
        public RectTransform content { get => m_Content ?? (m_Content = transform.Find("Viewport/Content") as RectTransform); set => m_Content = value; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, PreferredSize }
        public FitMode horizontalFit = FitMode.Unconstrained;
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public void SetLayoutVertical() { }
    }

    public class VerticalLayoutGroup : LayoutGroup { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing, unlike Unity, which recomputes the layout under layoutRoot at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
