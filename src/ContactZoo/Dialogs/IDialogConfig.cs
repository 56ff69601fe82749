/*
 * A dialog is an array of IDialogSpeech entries, in order.
 */
namespace ContactZoo.Dialogs
{
    public interface IDialogConfig
    {
        IDialogSpeech[] Speeches { get; }
    }
}
