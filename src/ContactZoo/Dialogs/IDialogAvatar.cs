/*
 * Named dialog portrait; GetSprite picks by state, including CONFUSED, which has no sprite
 * property.
 */
using UnityEngine;

namespace ContactZoo.Dialogs
{
    public interface IDialogAvatar
    {
        string Name { get; }
        Sprite FullSizeSprite { get; }
        Sprite NeutralSprite { get; }
        Sprite HappySprite { get; }
        Sprite GetSprite(DialogAvatarStates state);
    }
}
