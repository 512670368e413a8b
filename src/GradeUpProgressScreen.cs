/*
 * Plays a grade-up presentation for one unit. OnLoading takes the CharUI3D_CHAR_GradeUp stage from
 * InstanceManager, turns on its Spotlight, reads the unit id and event type from GD and builds a
 * UnionActor for that unit. OnEnter then runs coPopupProcess, which relies on goCharUI3D,
 * selectedActor and unitData having been set during loading. That sequence plays sounds with
 * waits, turns the spotlight off, plays key_motion and the unit's voice, then opens the GradeUp
 * popup. OnExit frees the actor and returns the stage object to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 진화이펙트
/// </summary>
public class GradeUpProgressScreen : ScreenBase 
{
	public UIWidget widgetBack;
	
	GameObject goCharUI3D;
	UnitData unitData;
	UnionActor selectedActor;
	int eventType;
	
	void Awake()
	{
		widgetBack.SetEventOnClick(EventBack);
	}
	
	public override void OnEnter()
	{
		StartCoroutine(coPopupProcess());
	}
	
	public override void OnExit()
	{
		// 일회용인 유니온 액터를 파괴한다.
		if(selectedActor != null)
		{
			// Release runs before Destroy, and the actor is built anew by coLoadChar on each
			// loading, so none is kept between visits.
			selectedActor.Release();
			
			GameObject.Destroy(selectedActor.gameObject);
		}
		
		if(goCharUI3D != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goCharUI3D);
			goCharUI3D = null;
		}
	}

	public void Release()
	{

	}
	
	public override IEnumerator OnLoading()
	{
		yield return new WaitForEndOfFrame();
		
		// UI3D 짜투리 미리 풀에서 받고 세팅
		goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_CHAR_GradeUp");
		goCharUI3D.transform.localPosition = new Vector3(0.0f, 0.56f, 0.0f);
		
		GameObject effLight = goCharUI3D.FindByNameRecursively("Spotlight");
		effLight.SetActive(true);
		
		int player_unit_id = 0;
		
		// Both values come back through ref; eventType is kept for the popup, while player_unit_id
		// only selects the unit.
		MonoSingletonDontDestroyed<GD>.Instance.ParseGradeUpScreenString(ref player_unit_id, ref eventType);
		
		unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(player_unit_id);
		
		if(unitData != null)
			yield return coLoadChar(unitData);
	}
	
	void EventBack(GameObject go)
	{
		// Reads unitData, so it relies on a unit having been found during loading.
		MonoSingletonDontDestroyed<GD>.Instance.SetCharacterMenuString(2, unitData.Data.id);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Character);
	}

	// 캐릭터 로딩
	IEnumerator coLoadChar(UnitData data)
	{
		GameObject obj = new GameObject(string.Concat("Char3D:", data.Data.unit_id));
		UnionActor actor = obj.AddComponent<UnionActor>();
		
		yield return actor.Initialize(data);
		
		actor.SetCharUIScreen(true);
		actor.VisibleLabel(false);
		
		// 선택된 캐릭터로 지정
		selectedActor = actor;
		
		// 캐릭터 상세보기 캐릭터 레이어 세팅 ( GUI_BOTTOM 로 )
		SetLayerArrangeForDetailCharView();
	}
	
	void SetLayerArrangeForDetailCharView()
	{
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetLayerRecursively("GUI_BOTTOM");
		// Deactivating and reactivating the bottom UI camera after the layer change makes Unity
		// run its disable and enable callbacks again.
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
	}
	
	IEnumerator coPopupProcess()
	{
		// 일단 캐릭터 이펙트 표시 사운드 3초
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_002");
		// The waits add up to five seconds between entering and the popup: 3 s, 1 s, then 1 s
		// after the voice.
		yield return new WaitForSeconds(3f);
		
		// 열리는 쇳소리 사운드 1초
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_007");
		yield return new WaitForSeconds(1f);
		
		// 끄고
		GameObject effLight = goCharUI3D.FindByNameRecursively("Spotlight");
		effLight.SetActive(false);
		
		// 키 모션 애니메이션 재생
		selectedActor.PlayAnimation("key_motion");
		
		// 진화시 보이스
		unit_voiceRow voice = Singleton<TableManager>.Instance.unit_voiceList.GetRow(unitData.Data.unit_id);
		if(voice != null)
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(voice.voice_gradeup);
		
		yield return new WaitForSeconds(1f);
		
		// 효과음
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_015");
		
		// 팝업에 데이터 넘겨주기
		UIPopup_GradeUp popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_GradeUp>(PopupType.GradeUp);
		if(popup != null)
		{
			popup.Set(unitData, eventType);
		}
	}
}
