/*
 * Drives the union family screen. OnLoading loads the 3D map scene and fetches the player's family
 * list, plus the union's data when the player belongs to one. It then spawns a UnionActor for the
 * captain at the origin and one per servant at fixed slots, and prepares the 3D character-view
 * prefab and a UI light. Tapping an actor runs OnActorCallback, which stores the actor as selected
 * in UnionDataProcess and pushes UnionPlayerInfoScreen; that screen's exit callback comes back
 * here to hide the detail view. The tab buttons set scrState, which decides whether closing the
 * member-request popup reloads the characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnionScreen : ScreenBase
{
	public enum UnionScreenState
	{
		myfamily,
		officerfamily,
		allunion,
	}

	public UIButton btnBack;
	public UIButton btnMyPage;
	public UIButton btnOption;
	public UIButton btnReport;
	public UIButton btnUnionSetting;
	public UIButton btnMyFamily;
	public UIButton btnOfficerFamily;
	public UIButton btnAllUnion;

    public UISprite sprOpenRequestWindow;


	public GameObject goBG;
	public GameObject goCenter;
	public GameObject goCharUI3D;
	public GameObject goNavi;

	UnionScreenState scrState;

	Light MainLight;
	Light UiLight;

	/// <summary>
	/// Servant spawn positions, indexed by each servant's order in MyServantList; Awake fills the
	/// four slots.
	/// </summary>
	Vector3[] servantPos = new Vector3[4];

	/// <summary>
	/// Every actor spawned by LoadAllChar, captain first; ReleaseChar releases each one and empties
	/// the list.
	/// </summary>
	List<UnionActor> unionActorList = new List<UnionActor>();


	/**
	 * <summary>
	 * Awake
	 * </summary>
	 */
	void Awake()
	{
		servantPos[0] = new Vector3(-2.21f, 0, -1.48f);
		servantPos[1] = new Vector3(1.9f, 0, -2.27f);
		servantPos[2] = new Vector3(-5.24f, 0, -2.78f);
		servantPos[3] = new Vector3(4.82f, 0, -3.86f);

		btnBack.SetEventOnClick(EventBack);
		// The my-page button shares the back handler.
		btnMyPage.SetEventOnClick(EventBack);

		btnOption.SetEventOnClick(EventOption);
		btnReport.SetEventOnClick(EventReport);
		btnUnionSetting.SetEventOnClick(EventUnionSetting);
		btnMyFamily.SetEventOnClick(EventMyFamily);
		btnOfficerFamily.SetEventOnClick(EventOfficerFamily);
		btnAllUnion.SetEventOnClick(EventAllUnion);
        sprOpenRequestWindow.SetEventOnClick(EventOpenRequestWindow);

        GlobalUtils.SetUISound(this.gameObject);
		btnBack.SoundCancel();
	}


	// Use this for initialization
	void Start ()
	{
        
    }

    public override void OnEnter()
    {
		
	}

	public override void OnExit()
    {
		// Moves the background back under this screen before leaving, since
		// SetLayerArrangeForDetailCharView parented it to the UI root's bottom layer.
		goBG.transform.parent = this.transform;
		ReleaseChar();
	}


	void ReleaseChar()
	{
		// Returns the character-view prefab to InstanceManager before releasing the actors.
		MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goCharUI3D);

		for (int i = 0; i < unionActorList.Count; i++)
		{
			unionActorList[i].Release();
		}

		unionActorList.Clear();
	}

	public override IEnumerator OnLoading()
	{
		yield return new WaitForEndOfFrame();

		scrState = UnionScreenState.myfamily;

		yield return LoadScene("Scenes/1001_TestMap_Demon/1001_TestMap_Demon.unity");

		// LoadAllChar reads MyServantList from UnionDataProcess, so the family list request
		// completes before the characters are spawned.
		yield return MonoSingleton<APIRequest>.Instance.coUnionMyFamilyList(MonoSingleton<AccountManager>.Instance.UserID);

        // Union data is fetched only when MyUnionID is positive; zero or below skips the request.
        if (MonoSingleton<UnionDataProcess>.Instance.MyUnionID > 0)
        {
            yield return MonoSingleton<APIRequest>.Instance.coUnionGetData(MonoSingleton<UnionDataProcess>.Instance.MyUnionID, null);
        }

        MonoStaticUI<UIStaticHeader>.Instance.Refresh();

        yield return LoadAllChar();

        //UI 씬에서 영웅캐릭터 열람시 설정
        goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_UNION");
        // The view prefab stays hidden until an actor is tapped.
        goCharUI3D.SetActive(false);

        SetLayerArrangeForDetailCharView();
        SetSceneLightSetting();
    }

	IEnumerator LoadScene(string scenename)
    {
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync(scenename, UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	/// <summary>
	/// Builds one GameObject per actor. It waits for each Initialize coroutine and then two frames
	/// before setting the label, type and tap callback. Example: with two servants the list ends as
	/// captain, then servant 0 at servantPos[0] with rank 0, then servant 1 at servantPos[1] with
	/// rank 1.
	/// </summary>
	IEnumerator LoadAllChar()
    {
		GameObject obj1 = new GameObject(SB.Str("OfficerChar ", MonoSingleton<AccountManager>.Instance.UserID));
		UnionActor actor = obj1.AddComponent<UnionActor>();
		yield return actor.Initialize(MonoSingleton<CharacterDataProcess>.Instance.CaptainChar);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		actor.SetLabelUI(UIUnionPlayerName.Icon_Mark.officer, UIUnionPlayerName.Icon_Rank.none);
		actor.Type = UnionActor.ActorType.officer;
		actor.SetCallback(OnActorCallback);
		actor.SetInitPosition(Vector3.zero);
		actor.transform.localPosition = new Vector3(0, 0, 0);

		unionActorList.Add(actor);

		for (int i = 0; i < MonoSingleton<UnionDataProcess>.Instance.MyServantList.Count; i++)
        {
			GameObject obj = new GameObject(SB.Str("ServantChar ", MonoSingleton<UnionDataProcess>.Instance.MyServantList[i].id));
			actor = obj.AddComponent<UnionActor>();

			yield return actor.Initialize(MonoSingleton<UnionDataProcess>.Instance.MyServantList[i].player.player_unit);
			actor.SetInitPosition(servantPos[i]);
			actor.SetOriginPosition();

			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			// The rank icon is the servant's index cast to Icon_Rank, so list order decides the
			// rank shown.
			actor.SetLabelUI(UIUnionPlayerName.Icon_Mark.none, (UIUnionPlayerName.Icon_Rank)i);
			actor.Type = UnionActor.ActorType.servant;
			actor.SetCallback(OnActorCallback);

			unionActorList.Add(actor);
		}
	}

	/**
	 * <summary>
	 * EventBack
	 * </summary>
	 */
	void EventBack(GameObject go)
	{
        // Removes the player-info overlay, if one is open, before going back a screen.
        UnionPlayerInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<UnionPlayerInfoScreen>();
        if(scr != null)
		{
            MonoSingletonDontDestroyed<ScreenManager>.Instance.Remove(ScreenState.UnionPlayerInfo);
		}
        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
    }

    /**
	 * <summary>
	 * EventOption
	 * </summary>
	 */
    void EventOption(GameObject go)
    {
		
    }


    /**
	 * <summary>
	 * EventReport
	 * </summary>
	 */
    void EventReport(GameObject go)
    {
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnionReport>(PopupType.UnionReport, true, false);
    }

    /**
	 * <summary>
	 * EventUnionSetting
	 * </summary>
	 */
    void EventUnionSetting(GameObject go)
    {
        var scr = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnionMemberRequest>(PopupType.UnionMemberRequest, true, false);
        scr.Set(CloseMemberRequestWindow);
    }

    /**
	 * <summary>
	 * EventMyFamily
	 * </summary>
	 */
    void EventMyFamily(GameObject go)
	{
		scrState = UnionScreenState.myfamily;
		// Returning to this tab hides the detail view, shows actor labels and navigation again,
		// and closes any open player-info overlay.
		goCharUI3D.SetActive(false);
		VisibleChar(true);

        UnionPlayerInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<UnionPlayerInfoScreen>();
        if (scr != null)
        {
            MonoSingletonDontDestroyed<ScreenManager>.Instance.Remove(ScreenState.UnionPlayerInfo);
        }
    }

    /**
	 * <summary>
	 * EventOfficerFamily
	 * </summary>
	 */
    void EventOfficerFamily(GameObject go)
    {
		
    }

    /**
	 * <summary>
	 * EventAllUnion
	 * </summary>
	 */
    void EventAllUnion(GameObject go)
    {
		scrState = UnionScreenState.allunion;
		// The all-union tab hides only the actor labels and navigation; the actors stay in the
		// scene.
		VisibleChar(false);
    }

    /**
	 * <summary>
	 * EventOpenRequestWindow
	 * </summary>
	 */
    void EventOpenRequestWindow(GameObject go)
    {
        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnionInputBox>(PopupType.UnionInputBox, true, false);
    }


    #region Resudmir Actometer

    /// <summary>
    /// Toggles every actor's name label together with the navigation group.
    /// </summary>
    void VisibleChar(bool value)
	{
		for (int i = 0; i < unionActorList.Count; i++)
		{
			unionActorList[i].VisibleLabel(value);
		}

		goNavi.SetActive(value);
	}

    /// <summary>
    /// Passed to the member-request popup as its close handler. Only a true flag while on the
    /// my-family tab triggers a reload; the other tabs do nothing.
    /// </summary>
    void CloseMemberRequestWindow(bool beChanged)
    {
        if(beChanged == true)
		{
            switch(scrState)
            {
                case UnionScreenState.myfamily:
                    {
                        // Runs the reload coroutine under TransparentLoading.
                        TransparentLoading.Process(true, coRefreshMyFamilyChar());
                    }
                    break;
                case UnionScreenState.officerfamily:
                    {

                    }
                    break;
                case UnionScreenState.allunion:
                    {

                    }
                    break;
            }            
        }
    }

    /// <summary>
    /// Re-fetches the family list, then releases all actors and the view prefab and spawns them
    /// again. A new hidden view prefab is fetched because ReleaseChar returned the old one.
    /// </summary>
    IEnumerator coRefreshMyFamilyChar()
    {
        yield return MonoSingleton<APIRequest>.Instance.coUnionMyFamilyList(MonoSingleton<AccountManager>.Instance.UserID);

        //유니언 멤버 캐릭터들을 리리스 하고 다시 로드한다
        ReleaseChar();

        yield return LoadAllChar();

        goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_UNION");
        goCharUI3D.SetActive(false);
    }


    #endregion





    #region UnionUI

    /// <summary>
    /// Tap handler for an actor. The actor is recorded as SelectedUnionActor before the info screen
    /// is added, because that screen's OnEnter reads it.
    /// </summary>
    void OnActorCallback(UnionActor actor)
    {
        SetLayerArrangeForDetailCharView();

        goBG.SetActive(true);

        goCharUI3D.SetActive(true);

        MonoSingleton<UnionDataProcess>.Instance.SelectedUnionActor = actor;
        MonoSingleton<UnionDataProcess>.Instance.SelectedUnionActor.SetCharUIScreen(true);

        MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.UnionPlayerInfo, true);

        UnionPlayerInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<UnionPlayerInfoScreen>();
        if(scr != null)
		{
            // Registers ExitPlayerInfo so that leaving the info screen undoes this view.
            scr.SetExitCallback(ExitPlayerInfo);
        }

        VisibleChar(false);
    }

    /// <summary>
    /// Reverses OnActorCallback: ends the selected actor's character-UI mode, hides the background
    /// and the view, and shows the labels again.
    /// </summary>
    void ExitPlayerInfo(int value)
	{
        MonoSingleton<UnionDataProcess>.Instance.SelectedUnionActor.SetCharUIScreen(false);

        goBG.SetActive(false);

        goCharUI3D.SetActive(false);

        VisibleChar(true);
    }

    void SetSceneLightSetting()
	{
        // Finds the scene light tagged MainLight; the UI light below copies its intensity.
        GameObject mainSceneLight = GameObject.FindGameObjectWithTag("MainLight");

        if (mainSceneLight != null)
        {
            MainLight = mainSceneLight.GetComponent<Light>();
        }

        GameObject uiLight = new GameObject("UILight");
        UiLight = uiLight.AddComponent<Light>();
        UiLight.type = LightType.Directional;
        UiLight.intensity = MainLight.intensity;
        // A grey directional light whose culling mask covers only the CHARUI3D layer, so it lights
        // only objects on that layer.
        UiLight.color = new Color(200f / 255f, 200f / 255f, 200f / 255f);
        UiLight.cullingMask = LayerMask.GetMask(new string[] { "CHARUI3D" });

    }

    /// <summary>
    /// Puts the bottom UI camera and the background on the GUI_BOTTOM layer and parents the
    /// background to the bottom root. It then switches the camera off and on again.
    /// </summary>
    void SetLayerArrangeForDetailCharView()
    {
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetLayerRecursively("GUI_BOTTOM");
        goBG.SetLayerRecursively("GUI_BOTTOM");
        MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, goBG);
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
    }

    #endregion
}
