/*
 * Empty component with no members; TableObject holds a reference to it.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public class TableUI : MonoBehaviour
    {
        
    }
}
