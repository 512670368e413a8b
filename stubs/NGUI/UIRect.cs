// Stand-in for NGUI's UIRect: the base of widgets and panels (alpha, cached transform, parent rect, root).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public Transform cachedTransform { get { return transform; } }

	/// <summary>
	/// The nearest UIRect above this one in the hierarchy.
	/// </summary>
	public UIRect parent
	{
		get
		{
			Transform t = transform.parent;
			return (t == null) ? null : NGUITools.FindInParents<UIRect>(t.gameObject);
		}
	}

	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

	/// <summary>
	/// Nothing is drawn or cached here, so there is nothing to rebuild.
	/// </summary>
	public virtual void Invalidate(bool includeChildren) { }
}
