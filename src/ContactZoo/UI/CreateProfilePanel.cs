/*
 * One panel serves both profile creation and renaming. Toggle and ToggleForRename choose which
 * handler the confirm button runs through _callback. Both handlers trim the name and reject it if
 * it is empty or already used by another profile, then save through SaveManager. They also pass
 * the profile to an optional callback, which is cleared after one successful confirm.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using TMPro;
using ContactZoo.Translate;
using ContactZoo.Saving;
using System.Collections.Generic;

namespace ContactZoo.UI
{
    public class CreateProfilePanel : ZooPanel
    {
        private const string CREATE_PROFILE_KEY = "CREATE_PROFILE";
        private const string CHANGE_PROFILE_KEY = "CHANGE_PROFILE";

        private const string SAME_NAME_ERROR = "SAME_NAME_ERROR";
        private const string NULL_NAME_ERROR = "NULL_NAME_ERROR";

        [SerializeField]
        private TMP_InputField _inputField;
        [SerializeField]
        private TextMeshProUGUI _headerText;
        [SerializeField]
        private TextMeshProUGUI _errorText;
        [SerializeField]
        private Button _confirmButton;
        [SerializeField]
        private Button _cancelButton;

        /// <summary>
        /// Set to OnCreateProfile or OnRenameProfile by the two toggle methods; confirm does
        /// nothing until one of them has run.
        /// </summary>
        private Action _callback;
        private ProfileSave _currentProfileSave;
        private Action<ProfileSave> _onConfirmCallback;

        protected override void Awake()
        {
            base.Awake();
            _cancelButton.onClick.AddListener(OnCancelClick);
            _confirmButton.onClick.AddListener(OnConfirmClick);
            _errorText.gameObject.SetActive(false);
            _inputField.onValueChanged.AddListener(OnInputValueChanged);
        }

        /// <summary>
        /// With canCancel false, the cancel button is hidden, and OnPointerClick then also ignores
        /// backdrop clicks, so the player must create a profile.
        /// </summary>
        public void Toggle(bool show, bool canCancel, Action<ProfileSave> confirmCallback = null)
        {
            Toggle(show);
            _headerText.SetText(GlobalSingleton<LocalizationService>.Instance.GetTextByKey(CREATE_PROFILE_KEY));
            _cancelButton.gameObject.SetActive(canCancel);
            _inputField.text = string.Empty;
            _errorText.gameObject.SetActive(false);
            _errorText.SetText(string.Empty);
            _onConfirmCallback = confirmCallback;
            _callback = OnCreateProfile;
            // A null current profile makes every existing name count as a duplicate.
            _currentProfileSave = null;
        }

        public void ToggleForRename(bool show, ProfileSave profileSave, Action<ProfileSave> confirmCallback = null)
        {
            Toggle(show);
            // profileSave must not be null, since its name prefills the field.
            _inputField.text = profileSave.Name;
            _currentProfileSave = profileSave;
            _onConfirmCallback = confirmCallback;
            _callback = OnRenameProfile;
            _cancelButton.gameObject.SetActive(true);
            _errorText.gameObject.SetActive(false);
            _headerText.SetText(GlobalSingleton<LocalizationService>.Instance.GetTextByKey(CHANGE_PROFILE_KEY));
        }

        private void OnCancelClick()
        {
            Toggle(false);
        }

        private void OnConfirmClick()
        {
            _callback?.Invoke();
        }

        private void OnCreateProfile()
        {
            if (IsNameValid())
            {
                ProfileSave profileSave = new ProfileSave();
                
                // Surrounding spaces are dropped, so "  Ann " is stored as "Ann".
                profileSave.Name = _inputField.text.Trim();
                // Checked before the add, so only the first profile ever created becomes the
                // current one automatically.
                bool isFirstProfile = SaveManager.Instance.SaveData.CurrentProfile == null;
                SaveManager.Instance.SaveData.ProfileSaves.Add(profileSave);
                if (isFirstProfile)
                    SaveManager.Instance.SaveData.CurrentProfileName = profileSave.Name;
                SaveManager.Instance.Save();
                _onConfirmCallback?.Invoke(profileSave);

                _errorText.text = string.Empty;
                _errorText.gameObject.SetActive(false);
                _onConfirmCallback = null;
                Toggle(false);
            }
        }

        private void OnInputValueChanged(string value)
        {
            _errorText.gameObject.SetActive(false);
        }

        private bool IsNameValid()
        {
            if (string.IsNullOrEmpty(_inputField.text.Trim()))
            {
                _errorText.gameObject.SetActive(true);
                _errorText.SetText(GlobalSingleton<LocalizationService>.Instance.GetTextByKey(NULL_NAME_ERROR));
                return false;
            }
            List<ProfileSave> currentProfileSaves = SaveManager.Instance.SaveData.ProfileSaves;
            // The comparison is exact and case-sensitive on the trimmed text, so "Ann" and "ann"
            // can both exist.
            ProfileSave profileByName = currentProfileSaves.Find(x => x.Name == _inputField.text.Trim());
            // Keeping the profile's own name while renaming is allowed, since the match is the
            // profile being edited.
            if (profileByName != null && profileByName != _currentProfileSave)
            {
                _errorText.gameObject.SetActive(true);
                _errorText.SetText(GlobalSingleton<LocalizationService>.Instance.GetTextByKey(SAME_NAME_ERROR));
                return false;
            }
            _errorText.SetText(string.Empty);
            _errorText.gameObject.SetActive(false);
            return true;
        }

        private void OnRenameProfile()
        {
            // Renaming needs the profile set by ToggleForRename; otherwise confirm does nothing.
            if (_currentProfileSave != null && IsNameValid())
            {
                _currentProfileSave.Name = _inputField.text.Trim();
                SaveManager.Instance.Save();
                _onConfirmCallback?.Invoke(_currentProfileSave);
                _onConfirmCallback = null;
                Toggle(false);
            }
        }

        /// <summary>
        /// Hiding always clears the error, so it does not reappear when the panel opens again.
        /// </summary>
        public override void Toggle(bool show)
        {
            if (!show)
                _errorText.gameObject.SetActive(false);
            base.Toggle(show);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // A backdrop click closes the panel only when cancelling is allowed.
            if (_cancelButton.gameObject.activeSelf)
                base.OnPointerClick(eventData);
        }
    }
}
