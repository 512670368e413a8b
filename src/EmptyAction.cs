/*
 * A TimelineAction with no behavior of its own beyond the base class.
 */
using UnityEngine;

public class EmptyAction : TimelineAction
{


}
