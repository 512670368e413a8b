/*
 * Shows one tutorial tip and reports closing. Set hides every entry of goTip and shows the one
 * picked by type. Either button then invokes the stored callback with 0 and closes.
 */
using UnityEngine;
using System;

public class UIPopup_TutorialTip : UIPopup {

	public enum TipType
	{
		welcome,
		inspection,
		facility,
		fruit,
	}

	public GameObject[] goTip;
	public UIButton btnOk, btnClose;
	private Action<int> callback;

	private void Awake()
	{
		btnOk.SetEventOnClick(EventOk);
		btnClose.SetEventOnClick(EventClose);
	}

	/// <summary>
	/// 타입과 닫을때 콜백만 지정해주기
	/// </summary>
	public void Set(TipType type, Action<int> cb)
	{
		for (int i = 0; i < goTip.Length; i++) 
			goTip[i].SetActive(false);

		// TipType's declared order must match goTip's order, so welcome picks index 0 and fruit
		// index 3.
		goTip[(int)type].SetActive(true);

		callback = cb;
	}

	void EventOk(GameObject go)
	{
		if (callback != null) {callback(0);}
		ClosePopup(false);
	}

	void EventClose(GameObject go)
	{
		if (callback != null) {callback(0);}
		ClosePopup(false);
	}
}
