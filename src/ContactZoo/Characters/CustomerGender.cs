/*
 * Two customer genders, MALE as 0 and FEMALE as 1.
 */
namespace ContactZoo.Characters
{
    public enum CustomerGender
    {
        MALE = 0,
        FEMALE = 1,
    }
}
