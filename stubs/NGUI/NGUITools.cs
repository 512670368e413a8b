// Stand-in for NGUI's NGUITools: the helper functions the project calls (hierarchy search, active test, adding a child, screen size).
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// The screen size in pixels.
	/// </summary>
	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	/// <summary>
	/// The first T on the GameObject or above it, active or not.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;

		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	/// <summary>
	/// A copy of the prefab under parent, with local position, rotation and scale reset and the
	/// parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;

		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Tells the UI rects under go that their parent changed.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		UIRect[] rects = go.GetComponentsInChildren<UIRect>();
		for (int i = 0; i < rects.Length; ++i)
			rects[i].Invalidate(true);
	}

	/// <summary>
	/// Nothing is drawn here, so there are no draw calls to create.
	/// </summary>
	public static void ImmediatelyCreateDrawCalls(GameObject root) { }
}
