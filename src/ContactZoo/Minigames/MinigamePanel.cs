/*
 * Base for minigame panels. Init places the panel under the shared panel container, wires the help
 * button, shows the panel and calls the subclass's OnGameStart. On the first visit to a game, Init
 * records GameName in the save and opens help. OnGameFinish shows the result effect, plays a sound
 * for the state and raises OnGameEnds.
 */
using ContactZoo.Level;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames {
	[RequireComponent(typeof(RectTransform))]
	public abstract class MinigamePanel : MonoBehaviour, IMinigamePanel {
		protected bool _isUpgraded;
		private RectTransform _rectTransform;

		/// <summary>
		/// Key stored in the save's visited stations; subclasses override it.
		/// </summary>
		protected virtual string GameName => "game";

		public abstract void OnGameStart();

		public RectTransform RectTransform {
			get {
				if (_rectTransform == null) {
					_rectTransform = GetComponent<RectTransform>();
				}
				return _rectTransform;
			}
		}

		public virtual void Init(bool isUpgraded) {
			_isUpgraded = isUpgraded;

			RectTransform.SetParent(Singleton<MinigamePanelController>.Instance.RectTransform, false);
			RectTransform.anchoredPosition = Vector2.zero;

			// Clearing first keeps repeated Init calls from stacking click handlers.
			_helpButton.onClick.RemoveAllListeners();
			_helpButton.onClick.AddListener(OnHelpClick);

			ShowPanel();
			OnGameStart();

			// Runs after OnGameStart, so the game has already begun when the help panel pauses it.
			if (!SaveManager.Instance.SaveData.CurrentProfile.VisitedStations.Contains(GameName)) {
				SaveManager.Instance.SaveData.CurrentProfile.VisitedStations.Add(GameName);
				SaveManager.Instance.Save();
				_helpPanel.Toggle(true);
			}
		}

		[SerializeField]
		protected Button _helpButton;

		[SerializeField]
		protected HelpPanel _helpPanel;

		protected virtual void OnHelpClick() {
			_helpPanel.Toggle(true);
		}

		public event OnGameEndsHandler OnGameEnds;

		public virtual void OnGameFinish(CompleteStates completeState) {

			Debug.Log(completeState.ToString() + "!");

			// The effect's callback deactivates the panel, which also stops any coroutines running
			// on it.
			Singleton<SpecialEffectController>.Instance.ShowMinigameResult(completeState, 
				delegate { gameObject.SetActive(false); });

			switch (completeState) {
				case CompleteStates.BAD:
					GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_MinigameBad");
					break;
				case CompleteStates.MEDIUM:
					GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_MinigameMedium");
					break;
				case CompleteStates.GOOD:
					GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_MinigameGood");
					break;
			}

			if (OnGameEnds != null) {
				OnGameEnds.Invoke(completeState);
			}
		}

		protected virtual void ShowPanel() {
			gameObject.SetActive(true);
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_WindowOpen");
		}

		protected virtual void OnDestroy() {
			OnGameEnds = null;
		}
	}
}
