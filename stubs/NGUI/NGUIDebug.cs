// Stand-in for NGUI's NGUIDebug: only the flag that turns the ray-cast log on and off.
using UnityEngine;

public class NGUIDebug : MonoBehaviour
{
	public static bool debugRaycast = false;
}
