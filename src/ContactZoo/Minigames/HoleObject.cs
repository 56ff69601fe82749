/*
 * A clickable hole in the holes minigame. Hovering dims its image. A click reports to onHoleClick
 * whether the hole was active and shows a reaction while the parent panel has attempts left. The
 * click then clears the active flag.
 */
using ContactZoo.Level;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo.Minigames {
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(RectTransform))]
	public class HoleObject : MonoBehaviour,
		IPointerClickHandler,
		IPointerEnterHandler,
		IPointerExitHandler {
		public delegate void ClickHole(bool isActive);
		public event ClickHole onHoleClick;

		public RectTransform RectTransform { get; private set; }

		public bool IsActive { get; private set; }

		private HolesPanel _parentPanel;
		private Image _image;

		private Image Image {
			get {
				if (_image == null) {
					_image = GetComponent<Image>();
				}
				return _image;
			}
		}

		/// <summary>
		/// ACTIVE_COLOR is the half-transparent hover tint, not a mark of the IsActive flag.
		/// </summary>
		private readonly Color ACTIVE_COLOR = new Color(1f, 1f, 1f, 0.5f);
		private readonly Color INACTIVE_COLOR = new Color(1f, 1f, 1f, 1f);

		private void Awake() {
			RectTransform = GetComponent<RectTransform>();
			Image.color = INACTIVE_COLOR;
			IsActive = false;
		}

		public void Init(HolesPanel parent) {
			_parentPanel = parent;
			Image.color = INACTIVE_COLOR;
			IsActive = false;
		}

		public void OnPointerClick(PointerEventData eventData) {
			if (onHoleClick != null) {
				onHoleClick(IsActive);
			}

			// HolesPanel's handler has already lowered AttemptsLeft here, so the click that uses
			// the last attempt shows no reaction.
			if (_parentPanel.AttemptsLeft > 0) {
				Singleton<SpecialEffectController>.Instance.ShowMinigameReaction(IsActive, RectTransform.position);
			}
			IsActive = false;
			Image.color = INACTIVE_COLOR;
		}

		private void OnDestroy() {
			onHoleClick = null;
		}

		public void OnPointerEnter(PointerEventData eventData) {
			Image.color = ACTIVE_COLOR;
		}

		public void OnPointerExit(PointerEventData eventData) {
			Image.color = INACTIVE_COLOR;
		}

		/// <summary>
		/// Sets only the flag; the GameObject stays active and the color is unchanged.
		/// </summary>
		public void SetActive(bool isActive) {
			IsActive = isActive;
		}
	}
}
