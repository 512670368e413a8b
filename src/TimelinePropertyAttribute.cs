/*
 * Marker attributes with no members, tagging string fields that name caster clips or objects.
 */
using UnityEngine;

public class TimelineCasterClip : PropertyAttribute
{
}

public class TimelineCasterObject : PropertyAttribute
{
}
