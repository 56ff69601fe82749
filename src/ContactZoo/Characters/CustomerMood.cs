/*
 * Moods ranked BAD 0 up to PERFECT 3, so larger values compare higher.
 */
namespace ContactZoo.Characters
{
    public enum CustomerMood
    {
        BAD = 0,
        MEDIUM = 1,
        GOOD = 2,
        PERFECT = 3,
    }
}
