/*
 * Pages a horizontal ScrollRect between chapters using left and right buttons. Init sets the step
 * to 1/chaptersCount of the normalized scroll range and jumps to the starting page. Each click
 * moves the index by one, updates which arrows are visible and reports the new index to the
 * callback. It then tweens the scroll position over half a second. Clicks that arrive while a
 * tween is running are ignored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	public class ChapterSlider : MonoBehaviour
	{
		[SerializeField] private Button _leftButton;

		[SerializeField] private Button _rightButton;

		[SerializeField] private ScrollRect _scrollRect;

		private float _step;

		private float _currentPosition;

		private int _maxIndex;

		private IEnumerator _movingRoutine;

		private bool _isMoving;

		private Action<int> _onPageChanged;

		public int CurrentItemIndex { get; private set; }

		public void Init(int chaptersCount, int currentPosition, Action<int> callback)
		{
			// With 4 chapters the step is 0.25, so page 2 sits at normalized position 0.5.
			_step = 1f / chaptersCount;
			_scrollRect.horizontalNormalizedPosition = _currentPosition = _step * currentPosition;
			_maxIndex = chaptersCount;
			CurrentItemIndex = currentPosition;
			_leftButton.onClick.AddListener(() => OnButtonClick(-1));
			_rightButton.onClick.AddListener(() => OnButtonClick(1));
			_leftButton.gameObject.SetActive(CurrentItemIndex != 0);
			// The index may reach chaptersCount itself, and that is where the right arrow hides.
			_rightButton.gameObject.SetActive(CurrentItemIndex < _maxIndex);
			_onPageChanged = callback;
		}

		private void OnButtonClick(int direction)
		{
			if (!_isMoving)
			{
				var newPosition = _currentPosition + _step * direction;
				CurrentItemIndex = Mathf.Clamp(CurrentItemIndex + direction, 0, _maxIndex);
				Debug.Log(CurrentItemIndex);
				// Keeps the tween target within the ScrollRect's 0..1 normalized range.
				newPosition = Mathf.Clamp01(newPosition);
				_leftButton.gameObject.SetActive(CurrentItemIndex != 0);
				_rightButton.gameObject.SetActive(CurrentItemIndex < _maxIndex);
				_onPageChanged?.Invoke(CurrentItemIndex);
				if (_movingRoutine != null)
				{
					StopCoroutine(_movingRoutine);
				}

				_movingRoutine = MoveRoutine(newPosition);
				StartCoroutine(_movingRoutine);
			}
		}

		private IEnumerator MoveRoutine(float position)
		{
			var currentTime = 0f;
			var totalTime = 0.5f;
			// The tween starts from wherever the scroll rect actually is, not from the stored
			// target.
			_currentPosition = _scrollRect.horizontalNormalizedPosition;
			_isMoving = true;
			while (currentTime < totalTime)
			{
				_scrollRect.horizontalNormalizedPosition =
					Mathf.Lerp(_currentPosition, position, currentTime / totalTime);
				currentTime += Time.deltaTime;
				yield return null;
			}

			_isMoving = false;
			_scrollRect.horizontalNormalizedPosition = position;
			_currentPosition = _scrollRect.horizontalNormalizedPosition;
		}
	}
}
