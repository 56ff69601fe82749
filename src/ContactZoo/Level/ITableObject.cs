/*
 * Queryable level object that also exposes a TableUI.
 */
namespace ContactZoo.Level
{
    public interface ITableObject : ILevelObject, ILevelObjectWithQuery
    {
        TableUI UI { get; }
    }
}
