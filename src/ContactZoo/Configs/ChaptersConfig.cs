/*
 * Holds a normal and a hard chapter list and picks between them by the global hard-mode flag each
 * time CurrentChapters is read.
 */
using UnityEngine;

namespace ContactZoo.Configs {
	[CreateAssetMenu(menuName = "Contact Zoo/Chapters Config")]
	public class ChaptersConfig : ScriptableObject, IChaptersConfig {
		[SerializeField]
		private ChapterConfig[] _chapters;
		[SerializeField]
		private ChapterConfig[] _hardChapters;

		public IChapterConfig[] Chapters => _chapters;
		public IChapterConfig[] HardChapters => _hardChapters;

		public IChapterConfig[] CurrentChapters => GameSettings.IsHardMode ? HardChapters : Chapters;
	}
}
