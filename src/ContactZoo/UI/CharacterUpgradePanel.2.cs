using TMPro;
using UnityEngine;

namespace ContactZoo.UI
{
    /// <summary>
    /// Character upgrade panel whose open, top and upgrade-hint positions are driven by animator
    /// booleans.
    /// </summary>
    public class CharacterUpgradePanel : ToggledPanel
    {
        [SerializeField]
        private UpgradeInfoObject _upgradeInfo;

        [Header("Animation Settings")]
        [SerializeField]
        private RectTransform _panel;
        [SerializeField]
        private RectTransform _upgradeIndicator;
        [SerializeField]
        private RectTransform _lastUpgradeElement;
        [SerializeField]
        private TextMeshProUGUI _upgradeNameText;

        protected override bool PlayDefaultStatesSound => false;

        private int _currentUpgradeIndex = 0;
        private bool _isPanelOnTop = false;

        public void PlayUpgradeNeededAnimation()
        {
            // The three animator booleans are cleared before one is set, so states left over from
            // earlier do not fight each other.
            _animator.SetBool(UsualOpenKey, false);
            _animator.SetBool(ToTopKey, false);
            _animator.SetBool(UpgradeKey, true);
        }

        /// <summary>
        /// Resets all animation flags and hides the panel before refreshing it for the given pawns.
        /// </summary>
        public void Init(bool hasHelpers, CustomerPawn[] pawns, Sprite sprite)
        {
            _animator.SetBool(UsualOpenKey, false);
            _animator.SetBool(ToTopKey, false);
            _animator.SetBool(UpgradeKey, false);

            _upgradeInfo.HelperSet.SetActive(hasHelpers);
            _upgradeInfo.PlayerSet.SetActive(!hasHelpers);
            if (hasHelpers)
            {
                // The star sprite is replaced only when helpers are shown.
                _upgradeInfo.StarSprites = sprite;
            }
            
            Toggle(false);
            // Clears any pending Hide trigger so a trigger fired by Toggle does not run later.
            _animator.ResetTrigger(Hide);
            RefreshPlayerHand(pawns);
        }

        public void OnClickClose()
        {
            Toggle(false);
            _animator.SetBool(UpgradeKey, false);
            _animator.ResetTrigger(Hide);
            _animator.SetBool(ToTopKey, false);
            _animator.SetBool(UsualOpenKey, true);
        }

        public void PanelSwitch()
        {
            // Each call flips between the top and the usual open position.
            _isPanelOnTop = !_isPanelOnTop;
            _animator.SetBool(UpgradeKey, false);
            _animator.SetBool(ToTopKey, _isPanelOnTop);
            _animator.SetBool(UsualOpenKey, !_isPanelOnTop);
        }

        private void RefreshPlayerHand(CustomerPawn[] pawns)
        {
            // Loops over the icon slots, so pawns must have at least as many entries as Icons, and
            // Sliders must too.
            for (int i = 0; i < _upgradeInfo.Icons.Length; i++)
            {
                _upgradeInfo.Icons[i].sprite = pawns[i].Clothes.GetComponent<SpriteRenderer>().sprite;
                _upgradeInfo.Icons[i].preserveAspect = true;
                // CurrentUpgradesNormalized is used as a fill amount, which Image clamps to 0..1.
                _upgradeInfo.Sliders[i].fillAmount = pawns[i].CurrentUpgradesNormalized;
            }
        }
    }
}
