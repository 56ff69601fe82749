/*
 * Table spot told of customer arrivals, departures and assignments, raising events for queue
 * changes, score changes and player clicks.
 */
using ContactZoo.Characters;

namespace ContactZoo.Level
{
    public interface ITablePoint : ILevelPoint
    {
        ITableObject TableObject { get; }
        void OnCustomerLeave(CustomerController customer);
        void OnCustomerArrive(CustomerController customer);
        void AddAssignedCustomer();
        event OnQueueChangeHandler OnQueueChange;
        event OnScoreChangeHandler OnScoreChange;
        event OnPlayerClickHandler OnPlayerClick;
    }
}
