// Stand-in for NGUI's UIBasicSprite and UISprite (with the project's local Grayscale flag): hold the sprite name, atlas and fill; draw nothing.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	/// <summary>
	/// Filled part, 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Fills from the other end.
	/// </summary>
	public bool invert = false;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>
	/// Shows the sprite in grey (the project's local addition to NGUI).
	/// </summary>
	public bool Grayscale;
}
