/*
 * Marker PropertyAttribute with no data, placed on serialized fields.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute
{
    public UniqueIdentifierAttribute()
    {
    }
}
