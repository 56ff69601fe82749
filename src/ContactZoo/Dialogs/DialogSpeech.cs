/*
 * Inspector-set data for one speech in a dialog: the speaking avatar, its position and mood,
 * whether it is mirrored, the text and a wait value. Each value is exposed through a read-only
 * property.
 */
using System;

namespace ContactZoo.Dialogs
{
    [Serializable]
    public class DialogSpeech : IDialogSpeech
    {
        [UnityEngine.SerializeField]
        private DialogAvatar _character;

        [UnityEngine.SerializeField]
        private DialogAvatarPositions _position;

        [UnityEngine.SerializeField]
        private DialogAvatarStates _state;

        [UnityEngine.SerializeField]
        private bool _isMirror;

        [UnityEngine.SerializeField]
        private string _text;

        [UnityEngine.SerializeField]
        private float _wait;

        /// <summary>
        /// Returns the concrete DialogAvatar asset typed as IDialogAvatar.
        /// </summary>
        public IDialogAvatar Character
        {
            get { return _character; }
        }

        public DialogAvatarPositions Position
        {
            get { return _position; }
        }
        
        public DialogAvatarStates State
        {
            get { return _state; }
        }

        public bool IsMirror
        {
            get { return _isMirror; }
        }

        public string Text
        {
            get { return _text; }
        }
        
        public float Wait
        {
            get { return _wait; }
        }
    }
}
