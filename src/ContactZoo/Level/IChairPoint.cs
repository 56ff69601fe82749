/*
 * Chair point with a busy flag, a Sit call and an OnStand event.
 */
namespace ContactZoo.Level
{
    public interface IChairPoint : ILevelPoint
    {
        bool IsBusy { get; }
        void Sit();
        event OnChairEvent OnStand;
    }
}
