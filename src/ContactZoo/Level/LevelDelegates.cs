/*
 * Level callbacks: chair and station handlers get the point, the minigame one the panel, click and
 * player-set nothing.
 */
using ContactZoo.Minigames;

namespace ContactZoo.Level
{
    public delegate void OnChairEvent(IChairPoint chairPoint);

    public delegate void OnComboHandler(IStationPoint point);

    public delegate void OnMinigameHandler(IMinigamePanel panel);

    public delegate void OnPlayerClickHandler();

    public delegate void OnPlayerSet();
}
