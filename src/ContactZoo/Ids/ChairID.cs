/*
 * NumericID component for chairs, marked to run in edit mode.
 */
using UnityEngine;

namespace ContactZoo.Ids
{
    [ExecuteInEditMode]
    public class ChairID : NumericID<ChairID> { }
}
