/*
 * Shows a character on the my page screen with a frame, reports taps and drag-overs to one
 * callback, and stacks each icon's panels below the previous one through a shared counter.
 */
using UnityEngine;
using System.Collections;

public class CharMypageIcon : MonoBehaviour {
	/// <summary>
	/// Shared by all instances and raised once per SetDepth call, so each SetAsync places its
	/// panels 10 depth units below the previous icon's.
	/// </summary>
	public static int DepthCount = 0;
	public UISprite sprImg;	//キャラ画像
	public UIStateToggle toggleFrame;

	private int inspectionType = 0;	//検査メニュー用
	private System.Action<GameObject, bool> callback = null;

	private void Awake()
	{
		toggleFrame.SetEventOnClick(EventTouch);
		UIEventListener event_listener = UIEventListener.Get(toggleFrame.gameObject);
		if(!event_listener)
		{
			return;
		}
		event_listener.onDragOver += EventTouchDrag;
		GlobalUtils.SetUISound(gameObject);
	}

	public IEnumerator SetAsync(master_unitRow row, System.Action<GameObject, bool> cb = null)
	{
		yield return ItemIconManager.SetCharIconAsync(sprImg, row.id, false);
		sprImg.depth = 1;

		toggleFrame.depth = -10;

		SetDepth();

		// The callback is stored only after the sprite has loaded, so taps before then do nothing.
		callback = cb;
	}

	public void SetFrame( int type )
	{
		inspectionType = type;	//検査メニュー用

		toggleFrame.SetToggleState(type);
	}

	private void SetDepth()
	{
		UIPanel[] img = gameObject.GetComponentsInChildren<UIPanel>();
		if (img != null)
		{
			for (int i = 0; i < img.Length; i++)
			{
				if (img[i].clipping == UIDrawCall.Clipping.TextureMask)
				{
					// TextureMask panels sit one above the rest: the first icon gets 1 and 0, the
					// second -9 and -10.
					img[i].depth = DepthCount * -10 + 1;
				}
				else
				{
					img[i].depth = DepthCount * -10;
				}
			}
		}
		DepthCount++;
	}

	private void EventTouch(GameObject go)
	{
		if(callback != null)
		{
			callback.Invoke(go, false);
		}
	}

	private void EventTouchDrag(GameObject go)
	{
		if(callback != null)
		{
			callback.Invoke(go, true);
		}
	}
}
