/*
 * Visual theme: background sprites for level and chapter plus chair, table and CofeeTable level
 * objects.
 */
using ContactZoo.Level;
using UnityEngine;

namespace ContactZoo.Configs
{
    public interface IThemeConfig
    {
        string Name { get; }
        Sprite BackgroundImage { get; }
        Sprite ChapterBackgroundImage { get; }
        ILevelObject Chair { get; }
        ILevelObject Table { get; }
        ILevelObject CofeeTable { get; }
    }
}
