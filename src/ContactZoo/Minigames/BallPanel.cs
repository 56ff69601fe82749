/*
 * Runs the ball minigame: each start resets the pawn and the ball, hooks the ball's hit and miss
 * events once, and turns them into a GOOD, MEDIUM or BAD result from the count of misses.
 */
using ContactZoo.Cameras;
using ContactZoo.Level;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Minigames {
	public class BallPanel : MinigamePanel, IPointerClickHandler {
		[SerializeField]
		private CorgiPawnController _pawn;

		[SerializeField]
		private BallInteractionController _ball;

		[SerializeField]
		private float _awaitingTime;

		/// <summary>
		/// In normal play a hit with no misses is GOOD, a hit after one miss is MEDIUM, and the
		/// second miss ends BAD; upgraded play allows one miss for GOOD and ends BAD on the fourth
		/// miss.
		/// </summary>
		private int _misses;
		private const int MAX_MISSES = 2;
		private const int MAX_MISSES_UPGRADED = 4;
		private const int MISSES_FOR_WIN = 0;
		private const int MISSES_FOR_WIN_UPGRADED = 1;
		private int _maxMisses;
		private int _missesForWin;
		protected override string GameName => "BallGame";

		public override void OnGameStart() {
			_misses = 0;
			_missesForWin = _isUpgraded ? MISSES_FOR_WIN_UPGRADED : MISSES_FOR_WIN;
			_maxMisses = _isUpgraded ? MAX_MISSES_UPGRADED : MAX_MISSES;

			_pawn.Init();
			_ball.Init(_isUpgraded, _awaitingTime);
			// The ball keeps its listeners across rounds, so they are added only the first time.
			if (!_ball.IsSubscribed()) {
				_ball.onMissHit += OnMiss;
				_ball.onRightHit += OnHit;
			}

		}

		private void OnMiss() {
			_misses++;
			if (_misses >= _maxMisses) {
				OnGameFinish(CompleteStates.BAD);
			} else {
				Singleton<SpecialEffectController>.Instance.ShowMinigameReaction(false, Vector2.zero);
			}
		}

		private void OnHit() {
			if (_misses <= _missesForWin) {
				OnGameFinish(CompleteStates.GOOD);
			} else {
				OnGameFinish(CompleteStates.MEDIUM);
			}
		}

		public override void OnGameFinish(CompleteStates completeState) {
			// A loss re-inits the ball so it is at rest for the next round.
			if (completeState == CompleteStates.BAD) {
				_ball.Init(_isUpgraded, _awaitingTime);
			}
			base.OnGameFinish(completeState);
		}

		public void OnPointerClick(PointerEventData eventData) {
			// Only upgraded play throws by click; the ball's drag handlers ignore input then.
			if (_isUpgraded && !_ball.IsMoving) {
				// Вычисление позиции на канвасе, который занимает весь экран независимо от разрешения окна
				Vector2 calculatedScreenPos;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(_ball.RectTransform.parent.GetComponent<RectTransform>(),
					eventData.pointerCurrentRaycast.screenPosition, GlobalSingleton<GameCameraController>.Instance.Camera, out calculatedScreenPos);

				// Выстреливает мячом к позиции курсора
				_ball.ShotBall((calculatedScreenPos - _ball.RectTransform.anchoredPosition).normalized);
			}
		}
	}
}
