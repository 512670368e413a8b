/*
 * Drives the title screen as a state machine that runs from the logo splash through preload,
 * touch-to-start, terms agreement, login and server choice, and an optional batch download, ending
 * in the game scene. SetState stores the new LoadingState and then starts the coroutine or popup
 * for that step. Those coroutines, and popups that receive SetState as their callback, call it
 * again to move the flow on. EventGameStart handles taps according to the current state.
 * ChangeScrState swaps between the Title and Server sub-screens, and DontDestroyOnLoad keeps the
 * object alive across scene loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class UIPopup_TitleTop : UIPopup
{
    /// <summary>
    /// Steps of the title flow. SetState has entry actions for Logo, Preload, TouchWait, Agreement,
    /// Download, BatchDownloading, ReadyToStart and LoadingGameScene; None, SnS, GameStartWait and
    /// GameStarted only record the state.
    /// </summary>
    public enum LoadingState
    {
        None = 0,
        Logo,
        Preload,
        TouchWait,
        Agreement,
        SnS,
        Download,
        BatchDownloading,
        ReadyToStart,
        LoadingGameScene,
        GameStartWait,
        GameStarted,
    }

    /// <summary>
    /// Selects the sub-screen. Title shows the start prompt, and Server shows server selection with
    /// the recovery, SNS and contact buttons; see ChangeScrState.
    /// </summary>
    public enum TitleState
    {
        Title = 0,
        Server,
    }

    /// <summary>
    /// Current flow step. EventGameStart branches on it, so the same tap does different things at
    /// each step.
    /// </summary>
    public LoadingState m_state;
    public TitleState m_titleState;

    /// <summary>
    /// Index 0 is toggled as the logo view and index 1 as the touch-to-start view, so SetState
    /// needs at least two entries.
    /// </summary>
    [SerializeField]
    GameObject[] m_goFlow;

    /// <summary>
    /// Logo panels that LogoProcess shows one after another, fading each through its alpha.
    /// </summary>
    [SerializeField]
    UIWidget[] m_panelLogo;

    public GameObject goCopyright;
    public GameObject goUserLabel;
    public GameObject goServerSelect;
    public GameObject goStart;

    public UIWidget btnTitle;
    public UILabel labelBtnDebugServerUrl;
    public UIButton btnDebugServerUrl;

    public UILabel labelServerName;
    public UILabel labelServerState;
    public UIButton btnSelectServer;
    public UIButton btnEncrypt;
    public UILabel labelEncrypt;
    public UIButton btnDataReset;
    public UIButton btnDataRecovery;
    public UIButton btnSNS;
    public UIButton btnContact;
    public Transform tsmCharIcon;
    /// <summary>
    /// Pooled icon instance. It goes back to UIPool before a new one is taken, so repeated server
    /// selections reuse the pool instead of stacking icons.
    /// </summary>
    GameObject goCharIcon = null;
    CharIcon charIcon;
    public GameObject goNewChar;
    public GameObject titleEffectRoot;

    public UILabel labelUserID;
    public UILabel labelVersion;

    public UITexture texLogo1;
    public UITexture texLogo2;
    public UISprite texLogo3;

    /// <summary>
    /// Mirrors the "_TERMS_OF_USE_" pref. While it is false, a tap in TouchWait opens the Agreement
    /// popup instead of starting login.
    /// </summary>
    bool m_bIsAgreement = false;
    /// <summary>
    /// Cleared just before coSelectServerSend. The icon and voice update runs only if
    /// setServerConnected(true) has been called by the time the server-select request returns.
    /// </summary>
    bool m_bIsServerConnected = false;
    private int versionState;
    /// <summary>
    /// Makes the recommended character's title voice play only on the first successful icon update
    /// after each OnEnter.
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// Wires every button and logo click handler, shows the Title sub-screen, and loads the
    /// "encrypt" pref into Setting.ViewTagType. A missing pref reads as 1, so the label starts in
    /// the ON form.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // None has no branch in SetState's switch, so this call only records the state.
        SetState(LoadingState.None);
        ChangeScrState(TitleState.Title);
        btnTitle.SetEventOnClick(EventGameStart);

        btnDebugServerUrl.SetEventOnClick(EventServerUrl);

        btnSelectServer.SetEventOnClick(EventSelectServer);

        btnEncrypt.SetEventOnClick(EventEncrypt);
        btnDataReset.SetEventOnClick(EventDataReset);

        btnDataRecovery.SetEventOnClick(EventDataRecovery);

        btnSNS.SetEventOnClick(EventSNS);

        btnContact.SetEventOnClick(EventContact);

        texLogo1.SetEventOnClick(EventLogo1);
        texLogo2.SetEventOnClick(EventLogo2);
        texLogo3.SetEventOnClick(EventLogo3);
        int encrypt = PlayerPrefs.GetInt("encrypt", 1);
        Setting.instance.ViewTagType = encrypt;
        labelEncrypt.text = "暗号化" + (Setting.instance.ViewTagType != 0 ? " ON" : " OFF");

        GlobalUtils.SetUISound(gameObject);
    }

    void Start()
    {
        // Multiplies the start size of every particle system under titleEffectRoot by the screen
        // aspect ratio. For example, a 1920x1080 screen gives 1920/1080 ≈ 1.78, so every start
        // size grows by about 78 percent.
        if (titleEffectRoot != null)
        {
            // UIRootを基準にエフェクトサイズを調整
            var effects = titleEffectRoot.GetComponentsInChildren<ParticleSystem>();
            var uiRoot = btnTitle.parent.root; // UIRootを取得
            var scaleFactor = (float)(NGUITools.screenSize.x / NGUITools.screenSize.y); // 基準比率を計算

            for (int i = 0; i < effects.Length; i++)
            {
                var main = effects[i].main;
                main.startSizeMultiplier *= scaleFactor; // 調整したサイズを適用
            }
        }
    }

    /// <summary>
    /// Resets the per-visit flags and labels, hides every logo panel so LogoProcess can fade each
    /// one in from nothing, and then enters Logo.
    /// </summary>
    public override void OnEnter()
    {
        isFirst = true;
        m_titleState = TitleState.Title;
        m_state = LoadingState.TouchWait;

        for (int i = 0; i < m_panelLogo.Length; i++)
        {
            m_panelLogo[i].gameObject.SetActive(false);
        }

        // Any nonzero stored value counts as agreed. A missing pref reads as 0, which forces the
        // agreement popup on the first tap.
        m_bIsAgreement = PlayerPrefs.GetInt("_TERMS_OF_USE_", 0) == 0 ? false : true;
        SetState(LoadingState.Logo);
        MonoSingletonDontDestroyed<GetDeviceID>.Instance.Init();

        labelVersion.text = string.Concat("Ver. ", Setting.instance.GameClientVersion);
        MonoSingleton<AccountManager>.Instance.LoadLocalUserData();

        // The user ID label stays blank when LoadLocalUserData produced no cached user data.
        if (MonoSingleton<AccountManager>.Instance.CachedUserData != null)
        {
            labelUserID.text = string.Concat("User ID:", MonoSingleton<AccountManager>.Instance.CachedUserData.public_id);
        }
        else
        {
            labelUserID.text = string.Empty;
        }

        btnDebugServerUrl.SetActive(false);
        btnEncrypt.SetActive(false);
        btnDataReset.SetActive(false);
    }

    IEnumerator coTest()
    {
        yield return MonoSingleton<APIRequest>.Instance.coPrivacyPolicyView();
    }

    public void SetVersionState(int ret)
    {
        versionState = ret;
    }

    /// <summary>
    /// Records the state before running its entry action. Several branches call SetState again, for
    /// example Download falling through to GameStartWait, so m_state can change more than once
    /// within one call. Others pass SetState to a popup or coroutine that calls it later.
    /// </summary>
    void SetState(LoadingState state)
    {
        m_state = state;
      
        switch (state)
        {
            case LoadingState.Logo:
            {
                m_goFlow[0].SetActive(true);
                m_goFlow[1].SetActive(false);

                btnDataReset.gameObject.SetActive(false);
                btnEncrypt.gameObject.SetActive(false);

                // Initialization and the logo animation run side by side. LogoProcess does not
                // wait for InitializeProcess before it moves on to Preload.
                StartCoroutine(InitializeProcess());

                // ロゴ操作開始
                StartCoroutine(LogoProcess());
                break;
            }
            case LoadingState.Preload:
            {
                m_goFlow[0].SetActive(false);
                m_goFlow[1].SetActive(false);

                StartCoroutine(PreloadProcess());
                break;
            }
            case LoadingState.TouchWait:
            {
                goCopyright.SetActive(true);
                goUserLabel.SetActive(true);

                m_goFlow[0].SetActive(false);
                m_goFlow[1].SetActive(true);

                btnDebugServerUrl.gameObject.SetActive(false);
                btnEncrypt.gameObject.SetActive(false);
                btnDataReset.gameObject.SetActive(false);

                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("field_open_mysterious_01");
                break;
            }
            case LoadingState.Agreement:
            {
                // The agreement popup gets SetState as its callback so it can choose the next
                // state itself.
                UIPopup_Agreement popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Agreement>(PopupType.Agreement, true, false);
                if(popup != null)
                {
                    popup.Set(SetState);
                }
                break;
            }
            case LoadingState.SnS:
            {

                break;
            }
            case LoadingState.Download:
            {
                // Size of the bundles not yet cached. A size of zero skips all download prompts
                // and goes straight to GameStartWait.
                long nDownloadSize = MonoSingletonDontDestroyed<ResourceManager>.Instance.GetUncachedBundleSize();
                if(nDownloadSize > 0)
				{
                    // Locally stored value keyed by the user ID plus "_all_download_cancel". An
                    // empty string means nothing has been recorded.
                    string strLocalValue = GlobalUtils.GetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_all_download_cancel");
                    // When a new update exists the download popup always appears. Otherwise it
                    // appears only when the stored value is empty or differs from latestHash.
                    if(MonoSingletonDontDestroyed<ResourceManager>.Instance.IsNewUpdate)
                    {
                        // isCheck is 1 only when nothing is stored locally and the server's
                        // is_all_download is 0. For example, an empty stored value with
                        // is_all_download 0 gives 1, while any stored value gives 0.
                        int isCheck = strLocalValue.Length == 0 && MonoSingleton<AccountManager>.Instance.LoginData.is_all_download == 0 ? 1 : 0;
						UIPopup_BatchDownload popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BatchDownload>(PopupType.BatchDownload, true, false);
                        if (popup != null)
						{
                            popup.Set(nDownloadSize, isCheck, SetState);
                        }
                    }
                    else
					{
                        // For example, with no new update and a stored value equal to
                        // latestHash.ToString(), no popup appears and the flow waits in
                        // GameStartWait.
                        if(strLocalValue.Length == 0 || strLocalValue != MonoSingletonDontDestroyed<ResourceManager>.Instance.latestHash.ToString())
						{
                            int isCheck = strLocalValue.Length == 0 && MonoSingleton<AccountManager>.Instance.LoginData.is_all_download == 0 ? 1 : 0;
							UIPopup_BatchDownload popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BatchDownload>(PopupType.BatchDownload, true, false);
                            if (popup != null)
							{
                                popup.Set(nDownloadSize, isCheck, SetState);
                            }
                        }
						else
						{
                            SetState(LoadingState.GameStartWait);
                        }
                    }
                }
                else
				{
                    SetState(LoadingState.GameStartWait);
                }

                break;
            }
            case LoadingState.BatchDownloading:
            {
                // Runs the whole bundle download behind a progress overlay. DownloadAllProcess
                // itself moves the flow on to LoadingGameScene.
                ProgressLoading.Process(DownloadAllProcess());
                break;
            }
            case LoadingState.ReadyToStart:
            {
                Debug.Log("local_user_id:" + MonoSingleton<AccountManager>.Instance.UserID);
                // Login runs behind a transparent overlay, and coLoginFlow finishes by entering
                // Download.
                TransparentLoading.Process(true, coLoginFlow(MonoSingleton<AccountManager>.Instance.UserID));
                break;
            }
            case LoadingState.LoadingGameScene:
            {
                btnEncrypt.SetActive(false);
                btnDataReset.SetActive(false);

                GameStart();
                break;
            }
            case LoadingState.GameStartWait:
            {
                // No entry action. The next tap, handled in EventGameStart, starts the game.
                break;
            }
            default:
                break;
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then initializes input and the tables one after the other
    /// before GlobalGameDataProcess. After that it fills the debug server label from ServerType, or
    /// with "[Empty]" when ServerType has no text.
    /// </summary>
    IEnumerator InitializeProcess()
    {
        yield return new WaitForEndOfFrame();
        yield return MonoSingletonDontDestroyed<InputManager>.Instance.Initialize();
        yield return Singleton<TableManager>.Instance.Initialize();
        MonoSingleton<GlobalGameDataProcess>.Instance.Initialize();

        Setting.instance.ServerType = string.Empty;
        if(Setting.instance.ServerType.Length > 0)
        {
            labelBtnDebugServerUrl.text = Setting.instance.ServerType;
        }
        else
        {
            labelBtnDebugServerUrl.text = "[Empty]";
        }
    }

    /// <summary>
    /// For each panel it starts a fade-in, then waits up to 1.5 real seconds or until a logo is
    /// clicked. It then starts the fade-out and moves to the next panel. One second after the last
    /// panel it enters Preload. realtimeSinceStartup keeps this timing independent of
    /// Time.timeScale.
    /// </summary>
    IEnumerator LogoProcess()
    {
        goCopyright.SetActive(false);
        goUserLabel.SetActive(false);

        // Cleared first so a click made before the splash began cannot skip the first logo.
        bClickLogo = false;

        int nIndex = 0;
        yield return new WaitForSeconds(0.5f);
        while (true)
        {
            if (nIndex >= m_panelLogo.Length)
            {
                break;
            }

            // Because the fade-in runs as its own coroutine, this loop can time the display and
            // react to clicks while the alpha rises.
            StartCoroutine(coLogoFadeIn(nIndex));

            float fLastTime = Time.realtimeSinceStartup;
            while (true)
            {
                // 1.5秒後に次に進む
                if (Time.realtimeSinceStartup - fLastTime > 1.5f)
                {
                    break;
                }

                if (bClickLogo)
                {
                    break;
                }
                yield return 0;
            }

            // On a click the panel is hidden at once. Otherwise it fades out over about a second
            // while the next panel is already fading in.
            StartCoroutine(coLogoFadeOut(nIndex, bClickLogo));
            nIndex++;
            // Reset after each panel, so one click skips only the current logo.
            bClickLogo = false;
        }

        yield return new WaitForSeconds(1.0f);
        SetState(LoadingState.Preload);
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.7f);
    }

    /// <summary>
    /// Alpha rises by Time.deltaTime each frame starting from 0, so the fade takes about one second
    /// at any frame rate, for example about 60 frames at 60 fps.
    /// </summary>
    IEnumerator coLogoFadeIn(int _nIndex)
    {
        m_panelLogo[_nIndex].gameObject.SetActive(true);
        m_panelLogo[_nIndex].alpha = 0;
        while (true)
        {
            m_panelLogo[_nIndex].alpha += Time.deltaTime;
            if (m_panelLogo[_nIndex].alpha >= 1.0f)
            {
                break;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// A click makes the panel vanish immediately. Otherwise alpha falls from 1 by Time.deltaTime
    /// each frame and the panel is deactivated once alpha reaches 0.
    /// </summary>
    IEnumerator coLogoFadeOut(int _nIndex, bool click = false)
    {
        if (click)
        {
            m_panelLogo[_nIndex].alpha = 0;
            m_panelLogo[_nIndex].gameObject.SetActive(false);
        }
        else
        {
            m_panelLogo[_nIndex].alpha = 1.0f;
            while (true)
            {
                m_panelLogo[_nIndex].alpha -= Time.deltaTime;
                if (m_panelLogo[_nIndex].alpha <= 0)
                {
                    break;
                }

                yield return 0;
            }

            m_panelLogo[_nIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loops until the device reports network reachability, then until the resource catalog is
    /// loaded, refreshing the main bundle after every retry prompt. It then preloads the two clips
    /// used next: the TouchWait sound and the tap sound in EventGameStart. Finally it enters
    /// TouchWait.
    /// </summary>
    IEnumerator PreloadProcess()
    {
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The box offers only a retry button, so this step cannot be cancelled and repeats
            // until connectivity returns.
            yield return MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBoxAsync(SystemString.Get("msg_no_network"), SystemString.Get("word_error"),
                SystemString.Get("word_retry"), null, null, null, false);
        }

        while (!MonoSingletonDontDestroyed<ResourceManager>.Instance.IsCatalogLoaded)
        {
            yield return MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBoxAsync(SystemString.Get("msg_catalog_error"), SystemString.Get("word_error"),
                SystemString.Get("word_retry"), null, null, null, false);

            yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.RefreshMainBundleAsync();
        }

        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<AudioClip>(GlobalUtils.GetBundleSoundPath("game_start"));
        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<AudioClip>(GlobalUtils.GetBundleSoundPath("field_open_mysterious_01"));

        SetState(LoadingState.TouchWait);
    }

    IEnumerator DownloadAllProcess()
    {
        ProgressLoading.Worker worker = new ProgressLoading.Worker();
        // Progress is reported as current/max. For example, 30 of 120 bundles sets Percent to
        // 0.25.
        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadUncachedBundleAsync((uint current, uint max) =>
        {
            worker.Percent = (float)current / (float)max;
        });

        // After the download it reports completion to the server and sends the server selection
        // again, and only then enters LoadingGameScene.
        yield return MonoSingleton<APIRequest>.Instance.coBootAllDownload();
        yield return MonoSingleton<APIRequest>.Instance.coServerSelect(MonoSingleton<AccountManager>.Instance.ServerIndex);

        SetState(LoadingState.LoadingGameScene);
    }

    /// <summary>
    /// Handles a tap on the title. In TouchWait it goes to Agreement or ReadyToStart depending on
    /// m_bIsAgreement, and in Agreement it reopens the popup. In GameStartWait it starts the game
    /// only when there is no maintenance and MyPageData exists. The game_start sound plays on every
    /// tap, whatever the state.
    /// </summary>
    void EventGameStart(GameObject go)
    {
        switch (m_state)
        {
            case LoadingState.Agreement:
            {
                SetState(LoadingState.Agreement);
                break;
            }
            case LoadingState.TouchWait:
            {
                if (m_bIsAgreement == false)
                {
                    SetState(LoadingState.Agreement);
                }
                else
                {
                    SetState(LoadingState.ReadyToStart);
                }

                break;
            }
            case LoadingState.ReadyToStart:
            {
                // ignore
                break;
            }
            case LoadingState.GameStartWait:
            {
                if(MonoSingleton<GlobalGameDataProcess>.Instance.IsMaintenance == false && MonoSingleton<AccountManager>.Instance.MyPageData != null)
				{
                    GameStart();
                }
                break;
            }
            default:
                break;
        }

        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("game_start");
    }

    IEnumerator coLoginFlow(int id)
    {
        // The flow stops silently after either request if the maintenance flag is set, so the
        // screen stays on its current step.
        yield return MonoSingleton<APIRequest>.Instance.coServerIndex();

        if (MonoSingleton<GlobalGameDataProcess>.Instance.IsMaintenance) yield break;

        yield return MonoSingleton<APIRequest>.Instance.coLogin(id);

        if (MonoSingleton<GlobalGameDataProcess>.Instance.IsMaintenance) yield break;

        ChangeScrState(TitleState.Server);
        // A ServerIndex of 0 means no server has been chosen yet, so one is picked automatically.
        if (MonoSingleton<AccountManager>.Instance.ServerIndex == 0)
        {
            // 最初のサーバ設定時はフラグをみて決める
            ServerListData choiceServer = new ServerListData();
            List<ServerListData> list = new List<ServerListData>();

            //推薦サーバを優遇するように変更
            foreach (KeyValuePair<int, ServerListData> it in MonoSingleton<GameSettingManager>.Instance.serverList)
            {
                // Candidates are servers marked as recommended and not locked for account
                // creation. One of them is picked uniformly at random.
                if(it.Value.is_recommended != 0 && it.Value.is_account_creating_lock == 0)
				{
                    list.Add(it.Value);
                }
            }

            if(list.Count > 0)
            {
                // The upper bound of the integer Random.Range is exclusive, so idx runs from 0 to
                // Count-1.
                int idx = UnityEngine.Random.Range(0, list.Count);
                choiceServer = list[idx];
            } 
            else
            {
                // 推薦サーバがなければ作成日が最も遅いサーバを選択する
                List<ServerListData> sort_list = new List<ServerListData>(MonoSingleton<GameSettingManager>.Instance.serverList.Values);
                // Starts from the first server with a non-empty started_at. The next loop replaces
                // it whenever a later start time appears, so the newest server wins.
                DateTime cMaxDate = new DateTime();
                for (int i = 0; i < sort_list.Count; ++i)
                {
                    if (sort_list[i] == null) continue;
                    if (string.IsNullOrEmpty(sort_list[i].started_at)) continue;

                    cMaxDate = DateTime.Parse(sort_list[i].started_at);
                    choiceServer = sort_list[i];

                    break;
                }

                for (int i = 1; i < sort_list.Count; ++i)
                {
                    if (sort_list[i] == null) continue;
                    if (string.IsNullOrEmpty(sort_list[i].started_at)) continue;

                    DateTime cNewDate = DateTime.Parse(sort_list[i].started_at);
                    // A result of -1 means cMaxDate is earlier than cNewDate. Only a strictly
                    // later date replaces the choice, so on a tie the entry found first stays
                    // selected.
                    int nDateCmp = DateTime.Compare(cMaxDate, cNewDate);
                    if (nDateCmp == -1)
                    {
                        choiceServer = sort_list[i];
                        cMaxDate = cNewDate;
                    }
                }
            }

            // If no server qualifies in either pass, the newly constructed ServerListData from
            // above is the one whose id is stored.
            MonoSingleton<AccountManager>.Instance.SetSelectServerId(choiceServer.id);
            labelServerName.text = SB.FormatStr(SystemString.Get("label_server_name"), choiceServer.id, choiceServer.name);
        }
        else
        {
            ServerListData choiceServer;
            // If the stored index is not in the server list, the name label is left unchanged.
            if (MonoSingleton<GameSettingManager>.Instance.serverList.TryGetValue(MonoSingleton<AccountManager>.Instance.ServerIndex, out choiceServer))
            {
                labelServerName.text = SB.FormatStr(SystemString.Get("label_server_name"), choiceServer.id, choiceServer.name);
            }
        }

        // Cleared before the request so a true value left over from an earlier selection cannot
        // let coSelectServerSend update the icon.
        setServerConnected(false);
        yield return coSelectServerSend();
        MonoSingletonDontDestroyed<IAPManager>.Instance.Initialize();
        SetState(LoadingState.Download);
    }

    public void setServerConnected(bool _bConn)
    {
        m_bIsServerConnected = _bConn;
    }

    /// <summary>
    /// Sends the selection for AccountManager.ServerIndex and stops unless the connection flag was
    /// set during the request. With MyPageData present it shows goNewChar when recommend_unit_id is
    /// 0. Otherwise it rebuilds the pooled character icon and, on the first pass after OnEnter,
    /// plays that unit's title voice.
    /// </summary>
    IEnumerator coSelectServerSend()
    {
        yield return MonoSingleton<APIRequest>.Instance.coServerSelect(MonoSingleton<AccountManager>.Instance.ServerIndex);

        if (m_bIsServerConnected == false)
        {
            yield break;
        }

        if (MonoSingleton<AccountManager>.Instance.MyPageData != null)
        {
            goNewChar.SetActive(MonoSingleton<AccountManager>.Instance.MyPageData.recommend_unit_id == 0);
            if (MonoSingleton<AccountManager>.Instance.MyPageData.recommend_unit_id > 0)
            {
                // UNITアイコン
                if (goCharIcon != null)
                {
                    // The icon is returned under the same prefab path it is taken from, so the
                    // pool gets it back under the right key.
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon);
                    goCharIcon = null;
                }

                goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
                charIcon = goCharIcon.GetComponent<CharIcon>();

                master_unitRow masterUnit = Singleton<TableManager>.Instance.unitList.GetRow(MonoSingleton<AccountManager>.Instance.MyPageData.recommend_unit_id);
                if (masterUnit != null)
                {
                    charIcon.Set(masterUnit, null, false);
                    charIcon.SetGrade(false);

                    if(isFirst == true)
					{
                        unit_voiceRow r = Singleton<TableManager>.Instance.unit_voiceList.GetRow(masterUnit.id);
                        if(r != null)
						{
                            MonoSingletonDontDestroyed<SoundManager>.Instance.Play(r.voice_title);
                        }
                    }
				
                    // isFirst is cleared only when the unit row was found, so a missing row leaves
                    // the voice pending for the next selection.
                    isFirst = false;
                }
            }
        }
    }

    /// <summary>
    /// Title shows only goStart. Server shows the server selector and the recovery, SNS and contact
    /// buttons. The debug URL button is hidden in both.
    /// </summary>
    void ChangeScrState(TitleState st)
    {
        m_titleState = st;

        goStart.SetActive(m_titleState == TitleState.Title);

        btnDebugServerUrl.SetActive(false);
        btnDataRecovery.SetActive(m_titleState == TitleState.Server);
        btnSNS.SetActive(m_titleState == TitleState.Server);

        goServerSelect.SetActive(m_titleState == TitleState.Server);
        
        btnContact.SetActive(m_titleState == TitleState.Server);
    }

    IEnumerator coGameStart_noNetwork()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Entries whose url is "/" are rewritten in place to an empty string before the list reaches
    /// the popup.
    /// </summary>
    void onServerUrl(List<ServerUrl> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].url == "/")
            {
                list[i].url = string.Empty;
            }
        }

        UIPopup_DebugServerUrl popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_DebugServerUrl>(PopupType.DebugServerUrl, true, false);
        if (popup != null)
        {
            popup.Set(list, onSelectedServerUrl, onSelectedCDNUrl, onSelectedCancel);
        }
    }

    void onSelectedCancel(int value)
    {
    }

    /// <summary>
    /// Stores the chosen URL in Setting, saves it under "debug_server_url", updates the label and
    /// refreshes the local ID.
    /// </summary>
    void onSelectedServerUrl(ServerUrl url)
    {
        Setting.instance.ServerType = url.url;
        PlayerPrefs.SetString("debug_server_url", Setting.instance.ServerType);

        labelBtnDebugServerUrl.text = Setting.instance.ServerType;
        MonoSingleton<AccountManager>.Instance.RefreshLocalId();
    }

	void onSelectedCDNUrl(string url)
    {
        TransparentLoading.Process(true, coChangeCDNUrl(url));
    }

    /// <summary>
    /// Deletes catalog.dat from persistentDataPath and clears Unity's asset cache, reporting
    /// whether clearing worked. It then points ResourceManager at the new base URL, saves it under
    /// "DARK_CDN_URL" and reloads the scene with build index 1.
    /// </summary>
    IEnumerator coChangeCDNUrl(string url)
	{
		if(File.Exists(Application.persistentDataPath + "/catalog.dat"))
		{
            File.Delete(Application.persistentDataPath + "/catalog.dat");
        }

        if(Caching.CleanCache())
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_cache_complete"), onCancel, false);
        }
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_cache_failed"), onCancel, false);
        }

        yield return new WaitForSeconds(1.0f);

        // The segment is appended directly with no separator, so only a base that ends in a slash
        // yields "android" as its own path segment.
        MonoSingletonDontDestroyed<ResourceManager>.Instance.URL = (url + "android");
		PlayerPrefs.SetString("DARK_CDN_URL", url);

		yield return new WaitForSeconds(0.5f);

		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
	}

    void EventServerUrl(GameObject go)
    {
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coDebugGetFolderName(onServerUrl));
    }

    void EventSelectServer(GameObject go)
    {
        UIPopup_TitleServerList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TitleServerList>(PopupType.TitleServerList, true, false);
        if (popup != null)
        {
            popup.Set(cbServerSelect);
        }
    }

    /// <summary>
    /// Setting GameStarted first means later taps fall into EventGameStart's default branch and
    /// cannot start the game twice.
    /// </summary>
    public void GameStart()
    {
        SetState(LoadingState.GameStarted);

        MonoSingletonDontDestroyed<ScreenManager>.Instance.SetStaticHeader();

        StartCoroutine(coNextScene());
    }

    /// <summary>
    /// Flips ViewTagType between 0 and 1, where any nonzero value becomes 0. It saves the new value
    /// to the "encrypt" pref and refreshes the label.
    /// </summary>
    void EventEncrypt(GameObject go)
    {

        Setting.instance.ViewTagType = Setting.instance.ViewTagType != 0 ? 0 : 1;
        PlayerPrefs.SetInt("encrypt", Setting.instance.ViewTagType);
        labelEncrypt.text = "暗号化" + (Setting.instance.ViewTagType != 0 ? " ON" : " OFF");
    }

    void EventDataReset(GameObject go)
    {
        // YES runs onDataResetConfirmed. NO has no callback, so it only closes the box.
        StartCoroutine(MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBoxAsync("Do you want to RESET your play data?", null,
        "YES", "NO", onDataResetConfirmed, null, false)
        );
    }

	void onCancel()
	{
	}

    void cbSetState(LoadingState _eState)
    {

    }

    void EventDataRecovery(GameObject go)
    {
        UIPopup_DataRecovery popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_DataRecovery>(PopupType.DataRecovery, true, false);
        if (popup != null)
        {
            popup.Set(onDataRecovery);
        }
    }

    void EventSNS(GameObject go)
    {
        UIPopup_DataContinue popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_DataContinue>(PopupType.DataContinue, true, false);
        if (popup != null)
        {
            popup.Set();
        }
    }

    void EventContact(GameObject go)
    {
        UIPopup_ContactTop popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContactTop>(PopupType.ContactTop, true, false);
        if (popup != null)
        {
            popup.Set();
        }
    }

    /// <summary>
    /// Reads MyPageData without a null check, so it must be set before GameStart is called. A
    /// tutorial_status of 0 goes to MyPage behind a progress overlay; any other value runs the
    /// tutorial battle.
    /// </summary>
    IEnumerator coNextScene()
    {
        if(MonoSingleton<AccountManager>.Instance.MyPageData.tutorial_status == 0)
        {
            ProgressLoading.Process(MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync(ScreenState.MyPage));
        }
        else
        {
            yield return MonoSingleton<TutorialDataProcess>.Instance.BattleProcess();
        }
    }

    /// <summary>
    /// Maps congestion codes 0 to 3 to NGUI color-tagged labels, where [rrggbb] starts a color and
    /// [-] ends it, and code 3 uses a plain label. Any other code leaves the state label unchanged.
    /// It then stores the server ID and sends the selection again.
    /// </summary>
    void cbServerSelect(ServerListData _cData, int _nState)
    {
        switch (_nState)
        {
            case 0:
                {
                    labelServerState.text = SB.Str("[5debf0]", SystemString.Get("word_pleasant"), "[-]");
                    break;
                }
            case 1:
                {
                    labelServerState.text = SB.Str("[ffd905]", SystemString.Get("word_bit_crowded"), "[-]");
                    break;
                }
            case 2:
                {
                    labelServerState.text = SB.Str("[ff6868]", SystemString.Get("word_crowded"), "[-]");
                    break;
                }
            case 3:
                {
                    labelServerState.text = SystemString.Get("word_full");
                    break;
                }
        }

        labelServerName.text = SB.FormatStr(SystemString.Get("label_server_name"), _cData.id, _cData.name);
        MonoSingleton<AccountManager>.Instance.SetSelectServerId(_cData.id);

        StartCoroutine(coSelectServerSend());
    }

    /// <summary>
    /// Type 2 offers a batch download if uncached data exists and otherwise reports that there is
    /// nothing to download. Type 1 asks for a restart and returns to the title when the box is
    /// confirmed. Other values do nothing.
    /// </summary>
    void onDataRecovery(int type)
    {
        if (type == 2)
        {
            long nDownloadSize = MonoSingletonDontDestroyed<ResourceManager>.Instance.GetUncachedBundleSize();
            if (nDownloadSize > 0)
            {
                var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BatchDownload>(PopupType.BatchDownload, true, false);
                if (popup != null)
                {
                    // Unlike the Download state, only the server flag counts here: is_all_download
                    // 1 gives 0, and any other value gives 1, whatever is stored locally.
                    popup.Set(nDownloadSize, MonoSingleton<AccountManager>.Instance.LoginData.is_all_download == 1 ? 0 : 1, SetState);
                }
            }
            else
            {
                MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_no_download_data"));
            }
        }
        else if (type == 1)
        {
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_restart_game"), MonoSingleton<APIRequest>.Instance.OnClickTitle, false);
        }
    }

    /// <summary>
    /// Set by any of the three logo click handlers and polled by LogoProcess every frame.
    /// </summary>
    bool bClickLogo = false;
    void EventLogo1(GameObject go)
    {
        bClickLogo = true;
    }

    void EventLogo2(GameObject go)
    {
        bClickLogo = true;
    }

    void EventLogo3(GameObject go)
    {
        bClickLogo = true;
    }

    void onDataResetConfirmed()
    {
        // Removes every PlayerPrefs key, including the terms agreement, the encrypt toggle and the
        // saved debug and CDN URLs.
        PlayerPrefs.DeleteAll();

        MonoSingleton<AccountManager>.Instance.LoginData.id = 0;
        m_bIsAgreement = false;
        // After the box is closed, OnClickTitle is called.
        StartCoroutine(MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBoxAsync("Reset Complete!", null, null, null,
            MonoSingleton<APIRequest>.Instance.OnClickTitle, null, false));
    }
}
