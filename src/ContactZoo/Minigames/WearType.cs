/*
 * Slot a clothing item occupies: BODY (0) or NECK (1).
 */
namespace ContactZoo.Minigames
{
    public enum WearType
    {
        BODY,
        NECK
    }
}
