/*
 * Result popup shown after a PvP battle. It shows the win or lose banner for two seconds, then
 * reveals the contents with the ranking and the deck icons taken from the UI pool. When the result
 * carries a new best record, it also flashes that marker. OK returns to the last saved screen or
 * leaves PvP. Replay fetches the records and replays the stored target match, so SetData needs to
 * run first for a replay to find its record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIPopup_PvPBattleResult : UIPopup
{
	/// <summary>
	/// Number of deck slots. tsmCharIcon needs at least this many transforms.
	/// </summary>
	private const int MaxCharCount = 5;

    public GameObject goWin;
	public GameObject goLose;
	public GameObject goNewRecord;
	public GameObject goContents;
	public UILabel labelRanking;
	public GameObject goNewRecordLabel;

	public Transform[] tsmCharIcon;
	private GameObject[] goCharIcon;
	private CharIcon_BattleResult[] CharIcon;

	public UIButton btnBattleAnalytics;
	public UIButton btnReplay;
	public UIButton btnOK;
	
	System.Action	m_cb;
	/// <summary>
	/// 0 means a win and 1 means a loss.
	/// </summary>
	int battleResult;

	ColosseoPersonalRecord		m_cTargetRecord;

	void Awake()
	{
		goCharIcon = new GameObject[MaxCharCount];
		CharIcon = new CharIcon_BattleResult[MaxCharCount];

		NGUIExtensions.SetEventOnClick(btnBattleAnalytics, EventAnalytics);
		NGUIExtensions.SetEventOnClick(btnReplay, EventReplay);
		NGUIExtensions.SetEventOnClick(btnOK, EventOK);
        GlobalUtils.SetUISound(this.gameObject);
	}

	public override void OnExit()
	{
		// Gives every pooled icon back and clears the slots so the pool can reuse them.
		for( int i = 0; i < goCharIcon.Length; ++i )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_BattleResult", goCharIcon[i], false);
			goCharIcon[i] = null;
		}
	}

	public void Set(System.Action cb, bool isVictory)
	{
		battleResult = isVictory ? 0 : 1;

		m_cb = cb;

		StartCoroutine(coWinProcess());

		// With no current result, neither record object is touched and both keep whatever state
		// they already had.
		if (MonoSingleton<PvPDataProcess>.Instance.CurrentResult != null)
		{
			if (MonoSingleton<PvPDataProcess>.Instance.CurrentResult.update_best_record == true)
			{
				// On a replay the label stays hidden, but the flash below still runs.
				goNewRecordLabel.SetActive(MonoSingleton<PvPDataProcess>.Instance.IsReplay ? false : true);

	    		StartCoroutine(coRecordProcess());
			}
			else
			{
				goNewRecord.SetActive(false);
				goNewRecordLabel.SetActive(false);
			}
		}
	}

	IEnumerator coWinProcess()
	{
		bool isWin = battleResult == 0;
		goContents.SetActive(false);
		goWin.SetActive(true == isWin);
		goLose.SetActive(false == isWin);

		// The contents and ranking appear only after the banner has shown for two seconds.
		yield return new WaitForSeconds(2f);
		goContents.SetActive(true);
		SetWinData();
	}

	IEnumerator coRecordProcess()
	{
		// The marker appears at two seconds and is hidden again at three.
		yield return new WaitForSeconds(2f);
		goNewRecord.SetActive(true);
		yield return new WaitForSeconds(1f);
		goNewRecord.SetActive(false);
	}

		void SetWinData()
		{
			if (MonoSingleton<PvPDataProcess>.Instance.CurrentResult == null)
			{
				return;
			}

			if (MonoSingleton<PvPDataProcess>.Instance.IsReplay == false)
			{
				// An after_record of -1 falls back to before_record. For example, after -1 and
				// before 42 shows 42.
				int ranking = MonoSingleton<PvPDataProcess>.Instance.CurrentResult.after_record != -1 ? MonoSingleton<PvPDataProcess>.Instance.CurrentResult.after_record : MonoSingleton<PvPDataProcess>.Instance.CurrentResult.before_record;
				labelRanking.text = SB.Str(ranking);
			}
			else
			{
				labelRanking.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.CurrentReplay.player_rank);
			}

			// 전투 종료시 공격덱 설정
			for( int i = 0; i < goCharIcon.Length; ++i )
			{
				// Returns any icons already shown so that a repeated SetWinData does not stack
				// them.
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_BattleResult", goCharIcon[i], false);
				goCharIcon[i] = null;
			}

			PlayerDeck deck = MonoSingleton<PvPDataProcess>.Instance.PlayerDeck;
			PlayerUnit unit = null;
			for (int i = 0; i < MaxCharCount; i++)
			{
				unit = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
				// Empty deck slots are skipped, and their entries stay null.
				if (unit == null )
					continue;

				goCharIcon[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/CharIcon_BattleResult", tsmCharIcon[i]);
				CharIcon[i] = goCharIcon[i].GetComponent<CharIcon_BattleResult>();
				CharIcon[i].Set(unit);
			}
		}

	void EventOK(GameObject go)
	{
		// Closes the popup first, then navigates.
		this.ClosePopup();

		System.Collections.Generic.List<ScreenState> saveList = MonoSingletonDontDestroyed<ScreenManager>.Instance.m_listScreenSave;
		// With nothing saved, or with Pvp as the last saved screen, it leaves PvP. Any other last
		// saved screen is shown again.
		if (saveList.Count == 0)
		{
			//Empty.
			MonoSingleton<BattleManager>.Instance.GetGameScreen().ExitPvP();
		}
		else
		{
			ScreenState state = saveList[saveList.Count - 1];
			if (state == ScreenState.Pvp)
			{
				MonoSingleton<BattleManager>.Instance.GetGameScreen().ExitPvP();
			}
			else
			{
				MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(state);
			}
		}
	}

	void EventAnalytics(GameObject go)
	{
		UIPopup_BattleAnalysis popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BattleAnalysis>(PopupType.BattleAnalysis, true, false);
		if( popup != null )
			popup.Set();
	}

	public void SetData(List<ColosseoPersonalRecord> _listData)
	{
		// A missing target deck leaves m_cTargetRecord as it was.
		if( MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck == null ) return;

		// Only the first record is checked, so the list must hold at least one entry.
		if( _listData[0].target_player_id == MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck.player_id )
			m_cTargetRecord	= _listData[0];
		else
			m_cTargetRecord	= null;
	}

	void EventReplay(GameObject go)
	{
		FadeLoading.Process(coReplay());
	}

	IEnumerator coReplay()
	{
		// Outside a replay, it fetches the records and replays the stored target match, or closes
		// and leaves PvP when there is none. During a replay it reloads the Pvp screen and reruns
		// the battle without closing this popup.
		if (MonoSingleton<PvPDataProcess>.Instance.IsReplay == false)
		{
			yield return MonoSingleton<APIRequest>.Instance.coPvpGetColosseoPersonalRecord();
			
			if( m_cTargetRecord != null )
			{
				yield return MonoSingleton<APIRequest>.Instance.coPvpReplay(m_cTargetRecord.id);
				this.ClosePopup();
				yield return MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync(ScreenState.Pvp);
				TransparentLoading.Process(true, MonoSingleton<PvPDataProcess>.Instance.BattleProcess(true));
			}
			else
			{
				this.ClosePopup();
				MonoSingleton<BattleManager>.Instance.GetGameScreen().ExitPvP();
			}	
		}
		else
		{
			yield return MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync(ScreenState.Pvp);
			TransparentLoading.Process(true, MonoSingleton<PvPDataProcess>.Instance.BattleProcess(true));
		}
	}
}
