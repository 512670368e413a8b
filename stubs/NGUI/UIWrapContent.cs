// Stand-in for NGUI's UIWrapContent: keeps its children in a row itemSize apart along the scroll view's direction and moves those that leave one end of the view to the other end.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	/// <summary>
	/// Orders the children by name and lines them up from the origin.
	/// </summary>
	public void SortAlphabetically()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
			children.Add(transform.GetChild(i));
		children.Sort((a, b) => string.Compare(a.name, b.name));

		bool horizontal = IsHorizontal();
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		}
	}

	/// <summary>
	/// A child more than half the row's length from the view's centre is moved by the row's length
	/// to the other side.
	/// </summary>
	public void WrapContent()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;

		int count = transform.childCount;
		float extents = itemSize * count * 0.5f;

		Vector4 clip = sv.panel.finalClipRegion;
		Vector3 center = transform.InverseTransformPoint(sv.panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
		bool horizontal = sv.canMoveHorizontally;

		for (int i = 0; i < count; ++i)
		{
			Transform t = transform.GetChild(i);
			Vector3 pos = t.localPosition;
			float distance = horizontal ? pos.x - center.x : pos.y - center.y;

			if (distance < -extents)
			{
				if (horizontal) pos.x += extents * 2f; else pos.y += extents * 2f;
				t.localPosition = pos;
			}
			else if (distance > extents)
			{
				if (horizontal) pos.x -= extents * 2f; else pos.y -= extents * 2f;
				t.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Wraps again as the view moves.
	/// </summary>
	void LateUpdate()
	{
		WrapContent();
	}

	bool IsHorizontal()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		return sv == null || sv.canMoveHorizontally;
	}
}
