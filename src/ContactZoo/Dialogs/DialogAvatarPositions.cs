/*
 * Dialog avatar side: LEFT as 0 or RIGHT as 1.
 */
namespace ContactZoo.Dialogs
{
    public enum DialogAvatarPositions
    {
        LEFT = 0,
        RIGHT = 1,
    }
}
