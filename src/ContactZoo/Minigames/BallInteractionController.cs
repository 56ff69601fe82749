/*
 * Drives the ball of a throwing minigame as a UI element with 2D physics. In normal play the
 * player drags to aim while the body is held kinematic and an arrow is shown, and releasing throws
 * the ball. In upgraded play drags are ignored, and ShotBall is called from outside. A throw
 * pushes the ball, shrinks it as it rises and starts a miss timer. Touching an object tagged
 * "CorgiePawn" raises onRightHit and freezes the ball, while any other contact or the timer
 * running out raises onMissHit and resets it.
 */
using System.Collections;
using ContactZoo.Saving;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo.Minigames {
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(Collider2D))]
	[RequireComponent(typeof(Rigidbody2D))]
	public class BallInteractionController : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
		public delegate void OnResult();

		public event OnResult onRightHit;

		public event OnResult onMissHit;

		[SerializeField]
		private Image _arrowObject;

		[SerializeField]
		private RectTransform _ballObject;

		/// <summary>
		/// Captured once in Awake; ScaleBall measures height relative to this point, while
		/// ResetBall returns the ball to anchored zero.
		/// </summary>
		private Vector2 _ballStartPosition;

		private Vector2 _startDragPosition;

		private Rigidbody2D _rigidBody;

		private Collider2D _collider;

		private Vector3 _rotation = new Vector3(0, 0, 0);

		private float _sensivity = 1f;

		private float _awaitingTime = 2f;

		private IEnumerator _scaleCoroutine;

		private IEnumerator _missHitTimerCoroutine;

		private bool _isUpgraded;

		private RectTransform _rectTransform;

		public bool IsMoving { get; private set; }

		public RectTransform RectTransform {
			get {
				if (_rectTransform == null) {
					_rectTransform = GetComponent<RectTransform>();
				}
				return _rectTransform;
			}
		}

		private void Awake() {
			_rectTransform = GetComponent<RectTransform>();
			_ballStartPosition = RectTransform.anchoredPosition;
			_collider = GetComponent<Collider2D>();
			_rigidBody = GetComponent<Rigidbody2D>();
			_rigidBody.gravityScale = 0;
			// Turns off collisions between layer 5 and layers 0 and 8 for the whole physics world,
			// not only for this ball.
			Physics2D.IgnoreLayerCollision(0, 5);
			Physics2D.IgnoreLayerCollision(8, 5);
		}

		public void Init(bool isUpgraded, float awaitngTime) {
			_isUpgraded = isUpgraded;
			IsMoving = false;
			// If Awake has not run yet because the object was never active, it is called here so
			// the references used below exist.
			if (_rectTransform == null) {
				Awake();
			}
			// A pending timer from an earlier throw is stopped so it cannot report a miss into the
			// new round.
			if (_missHitTimerCoroutine != null) {
				StopCoroutine(_missHitTimerCoroutine);
				_missHitTimerCoroutine = null;
			}
			_arrowObject.enabled = !_isUpgraded;

			ResetBall();
		}

		private void ResetBall() {

			if (_scaleCoroutine != null) {
				StopCoroutine(_scaleCoroutine);
				_scaleCoroutine = null;
			}
			_rigidBody.velocity = Vector2.zero;
			_rigidBody.angularVelocity = 0;
			_rectTransform.anchoredPosition = Vector2.zero;
			_rectTransform.localRotation = Quaternion.identity;
			_ballObject.rotation = Quaternion.identity;
			_rectTransform.localScale = new Vector3(1f, 1f, 1f);
			IsMoving = false;
			_arrowObject.enabled = !_isUpgraded;
		}


		public void OnDrag(PointerEventData eventData) {
			if (!_isUpgraded && !IsMoving) {
				// Start minus current point, so the ball aims opposite the pull like a slingshot:
				// dragging straight down gives an up vector, angle 0, and a throw straight up.
				Vector2 dragVector = _startDragPosition - eventData.position;
				float rotationZ = Vector2.SignedAngle(Vector2.up, dragVector);
				_rectTransform.rotation = Quaternion.Euler(0, 0, rotationZ);
				_ballObject.rotation = Quaternion.identity;
			}
		}

		public void OnEndDrag(PointerEventData eventData) {
			if (!_isUpgraded && !IsMoving) {
				Vector2 arrowPos = _arrowObject.rectTransform.anchoredPosition;
				_arrowObject.enabled = false;
				_collider.isTrigger = false;
				_rigidBody.isKinematic = false;
				_rigidBody.bodyType = RigidbodyType2D.Dynamic;
				_rigidBody.constraints = RigidbodyConstraints2D.None;
				ShotBall(_rectTransform.up);
			}
		}

		public void OnBeginDrag(PointerEventData eventData) {
			if (!_isUpgraded && !IsMoving) {
				_startDragPosition = eventData.position;
				_arrowObject.enabled = true;
				// While aiming, the body is a frozen kinematic trigger, so the drag cannot push it
				// or register hits.
				_collider.isTrigger = true;
				_rigidBody.isKinematic = true;
				_rigidBody.bodyType = RigidbodyType2D.Kinematic;
				_rigidBody.constraints = RigidbodyConstraints2D.FreezeAll;
				_rigidBody.velocity = Vector2.zero;
				_rigidBody.rotation = 0f;

				if (IsMoving && _missHitTimerCoroutine != null) {
					if (onMissHit != null) {
						onMissHit();
					}
					StopCoroutine(_missHitTimerCoroutine);
					_missHitTimerCoroutine = null;
				}
			}
		}

		public void ShotBall(Vector2 direction) {
			_rigidBody.bodyType = RigidbodyType2D.Dynamic;
			_rigidBody.constraints = RigidbodyConstraints2D.None;
			_collider.isTrigger = false;
			_rigidBody.AddForce(direction * 500f);
			IsMoving = true;
			// Only one shrink runs at a time; ResetBall clears the reference so the next throw
			// starts a fresh one.
			if (_scaleCoroutine == null) {
				_scaleCoroutine = ScaleBall();
				StartCoroutine(_scaleCoroutine);
			}
			_missHitTimerCoroutine = MissHitTimer();
			StartCoroutine(_missHitTimerCoroutine);

			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_BallThrow");
		}

		private IEnumerator MissHitTimer() {
			yield return new WaitForSeconds(_awaitingTime);
			IsMoving = false;
			if (onMissHit != null) {
				onMissHit();
			}
			ResetBall();
		}

		/// <summary>
		/// Scale is 1 minus the height gained over 750, so 150 units up gives 0.8; the loop ends
		/// once the gain reaches 250, leaving the ball at about 0.67.
		/// </summary>
		private IEnumerator ScaleBall() {
			while (_rectTransform.anchoredPosition.y - _ballStartPosition.y < 250f) {
				float scale = 1f - (_rectTransform.anchoredPosition.y - _ballStartPosition.y) / 750f;
				_rectTransform.localScale = new Vector3(scale, scale, scale);
				yield return null;
			}
		}

		private void OnCollisionEnter2D(Collision2D collision) {
			Debug.Log("I HIT " + collision.gameObject.name);
			if (collision != null && collision.gameObject.tag == "CorgiePawn" && onRightHit != null) {
				// A static body stops where it hit and stays there until Init resets it; IsMoving
				// stays true, so no new throw starts meanwhile.
				_rigidBody.bodyType = RigidbodyType2D.Static;
				if (_missHitTimerCoroutine != null) {
					StopCoroutine(_missHitTimerCoroutine);
				}
				onRightHit();
			} else {
				// Any other contact, or a pawn hit with no onRightHit listener, counts as a miss.
				if (_missHitTimerCoroutine != null) {
					StopCoroutine(_missHitTimerCoroutine);
				}
				IsMoving = false;
				if (onMissHit != null) {
					onMissHit();
				}
				ResetBall();
			}
		}

		public bool IsSubscribed() {
			return (onMissHit != null) && (onRightHit != null);
		}

		private void OnDestroy() {
			onMissHit = null;
			onRightHit = null;
		}
	}
}
