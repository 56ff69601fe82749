/*
 * Wraps a chapter's comics panel. Init hands the comics data to the ComicsController, and Toggle
 * shows or hides the panel, playing cutscene music while it is shown and menu music once it is
 * hidden.
 */
using ContactZoo.Chapter;
using ContactZoo.Saving;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.UI
{
	public class ChapterUIManager : MonoBehaviour
	{
		[SerializeField]
		private ComicsController _comicsController;
		
		public ComicsController ComicsController => _comicsController;
		
		public void Init(IComicsData config)
		{
			_comicsController.Init(config, false);
		}

		public void Toggle(bool show)
		{
			gameObject.SetActive(show);
			if (show)
			{
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.CutSceneMusic);
			}
			else
			{
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);
			}
		}
	}
}
