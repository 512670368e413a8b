// Stand-in for NGUI's UIRoot: the root of the UI, whose manual height sets how many UI units the screen is tall.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	/// <summary>
	/// UI units per screen pixel: the screen is manualHeight units tall.
	/// </summary>
	public float pixelSizeAdjustment
	{
		get { return (float)manualHeight / Screen.height; }
	}
}
