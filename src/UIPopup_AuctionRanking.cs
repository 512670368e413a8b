/*
 * Auction ranking popup with four tabs that share one recycled scroll view. The ranking chart and
 * the player's own list come from the server data passed to Set. Rank rewards are built from the
 * auction ranking reward table, and point rewards come from gacha missions in their active period.
 * Each tab change releases the scroll view and reinitialises it with the matching row prefab,
 * count and fill callback. OnExit releases the view and empties both reward lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_AuctionRanking : UIPopup {
	
	[SerializeField] private UILabel m_labelRank;
	
	[SerializeField] private UILabel m_labelMyRank;
	[SerializeField] private UILabel m_labelRankReward;
	[SerializeField] private UILabel m_labelPointReward;


	public UIButton btnClose;
    public UIRecycleScrollView scrollview;
    public GameObject[] goCategory;

	RankGetListData Data;
	
	public UIToggle[] toggleMenu;
	
	/// <summary>
	/// One entry per rank band, each holding up to two rewards; it is rebuilt from scratch in Set.
	/// </summary>
	private List<RankRewardDataItem> m_listRewardRank = new List<RankRewardDataItem>();
	/// <summary>
	/// setPointReward only appends to this list, and it is emptied only in OnExit.
	/// </summary>
	private List<master_missionRow> m_listPointReward = new List<master_missionRow>();

	#region 초기화
	void Awake()
    {
		NGUIExtensions.SetEventOnClick(btnClose, EventClose);

		for (int i = 0; i < toggleMenu.Length; ++i)
		{
			NGUIExtensions.SetEventOnClick(toggleMenu[i], EventMenu);
		}

		GlobalUtils.SetUISound(this.gameObject);
		NGUIExtensions.SoundCancel(btnClose);

	}

	public override void OnExit()
	{
		ReleaseScrollView();
		m_listPointReward.Clear();
		m_listRewardRank.Clear();
	}
	
	public void Set(RankGetListData data)
    {
		Data = data;

		m_labelRank.text = SystemString.Get("screen_ranking");
		m_labelMyRank.text = SystemString.Get("word_rank_before_after");
		m_labelRankReward.text = SystemString.Get("word_rank_reward");
		m_labelPointReward.text = SystemString.Get("word_point_reward");

		//마스터에서 정보 가지고 와서 셋팅하는 부분.
		int setIndex = 0;
		m_listRewardRank.Clear();
		foreach (var dic in Singleton<TableManager>.Instance.master_gacha_auction_ranking_reward_detailList.Data)
		{
			// A table row whose upper_limit_rank matches an existing entry's lower becomes that
			// entry's second reward. For example, two rows with upper_limit_rank 10 produce one
			// entry with item_id1 and item_id2, and a third such row overwrites the second.
			RankRewardDataItem item = m_listRewardRank.Find(x => x != null && x.lower == dic.Value.upper_limit_rank);
			if (item != null)
			{
				item.item_id2 = dic.Value.reward_item_id;
				item.amount2 = dic.Value.reward_item_amount;
			}
			else
			{
				item = new RankRewardDataItem();
				item.isFirst = true;
				// setIndex counts only new entries, so the background alternates per band rather
				// than per table row.
				item.bgType = setIndex % 2 == 0;
				// upper and lower take the table's lower and upper limits crosswise; the lookup
				// above depends on lower holding upper_limit_rank.
				item.upper = dic.Value.lower_limit_rank;
				item.lower = dic.Value.upper_limit_rank;

				item.myRank = false;
				item.isComplete = false;

				item.item_id1 = dic.Value.reward_item_id;
				item.amount1 = dic.Value.reward_item_amount;

				item.item_id2 = 0;
				item.amount2 = 0;
				m_listRewardRank.Add(item);
				setIndex++;
			}
		}
		setPointReward();

		for (int i = 0; i < toggleMenu.Length; ++i) {
			toggleMenu[i].value = false;
		}

		// All toggles are cleared first so that only the first tab ends up selected, then its list
		// is built directly.
		toggleMenu[0].value = true;
		SetMenu(0);
		
		// 팝업 뎁스 수정
		UIPanel popParent = transform.GetComponent<UIPanel>();
		UIPanel panel = scrollview.GetComponent<UIPanel>();
		// The scroll panel is placed one depth above the popup's panel so the list draws over the
		// popup.
		panel.depth = popParent.depth + 1;
    }
	#endregion

	private void setPointReward()
	{
		foreach (var data in Singleton<TableManager>.Instance.missionList.Data)
		{
			if (data.Value.period_type == MissionPeriodType.gacha.ToString())
			{
				// Only gacha missions whose period contains the current server time are listed.
				bool isCheck = GlobalUtils.IsPeriodCheck(data.Value.started_at, data.Value.finished_at, MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime);
				if (isCheck)
				{
					m_listPointReward.Add(data.Value);
				}
			}
		}
	}
	#region 팝업 버튼 이벤트

	void EventClose(GameObject go)
	{
		ClosePopup(false);
	}
	#endregion

	#region 스크롤뷰 이벤트
	/// <summary>
	/// Fill callbacks for recycled rows; the index runs from 0 to the count passed to Init for that
	/// tab.
	/// </summary>
	void cbListUpdate ( GameObject go, int index )
	{
		UIScr_GachaRankItem item = go.GetComponent<UIScr_GachaRankItem>();
		if (item != null)
			item.Set( Data.top[index] );
	}
	void cbLastWeekUpdate ( GameObject go, int index )
	{
		UIScr_GachaRankItem item = go.GetComponent<UIScr_GachaRankItem>();
		if (item != null)
			item.Set( Data.self[index] );
	}
	void cbRewardUpdate(GameObject _go, int _nIndex)
	{
		UIScr_RankingReward item = _go.GetComponent<UIScr_RankingReward>();
		if (item != null)
			item.Set(m_listRewardRank[_nIndex]);
	}

	void cbPointRewardUpdate(GameObject _go, int _nIndex)
	{
		UIScr_GachaPointRewardItem item = _go.GetComponent<UIScr_GachaPointRewardItem>();
		if (item != null)
			item.Set(m_listPointReward[_nIndex], _nIndex);
	}
	#endregion

	#region UI 타입에 따른 기능 구현
	void ReleaseScrollView()
	{
		if (scrollview != null)
		{
			scrollview.Destory();
		}
	}
	
	
	void EventMenu(GameObject go)
    {
		for (int i = 0; i < toggleMenu.Length; ++i)
		{
			if (toggleMenu[i].gameObject == go)
			{
				SetMenu(i);
				break;
			}
		}
    }

	void SetMenu(int menu)
	{
		ReleaseScrollView();

		// Tabs default to the first category object; only the rank reward tab swaps to the second.
		goCategory[0].SetActive(true);
		goCategory[1].SetActive(false);

		switch(menu)
		{
		case 0: // 랭킹차트
			scrollview.Init("UI/Prefab/Scr_GachaRankItem", Data.top.Count, cbListUpdate, true);
			scrollview.InitPosition(false);
			break;
		case 1: // 지난주 랭킹
			scrollview.Init("UI/Prefab/Scr_GachaRankItem", Data.self.Count, cbLastWeekUpdate, true);
			scrollview.InitPosition(false);

			// Looks up the current user's row. If it is found, the list scrolls to it, offset by
			// one item; otherwise the list stays at its top position.
			int setIndex = -1;
			for (int i = 0; i < Data.self.Count; ++i)
			{
				if (Data.self[i].player_id == MonoSingleton<AccountManager>.Instance.UserID)
				{
					setIndex = i;
					break;
				}
			}

			if (setIndex != -1)
			{
				scrollview.MoveByItem(setIndex + 1, scrollview.grid.cellHeight);
			}
			break;
		case 2: // 순위 보상
			scrollview.Init("UI/Prefab/Scr_RankingReward", m_listRewardRank.Count, cbRewardUpdate, true);
			scrollview.InitPosition(false);

			goCategory[0].SetActive(false);
			goCategory[1].SetActive(true);

			break;
		case 3: // 포인트 보상
			scrollview.Init("UI/Prefab/Scr_GachaPointRewardItem", m_listPointReward.Count, cbPointRewardUpdate, true);
			scrollview.InitPosition(false);

			break;
		}
	}	
	#endregion
}
