// Engine stand-in: InputField of UnityEngine.UI, plain and headless: holds values and raises events, draws nothing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// An editable text. Setting text raises onValueChanged and shows it in textComponent (the
    /// placeholder only while empty). Selecting or submitting focuses the field on the next
    /// frame; while focused, the typed characters of Input.inputString are added (backspace
    /// erases, return ends a single-line edit, escape restores the text from before the edit),
    /// and ending the edit or deselecting raises onEndEdit.
    /// </summary>
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected Text m_TextComponent;

        [SerializeField]
        protected Graphic m_Placeholder;

        [SerializeField]
        private ContentType m_ContentType = ContentType.Standard;

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        [SerializeField]
        private CharacterValidation m_CharacterValidation = CharacterValidation.None;

        [SerializeField]
        private int m_CharacterLimit;

        [SerializeField]
        private bool m_ReadOnly;

        [SerializeField]
        private char m_AsteriskChar = '*';

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        private OnValidateInput m_OnValidateInput;

        [SerializeField]
        protected string m_Text = string.Empty;

        private bool m_AllowInput;
        private bool m_ShouldActivateNextUpdate;
        private bool m_WasCanceled;
        private string m_OriginalText = string.Empty;

        protected InputField()
        {
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                {
                    return;
                }
                string new_text = value == null ? string.Empty : value.Replace("\0", string.Empty);
                if (m_LineType == LineType.SingleLine)
                {
                    new_text = new_text.Replace("\n", string.Empty).Replace("\t", string.Empty);
                }
                if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
                {
                    string validated = string.Empty;
                    foreach (char c in new_text)
                    {
                        char added = Validate(validated, validated.Length, c);
                        if (added != 0)
                        {
                            validated += added;
                        }
                    }
                    new_text = validated;
                }
                if (m_CharacterLimit > 0 && new_text.Length > m_CharacterLimit)
                {
                    new_text = new_text.Substring(0, m_CharacterLimit);
                }
                m_Text = new_text;
                SendOnValueChangedAndUpdateLabel();
            }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                // Unlike Unity, the content type sets only the validation here: the line type is
                // left as it was, and a Pin is not shown masked.
                switch (value)
                {
                    case ContentType.IntegerNumber:
                    case ContentType.Pin:
                        m_CharacterValidation = CharacterValidation.Integer;
                        break;
                    case ContentType.DecimalNumber:
                        m_CharacterValidation = CharacterValidation.Decimal;
                        break;
                    case ContentType.Alphanumeric:
                        m_CharacterValidation = CharacterValidation.Alphanumeric;
                        break;
                    case ContentType.Name:
                        m_CharacterValidation = CharacterValidation.Name;
                        break;
                    case ContentType.EmailAddress:
                        m_CharacterValidation = CharacterValidation.EmailAddress;
                        break;
                    case ContentType.Custom:
                        break;
                    default:
                        m_CharacterValidation = CharacterValidation.None;
                        break;
                }
            }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }

        public bool multiLine
        {
            get { return m_LineType != LineType.SingleLine; }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                {
                    text = m_Text.Substring(0, m_CharacterLimit);
                }
            }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set { m_AsteriskChar = value; }
        }

        public bool wasCanceled
        {
            get { return m_WasCanceled; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null)
            {
                m_Text = string.Empty;
            }
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (isFocused)
            {
                return;
            }
            m_ShouldActivateNextUpdate = true;
        }

        private void ActivateInputFieldInternal()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
            m_AllowInput = true;
            m_OriginalText = text;
            m_WasCanceled = false;
            UpdateLabel();
        }

        /// <summary>
        /// Ends the edit: an escape restores the text from before it, and onEndEdit is raised.
        /// </summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            if (m_WasCanceled)
            {
                text = m_OriginalText;
            }
            m_OnEndEdit.Invoke(m_Text);
            UpdateLabel();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!isFocused)
            {
                m_ShouldActivateNextUpdate = true;
            }
        }

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (isFocused)
            {
                eventData.Use();
            }
        }

        /// <summary>
        /// Dragging selects nothing in this stub, unlike Unity, where a left-button drag moves the
        /// text selection.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Focuses the field when asked to on an earlier frame, then takes this frame's typing.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                if (!isFocused)
                {
                    ActivateInputFieldInternal();
                    m_ShouldActivateNextUpdate = false;
                    return;
                }
                m_ShouldActivateNextUpdate = false;
            }
            if (!isFocused)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                m_WasCanceled = true;
                DeactivateInputField();
                return;
            }
            // Typed characters always go on the end and backspace always takes the last one, since
            // this stub has no caret or selection; Unity edits at the caret and replaces any
            // selected text.
            string typed = Input.inputString;
            if (string.IsNullOrEmpty(typed) || m_ReadOnly)
            {
                return;
            }
            string new_text = m_Text;
            foreach (char c in typed)
            {
                if (c == '\b')
                {
                    if (new_text.Length > 0)
                    {
                        new_text = new_text.Substring(0, new_text.Length - 1);
                    }
                    continue;
                }
                if (c == '\n' || c == '\r')
                {
                    if (m_LineType != LineType.MultiLineNewline)
                    {
                        text = new_text;
                        DeactivateInputField();
                        return;
                    }
                }
                if (m_CharacterLimit > 0 && new_text.Length >= m_CharacterLimit)
                {
                    continue;
                }
                char added = Validate(new_text, new_text.Length, c);
                if (added != 0)
                {
                    new_text += added;
                }
            }
            text = new_text;
        }

        protected char Validate(string text, int pos, char ch)
        {
            if (m_OnValidateInput != null)
            {
                return m_OnValidateInput(text, pos, ch);
            }
            switch (m_CharacterValidation)
            {
                case CharacterValidation.None:
                    return ch;
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0 && !text.Contains("-"))
                    {
                        return ch;
                    }
                    return '\0';
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && pos == 0 && !text.Contains("-"))
                    {
                        return ch;
                    }
                    if ((ch == '.' || ch == ',') && !text.Contains(".") && !text.Contains(","))
                    {
                        return ch;
                    }
                    return '\0';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) ? ch : '\0';
                // Name and EmailAddress let every character through in this stub, unlike Unity,
                // which limits both to certain characters and capitalizes names as they are typed.
                default:
                    return ch;
            }
        }

        private void SendOnValueChangedAndUpdateLabel()
        {
            m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        /// <summary>
        /// Puts the text (as asterisks for a password) into textComponent and shows the
        /// placeholder only while the text is empty.
        /// </summary>
        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                string shown = m_Text == null ? string.Empty : m_Text;
                if (m_ContentType == ContentType.Password)
                {
                    shown = new string(m_AsteriskChar, shown.Length);
                }
                m_TextComponent.text = shown;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }
    }
}
