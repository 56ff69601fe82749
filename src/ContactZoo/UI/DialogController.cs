/*
 * Runs a scripted dialogue. Init starts the cutscene music and shows the first speech, and each
 * click on the dialogue area advances to the next one. Each speech is looked up by key, falls back
 * to the raw key text, and is shown in the left or right container, which hides the other. When
 * the speeches run out, the chapter music plays and OnDialogEnd fires with the end-dialog flag.
 * Enabled skip buttons fire that event straight away without switching the music.
 */
using ContactZoo.Dialogs;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.UI
{
	public class DialogController : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] private DialogContainer _leftContainer;

		[SerializeField] private DialogContainer _rightContainer;

		[SerializeField] private Button[] _skipButtons;

		private IDialogConfig _config;

		private int _nextSpeechIndex;

		private bool _isEndDialog;

		private EndEvent _onDialogEnd = new EndEvent();

		public EndEvent OnDialogEnd => _onDialogEnd;

		public void Init(IDialogConfig config, bool isEndDialog, bool canSkipDialog)
		{
			_config = config;
			_isEndDialog = isEndDialog;
			_nextSpeechIndex = 0;
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(
				GameSettings.GameConfig.CutSceneMusic);
			// The first speech is shown right away. An empty Speeches list ends the dialogue
			// during Init, after the cutscene music started, so the chapter music returns.
			NextSpeech();
			if (canSkipDialog)
			{
				foreach (var skipButton in _skipButtons)
				{
					skipButton.gameObject.SetActive(true);
					// Clearing first keeps each skip button at one handler even if Init runs
					// again.
					skipButton.onClick.RemoveAllListeners();
					skipButton.onClick.AddListener(() => _onDialogEnd.Invoke(_isEndDialog));
				}
			}
			else
			{
				foreach (var skipButton in _skipButtons)
				{
					skipButton.gameObject.SetActive(false);
				}
			}
		}

		private void NextSpeech()
		{
			// After the end the index no longer increases, so every further click lands here again
			// and fires OnDialogEnd again.
			if (_nextSpeechIndex >= _config.Speeches.Length)
			{
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.CurrentChapter.
					ChapterMusic);
				_onDialogEnd.Invoke(_isEndDialog);
			}
			else
			{
				var speech = _config.Speeches[_nextSpeechIndex];
				var avatar = speech.Character.GetSprite(speech.State);
				var text = GlobalSingleton<LocalizationService>.Instance.GetTextByKey(speech.Text);
				if (text == null)
				{
					text = speech.Text;
				}
				if (speech.Position == DialogAvatarPositions.LEFT)
				{
					_leftContainer.SetupContainer(avatar, speech.IsMirror, text, _rightContainer);
				}
				else
				{
					_rightContainer.SetupContainer(avatar, speech.IsMirror, text, _leftContainer);
				}

				_nextSpeechIndex++;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			NextSpeech();
		}
	}
}
