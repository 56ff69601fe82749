// Stand-in for TextMeshPro: text components keep their text; the input field raises onValueChanged.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;

        public virtual string text { get => m_text; set => m_text = value; }

        public void SetText(string sourceText) => text = sourceText;
    }

    /// <summary>Text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>Text in the world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        private readonly OnChangeEvent _onValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged => _onValueChanged;

        /// <summary>Setting a different text raises onValueChanged; null is the empty string.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText) return;
                m_Text = newText;
                _onValueChanged.Invoke(newText);
            }
        }
    }
}
