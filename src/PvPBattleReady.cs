/*
 * Shows the chosen opponent's name, rank, power and up to five deck units, and opens the deck
 * arrange screen on the PvP deck on top of it. Unit icons come from a UI pool and are handed back
 * by Release, which runs on both enter and exit. Back and Start both run coSaveDeckMove, which
 * first saves the deck through the arrange screen's send coroutine. After that it either leaves
 * the screen, starts the battle when a match point remains, or offers a match-point purchase whose
 * answer returns through onEventMatch. Opponent data is read from PvPDataProcess, which the PvP
 * top screen fills before this screen opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class PvPBattleReady : ScreenBase
{
	/// <summary>
	/// Passed to the deck arrange screen; it is the same value PvPTopScreen uses to request the
	/// player's PvP deck.
	/// </summary>
	private const int PVP_Deck_Type = 2;

	private const int MaxCharCount = 5;

	public UIButton btnBack;

	public UIButton btnGameStart;

	public UILabel labelEnemyName;

	public UILabel labelEnemyPower;

	public UILabel labelEnemyRank;

	public UILabel labelMatchCount;

	public Transform[] transEnemyDeckUnit;

	private GameObject[] goEnemyCharIcon;

	private CharIcon_Deck[] EnemyCharIcon;

	private List<UnitData> sortedCharList;

	private GameObject goBGCamera;

	private void Awake()
	{
		NGUIExtensions.SetEventOnClick(btnBack, EventBack);
		NGUIExtensions.SetEventOnClick(btnGameStart, EventGameStart);
		goEnemyCharIcon = new GameObject[MaxCharCount];
		EnemyCharIcon = new CharIcon_Deck[MaxCharCount];
		GlobalUtils.SetUISound(base.gameObject);
		NGUIExtensions.SoundCancel(btnBack);
		NGUIExtensions.RemoveButtonSound(btnGameStart);
	}

	public override void OnEnter()
	{
		// Returns icons left from an earlier visit, so a slot's transform never holds two pooled
		// icons.
		Release();
		for (int i = 0; i < MaxCharCount; i++)
		{
			// Slot i of the deck fills icon slot i under transEnemyDeckUnit[i]; empty deck slots
			// leave their icon slot null.
			PlayerUnit unitFromDeck = GD.GetUnitFromDeck(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck, i);
			if (unitFromDeck != null)
			{
				goEnemyCharIcon[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/CharIcon_Deck", transEnemyDeckUnit[i]);
				EnemyCharIcon[i] = goEnemyCharIcon[i].GetComponent<CharIcon_Deck>();
				EnemyCharIcon[i].Set(unitFromDeck, null);
			}
		}
		labelEnemyPower.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck.total_power);
		labelEnemyName.text = MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.name;
		labelEnemyRank.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.colosseo_rank);
		// Shown as current over maximum: 3 points now and a maximum of 5 give "3/5".
		labelMatchCount.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now, "/", MonoSingleton<PvPDataProcess>.Instance.MainData.maxPoint);
		// The deck type is the PvP one; the arrange screen must be configured before it is added or
		// it opens on the wrong deck.
		MonoSingletonDontDestroyed<GD>.Instance.SetDeckArrangeScreenString(PVP_Deck_Type, 0, 0);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.DeckArrange, true);
	}

	public override void OnExit()
	{
		if (goBGCamera != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goBGCamera);
		}
		Release();
	}

	public override IEnumerator OnLoading()
	{
		// The placeholder is filled twice, giving Scenes/104/104.unity, loaded in single mode so
		// it replaces the open scene.
		yield return LoadScene(string.Format("Scenes/{0}/{0}.unity", 104));
		goBGCamera = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/PVP_TopCamera");
	}

	private IEnumerator LoadScene(string scenename)
	{
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync(scenename, LoadSceneMode.Single);
	}

	private void Release()
	{
		// Each filled slot is released and returned under the same prefab path it was taken with;
		// nulling it keeps a second Release from returning it again.
		for (int i = 0; i < goEnemyCharIcon.Length; i++)
		{
			if (!(goEnemyCharIcon[i] == null))
			{
				CharIcon_Deck charIcon = goEnemyCharIcon[i].GetComponent<CharIcon_Deck>();
				if (charIcon != null)
				{
					charIcon.Release();
				}
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_Deck", goEnemyCharIcon[i], false);
				goEnemyCharIcon[i] = null;
			}
		}
	}

	private IEnumerator coSaveDeckMove(bool _bIsBattle)
	{
		DeckArrangeScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<DeckArrangeScreen>();
		if (scr != null)
		{
			// The deck is sent only if an arrange screen exists, and it is sent before any leave
			// or battle step, so the server has the arranged deck first.
			yield return TransparentLoading.ProcessAsync(false, scr.coDeckSendAPI());
		}
		if (_bIsBattle)
		{
			// With at least one match point, this screen is backed out and the battle process runs
			// under the loading overlay; with zero points the purchase popup opens instead.
			if (MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now > 0)
			{
				MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
				TransparentLoading.Process(true, MonoSingleton<PvPDataProcess>.Instance.BattleProcess(false));
				MonoSingletonDontDestroyed<SoundManager>.Instance.Play("pvp_start", 0f);
				MonoSingletonDontDestroyed<SoundManager>.Instance.StopBGM();
			}
			else
			{
				UIPopup_PvPBuyMatchCount popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyMatchCount>(PopupType.PvPBuyMatchCount, true, false);
				if (popup != null)
				{
					popup.Set(onEventMatch, MonoSingleton<PvPDataProcess>.Instance.MainData.nextRecoveryUsePfCoin);
				}
			}
		}
		else
		{
			MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
		}
	}

	private void EventBack(GameObject go)
	{
		StartCoroutine(coSaveDeckMove(false));
	}

	private void EventListUpdate(GameObject go, int index)
	{
		CharIcon charIcon = go.GetComponent<CharIcon>();
		if (charIcon != null)
		{
			charIcon.Set(sortedCharList[index], onSelectedUnit, null);
			charIcon.SetSize(0.75f);
		}
	}

	private void onSelectedUnit(UnitData unit)
	{
	}

	private void EventGameStart(GameObject go)
	{
		StartCoroutine(coSaveDeckMove(true));
	}

	private void onEventMatch(int value)
	{
		// A result of 0 requests a match-point purchase, 1 shows the not-enough-cash message, and
		// any other value does nothing.
		if (value == 0)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpAddColosseoPoint());
		}
		else if (value == 1)
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_not_enough_cash", false));
		}
	}

	public void SetDetailData()
	{
		// Rewrites only the match-count label, in the same current/maximum form as OnEnter.
		labelMatchCount.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now, "/", MonoSingleton<PvPDataProcess>.Instance.MainData.maxPoint);
	}
}
