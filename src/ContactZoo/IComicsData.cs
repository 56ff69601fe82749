/*
 * Comics content: an array of page objects and one background sprite.
 */
using UnityEngine;

namespace ContactZoo
{
    public interface IComicsData
    {
        IComicsPageObject[] Pages { get; }
        Sprite BackgroundImage { get; }
    }
}
