/*
 * Tip popup that offers a jump to the mission screen. Awake sets the fixed texts and wires the
 * buttons. Set(type) shows the image and description for type 1 or 2; any other type hides both
 * images and leaves the description unchanged.
 */
using UnityEngine;

public class UIPopup_MissionTip : UIPopup {

	public UILabel labelTitle;
	public UILabel labelDesc;

	public GameObject goImg01;
	public GameObject goImg02;

	public UIButton btnMission;
	public UIButton btnCancel;
	public UIButton btnClose;

	public UILabel labelBtnMission;
	public UILabel labelBtnCancel;

	void Awake()
	{
		labelTitle.text = SystemString.Get("label_unit_mission_title");
		labelBtnMission.text = SystemString.Get("label_goto_mission");
		labelBtnCancel.text = SystemString.Get("word_cancel");

		btnMission.SetEventOnClick(EventMission);
		btnCancel.SetEventOnClick(EventClose);
		btnClose.SetEventOnClick(EventClose);

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	public void Set(int type)
	{
		goImg01.SetActive(type == 1);
		goImg02.SetActive(type == 2);

		switch(type)
		{
		case 1:
			labelDesc.text = SystemString.Get("label_unit_mission_desc01");
			break;
		case 2:
			labelDesc.text = SystemString.Get("label_unit_mission_desc02");
			break;
		}
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	void EventMission(GameObject go)
	{
		// Closes this popup first, then switches the screen to Mission.
		ClosePopup();
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Mission);
	}
}
