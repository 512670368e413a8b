// Stand-in for NGUI's UIWidget: holds colour, depth, size and pivot; draws nothing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth = 0;

	/// <summary>
	/// With BasedOnWidth the height follows the width (width / aspectRatio); with BasedOnHeight the
	/// width follows the height (height * aspectRatio).
	/// </summary>
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	int mWidth = 100;
	int mHeight = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
				mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = value;
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
				mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		}
	}

	/// <summary>
	/// Bottom-left, top-left, top-right and bottom-right corners in world space, placed around the
	/// transform by the pivot.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = PivotOffset(pivot);
			float px = po.x, py = po.y;

			float x0 = -px * mWidth;
			float y0 = -py * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;

			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	/// <summary>
	/// Share of the size left and below the pivot: (0, 1) for TopLeft, (0.5, 0.5) for Center.
	/// </summary>
	internal static Vector2 PivotOffset(Pivot pv)
	{
		switch (pv)
		{
			case Pivot.TopLeft: return new Vector2(0f, 1f);
			case Pivot.Top: return new Vector2(0.5f, 1f);
			case Pivot.TopRight: return new Vector2(1f, 1f);
			case Pivot.Left: return new Vector2(0f, 0.5f);
			case Pivot.Right: return new Vector2(1f, 0.5f);
			case Pivot.BottomLeft: return new Vector2(0f, 0f);
			case Pivot.Bottom: return new Vector2(0.5f, 0f);
			case Pivot.BottomRight: return new Vector2(1f, 0f);
		}
		return new Vector2(0.5f, 0.5f);
	}

	/// <summary>
	/// Snaps the local position to whole units.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
	}
}
