/*
 * Customer wish kinds, from UNKNOWN 0 through LEAVE 5.
 */
namespace ContactZoo.Characters
{
    public enum WishType
    {
        UNKNOWN = 0,
        STATION = 1,
        CHAIR = 2,
        MONEY = 3,
        BONUS = 4,
        LEAVE = 5,
    }
}
