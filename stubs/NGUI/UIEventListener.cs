// Stand-in for NGUI's UIEventListener: per-GameObject click, press and drag-over delegates; the click message calls onClick.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VoidDelegate onDragOver;

	public void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}


	/// <summary>
	/// The listener of the GameObject, added if it has none.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
