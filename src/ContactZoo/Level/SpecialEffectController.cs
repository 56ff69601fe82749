using System;
using ContactZoo.Minigames;
using ContactZoo.SpecialEffects;
using UnityEngine;

namespace ContactZoo.Level
{
    public class SpecialEffectController : Singleton<SpecialEffectController>
    {
        [SerializeField]
        private MinigameResult _mingameResult;
        [SerializeField]
        private MinigameResult _minigameReaction;
        [SerializeField]
        private ResultScoreText _resultScoreText;

        // Показывает ачивку за результат мини-игры
        public void ShowMinigameResult(CompleteStates state, Action callback = null)
        {
            // Each call spawns a new instance; the effect object handles its own lifetime and runs
            // the callback when its animation ends.
            MinigameResult minigameResult = Instantiate(_mingameResult);
            // The result always appears at the origin, unlike the reaction, which uses the given
            // position.
            minigameResult.StartAnimation(state, Vector2.zero, callback);
        }

        // Показ того, что ребенок выбрал правильный объект
        public void ShowMinigameReaction(bool isRight, Vector2 position, Action callback = null)
        {
            MinigameResult minigameResult = Instantiate(_minigameReaction);
            
            // A right choice maps to GOOD and any other choice to BAD; the reaction reuses the
            // MinigameResult animation.
            minigameResult.StartAnimation(isRight ? CompleteStates.GOOD : CompleteStates.BAD, 
                position, callback);
        }
        
        public void ShowResultText(int value, Vector2 position, Action callback = null)
        {
            // Shows a score value animating at the given position.
            ResultScoreText result = Instantiate(_resultScoreText);
            
            result.StartAnimation(value, position, callback);
        }
    }
}
