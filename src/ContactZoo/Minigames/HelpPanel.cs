/*
 * Shows or hides a help window and pauses game time while it is open; its close button hides it
 * and resumes time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames {
	public class HelpPanel : MonoBehaviour {
		[SerializeField]
		private Button _closeButton;

		private void Awake() {
			_closeButton.onClick.AddListener(OnCloseButtonClick);
		}

		private void OnCloseButtonClick() {
			Toggle(false);
		}

		public void Toggle(bool show) {
			gameObject.SetActive(show);
			Time.timeScale = show ? 0 : 1;
		}
	}
}
