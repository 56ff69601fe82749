/*
 * One side of a two-speaker dialogue box. SetupContainer fills in the avatar and text, shows this
 * side and hides the opposite container. It flips the avatar horizontally through a negative X
 * scale when mirroring is requested, and restores normal scale otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	public class DialogContainer : MonoBehaviour
	{
		[SerializeField] private Image _avatarImage;
		
		[SerializeField] private TextMeshProUGUI _dialogText;
		
		public void SetupContainer(Sprite avatar, bool isMirror, string dialogText, DialogContainer oppositeContainer)
		{
			_avatarImage.sprite = avatar;
			_dialogText.SetText(dialogText);
			Toggle(true);
			oppositeContainer.Toggle(false);
			if (isMirror)
			{
				_avatarImage.rectTransform.localScale = new Vector3(-1, 1, 1);
			}
			else
			{
				_avatarImage.rectTransform.localScale = new Vector3(1, 1, 1);				
			}
		}

		public void Toggle(bool show)
		{
			gameObject.SetActive(show);
		}
	}
}
