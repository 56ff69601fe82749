/*
 * Avatar poses FULLSIZE, NEUTRAL, HAPPY, CONFUSED, numbered 0 to 3.
 */
namespace ContactZoo.Dialogs
{
    public enum DialogAvatarStates
    {
        FULLSIZE = 0,
        NEUTRAL = 1,
        HAPPY = 2,
        CONFUSED = 3,
    }
}
