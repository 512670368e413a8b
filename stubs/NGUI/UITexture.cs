// Stand-in for NGUI's UITexture: a widget holding a texture; draws nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;

	/// <summary>
	/// Keeps the texture's aspect ratio when sized.
	/// </summary>
	public bool fixedAspect = false;
}
