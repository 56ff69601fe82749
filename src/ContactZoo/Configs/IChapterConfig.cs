/*
 * Read-only chapter settings: identity, chapter object, theme, music, opening and closing comics,
 * an automatic first level, chair prices and per-station prices.
 */
using ContactZoo.Chapter;
using ContactZoo.Sound;

namespace ContactZoo.Configs
{
    public interface IChapterConfig
    {
        string ID { get; }
        string Name { get; }
        ChapterManager ChapterObject { get; }
        IThemeConfig Theme { get; }
        MusicConfig ChapterMusic { get; }
        IComicsData BeginComics { get; }
        IComicsData EndComics { get; }
        ILevelConfig AutoFirstLevel { get; }
        /// <summary>
        /// These two prices are also declared on IGameConfig; here they belong to one chapter.
        /// </summary>
        int ChairPrice { get; }
        int ChairUpgradePrice { get; }
        SerializableDictionary<StationConfig, StationPrice> StationPrices { get; }
    }
}
