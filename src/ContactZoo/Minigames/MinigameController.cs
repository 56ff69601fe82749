/*
 * Implements IMinigameController by exposing its serialized panel and recording in Init whether
 * the parent level point is ACTIVE_UPGRADED; starting and completing a game run no code.
 */
using ContactZoo.Level;
using UnityEngine;

namespace ContactZoo.Minigames
{
    public class MinigameController : MonoBehaviour, IMinigameController
    {
        [SerializeField]
        private MinigamePanel _minigamePanel;

        private bool _isUpgraded;

        public IMinigamePanel MinigamePanel => _minigamePanel;

        public void Init(ILevelPoint parent)
        {
            _isUpgraded = parent.CurrentState == LevelObjectState.ACTIVE_UPGRADED;
        }

        public void StartMiniGame()
        {
        }

        public void OnCompleteGame()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }
    }
}
