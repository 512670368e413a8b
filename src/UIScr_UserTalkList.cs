/*
 * Renders one chat message row: the message text, a title built from sender name, room name and
 * modified time, and the sender's unit icon taken from the pool. For a stamp message, the text
 * becomes the stamp's name in parentheses. Tapping the background reports the sender's player id
 * and name. The icon is returned before a new one is taken and again in OnReleaseUIResources.
 */
using System;
using UnityEngine;

public class UIScr_UserTalkList : UIRecycleScrollItem
{
	public UILabel labelChatText;

	public UILabel labelTitle;

	public Transform tsmCharIcon;

	private CharIcon charIcon;

	private GameObject goCharIcon;

	public UISprite bgTalk;

	public GameObject goBg;

	public UIWidget btnBg;

	private Action<int, string> callback;

	private UIPopup_ChatTop.ChatTalkData Data;

	private void Awake()
	{
		NGUIExtensions.SetEventOnClick(btnBg, EventSelect);
	}

	public void ReleaseItem()
	{
	}

	public override void OnReleaseUIResources()
	{
		if (goCharIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon);
			goCharIcon = null;
			charIcon = null;
		}
	}

	public void Set(UIPopup_ChatTop.ChatTalkData data, Action<int, string> cb)
	{
		Data = data;
		labelChatText.text = data.Message;
		master_chat_roomRow row = Singleton<TableManager>.Instance.chat_roomList.GetRow(data.Data.room_id);
		// An unknown room shows "NotFound:" followed by the room id.
		string text = (row == null) ? ("NotFound:" + data.Data.room_id) : row.name;
		labelTitle.text = SB.FormatStr(SystemString.Get("label_chat_title"), data.Data.name, text, data.Data.modified);
		// The icon from the previous use goes back to the pool before a new one is taken.
		OnReleaseUIResources();
		goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
		charIcon = goCharIcon.GetComponent<CharIcon>();
		master_unitRow row2 = Singleton<TableManager>.Instance.unitList.GetRow(data.Data.unit_id);
		// When the unit row is missing, the icon is still taken from the pool but is left unset.
		if (row2 != null)
		{
			charIcon.Set(row2, onSelectPlayer);
			charIcon.SetPlayerId(data.Data.player_id);
		}
		// A stamp message replaces the text set above, but only when the stamp row exists. A talk
		// message keeps the text.
		switch (data.TalkType)
		{
		case UIPopup_ChatTop.TalkType.stamp:
		{
			master_stampRow row3 = Singleton<TableManager>.Instance.stampList.GetRow(data.stamp_id);
			if (row3 != null)
			{
				labelChatText.text = SB.Str("(", row3.name, ")");
			}
			break;
		}
		case UIPopup_ChatTop.TalkType.talk:
			break;
		}
		// The callback is stored last, after the row has been filled.
		callback = cb;
	}

	private void onSelectPlayer(int id, int unit_id)
	{
	}

	private void EventSelect(GameObject go)
	{
		if (callback != null)
		{
			callback(Data.Data.player_id, Data.Data.name);
		}
	}
}
