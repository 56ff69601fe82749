/*
 * Two-state flag for a minigame hole: EMPTY (0) or ACTIVE (1).
 */
namespace ContactZoo.Minigames
{
    public enum HoleState
    {
        EMPTY,
        ACTIVE
    }
}
