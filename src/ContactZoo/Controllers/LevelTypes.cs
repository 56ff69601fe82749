/*
 * Level kinds: STANDARD 0, BONUS 1, TUTORIAL 2.
 */
namespace ContactZoo.Controllers
{
    public enum LevelTypes
    {
        STANDARD = 0,
        BONUS = 1,
        TUTORIAL = 2,
    }
}
