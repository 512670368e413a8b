// Stand-in for NGUI's UIPanel: holds depth, alpha and the clip region; draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth = 0;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

	/// <summary>
	/// Clip centre (x, y) and size (z = width, w = height) in the panel's local space.
	/// </summary>
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	/// <summary>
	/// With soft clipping, the soft border is taken off the viewed area.
	/// </summary>
	public bool softBorderPadding = true;

	/// <summary>
	/// Shift of the clip region; a scroll view moves it against its own movement so the region
	/// stays put on screen.
	/// </summary>
	public Vector2 clipOffset = Vector2.zero;

	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// The clip region moved by clipOffset, its size the viewed size.
	/// </summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, size.x, size.y);
		}
	}

	/// <summary>
	/// The clip size, less the soft border where that applies; without clipping, the screen in UI
	/// units.
	/// </summary>
	public Vector2 GetViewSize()
	{
		if (clipping == UIDrawCall.Clipping.None)
		{
			UIRoot rt = root;
			float adjustment = (rt != null) ? rt.pixelSizeAdjustment : 1f;
			return new Vector2(Screen.width * adjustment, Screen.height * adjustment);
		}

		Vector2 size = new Vector2(baseClipRegion.z, baseClipRegion.w);
		if (clipping == UIDrawCall.Clipping.SoftClip && softBorderPadding)
		{
			size.x -= clipSoftness.x * 2f;
			size.y -= clipSoftness.y * 2f;
		}
		return size;
	}

	/// <summary>
	/// Sets the clip region's size around (x, y) in the panel's local space.
	/// </summary>
	public void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x, y, width, height);
	}

	/// <summary>
	/// Nothing is drawn, so there are no draw calls to rebuild.
	/// </summary>
	public void Refresh() { }
}
