/*
 * One upgrade button with a price label. Init caches its Image, Button and child text and shows
 * the price. SetMaxLevel turns it into a non-interactive max-level badge by hiding the background,
 * coin and price.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(Button))]
	public class CharacterUpgradeButton : MonoBehaviour
	{
		[SerializeField] private Image _maxLevelImage;
		
		[SerializeField] private GameObject _coinImage;

		private TextMeshProUGUI _buttonText;

		private Image _buttonImage;

		public Button Button { get; private set; }
		
		public void Init(int price)
		{
			_buttonImage = GetComponent<Image>();
			_buttonText = GetComponentInChildren<TextMeshProUGUI>();
			Button = GetComponent<Button>();
			_maxLevelImage.gameObject.SetActive(false);
			_buttonText.SetText(price.ToString());
		}

		/// <summary>
		/// Uses the components cached by Init, so Init must run before this.
		/// </summary>
		public void SetMaxLevel()
		{
			_buttonImage.enabled = false;
			Button.interactable = false;
			_coinImage.SetActive(false);
			_maxLevelImage.gameObject.SetActive(true);
			_buttonText.gameObject.SetActive(false);
		}
	}
}
