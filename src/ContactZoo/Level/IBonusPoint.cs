/*
 * Level point told of customers arriving and leaving, raising OnScoreChange.
 */
using ContactZoo.Characters;

namespace ContactZoo.Level
{
    public interface IBonusPoint : ILevelPoint
    {
        void OnCustomerLeave(CustomerController customer);
        void OnCustomerArrive(CustomerController customer);
        event OnScoreChangeHandler OnScoreChange;
    }
}
