/*
 * Runs the gacha result screen. OnLoading looks up the gacha's cost item: when it is game coin,
 * the screen goes straight to the result stage; otherwise it loads an animated scene prefab whose
 * GachaProcess reports stop and end events back here. Both paths reach onEndGachaStartEvent, which
 * builds the 3D result object, starts its loading coroutine and wires the unit-open and background
 * callbacks. The touch, skip and next buttons are switched on and off as each stage begins. OnExit
 * hands back or destroys the scene objects and moves the background back under this screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class GachaProgressScreen : ScreenBase
{
    public UIWidget btnTouch;
    public UIWidget btnSkip;
    public UIWidget btnNext;

    GachaProcess gachaProcess;
    GachaResultProcess gachaResult;

	public GachaResult GachaData;
    public Action cbRefreshChar;

    public GameObject goLabelUnit;
    public UILabel labelUnitName;
    public UILabel labelUnitClass;

    public GameObject goBG;

    public int CurrentGachaId = 0;

    GameObject gachaScene;

    /// <summary>
    /// Set by whichever comes first, a tap or the animation's stop event; whichever comes second
    /// finds it true and resumes the paused animation.
    /// </summary>
    bool isStopEvent = false;

    void Awake()
    {
        btnTouch.SetEventOnClick(EventTouch);
        btnSkip.SetEventOnClick(EventSkip);
        btnNext.SetEventOnClick(EventNext);

        GlobalUtils.SetUISound(gameObject);
    }

    public override void OnEnter()
    {
    }

	public override void OnExit()
	{
        // Undoes the SolidColor clear flags that OnLoading sets before the gacha plays.
        WorldMapCameraProcess.Instance.SetClearFlags(CameraClearFlags.Skybox);

        // OnLoading moves goBG under the bottom UI root, so it is moved back here.
        goBG.transform.parent = this.transform;

        if (gachaScene != null)
		{
            InstanceManager.Instance.Return(gachaScene);
		}

		if(gachaProcess != null)
		{
			GameObject.Destroy(gachaProcess.gameObject);
		}

		gachaResult.Release();
		GameObject.Destroy(gachaResult.gameObject);
	}

    public void Release()
    {
    }

	public override IEnumerator OnLoading()
	{
		yield return new WaitForEndOfFrame();

        btnTouch.SetActive(true);
        btnSkip.SetActive(false);
        btnNext.SetActive(false);

		isStopEvent = false;

        // If the gacha row or its item row is missing, this stays false and the animated path is
        // taken.
        bool isGoldGacha = false;
        {
            master_gachaRow gachaRow = Singleton<TableManager>.Instance.gachaList.GetRow(this.CurrentGachaId);
            if (gachaRow != null)
            {
                master_itemRow itemRow = Singleton<TableManager>.Instance.itemList.GetRow(gachaRow.use_item_id);
                if (itemRow != null)
                {
                    isGoldGacha = (GD.ItemEffectType.toEnum(itemRow.effect_type) == Item_EffectType.game_coin);
                }
            }
        }

        WorldMapCameraProcess.Instance.SetClearFlags(CameraClearFlags.SolidColor);

        if(!isGoldGacha)
        {
            // This local hides the field of the same name, so it only holds the animation prefab;
            // the field is set later to the result object, which is what OnExit returns to
            // InstanceManager.
            GameObject gachaScene = null;
            yield return InstanceManager.Instance.GetFromAssetBundleAsync("Effect/UI/UI_gacha_scene.prefab", (obj) =>
            {
                gachaScene = obj;
            });

            // The animation object is reached through this component, and OnExit destroys it
            // through gachaProcess.gameObject.
            gachaProcess = gachaScene.GetComponent<GachaProcess>();
            if (gachaProcess != null)
            {
                gachaProcess.Set(
                    onStopEvent
                    , onEndGachaStartEvent
                );
            }
        }
        else
        {
            // On the coin path only Next is shown, and gachaProcess stays null, so OnExit and
            // onLoadingGachaResult skip it.
            btnTouch.SetActive(false);
            btnSkip.SetActive(false);
            btnNext.SetActive(true);

            gachaProcess = null;
            onEndGachaStartEvent(0);
        }

        UIMainRoot.Instance.UIBottomCamera.gameObject.SetLayerRecursively("GUI_BOTTOM");
        goBG.SetLayerRecursively("GUI_BOTTOM");
        UIMainRoot.Instance.SetChild(UIRootType.Bottom, goBG);
        // Puts the background on the GUI_BOTTOM layer and at z 1100 under the bottom root before
        // the bottom camera is switched off and on again.
        goBG.transform.localPosition = new Vector3(0.0f, 0.0f, 1100.0f);
        UIMainRoot.Instance.UIBottomCamera.gameObject.SetActive(false);
        UIMainRoot.Instance.UIBottomCamera.gameObject.SetActive(true);

    }

    void EventTouch(GameObject go)
    {
        btnTouch.SetActive(false);

        if (isStopEvent) //ストップから再生
        {
            gachaProcess.GachaResume(false);
        }
        else
        {
            isStopEvent = true;
        }
    }

    void onStopEvent(int value)
    {
        // Skip becomes available only once the animation has reached its stop point.
        btnSkip.SetActive(true);

        if (isStopEvent) //ストップから再生
        {
            gachaProcess.GachaResume(false);
        }
        isStopEvent = true;
    }

    void onEndGachaStartEvent(int value)
    {
        Debug.Log("End of Start Event");

        // The field now holds the 3D result object, which is parented under the first other UI
        // root.
        gachaScene = InstanceManager.Instance.GetFromResources("UI/Etc/GachaUI3D");
        gachaScene.transform.parent = UIMainRoot.Instance.goOtherRoots[0].transform;
        GlobalUtils.InitGameObject(gachaScene);

        gachaResult = gachaScene.GetComponent<GachaResultProcess>();
        if (gachaResult != null)
        {
            StartCoroutine(onLoadingGachaResult());

            gachaResult.SetOpenUnitCallback(onOpenUnit);
	        gachaResult.SetBGCallback(onNext);
            btnSkip.SetActive(false);
            btnNext.SetActive(true);
        }
    }

    void EventNext(GameObject go)
    {
        // With CheckOpenUnit false, the first press shows all icons and a later press, once
        // CheckAllOpen is true, opens the result popup that closes through onClose. With it true,
        // the item root is restored under a white-out and the unit label is hidden.
        if(!gachaResult.CheckOpenUnit())
        {
            //カード開封待ちかどうか
            if(!gachaResult.CheckAllOpen())    
            {
                StartCoroutine(gachaResult.coShowAllIcon());
            }
            else
            {
                UIPopup_GachaResult p = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_GachaResult>(PopupType.GachaResult, true, false);
                if (p != null)
                {
                    p.Set(GachaData, cbRefreshChar, onClose);
                }
            }
        }
        else
        {
            WhiteOutLoading.Process(coReturnGachaItem());
            goLabelUnit.SetActive(false);
        }
    }

    /// <summary>
    /// Background taps from the result object take the same path as the Next button.
    /// </summary>
    void onNext()
    {
        EventNext(this.gameObject);
        
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("click_ok", 0f);
    }

    void EventSkip(GameObject go)
    {
        // Passing true resumes the animation as a skip, where EventTouch and onStopEvent pass
        // false.
        gachaProcess.GachaResume(true);
        btnSkip.SetActive(false);
        btnTouch.SetActive(false);
    }

    IEnumerator coReturnGachaItem()
    {
       	gachaResult.SetGachaItemRoot(true);
        yield return new WaitForEndOfFrame();
	}

    void onClose(int value)
    {
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("click_ok", 0f);
        // Records this gacha id through GD before the screen manager switches back to the Gacha
        // screen.
        MonoSingletonDontDestroyed<GD>.Instance.SetGachaScreenString(CurrentGachaId);
        ScreenManager.Instance.Set(ScreenState.Gacha, null);
    }

    void onOpenUnit(int unit_id)
    {
        // The label is shown even when no unit row matches the id, though its text is only filled
        // in when a row is found.
        goLabelUnit.SetActive(true);
        master_unitRow unitRow = Singleton<TableManager>.Instance.unitList.GetRow(unit_id);
        if (unitRow != null)
        {
            labelUnitName.text = SB.Str(unitRow.name_ja);
            class_upRow classRow = Singleton<TableManager>.Instance.class_upList.GetRow(unitRow.class_id);
            labelUnitClass.text = SB.FormatStr(SystemString.Get("label_gacha_class", false), classRow.class_name);

            MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_015", 2.0f);
        }

        gachaResult.PlayUnitAni();
    }

    IEnumerator onLoadingGachaResult()
    {
        // The white-out on the animated path ends only after the result object has finished
        // loading GachaData.
        yield return gachaResult.onLoadingProcess(this.GachaData);

        if (gachaProcess != null)
        {
            gachaProcess.EndWhiteOut(true);
        }
    }
}
