/*
 * Three modes, ENABLE, DISABLE and FORCE, numbered 0 to 2.
 */
namespace ContactZoo.Configs
{
    public enum AdditionalStationsUsingTypes
    {
        ENABLE = 0,
        DISABLE = 1,
        FORCE = 2,
    }
}
