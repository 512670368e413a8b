/*
 * Popup listing the player's PvP records, with current rank and remaining points, and offering
 * share, replay and rematch on each row. An empty list shows a message and closes the popup.
 * Rematch goes straight ahead when the player's rank number is larger than the target's, and asks
 * for confirmation otherwise. Replay and rematch run as coroutines under a transparent loading
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIPopup_PvPBattleHistory : UIPopup
{
	public UIButton btnClose;
	public UILabel labelMyRank;
	public UIRecycleScrollView scrollview;
	public UILabel labelRemainMatchCount;

	private UIPanel MainPanel;

	private List<ColosseoPersonalRecord> recordList;
	private ColosseoPersonalRecord selectedData;

	/// <summary>
	/// Set to false just before each rematch request. coRematch reads it after the request returns
	/// to decide whether to move to battle ready.
	/// </summary>
	public bool IsAvailableRematch;

	void Awake()
	{
		NGUIExtensions.SetEventOnClick( btnClose, EventClose );
        GlobalUtils.SetUISound(this.gameObject);

        //AndroidCancel 
        NGUIExtensions.SoundCancel(btnClose);
	}

	public void SetData(List<ColosseoPersonalRecord> list)
	{
		// Returns before the scroll view or recordList is touched.
		if (list.Count == 0)
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_no_record"));
			this.ClosePopup();
			return;
		}

		recordList = list;

		// Releases old rows before Init so that reopening with new data does not keep stale items.
		ReleaseScrollView();

		labelMyRank.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank);
		labelRemainMatchCount.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now, "/", MonoSingleton<PvPDataProcess>.Instance.MainData.maxPoint);
		scrollview.Init("UI/Prefab/Scr_PvPBattleHistory", list.Count, EventListUpdate, true);
		scrollview.InitPosition(false);
		MainPanel = this.transform.GetComponent<UIPanel>();
		var panel = scrollview.GetComponent<UIPanel>();
		panel.depth = MainPanel.depth + 1;
	}

	void ReleaseScrollView()
	{
		// Calls Release on each live row before the view is destroyed.
		for (int i = 0; i < scrollview.mItems.Count; ++i)
		{
			var item = scrollview.mItems[i].gameObject.GetComponent<UIScr_PvPBattleHistory>();
			item.Release();
		}

		if (scrollview != null )
			scrollview.Destory();
	}

	void EventListUpdate(GameObject go, int index)
	{
		var item = go.GetComponent<UIScr_PvPBattleHistory>();
		if (item != null)
		{
			// The second argument is true for even indexes, so rows 0, 2 and 4 get true and rows 1
			// and 3 get false.
			item.Set(recordList[index], (index % 2) == 0, onShare, onReplay, onRematch);
		}
	}

	void EventClose(GameObject go)
	{
		ReleaseScrollView();
		this.ClosePopup();
	}

	void onReplay(ColosseoPersonalRecord data)
	{
		TransparentLoading.Process(true, coReplay(data));
	}

	void onRematch(ColosseoPersonalRecord data)
	{
		selectedData = data;
		// This compares rank numbers. With a rank of 10 against a target of 3, the rematch starts
		// directly with BattleForce 0. With 3 against 10, the confirm box appears, and OK there
		// runs onBattleReadyLower with BattleForce 1.
		if (MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank > selectedData.target_player_rank)
		{
			MonoSingleton<PvPDataProcess>.Instance.BattleForce = 0;
			IsAvailableRematch = false;
			TransparentLoading.Process(true, coRematch(data));
		}
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(
				string.Empty,
				SystemString.Get("msg_pvp_low_level_battle"),
				SystemString.Get("word_ok"),
				SystemString.Get("word_cancel"),
				onBattleReadyLower,
				onBattleCancel, true);
		}
	}

	void onBattleReadyLower()
	{
		MonoSingleton<PvPDataProcess>.Instance.BattleForce = 1;
		IsAvailableRematch = false;
		TransparentLoading.Process(true, coRematch(selectedData));
	}

	void onBattleCancel() { }

	void onShare(ColosseoPersonalRecord data)
	{
		TransparentLoading.Process(true, coShare(data));
	}

	IEnumerator coReplay(ColosseoPersonalRecord data)
	{
		// The popup closes only after the replay data has arrived, and then the battle starts.
		yield return MonoSingleton<APIRequest>.Instance.coPvpReplay(data.id);
		ClosePopup();
		TransparentLoading.Process(true, MonoSingleton<PvPDataProcess>.Instance.BattleProcess(true));
	}

	IEnumerator coRematch(ColosseoPersonalRecord data)
	{
		yield return MonoSingleton<APIRequest>.Instance.coPvpRematch(data.id);
		if (IsAvailableRematch == true)
		{
			PvPTopScreen topScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PvPTopScreen>();
			if (topScreen != null)
			{
				topScreen.MoveToBattleReady();
			}
		}
	}

	/// <summary>
	/// Uses the same codes that UIPopup_PvPBuyMatchCount sends: 0 requests more points, and 1 shows
	/// the not-enough-cash message.
	/// </summary>
	void onEventMatch(int value)
	{
		if (value == 0)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpAddColosseoPoint());
		}
		else if (value == 1)
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_not_enough_cash"));
		}
	}

	IEnumerator coShare(ColosseoPersonalRecord data)
	{
		// 리절트창에서 그림을 그리는데 한 프레임 쉬어주어야 함
		yield return new WaitForEndOfFrame();

		int room_type = 1;	// 월드룸
		// The chat text is the localized replay template filled with the record id.
		string replayText = SB.FormatStr(SystemString.Get("text_chat_replay"), data.id);
		yield return TransparentLoading.ProcessAsync(true, MonoSingleton<APIRequest>.Instance.coChatWrite(room_type, 0, replayText));
	}
}
