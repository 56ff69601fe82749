/*
 * Comics bubble with TextMeshPro text, an image, a hide-after-show flag and Init.
 */
using TMPro;
using UnityEngine.UI;

namespace ContactZoo
{
    public interface IComicsBubbleObject
    {
        TextMeshProUGUI Text { get; }
        Image Image { get; }
        bool IsHideAfterShow { get; }
        void Init();
    }
}
