/*
 * A tutorial step that hides itself when clicked or tapped, which also restores time if the step
 * had stopped the game.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Tutorial
{
    public class TouchableTutorialStep : TutorialStep, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            Toggle(false);
        }
    }
}
