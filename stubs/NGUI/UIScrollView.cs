// Stand-in for NGUI's UIScrollView (with the project's local ResetPositionToBottom): moves its content against the panel's clip region; no dragging, springs or momentum run here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public enum ShowCondition
	{
		Always,
		OnlyIfNeeded,
		WhenDragging,
	}

	public Movement movement = Movement.Horizontal;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	/// <summary>
	/// Where the content sits in the view when the position is reset.
	/// </summary>
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public bool disableDragIfFits = false;
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	Bounds mBounds;
	bool mCalculatedBounds = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	public bool shouldMoveHorizontally
	{
		get { return canMoveHorizontally && bounds.size.x > panel.GetViewSize().x; }
	}

	public bool shouldMoveVertically
	{
		get { return canMoveVertically && bounds.size.y > panel.GetViewSize().y; }
	}

	/// <summary>
	/// The box round the active widgets under the scroll view, in its local space.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = new Bounds(Vector3.zero, Vector3.zero);

				UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
				bool first = true;
				for (int i = 0; i < widgets.Length; ++i)
				{
					Vector3[] corners = widgets[i].worldCorners;
					for (int j = 0; j < corners.Length; ++j)
					{
						Vector3 p = transform.InverseTransformPoint(corners[j]);
						if (first)
						{
							mBounds = new Bounds(p, Vector3.zero);
							first = false;
						}
						else mBounds.Encapsulate(p);
					}
				}
			}
			return mBounds;
		}
	}

	public void InvalidateBounds()
	{
		mCalculatedBounds = false;
	}

	/// <summary>
	/// Movements here are immediate, so there is no spring to stop.
	/// </summary>
	public void DisableSpring() { }

	/// <summary>
	/// Places the content in the view by contentPivot, e.g. its top-left corner at the view's
	/// top-left corner.
	/// </summary>
	public void ResetPosition()
	{
		InvalidateBounds();
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		MoveTo(po.x, po.y, canMoveHorizontally, canMoveVertically);
	}

	/// <summary>
	/// Like ResetPosition, but shows the bottom of the content (the project's local addition).
	/// </summary>
	public void ResetPositionToBottom()
	{
		InvalidateBounds();
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		MoveTo(po.x, 0f, canMoveHorizontally, canMoveVertically);
	}

	/// <summary>
	/// Moves the content back so the view stays inside it; content smaller than the view is placed
	/// by contentPivot. True if it moved.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector2 view = panel.GetViewSize();
		Vector4 clip = panel.finalClipRegion;
		Vector2 po = UIWidget.PivotOffset(contentPivot);

		Vector2 target = new Vector2(clip.x, clip.y);
		if (canMoveHorizontally) target.x = Constrain(clip.x, b.min.x, b.size.x, view.x, po.x);
		if (canMoveVertically) target.y = Constrain(clip.y, b.min.y, b.size.y, view.y, po.y);

		Vector2 delta = target - new Vector2(clip.x, clip.y);
		if (delta.sqrMagnitude < 0.0001f) return false;

		MoveRelative(new Vector3(-delta.x, -delta.y, 0f));
		return true;
	}

	/// <summary>
	/// Moves the scroll view and shifts the clip region back by the same amount, so the content
	/// slides through a view that stays in place.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}

	void MoveTo(float px, float py, bool horizontal, bool vertical)
	{
		Bounds b = bounds;
		Vector2 view = panel.GetViewSize();
		Vector4 clip = panel.finalClipRegion;

		Vector2 delta = Vector2.zero;
		if (horizontal) delta.x = b.min.x + px * (b.size.x - view.x) + view.x * 0.5f - clip.x;
		if (vertical) delta.y = b.min.y + py * (b.size.y - view.y) + view.y * 0.5f - clip.y;

		MoveRelative(new Vector3(-delta.x, -delta.y, 0f));
	}

	static float Constrain(float center, float min, float size, float view, float pivot)
	{
		if (size <= view) return min + pivot * (size - view) + view * 0.5f;
		return Mathf.Clamp(center, min + view * 0.5f, min + size - view * 0.5f);
	}
}
