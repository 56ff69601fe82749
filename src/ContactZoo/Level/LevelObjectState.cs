/*
 * Object states: FOR_ADD 0, ACTIVE 1, ACTIVE_UPGRADED 2, OFF 3.
 */
namespace ContactZoo.Level
{
    public enum LevelObjectState
    {
        FOR_ADD = 0,
        ACTIVE = 1,
        ACTIVE_UPGRADED = 2,
        OFF = 3,
    }
}
