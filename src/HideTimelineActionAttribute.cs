/*
 * A marker attribute with no members, placed on HitBaseAction and read by code that looks it up.
 */
using UnityEngine;

public sealed class HideTimelineActionAttribute : System.Attribute
{

}
