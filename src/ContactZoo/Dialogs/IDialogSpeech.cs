/*
 * One dialog line: speaker avatar, side, pose, mirroring flag, text and a Wait value.
 */
namespace ContactZoo.Dialogs
{
    public interface IDialogSpeech
    {
        IDialogAvatar Character { get; }
        DialogAvatarPositions Position { get; }
        DialogAvatarStates State { get; }
        bool IsMirror { get; }
        string Text { get; }
        float Wait { get; }
    }
}
