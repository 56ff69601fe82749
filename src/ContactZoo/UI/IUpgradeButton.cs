/*
 * Upgrade button contract with a single confirm-click handler.
 */
namespace ContactZoo.UI
{
    public interface IUpgradeButton
    {
        void OnConfirmClick();
    }
}
