/*
 * Lists ten tween kinds; the trailing count member equals 10, their number.
 */
using UnityEngine;


public enum TweenType
{
	linear,
	quat_in,
	quat_out,
	quat_inout,
	sin_in,
	sin_out,
	sin_inout,
	cube_in,
	cube_out,
	cube_inout,
	count
	
}
