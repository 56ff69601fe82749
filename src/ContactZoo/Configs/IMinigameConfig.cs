/*
 * Pairs a minigame name with its IMinigamePanel.
 */
using ContactZoo.Minigames;

namespace ContactZoo.Configs
{
    public interface IMinigameConfig
    {
        string Name { get; }
        IMinigamePanel Panel { get; }
    }
}
