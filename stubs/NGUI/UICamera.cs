// Stand-in for NGUI's UICamera: the UI event camera. Nothing is ray-cast here; hoveredObject is what the input side sets.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();

	/// <summary>
	/// The UI object under the pointer, or null.
	/// </summary>
	public static GameObject hoveredObject;

	public static bool isOverUI
	{
		get { return hoveredObject != null; }
	}

	/// <summary>
	/// The Camera of the first enabled UICamera.
	/// </summary>
	public static Camera mainCamera
	{
		get { return (list.Count > 0) ? list[0].GetComponent<Camera>() : null; }
	}

	/// <summary>
	/// Layers whose objects receive events.
	/// </summary>
	public LayerMask eventReceiverMask = -1;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
