/*
 * Keeps one game camera alive across scene loads and fits its orthographic size to a game field's
 * BoxCollider2D, then scales background sprites to cover the resulting view.
 * ResizePlayerBackground calls ResizeGameFieldCamera first because ResizeMenuBackground reads the
 * camera's orthographicSize. Update plays a click sound on each left mouse press.
 */
using UnityEngine;
using ContactZoo.Sound;

namespace ContactZoo.Cameras
{
    [RequireComponent(typeof(Camera))]
    public class GameCameraController : GlobalSingleton<GameCameraController>
    {
        [SerializeField] private float _gameFieldMargin = 0f;

        private Camera _camera;

        public Camera Camera
        {
            get
            {
                if (_camera == null)
                {
                    _camera = GetComponent<Camera>();
                }
                return _camera;
            }
        }

        private void Awake()
        {
            _camera = GetComponent<Camera>();
            DontDestroyOnLoad(gameObject);
        }

        public void ResizeGameFieldCamera(BoxCollider2D gameField)
        {
            var screenRatio = (float)Screen.width / Screen.height;
            var colliderRatio = gameField.bounds.size.x / gameField.bounds.size.y;

            // If the screen is at least as wide as the field, the field's height sets the size;
            // otherwise the size grows by the ratio so the width fits. Example: a 20x10 field on a
            // 16:9 screen gives 2 / 1.78 = 1.125, so the size is 5 * 1.125 = 5.625 plus the
            // margin, which shows 20 world units across.
            if (screenRatio >= colliderRatio)
            {
                Camera.orthographicSize = gameField.bounds.size.y / 2 + _gameFieldMargin;
            }
            else
            {
                var differenceInSize = colliderRatio / screenRatio;
                Camera.orthographicSize = gameField.bounds.size.y / 2 * differenceInSize + _gameFieldMargin;
            }

            // Screens wider than 2:1 get one extra world unit of half-height.
            if (screenRatio > 2f)
            {
                Camera.orthographicSize += 1;
            }
        }

        public void ResizePlayerBackground(BoxCollider2D gameField, SpriteRenderer background)
        {
            ResizeGameFieldCamera(gameField);

            if (background == null)
            {
                return;
            }
            
            ResizeMenuBackground(background);
        }

        public void ResizeMenuBackground(SpriteRenderer background)
        {
            var width = background.sprite.bounds.size.x;
            var height = background.sprite.bounds.size.y;

            var worldScreenHeight = Camera.orthographicSize * 2f;
            var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
            var scale = worldScreenWidth / width;
            // Uses the larger of the width and height scales so the sprite covers the whole view.
            // For a 10x10 sprite and a 17.78x10 view, the scale is 1.78.
            if (worldScreenHeight / height > scale)
            {
                scale = worldScreenHeight / height;
            }

            background.transform.localScale = new Vector3(scale, scale, 1);
        }

        private void CorrectBackgroundPosition(SpriteRenderer background, float scale)
        {
            // Places the sprite's center half a scaled height above the world y of the screen's
            // bottom edge, with x and z set to 0.
            float bottomPosition = Camera.ScreenToWorldPoint(Vector3.zero).y;
            float backgroundHeight = background.sprite.bounds.size.y / 2 * scale;
            float newCorrectedPositionY = backgroundHeight + bottomPosition;
            background.transform.position = new Vector3(0, newCorrectedPositionY, 0f);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                WwiseAudioControlService.Instance.TriggerEvent("PlayerClick");
            }
        }
    }
}
