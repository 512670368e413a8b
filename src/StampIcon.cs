/*
 * A clickable stamp sprite. Set stores the stamp row and an optional callback, and a click passes
 * that row to the callback if one is set.
 */
using System;
using UnityEngine;

public class StampIcon : MonoBehaviour
{
	public UISprite iconImg;
	private Action<master_stampRow> callback;
	
	private master_stampRow Base;
	
	private void Start()
	{
		this.iconImg.SetEventOnClick(new UIEventListener.VoidDelegate(this.EventSelect));
	}

	public void Set(master_stampRow row, Action<master_stampRow> cb = null)
	{
		this.Base = row;
		this.iconImg.spriteName = this.Base.file;
		this.callback = cb;
	}
	
	private void EventSelect(GameObject go)
	{
		if(null != this.callback)
		{
			this.callback(this.Base);
		}
	}
}
