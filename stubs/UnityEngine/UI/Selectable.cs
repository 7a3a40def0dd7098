// Stand-in for Unity's UnityEngine.UI controls: Selectable (pointer handlers, image), Button (onClick),
// Toggle (isOn, onValueChanged, group), ToggleGroup, Slider, Dropdown, InputField (text, onValueChanged,
// onEndEdit) and ScrollRect. They hold their state; taps and typing come from the host (UIHost.Tap, UIHost.Type).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public bool interactable = true;
        Graphic m_TargetGraphic;

        /// <summary>The Image the control shows: the one on its object (added if there is none, as a new Button has one).</summary>
        public Image image
        {
            get
            {
                Image img = m_TargetGraphic as Image;
                if (img == null)
                {
                    // Unity's image getter only casts the target graphic and can give null. This
                    // one never gives null, because it adds an Image to the object when none is
                    // found.
                    img = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                    m_TargetGraphic = img;
                }
                return img;
            }
            set { m_TargetGraphic = value; }
        }

        public bool IsInteractable() { return interactable && enabled && gameObject.activeInHierarchy; }

        /// <summary>
        /// In Unity these handlers update the pointer state and run the colour or sprite
        /// transition. Here they do nothing.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        internal bool m_IsOn;
        ToggleGroup m_Group;

        /// <summary>Setting it calls onValueChanged; in a group, turning one on turns the others off,
        /// and the last one on stays on unless the group allows all off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (m_Group != null && isActiveAndEnabled && (value || !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) { m_Group.m_Toggles.Remove(this); }
                m_Group = value;
                if (value != null)
                {
                    value.m_Toggles.Add(this);
                    if (m_IsOn) { value.NotifyToggleOn(this); }
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                isOn = !m_IsOn;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal System.Collections.Generic.List<Toggle> m_Toggles = new System.Collections.Generic.List<Toggle>();

        internal bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t != null && t.m_IsOn);
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != on && t != null)
                {
                    t.isOn = false;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        internal float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        internal int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                // Unity clamps the value to the range of the option list; this stub has no options
                // and stores any int, negative ones included.
                if (value != m_Value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>
        /// This is a plain field, so assigning it fires neither onValueChanged nor onEndEdit. In
        /// Unity, setting the text property calls onValueChanged.
        /// </summary>
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 normalizedPosition;
    }
}
