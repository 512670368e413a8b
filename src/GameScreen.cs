/*
 * Drives the battle HUD screen. Start builds one GameScreenCharacter per placement slot, and
 * Update redraws the combo counter, device status bar and clock animations every frame. Battle
 * code pushes state in through the public setters (time, wave, treasure, combo, banners,
 * cutscenes). The auto, fast and pause controls push the user's choices back into the
 * BattleManager singleton and PlayerPrefs. OnLoading waits for BattleManager to load, picks the
 * HUD roots for the battle mode, fills PvP player info from pooled icons and applies tutorial
 * restrictions. OnExit returns those pooled icons and releases BattleManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : ScreenBase
{
	[SerializeField]
	private UnityEngine.GameObject[] interfaceRoots;
	[SerializeField]
	private UnityEngine.GameObject floatRoot;
	[SerializeField]
	private UnityEngine.GameObject menuRoot;
	[SerializeField]
	private UIToggle autoToggle;
	[SerializeField]
	private UIButton autoButton;
	[SerializeField]
	private UIToggle fastToggle;
	[SerializeField]
	private UIButton fastButton;
	[SerializeField]
	private UIButton pauseButton;
	[SerializeField]
	private UIWidget comboWidget;
	[SerializeField]
	private UILabel comboCountLabel;
	[SerializeField]
	private UILabel comboDamageLabel;
	[SerializeField]
	private UnityEngine.GameObject clockRoot;
	[SerializeField]
	private UnityEngine.GameObject clockHandsObject;
	[SerializeField]
	private UISprite clockFlashSprite;
	[SerializeField]
	private UILabel clockTimeLabel;
	[SerializeField]
	private UnityEngine.GameObject characterRoot;
	[SerializeField]
	private GameScreenCharacter characterSource;
	[SerializeField]
	private UnityEngine.GameObject[] characterPlaces;
	[SerializeField]
	private UISkillCutscene skillCutscene;
	[SerializeField]
	private UnityEngine.GameObject battleStartObject;
	[SerializeField]
	private UnityEngine.GameObject waveStartObject;
	[SerializeField]
	private UILabel waveNumberLabel;
	[SerializeField]
	private UnityEngine.GameObject bossBattleObject;
	[SerializeField]
	private UnityEngine.GameObject timeOverObject;
	[SerializeField]
	private UnityEngine.GameObject textEffectObject;
	[SerializeField]
	private UnityEngine.GameObject waveRoot;
	[SerializeField]
	private UILabel waveLabel;
	[SerializeField]
	private UnityEngine.GameObject treasureRoot;
	[SerializeField]
	private UILabel treasureBronzeLabel;
	[SerializeField]
	private UILabel treasureSilverLabel;
	[SerializeField]
	private UILabel treasureGoldLabel;
	[SerializeField]
	private UnityEngine.GameObject pvpInfoRoot;
	[SerializeField]
	private UILabel playerNameLabel;
	[SerializeField]
	private UILabel playerRankLabel;
	[SerializeField]
	private UILabel enemyNameLabel;
	[SerializeField]
	private UILabel enemyRankLabel;
	[SerializeField]
	private UnityEngine.Transform playerTransform;
	[SerializeField]
	private UnityEngine.Transform enemyTransform;
	[SerializeField]
	private UnityEngine.GameObject deviceInfoRoot;
	[SerializeField]
	private UIButton chattingButton;
	[SerializeField]
	private UILabel deviceTimeLabel;
	[SerializeField]
	private UISlider deviceBatterySlider;
	[SerializeField]
	private UIStateToggle deviceNetworkStateToggle;
	[SerializeField]
	private UnityEngine.GameObject blackPanelObject;

	/// <summary>
	/// Filled in Start with one entry per characterPlaces slot, in the same order, and null until
	/// Start has run.
	/// </summary>
	[NonSerialized]
	public GameScreenCharacter[] Characters;
	
	/// <summary>
	/// カットシーン用フルアイコン.
	/// </summary>
	CharIcon playerIcon;
	/// <summary>
	/// カットシーン用フルアイコン.
	/// </summary>
	CharIcon enemyIcon;
	/// <summary>
	/// プレイヤーフルアイコンのオブジェクト.
	/// </summary>
	GameObject playerIconObject;
	/// <summary>
	/// エネミーフルアイコンのオブジェクト.
	/// </summary>
	GameObject enemyIconObject;

	/// <summary>
	/// Seconds at or below which the clock turns red; SetTime also divides by it to split seconds
	/// into minutes and seconds.
	/// </summary>
	private const int timeCaution = 60;
	/// <summary>
	/// Seconds at or below which every SetTime call restarts both the flash and the scale punch.
	/// </summary>
	private const int timeWarning = 10;

	#region Flags
	private bool isAutoControlled;
	/// <summary>
	/// While true the combo widget stays fully opaque whatever comboDisplayTime holds.
	/// </summary>
	private bool isComboHolded;
	#endregion

	/// <summary>
	/// Seconds left in the combo fade window, counted down with unscaled time so pause or speed
	/// changes do not affect it.
	/// </summary>
	private float comboDisplayTime;
	/// <summary>
	/// Both clock animations run from 1 down to 0 and are null while idle.
	/// </summary>
	private float? timeImpactTime;
	private float? timeFlashTime;

	public UnityEngine.GameObject FloatRoot
	{
		get
		{
			return this.floatRoot;
		}
	}

	public bool IsAutoControlled
	{
		get
		{
			return this.isAutoControlled;
		}

		// Characters is created in Start, so this setter relies on Start having run. Turning auto
		// control on also disables every character's skill button and, through UpdateAutoButton,
		// the auto controls themselves.
		set
		{
			this.isAutoControlled = value;
			this.autoToggle.value = this.isAutoControlled;
			this.UpdateAutoButton();

			for (int i = 0; i < this.Characters.Length; ++i)
			{
				this.Characters[i].IsSkillEnabled = !this.isAutoControlled;
			}
		}
	}

	#region MonoBehaviour

	private void Start()
	{
		EventDelegate.Add(this.autoButton.onClick, this.OnClickAutoButton);
		EventDelegate.Add(this.autoToggle.onChange, this.OnChangeAutoToggle);
		EventDelegate.Add(this.fastButton.onClick, this.OnClickFastButton);
		EventDelegate.Add(this.fastToggle.onChange, this.OnChangeFastToggle);
		EventDelegate.Add(this.pauseButton.onClick, this.OnPauseClick);
		GlobalUtils.SetUISound(gameObject);

		Characters = new GameScreenCharacter[characterPlaces.Length];
		// Slot 0 reuses the characterSource instance itself and every other slot gets a clone. All
		// of them are parented under the source's parent and moved to the matching slot's local
		// position. Example: three slots give the source plus two clones.
		for (int i = 0; i < characterPlaces.Length; i++)
		{
			GameObject charObj;
			if (i == 0)
				charObj = characterSource.gameObject;
			else
				charObj = Instantiate(characterSource.gameObject) as GameObject;

			charObj.transform.SetParent(characterSource.transform.parent, false);
			charObj.transform.localPosition = characterPlaces[i].transform.localPosition;

			Characters[i] = charObj.GetComponent<GameScreenCharacter>();
		}
	}

	private void Update()
	{
		this.comboDisplayTime -= Time.unscaledDeltaTime;
		// Full opacity while the counter is held; otherwise alpha follows the remaining time over
		// the last 0.5 s. Example: SetComboHolded(false) sets 1.5 s, so the combo stays opaque for
		// 1 s and then fades out over 0.5 s.
		float alpha = this.isComboHolded ? 1f : Mathf.Clamp01( Mathf.InverseLerp( 0f, 0.5f, this.comboDisplayTime ) );
		if ( alpha > 0f )
		{
			this.comboWidget.alpha = alpha;
			this.comboWidget.SetActive( true );
		}
		else
		{
			this.comboWidget.SetActive( false );
		}

		if (this.deviceInfoRoot.activeInHierarchy)
		{
			// The status-bar clock shows server time, not the device clock, formatted as HH:mm.
			DateTime serverTime = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
			this.deviceTimeLabel.text = serverTime.Hour.ToString("00") + ":" + serverTime.Minute.ToString("00");

			if (this.deviceNetworkStateToggle.isActiveAndEnabled)
			{
				// No connection selects toggle state 3, and carrier data or LAN selects state 2.
				switch (Application.internetReachability)
				{
				case NetworkReachability.NotReachable:
					this.deviceNetworkStateToggle.SetToggleState(3);
					break;

				case NetworkReachability.ReachableViaCarrierDataNetwork:
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					this.deviceNetworkStateToggle.SetToggleState(2);
					break;
				}
			}

			// Unity reports -1 when the battery level is unknown, and in that case the slider
			// keeps its last value.
			if (SystemInfo.batteryLevel != -1)
			{
				this.deviceBatterySlider.value = SystemInfo.batteryLevel;
			}
		}

		if (this.timeImpactTime != null)
		{
			// Dividing by 0.3 makes the value fall from 1 to 0 in 0.3 seconds of scaled game time,
			// so pausing freezes it. The label scale eases from 1.5 down to 1 along an InQuad
			// curve, and reaching zero resets the scale to exactly one and stops the animation.
			this.timeImpactTime = this.timeImpactTime - (Time.deltaTime / 0.3f);
			if (this.timeImpactTime != null && this.timeImpactTime.Value > 0f)
			{
				float a = 1f + Ease.InQuad(this.timeImpactTime.Value) * 0.5f;
				this.clockTimeLabel.transform.localScale = new Vector3(a, a, a);
			}
			else
			{
				this.clockTimeLabel.transform.localScale = Vector3.one;
				this.timeImpactTime = null;
			}
		}
		
		if (this.timeFlashTime != null)
		{
			// Same 0.3 second countdown. Here the value is used directly as the flash sprite's
			// alpha, and the sprite is hidden once the countdown runs out.
			this.timeFlashTime = this.timeFlashTime - Time.deltaTime / 0.3f;
			if (this.timeFlashTime != null && this.timeFlashTime.Value > 0f)
			{
				this.clockFlashSprite.gameObject.SetActive(true);
				this.clockFlashSprite.alpha = this.timeFlashTime.Value;
			}
			else
			{
				this.clockFlashSprite.gameObject.SetActive(false);
				this.timeFlashTime = null;
			}
		}
	}

	#endregion

	#region UI events

	private void OnClickAutoButton()
	{
		// Flips the toggle and stores the new choice in PlayerPrefs as 1 or 0, saving immediately.
		this.autoToggle.value = !this.autoToggle.value;

				PlayerPrefs.SetInt("Battle_Toggle_Auto", this.autoToggle.value ? 1 : 0);
				PlayerPrefs.Save();
	}

	private void OnChangeAutoToggle()
	{
		// Handler for the toggle's change event, registered in Start; it copies the toggle state
		// into BattleManager.
		MonoSingleton<BattleManager>.Instance.IsAutoSkillEnabled = this.autoToggle.value;
	}

	private void OnClickFastButton()
	{
		this.fastToggle.value = !this.fastToggle.value;

				PlayerPrefs.SetInt("Battle_Toggle_Fast", this.fastToggle.value ? 1 : 0);
				PlayerPrefs.Save();
	}

	private void OnChangeFastToggle()
	{
		// Maps the toggle straight to the BattleManager speed: on means Fast, off means Normal.
		if (this.fastToggle.value)
		{
			MonoSingleton<BattleManager>.Instance.Speed = BattleManager.SpeedType.Fast;
		}
		else
		{
			MonoSingleton<BattleManager>.Instance.Speed = BattleManager.SpeedType.Normal;
		}
	}

	private void OnPauseClick()
	{
		UIPopup_BattlePause popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BattlePause>( PopupType.BattlePause, true, false );
		// The battle is paused only if the popup manager actually returned a popup.
		if ( popup != null )
		{
			MonoSingleton<BattleManager>.Instance.Pause = true;
			popup.Set();
		}
	}

	/// <summary>
	/// Passed as the close callback of both the quest and the PvP result popups.
	/// </summary>
	private void OnExitClick()
	{
		this.Exit();
	}

	#endregion

	#region Cutscene management

	public void SetInterfaceVisible( bool visible )
	{
		// Hiding also ends any held combo, hides the combo widget and clears all banners.
		if ( !visible )
		{
			this.SetComboHolded( false );
			this.comboWidget.SetActive( false );
			this.ClearTextEffects();
		}
		
		for (int i = 0; i < this.interfaceRoots.Length; i++)
		{
			if ( !visible )
			{
				// GetComponentsInChildren skips inactive objects by default. Only the damage
				// numbers, buff names and skill names still shown are handed back to
				// InstanceManager before their root is deactivated.
				DamageCountObject[] damageObjects = this.interfaceRoots[i].GetComponentsInChildren<DamageCountObject>();
				for ( int j = 0; j < damageObjects.Length; j++ )
				{
					MonoSingletonDontDestroyed<InstanceManager>.Instance.Return( damageObjects[j].gameObject );
				}

				BuffNameObject[] buffObjects = this.interfaceRoots[i].GetComponentsInChildren<BuffNameObject>();
				for ( int j = 0; j < buffObjects.Length; j++ )
				{
					MonoSingletonDontDestroyed<InstanceManager>.Instance.Return( buffObjects[j].gameObject );
				}

				SkillNameObject[] skillObjects = this.interfaceRoots[i].GetComponentsInChildren<SkillNameObject>();
				for ( int j = 0; j < skillObjects.Length; j++ )
				{
					MonoSingletonDontDestroyed<InstanceManager>.Instance.Return( skillObjects[j].gameObject );
				}
			}

			this.interfaceRoots[i].SetActive(visible);
		}

		// Showing the HUD again in PvP refreshes the icons that OnLoading created. The null checks
		// cover PvP loads where no player or target data was available.
		if ( visible && BattleManager.BattleMode == BattleManager.BattleModeType.PvP )
		{
			if (this.playerIcon != null)
			{
				playerIcon.RefreshIcon();
			}

			if (this.enemyIcon != null)
			{
				enemyIcon.RefreshIcon();
			}
		}
	}

	public void SetCharacterRootVisible( bool enabled )
	{
		this.characterRoot.SetActive( enabled );
	}

	public void SetBlackPanelVisible( bool enabled )
	{
		this.blackPanelObject.SetActive( enabled );
	}

	/// <summary>
	/// Calls the change handler directly so BattleManager is updated. Unlike the click path, it
	/// writes nothing to PlayerPrefs.
	/// </summary>
	public void SetAutoToggle( bool value )
	{
		this.autoToggle.value = value;
		this.OnChangeAutoToggle();
	}

	public void SetFastToggle( bool value )
	{
		this.fastToggle.value = value;
		this.OnChangeFastToggle();
	}

	/// <summary>
	/// Restarts the 1.5 second fade window only when the held state actually changes, so repeated
	/// calls with the same value do not extend it.
	/// </summary>
	public void SetComboHolded( bool isHolded )
	{
		if (this.isComboHolded != isHolded)
		{
			this.isComboHolded = isHolded;
			this.comboDisplayTime = 1.5f;
		}
	}

	public void SetComboValue(int combo, int totalDamage)
	{
		// A zero combo leaves the labels showing their previous values.
		if ( combo != 0 )
		{
			this.comboCountLabel.text = combo.ToString();
			this.comboDamageLabel.text = totalDamage.ToString();
		}
	}

	public void SetTime(int second, float percent)
	{
		// Example: second 125 gives 125 / 60 = 2 and 125 % 60 = 5, shown as "02:05". The hands
		// rotate from 90 degrees at percent 0 to 0 degrees at percent 1.
		this.clockTimeLabel.text = (second / timeCaution).ToString("00") + ":" + (second % timeCaution).ToString("00");
		this.clockHandsObject.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(90f, 0f, percent));
		if (second <= timeCaution)
		{
			this.clockTimeLabel.color = Color.red;
		}
		else
		{
			this.clockTimeLabel.color = Color.white;
		}

		if (second <= timeWarning)
		{
			this.timeFlashTime = 1f;
		}

		// The scale punch fires as the clock reaches exactly 60 seconds and again on every call
		// from 10 seconds down. With one call per second, each of the last ten seconds both
		// flashes and punches.
		if (second == timeCaution || second <= timeWarning)
		{
			this.timeImpactTime = 1f;
		}
	}

	public void SetWave(int current, int max)
	{
		this.waveLabel.text = current.ToString() + "/" + max.ToString();
	}

	public void SetTreasureCount(int bronze, int silver, int gold)
	{
		this.treasureBronzeLabel.text = bronze.ToString();
		this.treasureSilverLabel.text = silver.ToString();
		this.treasureGoldLabel.text = gold.ToString();
	}

	public void ShowBattleStart()
	{
		this.ClearTextEffects();
		this.battleStartObject.SetActive( true );
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_start", 0);
	}

	public void ShowWaveStart(int wave)
	{
		this.ClearTextEffects();
		this.waveStartObject.SetActive( true );
		this.waveNumberLabel.text = wave.ToString();
	}

	public void ShowBossStart()
	{
		this.ClearTextEffects();
		this.bossBattleObject.SetActive( true );
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013", 0);
	}

	public void ShowTimeOver()
	{
		this.ClearTextEffects();
		this.timeOverObject.SetActive( true );
	}

	/// <summary>
	/// Each banner method calls this first, so these methods leave at most one of the start, wave,
	/// boss and time-over banners active.
	/// </summary>
	private void ClearTextEffects()
	{
		this.textEffectObject.SetActive( false );
		this.battleStartObject.SetActive( false );
		this.waveStartObject.SetActive( false );
		this.bossBattleObject.SetActive( false );
		this.timeOverObject.SetActive( false );
	}

	public void ShowSkillCutscene(BattleActor caster, string skillName)
	{
		this.skillCutscene.gameObject.SetActive(false);  // 念の為
		this.skillCutscene.Set(caster, skillName);
				// Reactivating after Set means the cutscene object is enabled with the new caster
				// and skill name already applied.
				this.skillCutscene.gameObject.SetActive(true);
	}
	
	public void ShowBattleFinish( bool isVictory )
	{
		UIPopup_BattleResult popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BattleResult>( PopupType.BattleResult, true, false );
		if ( popup != null )
		{
			// Closing the result runs OnExitClick and so Exit; the current quest result from
			// QuestDataProcess is passed in for display.
			popup.Set( this.OnExitClick, isVictory, MonoSingleton<QuestDataProcess>.Instance.CurrentQuestResult );
		}
	}

	public void ShowPVPBattleFinish( bool isVictory )
	{
		UIPopup_PvPBattleResult popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBattleResult>( PopupType.PvPBattleResult, true, false );
		if ( popup != null )
		{
			// Uses the same OnExitClick callback as the quest result, so closing it also goes
			// through Exit.
			popup.Set( this.OnExitClick, isVictory );
		}
	}

	public void ShowSupportCharacterOn()
	{
	}

	public void Exit()
	{
		// Players whose next tutorial phase is fragment_scenario go to MyPage, and everyone else
		// goes back to quest area selection, both behind the fade loader.
		if ( MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.fragment_scenario )
		{
			FadeLoading.Process( MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync( ScreenState.MyPage, null ) );
		}
		else
		{
			FadeLoading.Process( MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync( ScreenState.QuestAreaSelect, null ) );
		}
	}

	public void ExitPvP()
	{
		FadeLoading.Process( MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync( ScreenState.Pvp, null ) );
	}

	//チュートリアル戦闘終了
	public void TutorialExit()
	{
		// The black panel covers the screen while the coroutine runs; OnLoading hides it again on
		// the next battle load.
		blackPanelObject.SetActive( true );

		FadeLoading.Process( this.coTutorialExit() );
	}

	IEnumerator coTutorialExit()
	{
		// Tutorial data is fetched before leaving only when the next phase is playername.
		if ( MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.playername )
		{
			yield return MonoSingleton<APIRequest>.Instance.coTutorialGetData();
		}
		
		SetCharacterRootVisible ( true );
		FadeLoading.Process( MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync( ScreenState.MyPage, null ) );
	}

	#endregion

	#region Levels

	public override void OnEnter()
	{
		// Starting at zero keeps the combo widget hidden until SetComboHolded opens a fade window.
		this.comboDisplayTime = 0f;
	}

	public override void OnExit()
	{
		// Restores normal time scale before the battle screen is left.
		UnityEngine.Time.timeScale = 1.0f;

		if (this.playerIconObject != null)
		{
			// Icons go back to the pool under the same prefab path they were taken with. Clearing
			// the fields keeps a later OnExit from returning them twice.
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", this.playerIconObject, false);
			this.playerIconObject = null;
			this.playerIcon = null;
		}

		if (this.enemyIconObject != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", this.enemyIconObject, false);
			this.enemyIconObject = null;
			this.enemyIcon = null;
		}

		MonoSingleton<BattleManager>.Instance.Release();
	}

	public override IEnumerator OnLoading()
	{
		this.blackPanelObject.SetActive(false);
		// BattleManager finishes loading before any HUD root is chosen.
		yield return MonoSingleton<BattleManager>.Instance.OnLoading();
		
		// Quest shows the treasure and wave counters, and PvP shows the player info panel instead.
		// Any other mode only hides the wave counter and leaves the treasure and PvP roots as they
		// were.
		switch ( BattleManager.BattleMode )
		{
		case BattleManager.BattleModeType.Quest:
			this.treasureRoot.SetActive( true );
			this.pvpInfoRoot.SetActive( false );
			this.waveRoot.SetActive( true );
			break;
		case BattleManager.BattleModeType.PvP: 
			this.treasureRoot.SetActive( false );
			this.pvpInfoRoot.SetActive( true );
			this.waveRoot.SetActive( false );

			// The tutorial check further down sets isEnabled again, so pause ends up enabled only
			// when the tutorial is complete.
			this.pauseButton.isEnabled = true;

			// Replays take names, ranks and recommended units from the stored replay record. Each
			// icon is filled only when the unit table has a row for that id; otherwise it stays as
			// the pool supplied it.
			if ( MonoSingleton<PvPDataProcess>.Instance.IsReplay )
			{
				var replay = MonoSingleton<PvPDataProcess>.Instance.CurrentReplay;
				this.playerRankLabel.text = SB.Str( replay.player_rank );
				this.playerNameLabel.text = replay.player_name;

				this.playerIconObject = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", this.playerTransform);
				this.playerIcon = this.playerIconObject.GetComponent<CharIcon>();

				master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow(replay.player_recommend_unit_id);
				if (unit != null)
				{
					yield return this.playerIcon.SetAsync(unit, null, false);
				}

				this.enemyRankLabel.text = SB.Str( replay.target_player_rank );
				this.enemyNameLabel.text = replay.target_player_name;

				this.enemyIconObject = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", this.enemyTransform);
				this.enemyIcon = this.enemyIconObject.GetComponent<CharIcon>();

				unit = Singleton<TableManager>.Instance.unitList.GetRow(replay.target_recommend_unit_id);
				if (unit != null)
				{
					yield return this.enemyIcon.SetAsync(unit, null, false);
				}
			}
			else
			{
				// Live matches use the player's own rank, name and captain character, and the
				// target's data with its recommended unit. Either side is skipped entirely when
				// its data is null, which leaves that icon null.
				if ( MonoSingleton<PvPDataProcess>.Instance.MyDataInfo != null )
				{
					this.playerRankLabel.text = SB.Str( MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank );
					this.playerNameLabel.text = MonoSingleton<AccountManager>.Instance.MyPageData.name;
					
					this.playerIconObject = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", this.playerTransform);
					this.playerIcon = this.playerIconObject.GetComponent<CharIcon>();
					yield return this.playerIcon.SetAsync(MonoSingleton<CharacterDataProcess>.Instance.CaptainChar, null, null);
				}

				if ( MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData != null )
				{
					this.enemyRankLabel.text = SB.Str( MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.colosseo_rank );
					this.enemyNameLabel.text = MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.name;
					
					this.enemyIconObject = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", this.enemyTransform);
					this.enemyIcon = this.enemyIconObject.GetComponent<CharIcon>();
					master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.recommend_unit.recommend_unit_id);
					if (unit != null)
					{
						yield return this.enemyIcon.SetAsync(unit, null, false);
					}
				}
			}
			break;
		default:
			this.waveRoot.SetActive( false );
			break;
		}

		this.menuRoot.SetActive( true );
		this.clockRoot.SetActive( true );
		this.characterRoot.SetActive( true );

		#region Tutorial

		// Every phase listed here hides the menu and the wave and treasure counters, overriding
		// the mode choices made above.
		switch(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase)
		{
		case TutorialDataProcess.Phase.opening:
		case TutorialDataProcess.Phase.opening_point1:
		case TutorialDataProcess.Phase.opening_point2:
		case TutorialDataProcess.Phase.opening_point3:
		case TutorialDataProcess.Phase.talk_start:
		case TutorialDataProcess.Phase.download_phase:
		case TutorialDataProcess.Phase.playername:
			this.menuRoot.SetActive( false );  // メニューを非表示に.
			this.clockRoot.SetActive( false );  // ゲーム時計を非表示に.( ゲーム開始直後の強制スタート→ドロップ→ゲーム停止中は見せない )
			this.chattingButton.SetActive( false );  // チャットボタンを非表示に.
			this.waveRoot.SetActive ( false );
			this.treasureRoot.SetActive ( false );
			break;
		}
		
		// Pause becomes usable only once the tutorial is complete, in every battle mode.
		this.pauseButton.isEnabled = MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete;

		#endregion

		// Runs last so the auto controls reflect the tutorial phase and the current auto-control
		// state.
		this.UpdateAutoButton();
	}

	private void UpdateAutoButton()
	{
		UIButton target = this.autoButton;
		// The auto button and toggle are usable only after the tutorial is complete and while auto
		// control is off.
		bool result = MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete && !this.isAutoControlled;
		this.autoToggle.enabled = result;
		target.isEnabled = result;
	}
	#endregion
}
