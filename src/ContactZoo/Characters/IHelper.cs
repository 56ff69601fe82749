/*
 * A character that also accepts station points to walk to.
 */
using ContactZoo.Level;

namespace ContactZoo.Characters
{
    public interface IHelper : ICharacter
    {
        void AddWalkPoint(IStationPoint point);
    }
}
