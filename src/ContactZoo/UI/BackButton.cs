/*
 * Button handlers that leave the current scene: one opens the main menu, the other loads the menu
 * music bank, opens the chapters scene and starts menu music once that scene has loaded.
 */
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.UI
{
	public class BackButton : MonoBehaviour
	{
		public void BackToMenu()
		{
			GameSettings.SceneLoadManager.LoadMainMenu(null);
		}

		public void BackToChapter()
		{
			GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MusicMenu");
			GameSettings.SceneLoadManager.LoadChaptersScene(() =>
			{
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);
			});
		}
	}
}
