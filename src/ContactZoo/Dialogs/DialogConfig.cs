/*
 * Asset listing the speeches of one dialog, exposed through IDialogSpeech as the same serialized
 * array.
 */
using UnityEngine;

namespace ContactZoo.Dialogs
{
    [CreateAssetMenu(menuName = "Contact Zoo/new Dialog config")]
    public class DialogConfig : ScriptableObject, IDialogConfig
    {
        [SerializeField]
        public DialogSpeech[] _speechs;

        public IDialogSpeech[] Speeches
        {
            get { return _speechs; }
        }
    }
}
