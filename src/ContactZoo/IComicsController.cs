/*
 * Holds IComicsData set by Init, an ending flag and OnComicsEnd.
 */
namespace ContactZoo
{
    public interface IComicsController
    {
        IComicsData Config { get; }
        EndEvent OnComicsEnd { get; }
        void Init(IComicsData config, bool isComicsEnd);
    }
}
