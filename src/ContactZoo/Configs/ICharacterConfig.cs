namespace ContactZoo.Configs
{
    /// <summary>
    /// A walking character's config. No caller uses one through this interface; ICustomerConfig,
    /// which derives from it, names the members.
    /// </summary>
    public interface ICharacterConfig
    {
    }
}
