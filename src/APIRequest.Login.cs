/*
 * Runs the login-side server calls as Unity coroutines: the server list, login, server choice,
 * account hand-over by code, SNS linking, home and badge data, and the tutorial steps. Every call
 * has the same shape: check reachability, build a DkWebJSON request, yield on Parse, record the
 * server time, stop on maintenance, report errors through OnError, and on success write the reply
 * into singletons such as AccountManager, MyPageDataProcess or TutorialDataProcess. In the Release
 * view tag, request fields are sent encrypted, either as a JSON request object or as fields
 * followed by MakeEncrypt. Each reachability and error path is handed a fresh enumerator of the
 * same call with the same arguments. Login and account hand-over share one piece of device state:
 * the hash/sign pair saved under PlayerAuthKey, which coLogin reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class APIRequest : MonoSingleton<APIRequest>
{
    // 서버 목록
    public IEnumerator coServerIndex()
    {
        // Replaces GameSettingManager.serverList with the servers the reply lists, keyed by id.
        string url = "server/index";
        // CheckInternetReachability is given a new coServerIndex enumerator; when it returns false
        // the call ends here and no request is built.
        if (!CheckInternetReachability(coServerIndex()))
            yield break;

        DkWebJSON<apiServerIndex, RDServerIndex> web = new DkWebJSON<apiServerIndex, RDServerIndex>();
        // In Release the id goes into an RQServerIndex object that is serialized to JSON and added
        // encrypted; other builds send it as a plain form field of the same name.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQServerIndex();
            reqData.player_server_id = MonoSingleton<AccountManager>.Instance.ServerIndex;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            // The id is read from AccountManager.ServerIndex at the moment the request is built.
            web.AddField("player_server_id", MonoSingleton<AccountManager>.Instance.ServerIndex);
        }

        // A null web.rp after Parse is treated as no reply at all, and is handled by the url-based
        // OnError at the end with web.GlobalErrorMsg.
        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            // The server time is recorded before the maintenance and code checks, so maintenance
            // and error replies also update it.
            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            // A maintenance reply ends the call here: there is no OnError call and no data change.
            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // The generic argument is the reply's packet type. After OnError the coroutine
                // goes on, but the success branch below is skipped because the code has not
                // changed.
                OnError<Server_Index>(web.rp, coServerIndex());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                Dictionary<int, ServerListData> serverList = MonoSingleton<GameSettingManager>.Instance.serverList;
                // Clearing first means servers missing from this reply do not survive. The
                // indexer, unlike Add, lets a later entry overwrite an earlier one with the same
                // id: ids 1, 2, 1 leave two entries, with the second id-1 server kept.
                serverList.Clear();
                for (int i = 0; i < web.rp.body.data.Count; ++i)
                {
                    serverList[web.rp.body.data[i].id] = web.rp.body.data[i];
                }
            }
        }
        else
        {
            // There was no reply to read, so the transport message and the url go to the other
            // OnError overload.
            OnError(url, web.GlobalErrorMsg, coServerIndex());
        }
    }

    /// <summary>Where the account's hash/sign pair is kept on the device, per server URL.</summary>
    static string PlayerAuthKey
    {
        // The stored debug_server_url prefixes the key, so each server URL keeps its own pair: a
        // stored URL U gives the key U followed by _player_auth.
        get { return SB.Str(PlayerPrefs.GetString("debug_server_url"), "_player_auth"); }
    }

    // 로그인
    public IEnumerator coLogin(int id)
    {
        // id 0 (no local id yet) makes a new account for this device; otherwise the saved
        // hash/sign pair of the account is sent. The account and its servers go to
        // AccountManager.SetLoginData, which keeps the id as the local id, and the pair the reply
        // carries is saved for the next login.
        string url = "user/login";
        if (!CheckInternetReachability(coLogin(id)))
            yield break;

        DkWebJSON<apiLogin, RDLogin> web = new DkWebJSON<apiLogin, RDLogin>();
        // A first login is identified only by the platform and the device id; no hash or sign is
        // sent.
        if (id == 0)
        {
            if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            {
                var reqData = new RQLoginFirst();
                reqData.platform = "android";
                reqData.device_uniq_id = MonoSingletonDontDestroyed<GetDeviceID>.Instance.DeviceID;
                web.AddEncrypt(GD.GetJsonData(reqData));
            }
            else
            {
                web.AddField("platform", "android");
                web.AddField("device_uniq_id", MonoSingletonDontDestroyed<GetDeviceID>.Instance.DeviceID);
            }
        }
        else
        {
            PlayerAuth auth = new PlayerAuth();
            // When the saved string has length 0, the default PlayerAuth is sent, with whatever
            // defaults its hash and sign fields have.
            string savedAuth = GlobalUtils.GetLocalData(PlayerAuthKey);
            if (savedAuth.Length > 0)
                auth = JsonUtility.FromJson<PlayerAuth>(savedAuth);

            // Release sends the pair inside an encrypted RQLoginDefault JSON body; other builds
            // send hash and sign as plain fields.
            if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            {
                var reqData = new RQLoginDefault();
                reqData.hash = auth.hash;
                reqData.sign = auth.sign;
                web.AddEncrypt(GD.GetJsonData(reqData));
            }
            else
            {
                web.AddField("hash", auth.hash);
                web.AddField("sign", auth.sign);
            }
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // The retry enumerator keeps the same id, so a rerun takes the same first-login or
                // saved-pair branch.
                OnError<Login>(web.rp, coLogin(id));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The stored pair is replaced only when the reply carries one, so a reply without
                // player_auth keeps the previous pair for the next login.
                if (web.rp.body.player_auth != null)
                    GlobalUtils.SetLocalData(PlayerAuthKey, JsonUtility.ToJson(web.rp.body.player_auth));

                MonoSingleton<AccountManager>.Instance.SetLoginData(web.rp.body.player_manage_data, web.rp.body.server_manage_data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coLogin(id));
        }
    }

    // 서버 선택
    public IEnumerator coServerSelect(int player_server_id)
    {
        // Enters the chosen server: the account and player there go to
        // AccountManager.SetAllMyPageData, the player's units are loaded, and the title is told
        // the server is connected.
        string url = "server/select";
        if (!CheckInternetReachability(coServerSelect(player_server_id)))
            yield break;

        DkWebJSON<apiServerSelect, RDServerSelect> web = new DkWebJSON<apiServerSelect, RDServerSelect>();
        // Here the field is added first and MakeEncrypt runs afterwards in Release, so any new
        // field must be added before that call.
        web.AddField("player_server_id", player_server_id);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // The retry keeps the same player_server_id.
                OnError<Server_Select>(web.rp, coServerSelect(player_server_id));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Account and player data are stored first, and the unit load is waited on as a
                // nested coroutine. The title is therefore marked connected only after all of them
                // are in place.
                MonoSingleton<AccountManager>.Instance.SetAllMyPageData(web.rp.body.player_manage_data, web.rp.body.player_data);
                yield return coUnitGetPlayerUnitObjects();

                UIPopup_TitleTop title = MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup<UIPopup_TitleTop>(PopupType.TitleTop);
                // The title popup may not be open; in that case nothing is marked.
                if (title != null)
                    title.setServerConnected(true);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coServerSelect(player_server_id));
        }
    }

    // 일괄 다운로드 완료
    public IEnumerator coBootAllDownload()
    {
        // Tells the server every bundle is on the device; the account then reads is_all_download 1.
        string url = "boot/allDownload";
        if (!CheckInternetReachability(coBootAllDownload()))
            yield break;

        // The request has no fields of its own.
        DkWebJSON<apiBootAllDownload, RDBootAllDownload> web = new DkWebJSON<apiBootAllDownload, RDBootAllDownload>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Boot_AllDownload>(web.rp, coBootAllDownload());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Only the flag in the local LoginData changes; nothing else is reloaded.
                MonoSingleton<AccountManager>.Instance.LoginData.is_all_download = 1;
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coBootAllDownload());
        }
    }

    // 이용약관
    public IEnumerator coPrivacyPolicyView(Action<string> cb = null)
    {
        // cb gets the terms page as HTML.
        string url = "privacy/policyView";
        if (!CheckInternetReachability(coPrivacyPolicyView(cb)))
            yield break;

        // There are no fields; the reply's body.data string is what cb receives.
        DkWebJSON<apiPrivacyPolicyView, RDPrivacyPolicyView> web = new DkWebJSON<apiPrivacyPolicyView, RDPrivacyPolicyView>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Privacy_PolicyView>(web.rp, coPrivacyPolicyView(cb));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // cb defaults to null, and then the page is simply dropped.
                if (cb != null) cb(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPrivacyPolicyView(cb));
        }
    }

    // 계정 인계 코드 발급
    public IEnumerator coDataCode(Action<string> cb)
    {
        // cb gets the continue code the server issued for this account.
        string url = "data/code";
        if (!CheckInternetReachability(coDataCode(cb)))
            yield break;

        // There are no fields; the issued code arrives in body.data.
        DkWebJSON<apiDataCode, RDDataCode> web = new DkWebJSON<apiDataCode, RDDataCode>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Data_Code>(web.rp, coDataCode(cb));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // With a null cb the issued code is discarded and nothing keeps it.
                if (cb != null) cb(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDataCode(cb));
        }
    }

    // 계정 인계 코드 확인
    public IEnumerator coDataConfirm(string code, Action<BasicInfo> cb)
    {
        // cb gets the account the code belongs to, or null when the server rejects the code; the
        // input popup shows that itself, so no error box is shown for it.
        string url = "data/confirm";
        if (!CheckInternetReachability(coDataConfirm(code, cb)))
            yield break;

        DkWebJSON<apiDataConfirm, RDDataConfirm> web = new DkWebJSON<apiDataConfirm, RDDataConfirm>();
        // In Release the code field is encrypted by MakeEncrypt after it is added.
        web.AddField("code", code);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            // Every non-success code reaches cb as null, and OnError is not called on this path.
            // With a null cb the reply has no effect here apart from the server time.
            if (cb != null)
                cb(web.rp.code == GD.httpPacket.success ? web.rp.body.data : null);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDataConfirm(code, cb));
        }
    }

    // 계정 인계
    public IEnumerator coDataConnect(string code, int player_id)
    {
        // Takes over the account of the code: its id becomes this device's local id and its
        // hash/sign pair is saved for coLogin, and the game goes back to the title to log in with it.
        string url = "data/connect";
        if (!CheckInternetReachability(coDataConnect(code, player_id)))
            yield break;

        DkWebJSON<apiDataConnect, RDDataConnect> web = new DkWebJSON<apiDataConnect, RDDataConnect>();
        web.AddField("code", code);
        // player_id is the id that becomes this device's local id once the server accepts the
        // hand-over.
        web.AddField("player_id", player_id);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // A failed hand-over leaves the local id and the saved pair as they were.
                OnError<Data_Connect>(web.rp, coDataConnect(code, player_id));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The local id is switched first, then the new pair is saved under PlayerAuthKey;
                // the next coLogin with that id sends this pair.
                MonoSingleton<AccountManager>.Instance.SetLocalIdKey(player_id);
                if (web.rp.body.player_auth != null)
                    GlobalUtils.SetLocalData(PlayerAuthKey, JsonUtility.ToJson(web.rp.body.player_auth));
                // The restart message box uses OnClickTitle as its action, which sends the game
                // back to the title.
                MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_restart_game"), OnClickTitle, false);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDataConnect(code, player_id));
        }
    }

    // SNS 연동
    public IEnumerator coDataLoginSNS(int provider)
    {
        // provider 1 is Twitter, 2 Facebook. Once the server has opened the link, its sign-in page
        // runs in the web view, which returns to data/callback/<provider>.
        string url = "data/loginSNS";
        if (!CheckInternetReachability(coDataLoginSNS(provider)))
            yield break;

        DkWebJSON<apiDataLoginSNS, RDDataLoginSNS> web = new DkWebJSON<apiDataLoginSNS, RDDataLoginSNS>();
        // provider is sent exactly as given; it is not range-checked here.
        web.AddField("provider", provider);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // On failure no web view is opened.
                OnError<Data_LoginSNS>(web.rp, coDataLoginSNS(provider));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                UIPopup_WebView popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_WebView>(PopupType.WebView_SNS, true, false);
                if (popup != null)
                {
                    // Any provider other than 1 takes the Facebook login path (2 and 3 alike). The
                    // popup also gets provider and onDataLoginSNS, so the result comes back to
                    // that method.
                    popup.Set(SystemString.Get("word_sns_connection"),
                        SB.Str(Setting.instance.m_WebServerAddr, provider == 1 ? "data/login/twitter" : "data/login/facebook"),
                        provider, onDataLoginSNS);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDataLoginSNS(provider));
        }
    }

    /// <summary>
    /// The web view reached the callback page; an empty token means the sign-in was not completed.
    /// </summary>
    void onDataLoginSNS(int provider, string token, string verifier)
    {
        // A sign-in that was not completed returns here without a popup.
        if (token.Length == 0)
            return;

        // ShowPopup may return null, and then nothing is set. Otherwise the completion popup gets
        // the provider and the true flag.
        UIPopup_SnSComplete popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_SnSComplete>(PopupType.SnSComplete, true, false);
        if (popup != null)
            popup.Set(provider, true, null);
    }

    // 마이페이지
    public IEnumerator coHomeIndex(bool isRefresh = false)
    {
        // The home data goes to MyPageDataProcess (account, player, facilities, proposals,
        // inspections) and the content unlocks of the reply to ContentsDataProcess. isRefresh is
        // set after something was bought or received: the header badges are asked for again too.
        string url = "home/index";
        if (!CheckInternetReachability(coHomeIndex(isRefresh)))
            yield break;

        DkWebJSON<apiHomeIndex, RDHomeIndex> web = new DkWebJSON<apiHomeIndex, RDHomeIndex>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // The retry keeps isRefresh, so a rerun refreshes the badges too.
                OnError<Home_Index>(web.rp, coHomeIndex(isRefresh));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The unlocks are queued against the level the client knew before this reply.
                if (web.rp.contents != null)
                    MonoSingleton<ContentsDataProcess>.Instance.SetContentUnlockData(web.rp.contents);

                // The raw reply is stored first, then SetHomeIndexData applies it; the two calls
                // must stay in this order.
                MonoSingleton<MyPageDataProcess>.Instance.SetResponseData(web.rp);
                MonoSingleton<MyPageDataProcess>.Instance.SetHomeIndexData();

                // The badge refresh is waited on after the home data is applied. Its null callback
                // means only the header gets the badges.
                if (isRefresh)
                    yield return coHomeBadge(null);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coHomeIndex(isRefresh));
        }
    }

    // 뱃지
    public IEnumerator coHomeBadge(Action<Home_Badge.Data> cb)
    {
        // The badges are shown on the header when there is one, then handed to cb.
        string url = "home/badge";
        if (!CheckInternetReachability(coHomeBadge(cb)))
            yield break;

        DkWebJSON<apiHomeBadge, RDHomeBadge> web = new DkWebJSON<apiHomeBadge, RDHomeBadge>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // On failure the header keeps its previous badge state.
                OnError<Home_Badge>(web.rp, coHomeBadge(cb));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The header singleton exists only while the static header UI does; without it the
                // badges still reach cb.
                if (MonoStaticUI<UIStaticHeader>.Instance != null)
                    MonoStaticUI<UIStaticHeader>.Instance.SetBadgeState(web.rp.body.data);

                if (cb != null) cb(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coHomeBadge(cb));
        }
    }

    // 디버그 서버 폴더
    public IEnumerator coDebugGetFolderName(Action<List<ServerUrl>> cb)
    {
        // Reads the ServerUrl list from debug/getFolderName and hands it to cb; nothing else is
        // stored.
        string url = "debug/getFolderName";
        if (!CheckInternetReachability(coDebugGetFolderName(cb)))
            yield break;

        DkWebJSON<apiDebugGetFolderName, RDDebugGetFolderName> web = new DkWebJSON<apiDebugGetFolderName, RDDebugGetFolderName>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Debug_GetFolderName>(web.rp, coDebugGetFolderName(cb));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // With a null cb the list is dropped.
                if (cb != null) cb(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDebugGetFolderName(cb));
        }
    }

    /// <summary>
    /// The server has saved the tutorial phase: NEXT becomes the current phase and the next one
    /// follows (the reply handling of every tutorial step).
    /// </summary>
    void TutorialPhaseDone()
    {
        MonoSingleton<TutorialDataProcess>.Instance.CUR_TutorialPhase = MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase;
        // NEXT is copied into CUR before SetNextPhase runs, so CUR takes the old NEXT value.
        MonoSingleton<TutorialDataProcess>.Instance.SetNextPhase();
    }

    // 튜토리얼 진행
    public IEnumerator coTutorialGetData()
    {
        // A scenario step: the server saves it when NEXT is a step of this call; at other phases
        // (e.g. playername, after the opening battle) it only hands over the player, so my page has
        // it. The local phase moves on when the server's tutorial_status did.
        string url = "tutorial/getData";
        if (!CheckInternetReachability(coTutorialGetData()))
            yield break;

        DkWebJSON<apiTutorialGetData, RDTutorialGetData> web = new DkWebJSON<apiTutorialGetData, RDTutorialGetData>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Tutorial_GetData>(web.rp, coTutorialGetData());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The phase moves on only when the server's status differs from the local current
                // phase. For example, local CUR 7 with tutorial_status 8 advances once, while 7
                // and 7 leave it. Only one step is taken, even when the two values are further
                // apart.
                if (web.rp.body.player_data.tutorial_status != (int)MonoSingleton<TutorialDataProcess>.Instance.CUR_TutorialPhase)
                    TutorialPhaseDone();
                // The player data is applied whether or not the phase moved.
                MonoSingleton<AccountManager>.Instance.SetMyPageDataOnly(web.rp.body.player_data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialGetData());
        }
    }

    // 튜토리얼 첫 퀘스트 시나리오
    public IEnumerator coTutorialGetData_QuestFirstScenario()
    {
        // This uses the same url as coTutorialGetData but different api and reply types. No player
        // data is applied, and on success the phase always advances.
        string url = "tutorial/getData";
        if (!CheckInternetReachability(coTutorialGetData_QuestFirstScenario()))
            yield break;

        DkWebJSON<apiTutorialGetData_QuestFirstScenario, RDTutorialGetData_QuestFirstScenario> web = new DkWebJSON<apiTutorialGetData_QuestFirstScenario, RDTutorialGetData_QuestFirstScenario>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<TutorialGetData_QuestFirstScenario>(web.rp, coTutorialGetData_QuestFirstScenario());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                TutorialPhaseDone();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialGetData_QuestFirstScenario());
        }
    }

    // 튜토리얼 두번째 퀘스트 시나리오
    public IEnumerator coTutorialGetData_QuestSecondScenario()
    {
        // As in the first quest scenario, only the phase advances on success; the reply body is
        // not read.
        string url = "tutorial/getData";
        if (!CheckInternetReachability(coTutorialGetData_QuestSecondScenario()))
            yield break;

        DkWebJSON<apiTutorialGetData_QuestSecondScenario, RDTutorialGetData_QuestSecondScenario> web = new DkWebJSON<apiTutorialGetData_QuestSecondScenario, RDTutorialGetData_QuestSecondScenario>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<TutorialGetData_QuestSecondScenario>(web.rp, coTutorialGetData_QuestSecondScenario());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                TutorialPhaseDone();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialGetData_QuestSecondScenario());
        }
    }

    // 튜토리얼 조각 상세
    public IEnumerator coTutorialGetData_Fragment_detail()
    {
        // The fragment-detail step also only advances the phase on success.
        string url = "tutorial/getData";
        if (!CheckInternetReachability(coTutorialGetData_Fragment_detail()))
            yield break;

        DkWebJSON<apiTutorialGetData_Fragment_detail, RDTutorialGetData_Fragment_detail> web = new DkWebJSON<apiTutorialGetData_Fragment_detail, RDTutorialGetData_Fragment_detail>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<TutorialGetData_Fragment_detail>(web.rp, coTutorialGetData_Fragment_detail());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                TutorialPhaseDone();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialGetData_Fragment_detail());
        }
    }

    // 튜토리얼 가챠 목록
    public IEnumerator coTutorialGetData_GachaScenario()
    {
        // Only reads the tutorial's gacha menu, so the gacha screen can open it again at the
        // execute step; the phase stays where it is.
        string url = "tutorial/getGachaData";
        if (!CheckInternetReachability(coTutorialGetData_GachaScenario()))
            yield break;

        DkWebJSON<apiTutorialGetData_GachaScenario, RDTutorialGetData_GachaScenario> web = new DkWebJSON<apiTutorialGetData_GachaScenario, RDTutorialGetData_GachaScenario>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<TutorialGetData_GachaScenario>(web.rp, coTutorialGetData_GachaScenario());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The list is kept in TutorialDataProcess even when no GachaScreen exists; the
                // screen receives it directly only when Get returns one.
                MonoSingleton<TutorialDataProcess>.Instance.GachaDataList = web.rp.body.data;

                GachaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaScreen>();
                if (scr != null)
                    scr.SetGachaMenu(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialGetData_GachaScenario());
        }
    }

    // 튜토리얼 저장
    public IEnumerator coTutorialSetData(string value)
    {
        // value is the name chosen at the playername step (empty at the other steps); it is kept
        // on the device too, where AccountManager reads it while the tutorial runs.
        string url = "tutorial/setData";
        if (!CheckInternetReachability(coTutorialSetData(value)))
            yield break;

        DkWebJSON<apiTutorialSetData, RDTutorialSetData> web = new DkWebJSON<apiTutorialSetData, RDTutorialSetData>();
        // The name field is sent even when value is empty.
        web.AddField("name", value);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Tutorial_SetData>(web.rp, coTutorialSetData(value));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // With an empty value nothing is stored locally or on MyPageData, but the phase
                // still advances. The local key is UserID followed by _tutorial_name_.
                if (value.Length > 0)
                {
                    GlobalUtils.SetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_tutorial_name_", value);
                    MonoSingleton<AccountManager>.Instance.MyPageData.name = value;
                }
                TutorialPhaseDone();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialSetData(value));
        }
    }

    // 튜토리얼 시설 건설
    public IEnumerator coTutorialSetData_FacilityCreate(WorldActor actor)
    {
        // actor is the character whose proposal builds the tutorial facility.
        string url = "tutorial/setData";
        if (!CheckInternetReachability(coTutorialSetData_FacilityCreate(actor)))
            yield break;

        DkWebJSON<apiTutorialSetData_FacilityCreate, RDTutorialSetData_FacilityCreate> web = new DkWebJSON<apiTutorialSetData_FacilityCreate, RDTutorialSetData_FacilityCreate>();
        // A null actor sends player_unit_id 0; otherwise the id of the actor's character data is
        // sent.
        web.AddField("player_unit_id", actor != null ? actor.WorldCharData.CharData.Data.id : 0);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // On failure the phase stays where it was.
                OnError<TutorialSetData_FacilityCreate>(web.rp, coTutorialSetData_FacilityCreate(actor));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                TutorialPhaseDone();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialSetData_FacilityCreate(actor));
        }
    }

    // 튜토리얼 가챠
    public IEnumerator coTutorialSetData_GachaExecute()
    {
        // The tutorial's draw: the unit drawn joins the tutorial deck (TutorialGachaUnit) and the
        // result plays on the gacha progress screen as a normal draw does.
        string url = "tutorial/setData";
        if (!CheckInternetReachability(coTutorialSetData_GachaExecute()))
            yield break;

        DkWebJSON<apiTutorialSetData_GachaExecute, RDTutorialSetData_GachaExecute> web = new DkWebJSON<apiTutorialSetData_GachaExecute, RDTutorialSetData_GachaExecute>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<TutorialSetData_GachaExecute>(web.rp, coTutorialSetData_GachaExecute());
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The drawn unit is stored before the phase advances, and the screen switch comes
                // last.
                MonoSingleton<TutorialDataProcess>.Instance.SetTutorialGachaUnit(web.rp.body.player_unit);
                TutorialPhaseDone();

                // The callback passed to Set fills the GachaProgressScreen with this reply's draw
                // data, read through the captured web. If Get returns null, the data is not handed
                // over.
                MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.GachaProgress, (obj) =>
                {
                    var go = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaProgressScreen>();
                    if (go != null)
                        go.GachaData = web.rp.body.data;
                });
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coTutorialSetData_GachaExecute());
        }
    }
}
