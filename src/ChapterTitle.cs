/*
 * Keeps a chapter title label over a world object once Set has run, converting the object's world
 * position to UI space every frame.
 */
using UnityEngine;

public class ChapterTitle : MonoBehaviour
{
	public UILabel labelTitle;

	private GameObject Root;

	private Camera Cam;

	private bool isEnable;

	private void Update()
	{
		if (isEnable)
		{
			Vector3 position = Root.transform.position;
			base.transform.position = GlobalUtils.WorldPositionToUI(position, Cam, MonoStaticUI<UIMainRoot>.Instance.UICamera);
		}
	}

	public void Set(string title, GameObject root, Camera cam)
	{
		isEnable = true;
		labelTitle.text = title;
		Root = root;
		Cam = cam;
	}
}
