using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The home screen: the player's territory map with its facilities and the characters walking on
/// it. Wires the facility, inspection and character callbacks, shows the fealty-up and production
/// results the server sends back, plays the facility build effects and the tutorial's home steps.
/// </summary>
public class MyPageScreen : ScreenBase
{
	/// <summary>Parent of the floating icons over facilities and characters.</summary>
	public GameObject goFloat;
	public SideInspectionUI sideInspectionUI;
	public UIMypageUnit mypageUnit;
	public UIBannerMyPage banner;
	/// <summary>The navi hint of NaviDataProcess, shown while one is up.</summary>
	public UILabel labelNavi;

	const string buildStartEffectPath = "Effect/Public_Facility/ef_facility_build_start.prefab";
	const string buildEndEffectPath = "Effect/Public_Facility/ef_facility_build_end.prefab";

	FacilityProcess facilityProcess;
	/// <summary>Build effects by type: 0 normal build, 1 tutorial build.</summary>
	GameObject[] buildEffects = new GameObject[2];

	public override IEnumerator OnLoading()
	{
		MonoSingleton<MyPageDataProcess>.Instance.Initialize();
		yield return MonoSingleton<APIRequest>.Instance.coHomeIndex();

		string sceneName = string.Empty;
		MonoSingleton<MyPageDataProcess>.Instance.GetCurrentSceneName(ref sceneName);
		if (!string.IsNullOrEmpty(sceneName))
			yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync(sceneName);

		facilityProcess = gameObject.GetOrAddComponent<FacilityProcess>();
		MapObjectGenerator generator = FindObjectOfType(typeof(MapObjectGenerator)) as MapObjectGenerator;
		if (generator != null)
			facilityProcess.Initialize(generator);
		facilityProcess.LoadAllFacility();

		if (banner != null)
			StartCoroutine(banner.Initialization());
		MonoSingleton<NaviDataProcess>.Instance.CheckNavi(OnNavi);

		InspectionControll.Instance.Initialize(OnInspection);

		yield return MonoSingleton<WorldCharManager>.Instance.coArrange();
		if (mypageUnit != null)
			mypageUnit.Set();

		// Another screen may ask for a facility to open (menu 1, master facility id).
		int menuIndex = 0;
		int facilityId = 0;
		MonoSingletonDontDestroyed<GD>.Instance.ParseMyPageMenuString(ref menuIndex, ref facilityId);
		MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
		if (menuIndex == 1)
		{
			FacilityData facility = facilityProcess.GetFacilityByMasterFacilityId(facilityId);
			if (facility != null)
				OnFacilityTouch(facility);
		}
	}

	public override void OnEnter()
	{
		PlayTutorialPhase();
	}

	public override void OnExit()
	{
		for (int i = 0; i < buildEffects.Length; ++i)
			ClearEffect_FacilityBuild(i);

		MonoSingleton<WorldCharManager>.Instance.Release();
		if (facilityProcess != null)
			facilityProcess.Release();
		if (sideInspectionUI != null)
			sideInspectionUI.Release();
		if (mypageUnit != null)
			mypageUnit.setRelese();
		MonoSingleton<NaviDataProcess>.Instance.Release();
	}

	void OnNavi(bool show, NaviDataProcess.NaviQueue navi)
	{
		if (labelNavi == null)
			return;
		labelNavi.gameObject.SetActive(show);
		if (show)
			labelNavi.text = navi.text;
	}

	/// <summary>
	/// Inspection sweep started or ended (InspecationType).
	/// </summary>
	void OnInspection(int type)
	{
		SetActiveMyUnitUI(type == (int)InspecationType.End);
	}

	/// <summary>
	/// Rebuilds the walking characters from the home data.
	/// </summary>
	public void ArrangeWorldActors()
	{
		StartCoroutine(coArrangeWorldActors());
	}

	IEnumerator coArrangeWorldActors()
	{
		yield return MonoSingleton<WorldCharManager>.Instance.coArrange();
		if (mypageUnit != null)
			mypageUnit.Set();
	}

	public void SetActiveMyUnitUI(bool active)
	{
		if (mypageUnit != null)
			mypageUnit.gameObject.SetActive(active);
	}

	#region Characters

	public void OnActorInfo(WorldActor actor)
	{
		UIPopup_UnitDetail popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitDetail>(PopupType.UnitDetail);
		if (popup != null)
			popup.Set(actor.WorldCharData.CharData.Base.id);
	}

	/// <summary>
	/// Raises the fealty of the character on the server; the reply comes to UnitFealtyUpProcess.
	/// </summary>
	public void OnActorFealtyUp(WorldActor actor)
	{
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitFealtyUp(actor.WorldCharData.CharData.Data.id.ToString(), null));
	}

	/// <summary>
	/// Accepts the character's proposal into the first free facility slot; the reply starts the
	/// character's command event.
	/// </summary>
	public void OnActorRequest(WorldActor actor)
	{
		int pos = facilityProcess == null ? 0 : facilityProcess.GetEmptyFacilityPos();
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitAcceptProposal(actor.WorldCharData.CharData.Data.id, pos, actor));
	}

	public void UnitFealtyUpProcess(List<FealtyUp> list)
	{
		if (list == null)
			return;

		for (int i = 0; i < list.Count; ++i)
		{
			UnitData unit = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(list[i].id);
			if (unit != null)
				unit.Data.fealty = list[i].fealty;
			UnitFealtyUpEvent(list[i].id, list[i].fealty);
		}
	}

	/// <summary>
	/// Shows a character's new fealty: its fealty-up line over it and the unit panel.
	/// </summary>
	public void UnitFealtyUpEvent(int player_unit_id, int fealty)
	{
		WorldActor actor = MonoSingleton<WorldCharManager>.Instance.GetWorldActor(player_unit_id);
		if (actor != null)
			actor.SetTextBox(true, actor.GetCurrentFealtyUpText());

		if (mypageUnit != null)
			mypageUnit.Set();
	}

	/// <summary>
	/// End of the tutorial's request script (tutorial_start_05).
	/// </summary>
	public void EndRequestTutorialScriptCallback()
	{
		MonoSingletonDontDestroyed<GD>.Instance.SetBlockAllUI(false);
		TutorialRequestEnd();
	}

	public void TutorialRequestEnd()
	{
		SetActiveMyUnitUI(true);
		MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.MyPage);
	}

	public void ColosseoUnlockEnd()
	{
		if (MonoStaticUI<UIStaticHeader>.Instance != null)
			MonoStaticUI<UIStaticHeader>.Instance.Refresh();
	}

	#endregion

	#region Tutorial

	/// <summary>
	/// Plays the tutorial step that is next on the home screen, and the next one each time a step
	/// is saved while the screen is up: the name entry and the tips end in NextPhase, the fealty
	/// and request steps in a tap on a character (WorldActor.OnActorPressed), the other home steps
	/// are saved at once. The quests, the gacha and the unit screen take their own steps.
	/// </summary>
	void PlayTutorialPhase()
	{
		TutorialDataProcess tutorial = MonoSingleton<TutorialDataProcess>.Instance;
		if (tutorial.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
			return;
		StartCoroutine(coWaitTutorialPhase(tutorial.NEXT_TutorialPhase));

		switch (tutorial.NEXT_TutorialPhase)
		{
			case TutorialDataProcess.Phase.playername:
				UIPopup_CreateNickname nickname = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_CreateNickname>(PopupType.CreateNickname, true, false);
				if (nickname != null)
					nickname.Set(string.Empty, OnTutorialName);
				break;
			case TutorialDataProcess.Phase.inspection_scenario:
				ShowTutorialTip(UIPopup_TutorialTip.TipType.inspection);
				break;
			case TutorialDataProcess.Phase.facility_scenario:
				ShowTutorialTip(UIPopup_TutorialTip.TipType.facility);
				break;
			case TutorialDataProcess.Phase.inspection_fealtyup:
			case TutorialDataProcess.Phase.facility_create:
				foreach (WorldActor actor in MonoSingleton<WorldCharManager>.Instance.WorldActorList)
				{
					actor.SetTutorialFealtyCB(x => tutorial.NextPhase());
					actor.SetTutorialRequestCB(x => tutorial.NextPhase(string.Empty, x));
				}
				break;
			case TutorialDataProcess.Phase.quest_first_scenario:
			case TutorialDataProcess.Phase.gacha_scenario:
			case TutorialDataProcess.Phase.quest_second_scenario:
			case TutorialDataProcess.Phase.fragment_scenario:
			case TutorialDataProcess.Phase.fragment_detail:
			case TutorialDataProcess.Phase.notice:
			case TutorialDataProcess.Phase.tutorial_end:
				tutorial.NextPhase();
				break;
		}
	}

	IEnumerator coWaitTutorialPhase(TutorialDataProcess.Phase phase)
	{
		while (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == phase)
			yield return null;
		PlayTutorialPhase();
	}

	void ShowTutorialTip(UIPopup_TutorialTip.TipType type)
	{
		UIPopup_TutorialTip popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TutorialTip>(PopupType.TutorialTip);
		if (popup != null)
			popup.Set(type, OnTutorialTip);
	}

	/// <summary>
	/// The name entry's OK (UIPopup_CreateNickname): the name is saved with the playername step.
	/// </summary>
	public void OnTutorialName(string name)
	{
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.HidePopup(PopupType.CreateNickname);
		MonoSingleton<TutorialDataProcess>.Instance.NextPhase(name);
	}

	/// <summary>
	/// A scenario step's tip closed: the step is saved.
	/// </summary>
	public void OnTutorialTip(int value)
	{
		MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
	}

	#endregion

	#region Facilities

	public void OnFacilityTouch(FacilityData data)
	{
		UIPopup_FacilityInfo popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_FacilityInfo>(PopupType.FacilityInfo, true, false);
		if (popup != null)
			popup.Set(data, 0);
	}

	/// <summary>
	/// A facility's production collected. localOnly shows it on the map and leaves the player's
	/// amounts to the server reply (GetFacilityProductionProcess).
	/// </summary>
	public void GetFacilityProductionEvent(GotFacilityProductions data, bool playSound, bool localOnly)
	{
		if (facilityProcess != null)
			facilityProcess.UpdateFacilityProductionCount(data.player_facility.id, data.item_count);

		if (playSound)
		{
			master_facilityRow row = Singleton<TableManager>.Instance.facilityList.GetRow(data.player_facility.facility_id);
			if (row != null)
				FacilityProcess.PlayProductionSound(row.target_product);
		}

		if (!localOnly)
			MonoSingleton<MyPageDataProcess>.Instance.RefreshGotFacilityItem(data);
	}

	/// <summary>
	/// Server reply to the collection of facility_ids: adds what was got.
	/// </summary>
	public void GetFacilityProductionProcess(string facility_ids, List<GotFacilityProductions> list)
	{
		if (list == null)
			return;

		for (int i = 0; i < list.Count; ++i)
			GetFacilityProductionEvent(list[i], false, false);
	}

	/// <summary>
	/// A facility built or raised: creates it in its slot or upgrades the one there.
	/// </summary>
	public void FacilityProcessFlow(PlayerFacility data)
	{
		if (facilityProcess == null || data == null)
			return;

		FacilityData facility = facilityProcess.IsExistFacilityByHexId(data.hex_id);
		if (facility == null)
		{
			facilityProcess.CreateFacility(data, 1);
		}
		else
		{
			facilityProcess.RefreshFacility(facility, data);
			facilityProcess.UpgradeFacility(facility, 1);
		}
	}

	public void PlayEffect_FacilityBuild_Start(int type, GameObject target)
	{
		PlayBuildEffect(type, buildStartEffectPath, target);
	}

	public void PlayEffect_FacilityBuild_End(int type, GameObject target)
	{
		PlayBuildEffect(type, buildEndEffectPath, target);
	}

	void PlayBuildEffect(int type, string path, GameObject target)
	{
		ClearEffect_FacilityBuild(type);
		GameObject effect = EffectManager.Instance.GetFromAssetBundle(path);
		if (effect == null)
			return;

		effect.transform.SetParent(target.transform.parent, false);
		effect.transform.position = target.transform.position;
		buildEffects[type] = effect;
	}

	public void ClearEffect_FacilityBuild(int type)
	{
		if (buildEffects[type] != null)
		{
			EffectManager.Instance.Return(buildEffects[type]);
			buildEffects[type] = null;
		}
	}

	#endregion
}
