/*
 * Marker attribute with no members of its own; it only tags fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
