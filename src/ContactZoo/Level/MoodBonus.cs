/*
 * Mood bonus that, on click, extends the mood time of one customer by the float amount rolled in
 * Init and then runs the shared pickup.
 */
using System.Linq;
using ContactZoo.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Level
{
    public class MoodBonus : LevelBonus
    {
        public override BONUS_TYPE BonusType => BONUS_TYPE.MOOD;
        
        public override void OnPointerClick(PointerEventData eventData)
        {
            // Sad customers are those at the lowest mood among the customers who are not
            // leaving.
            var stayingCustomers = Singleton<BaseLevelController>.Instance
                .Customers.Where(x => x.CurrentState != Characters.CustomerController.States.Leaving);
            var mostSadCustomers = stayingCustomers
                .Where(y => y.CurrentMood == stayingCustomers.Min(z => z.CurrentMood));

            // With no staying customers the bonus is still used up, with no effect.
            if (mostSadCustomers.Count() > 0)
            {
                // Among equally sad customers, the one with the least mood time left is picked,
                // using approximate float comparison, and ties go to the first one. Example: moods
                // 1, 1, 3 with times 4 and 2 for the two sad ones picks the one with 2.
                var customer = mostSadCustomers.Where(x =>
                    Mathf.Approximately(x.MoodTimeLeft, mostSadCustomers.Min(y => y.MoodTimeLeft))).FirstOrDefault();
                if (customer != null)
                {
                    customer.IncreaseMoodTime(_floatValue);    
                }
            }
            
            base.OnPointerClick(eventData);
        }
    }
}
