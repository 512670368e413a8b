/*
 * Plays a unit-unlock presentation. OnLoading reads the unit ID from GD, instantiates the gacha 3D
 * prefab under the first other-root, starts its loading coroutine and shows the unit through
 * GachaResultProcess behind a white-out. GachaResultProcess calls onOpenUnit to fill the name and
 * class labels and play the unit animation. It calls onNext on a background tap, which moves to
 * the character screen. OnExit returns the prefab and releases and destroys the result component's
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitUnlockProgressScreen : ScreenBase {
	private GameObject gachaScene;
	public GameObject goLabelUnit;
	public UILabel labelUnitName;
	public UILabel labelUnitClass;

	private GachaResultProcess gachaResult;
	private int unlockUnitId;

	/// <summary>
	/// realtimeSinceStartup value taken when the presentation finished loading; onNext measures its
	/// 3-second guard from it.
	/// </summary>
	private float fLastTime;

    void Awake()
    {
    }


    public override void OnEnter()
	{
    }

    public override void OnExit()
    {
		if(gachaScene != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(gachaScene);
		}

		gachaResult.Release();

        Destroy(gachaResult.gameObject);
    }

    public void Release()
    {
    }

	public override IEnumerator OnLoading()
    {
		yield return new WaitForEndOfFrame();
		fLastTime = 0f;

		// Set to 0 before parsing, so the ID stays 0 if ParseUnitUnlockScreenString writes
		// nothing.
		unlockUnitId = 0;
		MonoSingletonDontDestroyed<GD>.Instance.ParseUnitUnlockScreenString(ref unlockUnitId);

        UnitData data = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(unlockUnitId);

		gachaScene = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/GachaUI3D");

		gachaScene.transform.parent = MonoStaticUI<UIMainRoot>.Instance.goOtherRoots[0].transform;

        GlobalUtils.InitGameObject(gachaScene);

        gachaResult = gachaScene.GetComponent<GachaResultProcess>();
		// Without the component or the unit data, the presentation is skipped and fLastTime stays
		// 0.
		if(gachaResult != null && data != null)
		{
			GachaResultProcess.ItemIconEffect itemData = new GachaResultProcess.ItemIconEffect();
			// Only the unit ID is set on the GachaUnit passed to coShowUnitDetail.
			itemData.unitData = new GachaUnit();
			itemData.unitData.unit_id = data.Data.unit_id;
            
            // Started on this screen and not awaited, so it runs alongside the detail display.
            this.StartCoroutine(gachaResult.coLoadingProgressForUnit());

            gachaResult.SetOpenUnitCallback(onOpenUnit);
			gachaResult.SetBGCallback(onNext);

			yield return WhiteOutLoading.ProcessAsync(gachaResult.coShowUnitDetail(itemData));
			fLastTime = Time.realtimeSinceStartup;
		}
	}


	void EventBack(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Character, null);
	}

	private void onOpenUnit(int unit_id)
    {
		goLabelUnit.SetActive(true);

		var unit = Singleton<TableManager>.Instance.unitList.GetRow(unit_id);
		if(unit != null)
		{
			labelUnitName.text = SB.Str(unit.name_ja);

			var classRow = Singleton<TableManager>.Instance.class_upList.GetRow(unit.class_id);
			labelUnitClass.text = SB.FormatStr(SystemString.Get("label_gacha_class"), classRow.class_name);
		}

		gachaResult.PlayUnitAni();
	}

	private void onNext()
    {
		// Ignores taps within 3 seconds of loading: if loading ended at 10.0s, a tap at 12.5s is
		// dropped and one at 13.1s proceeds.
		if(Time.realtimeSinceStartup - fLastTime < 3f)
			return;

		// Stores the unlocked unit for the character menu before switching to it.
		MonoSingletonDontDestroyed<GD>.Instance.SetCharacterMenuString(0, unlockUnitId);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Character, null);
		MonoSingletonDontDestroyed<SoundManager>.Instance.StopVoice();
    }
}
