/*
 * One comics page whose bubbles are revealed in array order, one per OnClick call. Init parents
 * the page under the given rect, copies that rect's position and rotation, and hides every bubble.
 * A click after the last bubble raises OnPageEnd and then clears its listeners, so later clicks
 * raise it with nobody listening.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ContactZoo
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class ComicsPageObject : MonoBehaviour, IComicsPageObject
	{
		[SerializeField] private ComicsBubbleObject[] _bubbleNodes = null;
		private int _currentBubble = 0;
		private UnityEvent _onPageEnd = new UnityEvent();
		#region PROPERTIES
		#region INTERFACE

		public ComicsBubbleObject[] BubbleNodes => _bubbleNodes;

		public RectTransform RectTransform { get; private set; } = null;

		public UnityEvent OnPageEnd => _onPageEnd;
		#endregion
		#endregion

		#region BEHAVIOUR METHODS

		public void Init(RectTransform parent, RectTransform position)
		{
			RectTransform = GetComponent<RectTransform>();
			RectTransform.SetParent(parent, false);
			SetPosition(position);

			foreach (var node in _bubbleNodes)
			{
				node.Toggle(false);
			}
		}

		private void SetPosition(RectTransform position)
		{
			RectTransform.anchoredPosition = position.anchoredPosition;
			RectTransform.localRotation = position.localRotation;
			RectTransform.localScale = new Vector3(1f, 1f, 1f);
		}

		public void OnClick()
		{
			if (_currentBubble >= _bubbleNodes.Length)
			{
				Debug.Log("Page "+ gameObject.name + " ended");
				_onPageEnd.Invoke();
				_onPageEnd.RemoveAllListeners();
				return;
			}
			
			// The previous bubble is hidden only if it is flagged, so bubbles without the flag
			// build up on the page.
			if(_currentBubble > 0 && _bubbleNodes[_currentBubble - 1].IsHideAfterShow)
			{
				_bubbleNodes[_currentBubble - 1].Toggle(false);
			}
			_bubbleNodes[_currentBubble].Init();
			_bubbleNodes[_currentBubble].Toggle(true);
			_currentBubble++;
		}
		#endregion
	}
}
