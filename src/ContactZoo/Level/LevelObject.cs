/*
 * Shared base for placeable level objects. It clears the sprite on Awake so nothing shows until a
 * subclass's Init draws the state. It can also snap itself under a parent, hide itself, and take
 * its sprite sorting order from the grid node under its position.
 */
using ContactZoo.Pathfinding;
using UnityEngine;

namespace ContactZoo.Level
{
    public abstract class LevelObject : MonoBehaviour, ILevelObject
    {
        [SerializeField] protected SpriteRenderer _spriteRenderer;
        [SerializeField] protected Transform _standPosition;
        [SerializeField] protected Sprite _sprite;
        
        public SpriteRenderer SpriteRenderer => _spriteRenderer;
        
        public virtual Transform StandPosition => _standPosition;
        /// <summary>
        /// Base objects have no player stand spot; subclasses that have one override this.
        /// </summary>
        public virtual Transform PlayerStandPosition => null;

        protected virtual void Awake()
        {
            SpriteRenderer.sprite = null;
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
            // Local position and rotation are reset so the object sits exactly on the parent's
            // origin.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
        
        public virtual void SetLayerOrder()
        {
            // The sort order comes from the grid node at the current world position, so this
            // should run after the object is placed.
            var levelNode = Singleton<GridBase>.Instance.GetNodeFromVector(transform.position);
            SpriteRenderer.sortingOrder = levelNode.OrderInLayer;
        }
        
        public abstract void Init(LevelObjectState state);
    }
}
