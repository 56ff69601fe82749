/*
 * When the scene starts, spawns the level controller that matches the current level's type and
 * parents it under this object. It then initializes that controller with
 * GameSettings.CurrentLevel.
 */
using ContactZoo.Controllers;
using UnityEngine;

namespace ContactZoo.Level
{
    /// <summary>
    /// Класс контроллера игровой сцены
    /// </summary>
    public class PlaySceneController : MonoBehaviour {

        [SerializeField]
        private StandardLevelController _standardLevelControllerPrefab;
        [SerializeField]
        private BonusLevelController _bonusLevelControllerPrefab;
        [SerializeField]
        private TutorialLevelController _tutorialLevelControllerPrefab;

        private ILevelController _levelController;
        
        /// <summary>
        /// Метод, инициализирующий контроллер
        /// </summary>
        void Start () {	            
            switch (GameSettings.CurrentLevel.LevelType)
            {
                case LevelTypes.BONUS:
                    // Passing false for worldPositionStays places the spawned controller relative
                    // to this transform.
                    _levelController = Instantiate(_bonusLevelControllerPrefab, transform, false);
                    break;
                case LevelTypes.TUTORIAL:
                    _levelController = Instantiate(_tutorialLevelControllerPrefab, transform, false);
                    break;
                // Any level type other than BONUS or TUTORIAL gets the standard controller.
                default:
                    _levelController = Instantiate(_standardLevelControllerPrefab, transform, false);
                    break;
            }
            
            _levelController.Init(GameSettings.CurrentLevel);
        }
    }
}
