/*
 * Holds the editor-authored data for one chapter as a ScriptableObject asset: its identifier,
 * display name, music, theme, begin and end comics, the ordered levels, an automatic first level,
 * chair prices, per-station prices and the chapter manager object. Every field is serialized and
 * handed out read-only through IChapterConfig, some as the interface of the referenced asset and
 * some as the concrete type.
 */
using ContactZoo.Chapter;
using ContactZoo.Sound;
using System;
using UnityEngine;

namespace ContactZoo.Configs {
	[ExecuteInEditMode]
	[CreateAssetMenu(menuName = "Contact Zoo/Chapter Config")]
	public class ChapterConfig : ScriptableObject, IChapterConfig {
		[SerializeField, UniqueIdentifier]
		private string						_chapterId;
		[SerializeField]
		private string						_name;
		[SerializeField]
		private MusicConfig					_chapterMusic			= default;
		[SerializeField]
		private LevelConfig[]				_levels;
		[SerializeField]
		private ThemeConfig					_theme;
		[SerializeField]
		private ComicsData                  _beginComics            = default;
		[SerializeField]
		private ComicsData                  _endComics              = default;
		[SerializeField]
		private LevelConfig					_autoFirstLevel			= default;
		[SerializeField]
		private int							_chairPrice;
		[SerializeField]
		private int							_chairUpgradePrice;
		[SerializeField]
		private LevelPriceDictionary		_stationPrices;
		[SerializeField]
		private ChapterManager				_chapterObject			= default;

		public String ID => _chapterId;
		public String Name => _name;
		/// <summary>
		/// Returns the serialized array itself through array covariance, so callers get the asset's
		/// own array and not a copy.
		/// </summary>
		public ILevelConfig[] Levels => _levels;
		public IThemeConfig Theme => _theme;
		public ChapterManager ChapterObject => _chapterObject;
		public SerializableDictionary<StationConfig, StationPrice> StationPrices => _stationPrices;
		public int ChairPrice => _chairPrice;
		public int ChairUpgradePrice => _chairUpgradePrice;
		public MusicConfig ChapterMusic => _chapterMusic;
		public IComicsData BeginComics => _beginComics;
		public IComicsData EndComics => _endComics;
		public ILevelConfig AutoFirstLevel => _autoFirstLevel;

		/// <summary>
		/// A closed, non-generic subclass gives Unity's serializer a concrete type to store, while
		/// StationPrices hands it out as the generic base.
		/// </summary>
		[Serializable]
		private class LevelPriceDictionary : SerializableDictionary<StationConfig, StationPrice>{}
	}
}
