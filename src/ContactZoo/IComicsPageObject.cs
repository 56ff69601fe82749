/*
 * Comics page with bubble nodes, a RectTransform and an OnPageEnd UnityEvent; Init takes parent
 * and position RectTransforms.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ContactZoo
{
    public interface IComicsPageObject
    {
        ComicsBubbleObject[] BubbleNodes { get; }
        RectTransform RectTransform { get; }
        UnityEvent OnPageEnd { get; }
        void Init(RectTransform parent, RectTransform position);
        void OnClick();
    }
}
