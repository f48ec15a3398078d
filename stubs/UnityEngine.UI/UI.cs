// Stand-in for UnityEngine.UI: the widgets are plain state that the host can read and click (Button.Press,
// Toggle.isOn, InputField.text). Nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// This does nothing here, while Unity resizes the graphic to the native size of its
        /// sprite.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        /// <summary>
        /// This is a rough estimate from the number of lines, with no word wrapping: "a\nb" at size
        /// 14 gives 2 × 14 × 1.2 = 33.6. Unity instead measures the laid-out text.
        /// </summary>
        public float preferredHeight { get { return (text ?? "").Split('\n').Length * fontSize * 1.2f; } }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>Host: a tap on the button (ignored when it is hidden or not interactable, as on a device).</summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            m_OnClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (graphic != null) graphic.enabled = value;
                // Turning one toggle of a group on turns the others off.
                if (value && group != null)
                    foreach (Toggle other in group.transform.root.GetComponentsInChildren<Toggle>(true))
                        if (other != this && other.group == group) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Host: a tap on the toggle (an "on" toggle of a group that must keep one on stays on and
        /// still reports itself on).</summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            if (isOn && group != null && !group.allowSwitchOff) onValueChanged.Invoke(true);
            else isOn = !isOn;
            return true;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public Graphic placeholder;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set { if (m_Text == value) return; m_Text = value ?? ""; onValueChanged.Invoke(m_Text); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public float minValue = 0f;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight { get; set; } = -1f;
    }

    public class Shadow : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }
}
