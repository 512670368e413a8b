/*
 * Easing curves that map progress t to eased progress; each one gives 0 at t=0 and 1 at t=1. Only
 * OutExpo pins t≥1 to 1.
 */
using UnityEngine;

/// <summary>
/// Easing curves over 0..1, callable as Ease.InQuad(t) or t.InQuad().
/// </summary>
public static class Ease
{
	public static float InQuad(this float t)
	{
		return t * t;
	}

	public static float OutQuad(this float t)
	{
		return t * (2f - t);
	}

	public static float InOutQuad(this float t)
	{
		// At t=0.5 both halves give 0.5 (2·0.25 and −1+3·0.5), so the curve is continuous there.
		return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
	}

	public static float InOutSine(this float t)
	{
		return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
	}

	public static float OutQuartic(this float t)
	{
		float u = t - 1f;
		return 1f - u * u * u * u;
	}

	public static float InOutQuartic(this float t)
	{
		if (t < 0.5f) return 8f * t * t * t * t;
		float u = t - 1f;
		return 1f - 8f * u * u * u * u;
	}

	public static float OutExpo(this float t)
	{
		return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
	}
}
