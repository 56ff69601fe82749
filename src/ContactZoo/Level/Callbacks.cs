/*
 * Declares delegate signatures for score changes, finished service at a station point, queue
 * position changes, and a character set on a level point.
 */
using ContactZoo.Characters;
using UnityEngine;

namespace ContactZoo.Level
{
    public delegate void OnScoreChangeHandler(int score);
    public delegate void OnServiceEndHandler(IStationPoint point, ICharacter customer);
    public delegate void OnQueueChangeHandler(Vector2 position);

    public delegate void OnPointSetEvent(ILevelPoint point, ICharacter character);
}
