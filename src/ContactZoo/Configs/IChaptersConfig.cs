/*
 * Holds the Chapters and HardChapters arrays plus a CurrentChapters array.
 */
namespace ContactZoo.Configs
{
    public interface IChaptersConfig
    {
        IChapterConfig[] Chapters { get; }
        IChapterConfig[] HardChapters { get; }
        IChapterConfig[] CurrentChapters { get; }
    }
}
