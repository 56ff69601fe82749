/*
 * Two memberless marker attributes, used as a begin and end pair.
 */
using UnityEngine;

public class BeginReadOnlyGroupAttribute : PropertyAttribute
{

}

public class EndReadOnlyGroupAttribute : PropertyAttribute
{

}
