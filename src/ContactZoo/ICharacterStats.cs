/*
 * Four integer stat levels, each paired with a float coefficient: money, walking, mood, service.
 */
namespace ContactZoo
{
    public interface ICharacterStats
    {
        int MoneyLevel { get; }
        int WalkLevel { get; }
        int MoodLevel { get; }
        int ServiceLevel { get; }
        float MoneyCoefficient { get; }
        float WalkCoefficient { get; }
        float MoodCoefficient { get; }
        float ServiceCoefficient { get; }
    }
}
