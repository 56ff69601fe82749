/*
 * Money bonus that, on click, adds the integer amount rolled by the int Init overload to the
 * level's money and then runs the shared pickup.
 */
using ContactZoo.Controllers;
using UnityEngine.EventSystems;

namespace ContactZoo.Level
{
    public class MoneyBonus : LevelBonus
    {
        public override BONUS_TYPE BonusType => BONUS_TYPE.MONEY;

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Money is added before the base call starts removal.
            Singleton<BaseLevelController>.Instance.AddBonusMoney(_intValue);
            
            base.OnPointerClick(eventData);
        }
    }
}
