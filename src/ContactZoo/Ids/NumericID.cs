/*
 * Base component holding an inspector-set integer ID, -1 by default, given out as a decimal
 * string.
 */
using UnityEngine;

namespace ContactZoo.Ids
{
    public abstract class NumericID<T> : MonoBehaviour
        where T : MonoBehaviour
    { 
        [SerializeField] protected int _id = -1;

        public virtual string ID
        {
            get { return _id.ToString(); }
        }
    }
}
