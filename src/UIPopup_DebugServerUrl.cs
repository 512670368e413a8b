/*
 * Debug picker for the game server and the asset CDN. Set shows one button per given server entry
 * and two fixed CDN labels, highlights the CDN currently stored in PlayerPrefs, and stores three
 * callbacks. Picking a row returns its entry or label text, and close reports 0 to the cancel
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIPopup_DebugServerUrl : UIPopup
{
	public UIButton btnClose;
	public UIButton[] btnSelect;
	public UILabel[] labelUrl;
	public UIButton[] btnCDNSelect;
	public UILabel[] labelCDNUrl;
	

	List<ServerUrl> urlList;
	System.Action<ServerUrl> callback;
	System.Action<string> callbackCDN;
	System.Action<int> callbackCancel;

	void Awake()
	{
		btnClose.SetEventOnClick(EventClose);
		for(int i = 0;i < btnSelect.Length;++i)
		{
			btnSelect [i].SetEventOnClick (EventSelect);
		}

		for(int i = 0;i < btnCDNSelect.Length;++i)
		{
			btnCDNSelect [i].SetEventOnClick (EventCDNSelect);
		}

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	public void Set(List<ServerUrl> list, Action<ServerUrl> cb, Action<string> cbCDN, Action<int> cbCancel)
	{
		urlList = list;
		// All server rows are hidden first so rows beyond the list's count stay hidden; the list
		// must not be longer than the button and label arrays.
		for(int i = 0; i < btnSelect.Length;++i)
		{
			btnSelect[i].SetActive(false);
			labelUrl[i].SetActive(false);
		}

		for (int i = 0; i < list.Count; ++i)
		{
			btnSelect[i].SetActive(true);
			labelUrl[i].SetActive(true);
			labelUrl [i].text = list [i].url;
		}

		labelCDNUrl [0].text = "http://cdn.example/TestCDN/DarkInternal/";
		labelCDNUrl [0].color = new Color (1, 1, 1);
		labelCDNUrl [1].text = "http://develop.example/resources/web/assetBundle/";
		labelCDNUrl [1].color = new Color (1, 1, 1);
		// With no stored value the first CDN label counts as current, so it is the one drawn
		// yellow.
		string cdnUrl = PlayerPrefs.GetString("DARK_CDN_URL", string.Empty);
		if (cdnUrl.Length == 0) {
			cdnUrl = "http://cdn.example/TestCDN/DarkInternal/";
		}

		for(int i = 0; i < labelCDNUrl.Length;++i)
		{
			if (labelCDNUrl [i].text == cdnUrl) {
				labelCDNUrl [i].color = new Color (1, 1, 0);
			}
		}

		callback = cb;
		callbackCDN = cbCDN;
		callbackCancel = cbCancel;
	}

	void EventClose(GameObject go)
	{
		if (callbackCancel != null) callbackCancel(0);
		ClosePopup();
	}

	void EventSelect(GameObject go)
	{
		for(var i = 0;i < btnSelect.Length;++i)
		{
			// Matches the clicked object against each button to find the index into the stored
			// list.
			if(btnSelect[i].gameObject == go && callback != null)
			{
				callback(urlList[i]);
				ClosePopup();
			}
		}
	}


	void EventCDNSelect(GameObject go)
	{
		for(var i = 0;i < btnCDNSelect.Length;++i)
		{
			if(btnCDNSelect[i].gameObject == go && callbackCDN != null)
			{
				callbackCDN(labelCDNUrl[i].text);
				ClosePopup();
			}
		}
	}
}
