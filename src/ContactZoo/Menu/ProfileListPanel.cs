/*
 * Lists saved profiles as rows and lets the player select, rename, delete and add them, up to
 * seven. Init reloads the save, builds one row per stored profile and keeps the caller's select
 * and rename callbacks. Each row is bound to closures that hand the row back to this panel.
 * Selecting and deleting change SaveManager data and save. Renaming and adding go through the
 * shared CreateProfilePanel, whose callbacks update the rows here and then forward to the caller.
 * The add button's visibility is recomputed after each change to the profile count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.Menu
{
    public class ProfileListPanel : ZooPanel
    {
        /// <summary>
        /// Once the stored count reaches this cap the add button hides: 6 profiles keep it shown, 7
        /// hide it.
        /// </summary>
        private const int MAX_PROFILES = 7;
        private const string DELETE_CONFIRM_TEXT = "DELETE_CONFIRM";
        [SerializeField]
        private ProfileRow _profileRowPrefab;
        [SerializeField]
        private RectTransform _profileRowContainer;
        [SerializeField]
        private ConfirmPanel _confirmPanel;
        [SerializeField]
        private CreateProfilePanel _createProfilePanel;
        [SerializeField]
        private Button _addButton;
        [SerializeField]
        private Button _confirmButton;

        /// <summary>
        /// Holds every row created by Init and OnAddProfile; it is used to re-mark the selection
        /// and to find rows by their ProfileSave.
        /// </summary>
        private readonly List<ProfileRow> _profileRows = new List<ProfileRow>();
        private Action<ProfileSave> _onRenameCallback;
        private Action<ProfileSave> _onSelectCallback;

        protected override void Awake()
        {
            base.Awake();
            _addButton.onClick.AddListener(OnAddProfileClick);
            // The confirm button only closes the panel; a selection was already saved when its row
            // was clicked.
            _confirmButton.onClick.AddListener(() => Toggle(false));
        }

        /// <summary>
        /// Appends rows to _profileRows and the container, keeping any rows that are already there.
        /// </summary>
        public void Init(Action<ProfileSave> onSelectCallback, Action<ProfileSave> onRenameCallback)
        {
            SaveManager.Instance.Load();
            List<ProfileSave> profileSaves = SaveManager.Instance.SaveData.ProfileSaves;
            if (profileSaves != null && profileSaves.Count > 0)
            {
                foreach (ProfileSave profileSave in profileSaves)
                {
                    // profileRow is declared inside the loop, so each set of closures captures its
                    // own row.
                    ProfileRow profileRow = Instantiate(_profileRowPrefab, _profileRowContainer);
                    profileRow.Init(profileSave, () => OnDeleteRow(profileRow), () => OnRenameProfile(profileRow), () => OnSelectProfile(profileRow));
                    // SetSelected also disables select and delete on the marked row, so the
                    // current profile cannot be deleted from the list.
                    profileRow.SetSelected(SaveManager.Instance.SaveData.CurrentProfile == profileRow.ProfileSave);
                    _profileRows.Add(profileRow);
                }
            }

            // A missing profile list counts as room to add.
            _addButton.gameObject.SetActive(profileSaves == null || profileSaves.Count < MAX_PROFILES);
            _onSelectCallback = onSelectCallback;
            _onRenameCallback = onRenameCallback;
        }

        /// <summary>
        /// The selection is saved and every row is re-marked before the caller is notified, so the
        /// caller sees a current profile that is already stored.
        /// </summary>
        private void OnSelectProfile(ProfileRow row)
        {
            SaveManager.Instance.SaveData.SetCurrentProfile(row.ProfileSave);
            SaveManager.Instance.Save();
            foreach (ProfileRow item in _profileRows)
            {
                item.SetSelected(item == row);
            }

            _onSelectCallback?.Invoke(row.ProfileSave);
        }

        private void OnRenameProfile(ProfileRow row)
        {
            _createProfilePanel.ToggleForRename(true, row.ProfileSave, OnRenameProfileConfirmed);
        }

        /// <summary>
        /// Every row holding this ProfileSave takes the name from the object passed back, then the
        /// caller refreshes its own label.
        /// </summary>
        private void OnRenameProfileConfirmed(ProfileSave profileSave)
        {
            foreach (ProfileRow profileRow in _profileRows)
            {
                if (profileSave == profileRow.ProfileSave)
                {
                    profileRow.SetName(profileSave.Name);
                }
            }

            _onRenameCallback?.Invoke(profileSave);
        }

        private void OnDeleteRow(ProfileRow row)
        {
            string message = GlobalSingleton<LocalizationService>.Instance.GetTextByKey(DELETE_CONFIRM_TEXT);
            _confirmPanel.Init(message, () =>
            {
                OnDeleteRowConfirm(row);
                _confirmPanel.Toggle(false);
            }, () =>
               {
                   _confirmPanel.Toggle(false);
               });
            _confirmPanel.Toggle(true);
        }

        /// <summary>
        /// The Contains check makes a second confirmation for an already removed row do nothing.
        /// The save entry is removed only if present, but the row is removed and destroyed either
        /// way.
        /// </summary>
        private void OnDeleteRowConfirm(ProfileRow row)
        {
            if (_profileRows.Contains(row))
            {
                if (SaveManager.Instance.SaveData.ProfileSaves.Contains(row.ProfileSave))
                {
                    SaveManager.Instance.SaveData.ProfileSaves.Remove(row.ProfileSave);
                    SaveManager.Instance.Save();
                }
                
                _profileRows.Remove(row);
                Destroy(row.gameObject);
                _addButton.gameObject.SetActive(SaveManager.Instance.SaveData.ProfileSaves.Count < MAX_PROFILES);
            }
        }

        private void OnAddProfileClick()
        {
            _createProfilePanel.Toggle(true, true, OnAddProfile);
        }

        /// <summary>
        /// Does not add profileSave to ProfileSaves, so the count read below is whatever
        /// CreateProfilePanel stored. The new row starts unselected.
        /// </summary>
        private void OnAddProfile(ProfileSave profileSave)
        {
            ProfileRow profileRow = Instantiate(_profileRowPrefab, _profileRowContainer);
            profileRow.Init(profileSave, () => OnDeleteRow(profileRow), () => OnRenameProfile(profileRow), () => OnSelectProfile(profileRow));
            profileRow.SetSelected(false);
            _profileRows.Add(profileRow);
            _addButton.gameObject.SetActive(SaveManager.Instance.SaveData.ProfileSaves.Count < MAX_PROFILES);
        }
    }
}
