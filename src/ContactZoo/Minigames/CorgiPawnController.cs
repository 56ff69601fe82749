/*
 * Moves the pawn the ball must hit. It starts at a random x inside its parent at a fixed height,
 * then jumps left, right or in place. Each sideways jump goes diagonally down until the pawn
 * passes a floor height. PrepareJump picks the next jump and passes it to the Animator as an
 * integer. OnJumpStart moves the pawn with a coroutine, and OnJumpEnd prepares the next jump.
 */
using System.Collections;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.Minigames {
	[RequireComponent(typeof(Animator))]
	[RequireComponent(typeof(RectTransform))]
	public class CorgiPawnController : MonoBehaviour {
		[SerializeField]
		private RectTransform _jumpHelper;

		[SerializeField]
		private float _minJumpLength = 5f;

		[SerializeField]
		private float _maxJumpLength = 10f;

		[SerializeField]
		private float _jumpTime = 1f;

		/// <summary>
		/// Below this anchored y the pawn stops moving sideways and only sometimes jumps in place.
		/// </summary>
		[SerializeField]
		private float _minYPosition = -40f;

		private Animator _animator;
		private RectTransform _rectTransform;
		private RectTransform _parentRect;

		/// <summary>
		/// Values of the Animator's JumpDirection integer; JUMP_VAL is a jump in place.
		/// </summary>
		private const int IDLE_VAL = -1;
		private const int JUMP_VAL = 0;
		private const int JUMP_LEFT_VAL = 1;
		private const int JUMP_RIGHT_VAL = 2;
		private const string ANIMATOR_VAR = "JumpDirection";

		private int _jumpDirection;
		private float _jumpLength;
		private IEnumerator _jumpCoroutine;

		private void Awake() {
			_rectTransform = GetComponent<RectTransform>();
			_animator = GetComponent<Animator>();
			_parentRect = transform.parent.GetComponent<RectTransform>();
			Init();
		}

		public void Init() {
			_animator.SetInteger(ANIMATOR_VAR, IDLE_VAL);
			float positionX = Random.Range(-_parentRect.sizeDelta.x * 0.5f, _parentRect.sizeDelta.x * 0.5f);
			float positionY = Random.Range(-_parentRect.sizeDelta.y * 0.5f, _parentRect.sizeDelta.y * 0.5f);

			Debug.Log("MIN Y POS = " + (-_parentRect.sizeDelta.y * 0.5f));
			Debug.Log("MAX Y POS = " + (_parentRect.sizeDelta.y * 0.5f));

            // Y is fixed at 45; only x is random within the parent's half width.
            _rectTransform.anchoredPosition = new Vector2(positionX, 45f);
			PrepareJump();
		}

		private void PrepareJump() {
			if (_rectTransform.anchoredPosition.y > _minYPosition) {
				_jumpDirection = SelectJumpDirection();
				_jumpLength = SelectJumpLength(_jumpDirection);
				_animator.SetInteger(ANIMATOR_VAR, _jumpDirection);
			} else {
				// Below the floor there is a 25% chance of a jump in place and otherwise idle; the
				// stored direction is JUMP_VAL either way, so the jump coroutine does not move the
				// pawn.
				int newDirection = Random.value > 0.75f ? JUMP_VAL : IDLE_VAL;
				_jumpDirection = JUMP_VAL;
				_animator.SetInteger(ANIMATOR_VAR, newDirection);
			}
			if (_jumpCoroutine != null) {
				StopCoroutine(_jumpCoroutine);
			}
		}

		private void OnJumpStart() {
			float time = 1f;
			Debug.Log("time = " + time + " length = " + _jumpLength);
			_jumpCoroutine = JumpCoroutine(_jumpTime);
			StartCoroutine(_jumpCoroutine);
		}

		private IEnumerator JumpCoroutine(float time) {
			float startPosX = _rectTransform.anchoredPosition.x;
			float currentTime = 0f;
			int sign = _jumpDirection == JUMP_LEFT_VAL ? -1 : 1;
			// The target is the length along x turned 30 degrees downward: with length 10, right
			// gives an offset of about (8.66, -5) and left about (-8.66, -5), so the pawn drops
			// with each side jump.
			Vector2 desiredPoint = Quaternion.AngleAxis(sign * 30, Vector3.back) * new Vector2(sign * _jumpLength, 0);
			desiredPoint += _rectTransform.anchoredPosition;
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_DogJump");

			while (currentTime < time && _jumpDirection != JUMP_VAL) {
				currentTime += Time.deltaTime;
				// SmoothStep runs from the current position with its fraction clamped to 1, so the
				// pawn lands exactly on the target once currentTime reaches time.
				float newPosX = Mathf.SmoothStep(_rectTransform.anchoredPosition.x, desiredPoint.x, currentTime / time);
				float newPosY = Mathf.SmoothStep(_rectTransform.anchoredPosition.y, desiredPoint.y, currentTime / time);
				_rectTransform.anchoredPosition = new Vector3(newPosX, newPosY);
				yield return null;
			}
		}

		private void OnJumpEnd() {
			PrepareJump();
		}

		private int SelectJumpDirection() {
			// The upper bound is exclusive, hence the +1 to include JUMP_RIGHT_VAL; repeating the
			// last direction steps to the next one, wrapping from right to in place.
			int newDirection = Random.Range(JUMP_VAL, JUMP_RIGHT_VAL + 1);
			Debug.Log(_parentRect.sizeDelta);
			if (newDirection == _jumpDirection) {
				newDirection++;
				if (newDirection > JUMP_RIGHT_VAL) {
					newDirection = JUMP_VAL;
				}
			}

			// Near an edge the side is flipped so that the minimum jump stays inside the parent's
			// half width.
			if (newDirection == JUMP_LEFT_VAL) {
				if (_rectTransform.anchoredPosition.x - _minJumpLength < -(_parentRect.sizeDelta.x * 0.5f)) {
					newDirection = JUMP_RIGHT_VAL;
				}
			}

			if (newDirection == JUMP_RIGHT_VAL) {
				if (_rectTransform.anchoredPosition.x + _minJumpLength > (_parentRect.sizeDelta.x * 0.5f)) {
					newDirection = JUMP_LEFT_VAL;
				}
			}

			switch (newDirection) {
				case JUMP_LEFT_VAL:
					return JUMP_LEFT_VAL;
				case JUMP_RIGHT_VAL:
					return JUMP_RIGHT_VAL;
				default:
					return JUMP_VAL;
			}
		}

		private float SelectJumpLength(int jumpDirection) {
			float length = Random.Range(_minJumpLength, _maxJumpLength);
			switch (jumpDirection) {
				case JUMP_LEFT_VAL:
					// Clamped to the distance to the left edge: with half width 100 and x at -90,
					// a left jump is at most 10.
					return Mathf.Clamp(length, _minJumpLength, 
						Mathf.Abs(_parentRect.sizeDelta.x * 0.5f + _rectTransform.anchoredPosition.x));
				case JUMP_RIGHT_VAL:
					return Mathf.Clamp(length, _minJumpLength,
						Mathf.Abs(_parentRect.sizeDelta.x * 0.5f - _rectTransform.anchoredPosition.x));
				default:
					return 0f;
			}
		}
	}
}
