/*
 * Minigame controller bound to a parent level point, exposing its UI panel plus start and
 * completion hooks.
 */
using ContactZoo.Level;

namespace ContactZoo.Minigames
{
    public interface IMinigameController
    {
        IMinigamePanel MinigamePanel { get; }

        void Init(ILevelPoint parentPoint);
        void StartMiniGame();
        void OnCompleteGame();
    }
}
