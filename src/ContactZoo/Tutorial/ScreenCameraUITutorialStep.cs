/*
 * A tutorial step on a Canvas that is set in Awake to render through the game camera, so
 * GameCameraController.Instance must exist by then.
 */
using UnityEngine;

using ContactZoo.Cameras;

namespace ContactZoo.Tutorial
{
    [RequireComponent(typeof(Canvas))]
    public class ScreenCameraUITutorialStep : TutorialStep
    {
        private Canvas _canvas;

        private void Awake()
        {
            _canvas = GetComponent<Canvas>();
            _canvas.worldCamera = GameCameraController.Instance.Camera;
        }
    }
}
