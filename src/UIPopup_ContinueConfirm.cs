/*
 * Asks the player to confirm taking over another account found by a continue code. Set stores the
 * code and account info, fills name, level and a last-login phrase, and shows the account's
 * recommended unit in a pooled icon. OK then runs the connect request with the stored code and the
 * account id.
 */
using UnityEngine;
using System;

public class UIPopup_ContinueConfirm : UIPopup
{
	public UILabel labelTitle;
	public UILabel labelName;
	public UILabel labelLevel;
	public UILabel labelLoginTime;
	public UILabel labelDesc;
	public Transform tsmCharIcon;
	GameObject goCharIcon = null;
	CharIcon charIcon;

	public UIButton btnClose;
	public UIButton btnCancel;
	public UIButton btnOK;

	BasicInfo Data;
	string continueCode = string.Empty;

	void Awake()
	{
		labelTitle.text = SystemString.Get("label_continue_confirm");
		labelDesc.text = SystemString.Get("label_continue_desc");

		btnClose.SetEventOnClick(EventClose);
		btnCancel.SetEventOnClick(EventClose);
		btnOK.SetEventOnClick(EventOK);
	}

	public void Set(BasicInfo data, string code)
	{
		continueCode = code;
		Data = data;
		labelName.text = data.name;
		labelLevel.text = SB.Str(data.level);

		var laseplaytime = DateTime.Parse(data.last_play_time);
		var currenttime = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		var lastLogin = currenttime - laseplaytime;
		// The elapsed time picks the phrase: under an hour reads as logged in now, 1 to 23 hours
		// gives the hour count, 1 to 9 days gives the day count, and 10 days or more is fixed at
		// 10; for example 2 days 5 hours shows 2.
		if (lastLogin.Days == 0 && lastLogin.Hours < 1)
		{
			labelLoginTime.text = SystemString.Get("msg_login_ing");
		}
		else if (lastLogin.Days < 1 && lastLogin.Hours >= 1)
		{
			labelLoginTime.text = SB.FormatStr(SystemString.Get("msg_login_hour_ago"), lastLogin.Hours); // 1시간전 접속, N시간전 접속
		}
		else if (lastLogin.Days < 10)
		{
			labelLoginTime.text = SB.FormatStr(SystemString.Get("msg_login_day_ago01"), lastLogin.Days); // "3일전 접속" 
		}
		else
		{
			labelLoginTime.text = SB.FormatStr(SystemString.Get("msg_login_day_ago02"), 10); // "10일이상 지남"
		}

		// An icon left from an earlier Set goes back to the pool first, so repeated calls do not
		// stack icons under the anchor.
		if (goCharIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon, false);
			goCharIcon = null;
		}

		goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
		charIcon = goCharIcon.GetComponent<CharIcon>();
		var cRow = Singleton<TableManager>.Instance.unitList.GetRow(data.recommend_unit_id);
		if (cRow != null)
		{
			charIcon.Set(cRow);
			charIcon.SetGrade(false);
		}
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	void EventOK(GameObject go)
	{
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coDataConnect(continueCode, Data.id));
	}
}
