/*
 * Level countdown shown on a slider that drains from 1 to 0. Init stores the duration and end
 * callback, resets the slider, hides the closed image and stops any earlier countdown. A new
 * countdown starts only when isActive is true. When time runs out, the closed image appears and
 * the callback fires once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	public class GameTimeSlider : MonoBehaviour
	{
		[SerializeField]
		private Image _closedImage;
		
		[SerializeField]
		private Slider _timeSlider;

		/// <summary>
		/// Starts at 1 so that IsTimerEnd stays false before any countdown has run.
		/// </summary>
		private float _currentTime = 1;

		private Action _endCallback;

		private IEnumerator _updateTimerCoroutine;

		public bool IsTimerEnd => CurrentTime <= 0;
		
		public float MaxTime { get; private set; }

		public float CurrentTime => _currentTime;

		public void Init(float maxTime, Action callback, bool isActive)
		{
			MaxTime = maxTime;
			_endCallback = callback;
			_timeSlider.value = 1;
			_closedImage.gameObject.SetActive(false);
			if (_updateTimerCoroutine != null)
			{
				StopCoroutine(_updateTimerCoroutine);
			}

			if (isActive)
			{
				_updateTimerCoroutine = UpdateTimer();
				StartCoroutine(_updateTimerCoroutine);
			}
		}

		private IEnumerator UpdateTimer()
		{
			_currentTime = MaxTime;
			while (CurrentTime > 0)
			{
				_currentTime -= Time.deltaTime;
				_timeSlider.value = CurrentTime / MaxTime;
				yield return null;
			}

			_closedImage.gameObject.SetActive(true);
			_endCallback?.Invoke();
		}
	}
}
