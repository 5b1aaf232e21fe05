// Engine stand-in: UnityEngine.UI controls (Button, Toggle, InputField, Scrollbar, ScrollRect)
// holding their values and raising their events when the player uses them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        internal bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
                if (group != null && group.ignoreParentGroups)
                    break;
            }
            return true;
        }

        /// <summary>
        /// Empty here; Unity's Selectable selects the control and shows its pressed state.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Any pointer button clicks here; Unity's Button answers only the left one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleGroup m_Group;
        [SerializeField]
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        protected override void OnEnable()
        {
            if (m_Group != null)
                m_Group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            if (graphic != null)
                graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField]
        private bool m_AllowSwitchOff;
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>
        /// No check that the toggle belongs to the group; Unity's throws for one that does not. The
        /// others here are always switched off with their callbacks, even when Set sends none.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != toggle)
                    t.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField]
        internal string m_Text = string.Empty;
        [SerializeField]
        internal Text m_TextComponent;
        [SerializeField]
        internal int m_CharacterLimit;
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnValidateInput onValidateInput { get; set; }
        public bool readOnly { get; set; }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
                    v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v)
                    return;
                m_Text = v;
                if (m_TextComponent != null)
                    m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Here submitting raises onEndEdit at once; in Unity OnSubmit only starts editing, and
        /// onEndEdit comes when editing ends.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>What typing into the field does: the text is replaced, then editing ends.</summary>
        internal void Type(string value)
        {
            if (readOnly || !IsInteractable())
                return;
            if (onValidateInput != null)
            {
                string built = string.Empty;
                foreach (char c in value)
                {
                    char accepted = onValidateInput(built, built.Length, c);
                    if (accepted != '\0')
                        built += accepted;
                }
                value = built;
            }
            text = value;
            OnSubmit(null);
        }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;
        [SerializeField]
        private int m_NumberOfSteps;
        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public Direction direction { get; set; }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_NumberOfSteps > 1)
                    v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                if (m_Value == v)
                    return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Empty here, so dragging never moves the value; Unity's Scrollbar follows the drag.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private RectTransform m_Viewport;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private bool m_Dragging;
        private Vector2 m_DragStartContent;
        private Vector2 m_DragStartPointer;

        public float scrollSensitivity { get; set; } = 1f;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        private Vector2 Range
        {
            get
            {
                if (m_Content == null)
                    return Vector2.zero;
                Vector2 c = m_Content.rect.size;
                Vector2 v = viewRect.rect.size;
                return new Vector2(Mathf.Max(0f, c.x - v.x), Mathf.Max(0f, c.y - v.y));
            }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                Vector2 range = Range;
                return range.x <= 0f || m_Content == null ? 0f : Mathf.Clamp01(-m_Content.anchoredPosition.x / range.x);
            }
            set
            {
                if (m_Content == null)
                    return;
                Vector2 p = m_Content.anchoredPosition;
                p.x = -value * Range.x;
                SetContentAnchoredPosition(p);
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                Vector2 range = Range;
                return range.y <= 0f || m_Content == null ? 0f : Mathf.Clamp01(m_Content.anchoredPosition.y / range.y);
            }
            set
            {
                if (m_Content == null)
                    return;
                Vector2 p = m_Content.anchoredPosition;
                p.y = value * Range.y;
                SetContentAnchoredPosition(p);
            }
        }

        /// <summary>
        /// No bounds are kept here; Unity's ScrollRect clamps the content or springs it back by its
        /// movement type.
        /// </summary>
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null)
                return;
            if (!m_Horizontal)
                position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical)
                position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            m_DragStartPointer = eventData.position;
            m_DragStartContent = m_Content != null ? m_Content.anchoredPosition : Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging)
                return;
            // Screen pixels move the content one for one here; Unity's works in the view's local
            // space.
            SetContentAnchoredPosition(m_DragStartContent + (eventData.position - m_DragStartPointer));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (m_Content != null)
                SetContentAnchoredPosition(m_Content.anchoredPosition - data.scrollDelta * scrollSensitivity);
        }
    }
}

