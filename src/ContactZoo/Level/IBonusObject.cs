/*
 * A queryable level object that can be linked to a station object.
 */
namespace ContactZoo.Level
{
    public interface IBonusObject : ILevelObject, ILevelObjectWithQuery
    {
        void SetStation(IStationObject stationObject);
    }
}
