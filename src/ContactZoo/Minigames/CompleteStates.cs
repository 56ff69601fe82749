/*
 * Graded minigame result; underlying values run BAD 0, MEDIUM 1, GOOD 2.
 */
namespace ContactZoo.Minigames
{
    public enum CompleteStates
    {
        BAD,
        MEDIUM,
        GOOD
    }
}
