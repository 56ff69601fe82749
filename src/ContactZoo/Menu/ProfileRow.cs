/*
 * Shows one profile's name in the list and forwards its select, rename and delete clicks to
 * callbacks supplied by Init. Button listeners are attached in Awake, but the callbacks arrive
 * only in Init, so a click before Init does nothing. SetSelected shows the highlight through alpha
 * alone and locks the chosen row's select and delete buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace ContactZoo.Menu
{
    public class ProfileRow : MonoBehaviour
    {
        [SerializeField]
        private Image _selectedImage;
        [SerializeField]
        private TextMeshProUGUI _profileName;
        [SerializeField]
        private Button _selectButton;
        [SerializeField]
        private Button _renameButton;
        [SerializeField]
        private Button _deleteButton;

        private Action _deleteCallback;
        private Action _renameCallback;
        private Action _selectCallback;
        
        public Saving.ProfileSave ProfileSave { get; private set; }

        private void Awake()
        {
            _selectButton.onClick.AddListener(OnSelectButtonClicked);
            _renameButton.onClick.AddListener(OnRenameButtonClicked);
            _deleteButton.onClick.AddListener(OnDeleteClicked);
        }

        public void Init(Saving.ProfileSave profileSave, Action deleteCallback, Action renameCallback, Action selectCallback)
        {
            ProfileSave = profileSave;
            _profileName.SetText(profileSave.Name);
            _selectCallback = selectCallback;
            _renameCallback = renameCallback;
            _deleteCallback = deleteCallback;
        }

        public void SetSelected(bool isSelected)
        {
            Color imageColor = _selectedImage.color;
            // Only alpha changes, 1 when selected and 0 otherwise; the image keeps its RGB.
            imageColor.a = isSelected ? 1 : 0;
            _selectedImage.color = imageColor;
            // A selected row cannot be selected again or deleted until another row is selected.
            _selectButton.interactable = !isSelected;
            _deleteButton.interactable = !isSelected;
        }

        private void OnSelectButtonClicked()
        {
            _selectCallback?.Invoke();
        }

        /// <summary>
        /// Changes only the label; ProfileSave is not touched.
        /// </summary>
        public void SetName(string name)
        {
            _profileName.SetText(name);
        }

        private void OnRenameButtonClicked()
        {
            _renameCallback?.Invoke();
        }

        private void OnDeleteClicked()
        {
            _deleteCallback?.Invoke();
        }
    }
}
