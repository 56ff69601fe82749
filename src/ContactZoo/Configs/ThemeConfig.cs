/*
 * Holds a theme's name, its level and chapter background sprites, and the chair, table and
 * CofeeTable level objects as a ScriptableObject asset. It exposes the objects through
 * ILevelObject for the chapter and level configs that reference it.
 */
using ContactZoo.Level;
using UnityEngine;

namespace ContactZoo.Configs {
	[CreateAssetMenu(menuName = "Contact Zoo/Theme Config")]
	public class ThemeConfig : ScriptableObject, IThemeConfig {
		[SerializeField]
		private string      _name;
		[SerializeField]
		private Sprite      _backgroundImage;
		[SerializeField]
		private Sprite      _chapterBackgroundImage;
		[SerializeField]
		private LevelObject _chair;
		[SerializeField]
		private LevelObject _table;
		[SerializeField]
		private LevelObject _cofeeTable;

		public string Name => _name;
		public Sprite BackgroundImage => _backgroundImage;
		public Sprite ChapterBackgroundImage => _chapterBackgroundImage;
		public ILevelObject Chair => _chair;
		public ILevelObject Table => _table;
		public ILevelObject CofeeTable => _cofeeTable;
	}
}
