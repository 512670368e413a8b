using UnityEngine;

/// <summary>
/// Tween component of the battle result window, switched on and off with the window's NGUI tweens.
/// </summary>
public class UIReactiveTweener : MonoBehaviour
{
}
