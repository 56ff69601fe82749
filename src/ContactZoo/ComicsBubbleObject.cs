/*
 * One speech bubble on a comics page, shown and hidden by its page. Init treats the bubble's
 * current text as a localization key and swaps in the translation when one is found, so a missing
 * or empty translation leaves the key text on screen. IsHideAfterShow tells the page to hide this
 * bubble once the next one appears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo
{
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(RectTransform))]
	public sealed class ComicsBubbleObject : MonoBehaviour, IComicsBubbleObject
	{
		[SerializeField] private bool _isHideAfterShow;
		private TextMeshProUGUI _text;
		private Image _image;
		private RectTransform _rectTransform;

		public bool IsHideAfterShow => _isHideAfterShow;
		/// <summary>
		/// Looked up lazily as well as in Awake, so the property works even before Awake has run.
		/// </summary>
		public TextMeshProUGUI Text 
		{ 
			get
			{
				if(_text == null)
				{
					_text = GetComponentInChildren<TextMeshProUGUI>();
				}
				return _text;
			}
		}

		public Image Image
		{
			get
			{
				if (_image == null)
				{
					_image = GetComponent<Image>();
				}
				return _image;
			}
		}

		#region BEHAVIOUR METHODS

		private void Awake()
		{
			_image = GetComponent<Image>();
			_text = GetComponentInChildren<TextMeshProUGUI>();
			_rectTransform = GetComponent<RectTransform>();
		}

		public void Init()
		{
			string translatedText = LocalizationService.Instance.GetTextByKey(Text.text);
			if(!string.IsNullOrEmpty(translatedText))
			{
				Text.text = translatedText;
			}
		}

		public void Toggle(bool show)
		{
			gameObject.SetActive(show);
		}
		#endregion
	}
}
