/*
 * Runs the holes minigame. It builds a grid of holes once, moves a spawn marker to a random hole
 * whenever the current one is no longer active, and replaces the system cursor with an image that
 * follows the mouse. Every hole click uses an attempt. When none are left, the count of wrong
 * clicks picks the result and both coroutines stop.
 */
using System.Collections.Generic;
using ContactZoo.Level;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames {
	public class HolesPanel : MinigamePanel {
		[SerializeField]
		private RectTransform _holesParent;

		[Header("Minigame settings")]
		[SerializeField]
		private int _attemptsToWin = 2;

		[SerializeField]
		private float _timeBetweenSpawn = 1f;

		[SerializeField]
		private float _timeForVisible = 2f;

		[SerializeField]
		private HoleObject _holePrefab;

		[SerializeField]
		private int _rows = 3;

		[SerializeField]
		private int _rowsUpgraded = 2;

		[SerializeField]
		private HoleSpawn _spawnPrefab;

		[SerializeField]
		private RectTransform _spawnContainer;

		[SerializeField]
		private Image _cursorImage;

		[SerializeField]
		private GameObject _helpScreen;
		private int _errorClicks;

		private List<HoleObject> _holes;
		private HoleSpawn _spawn;
		private Image _cursor;

		private const int COLUMNS = 3;
		private const float HOLE_SIZE_X = 120f;
		private const float HOLE_SIZE_Y = 100f;
		private System.Collections.IEnumerator _spawnCoroutine;
		private System.Collections.IEnumerator _cursorCoroutine;

		public int AttemptsLeft { get; private set; }

		protected override string GameName => "HolesGame";

		public override void OnGameStart() {
			_errorClicks = 0;
			AttemptsLeft = _attemptsToWin;
			Cursor.visible = false;

			// The grid is built only on the first start, so its row count follows _isUpgraded at
			// that time.
			if (_holes == null || _holes.Count == 0) {
				_holes = new List<HoleObject>();
				int rows = _isUpgraded ? _rowsUpgraded : _rows;
				float xOffset = HOLE_SIZE_X;
				// Centers the rows: with 3 rows yOffset is 100, giving y of -100, 0 and 100, and
				// the columns sit at x of -120, 0 and 120.
				float yOffset = rows * HOLE_SIZE_Y / 2 - 50f;
				for (int i = 0; i < rows; i++) {
					for (int j = 0; j < COLUMNS; j++) {
						HoleObject hole = Instantiate(_holePrefab);
						hole.RectTransform.SetParent(_holesParent, false);
						hole.RectTransform.localPosition = new Vector3(j * HOLE_SIZE_X - xOffset, 
							i * HOLE_SIZE_Y - yOffset);
						hole.onHoleClick += OnHoleClick;
						hole.Init(this);
						_holes.Add(hole);
					}
				}
			}

			if (_spawn == null) {
				_spawn = Instantiate(_spawnPrefab);
			}
			_spawn.Init(_spawnContainer, _timeForVisible);

			if (_cursor == null) {
				_cursor = Instantiate(_cursorImage);
				_cursor.rectTransform.SetParent(RectTransform, false);
			}

			if (_spawnCoroutine != null) {
				StopCoroutine(_spawnCoroutine);
			}
			_spawnCoroutine = SpawnCoroutine();
			StartCoroutine(_spawnCoroutine);

			if (_cursorCoroutine != null) {
				StopCoroutine(_cursorCoroutine);
			}
			_cursorCoroutine = CursorCoroutine();
			StartCoroutine(_cursorCoroutine);
		}

		private void OnHoleClick(bool isActive) {
			AttemptsLeft--;
			if (!isActive) {
				_errorClicks++;
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_MinigameWrong");
			}

			// With the default two attempts, two hits are GOOD, one wrong click is MEDIUM and two
			// wrong clicks are BAD.
			if (AttemptsLeft == 0) {
				switch (_errorClicks) {
					case 0:
						OnGameFinish(CompleteStates.GOOD);
						break;
					case 1:
						OnGameFinish(CompleteStates.MEDIUM);
						break;
					default:
						OnGameFinish(CompleteStates.BAD);
						break;
				}
			}
		}

		private System.Collections.IEnumerator SpawnCoroutine() {
			while (AttemptsLeft > 0) {
				// The first placement is immediate; later ones wait _timeBetweenSpawn after the
				// current hole stops being active, and the same hole can be chosen again.
				if (_spawn.CurrentHole == null || !_spawn.CurrentHole.IsActive) {
					if (_spawn.CurrentHole != null) {
						yield return new WaitForSeconds(_timeBetweenSpawn);
					}
					HoleObject hole = _holes[Random.Range(0, _holes.Count)];
					_spawn.PlaceToHole(hole);
				}
				yield return null;
			}
		}

		private System.Collections.IEnumerator CursorCoroutine() {
			while (AttemptsLeft > 0) {
				if (!_helpScreen.activeSelf) {
					if (Cursor.visible) {
						Cursor.visible = false;
						_cursor.gameObject.SetActive(true);
					}
					Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// The z from ScreenToWorldPoint is replaced by the value of HOLE_SIZE_Y.
					mousePos.z = HOLE_SIZE_Y;
					_cursor.rectTransform.position = mousePos;
				} else {
					Cursor.visible = true;
					_cursor.gameObject.SetActive(false);
				}
				yield return null;
			}
		}

		public override void OnGameFinish(CompleteStates completeState) {
			Cursor.visible = true;
			base.OnGameFinish(completeState);
			// Stopping the coroutines also ends the loop that would otherwise hide the system
			// cursor again.
			ClearAfterPlay();
		}

		private void ClearAfterPlay() {

			if (_spawnCoroutine != null) {
				StopCoroutine(_spawnCoroutine);
			}

			if (_cursorCoroutine != null) {
				StopCoroutine(_cursorCoroutine);
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			ClearAfterPlay();
		}
	}
}
