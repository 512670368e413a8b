/*
 * Wraps the union, chat, profile, inquiry and debug-level server calls as Unity coroutines, each
 * sending one request and pushing the reply into a shared data singleton, a screen or a caller's
 * callback. Every call follows the same path: check reachability, build a DkWebJSON request,
 * encrypt it in Release view-tag builds, and wait on Parse. It then stamps the server time and
 * stops on maintenance before reading the result code. A failure code goes to OnError with a fresh
 * coroutine of the same call and arguments, and a missing reply goes to OnError with the URL and
 * GlobalErrorMsg. On success the data goes to UnionDataProcess, ChatDataProcess, AccountManager,
 * CharacterDataProcess or the profile screen, or to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Union (family, officers, servants), chat, profile, inquiry and the debug level calls.
/// </summary>
public partial class APIRequest : MonoSingleton<APIRequest>
{
    // ================================================================
    // union
    // ================================================================

    // 가문 생성
    public IEnumerator coUnionCreate(string name)
    {
        // On success the family list is read again, so the new union becomes the player's own
        // before its data is stored.
        string url = "union/create";
        // C# iterator methods run nothing until they are iterated. Building coUnionCreate(name)
        // here only hands CheckInternetReachability a ready, unstarted copy of this same call with
        // the same name. The same holds for every retry coroutine passed to OnError further down.
        if (!CheckInternetReachability(coUnionCreate(name)))
            yield break;

        // This call uses the add-fields-then-MakeEncrypt style, which is shared by chat write,
        // guest profile, name, comment and inquiry. Every value goes in with AddField first, and
        // only Release builds then call MakeEncrypt on what was added.
        DkWebJSON<apiUnionCreate, RDUnionCreate> web = new DkWebJSON<apiUnionCreate, RDUnionCreate>();
        web.AddField("name", name);
        // ViewTagType is compared as an int against the Release member of Setting.view_tag. Any
        // other view tag sends the fields as they are.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        // Parse runs as its own coroutine and is awaited, so every line below runs only once it
        // has finished. The else branch treats a null web.rp as a reply that never arrived and
        // uses the transport message instead of a result code.
        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            // The server clock is updated before the maintenance check, so even a maintenance
            // reply still sets the game's server time.
            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            // A maintenance reply ends the coroutine here. No OnError, callback or data update
            // runs after it.
            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            // The failure and success checks are two separate ifs on the same unchanged code, so
            // exactly one of them runs. Any code other than GD.httpPacket.success counts as
            // failure and is passed to OnError together with the typed error marker Union_Create.
            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_Create>(web.rp, coUnionCreate(name));

            if (web.rp.code == GD.httpPacket.success)
            {
                // Yielding the IEnumerator directly runs the family-list call nested inside this
                // coroutine, so SetUnionData waits until it has ended. The union data is stored
                // after that whatever the inner call's result was, because the inner call reports
                // its own errors through its own OnError.
                yield return coUnionMyFamilyList(MonoSingleton<AccountManager>.Instance.UserID);
                MonoSingleton<UnionDataProcess>.Instance.SetUnionData(web.rp.body.data);
            }
        }
        else
        {
            // A null reply is routed with the endpoint string and DkWebJSON's global error message
            // rather than a typed error, again with a fresh retry coroutine.
            OnError(url, web.GlobalErrorMsg, coUnionCreate(name));
        }
    }

    // 가문 데이터
    public IEnumerator coUnionGetData(int union_id, Action<UnionData> cb)
    {
        string url = "union/getData";
        if (!CheckInternetReachability(coUnionGetData(union_id, cb)))
            yield break;

        DkWebJSON<apiUnionGetData, RDUnionGetData> web = new DkWebJSON<apiUnionGetData, RDUnionGetData>();
        // Calls that send only ids build a typed RQ object, serialize it with GD.GetJsonData and
        // pass the JSON to AddEncrypt in Release builds. Other builds send the same value as a
        // plain form field whose key matches the RQ member, here union_id.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionGetData data = new RQUnionGetData();
            data.union_id = union_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("union_id", union_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_GetData>(web.rp, coUnionGetData(union_id, cb));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The reply body is stored in UnionDataProcess first and then handed to cb. A null
                // cb is allowed and simply skipped.
                MonoSingleton<UnionDataProcess>.Instance.SetUnionData(web.rp.body.data);
                if (cb != null) cb(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionGetData(union_id, cb));
        }
    }

    // 가문 구성원 (조합원, 서번트)
    public IEnumerator coUnionMyFamilyList(long player_id)
    {
        // Besides direct callers, coUnionCreate runs this with AccountManager's UserID, so this
        // call is also the step that loads the player's own family after a union is created.
        string url = "union/myFamilyList";
        if (!CheckInternetReachability(coUnionMyFamilyList(player_id)))
            yield break;

        DkWebJSON<apiUnionMyFamilyList, RDUnionMyFamilyList> web = new DkWebJSON<apiUnionMyFamilyList, RDUnionMyFamilyList>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionMyFamilyList data = new RQUnionMyFamilyList();
            data.player_id = player_id;
            // Same id-only request shape as coUnionGetData, but with a long player_id rather than
            // an int.
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("player_id", player_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_MyFamilyList>(web.rp, coUnionMyFamilyList(player_id));

            // Only a success code stores anything. A failed call leaves the previous family data
            // in UnionDataProcess untouched.
            if (web.rp.code == GD.httpPacket.success)
                MonoSingleton<UnionDataProcess>.Instance.SetMyFamily(web.rp.body.data);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionMyFamilyList(player_id));
        }
    }

    // 조합원 요청
    public IEnumerator coUnionOfficerRequest(long officer_id)
    {
        // On success this call changes no local state and offers no callback, so the caller learns
        // only of failures, through OnError.
        string url = "union/officerRequest";
        if (!CheckInternetReachability(coUnionOfficerRequest(officer_id)))
            yield break;

        DkWebJSON<apiUnionOfficerRequest, RDUnionOfficerRequest> web = new DkWebJSON<apiUnionOfficerRequest, RDUnionOfficerRequest>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionOfficerRequest data = new RQUnionOfficerRequest();
            data.officer_id = officer_id;
            // The officer id is sent as a long, in the RQ object in Release builds and as the
            // officer_id field otherwise.
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("officer_id", officer_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            // The request only waits on the server; the wait list is read when its tab opens.
            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_OfficerRequest>(web.rp, coUnionOfficerRequest(officer_id));
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionOfficerRequest(officer_id));
        }
    }

    // 조합원 대기 목록
    public IEnumerator coUnionOfficerRequestList()
    {
        string url = "union/officerRequestList";
        if (!CheckInternetReachability(coUnionOfficerRequestList()))
            yield break;

        // The list call adds no fields at all, so no Release-only encryption step is taken before
        // Parse.
        DkWebJSON<apiUnionOfficerRequestList, RDUnionOfficerRequestList> web = new DkWebJSON<apiUnionOfficerRequestList, RDUnionOfficerRequestList>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_OfficerRequestList>(web.rp, coUnionOfficerRequestList());

            // The parsed body goes to SetInstanceOfficerWaitList only on success. On failure the
            // held wait list is not touched.
            if (web.rp.code == GD.httpPacket.success)
                MonoSingleton<UnionDataProcess>.Instance.SetInstanceOfficerWaitList(web.rp.body.data);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionOfficerRequestList());
        }
    }

    // 조합원 승인
    public IEnumerator coUnionOfficerAgree(long union_officer_request_id, Action<int> cb)
    {
        // Approve and reject differ only in endpoint and error type. Both send
        // union_officer_request_id and report success through cb.
        string url = "union/officerAgree";
        if (!CheckInternetReachability(coUnionOfficerAgree(union_officer_request_id, cb)))
            yield break;

        DkWebJSON<apiUnionOfficerAgree, RDUnionOfficerAgree> web = new DkWebJSON<apiUnionOfficerAgree, RDUnionOfficerAgree>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionOfficerAgree data = new RQUnionOfficerAgree();
            data.union_officer_request_id = union_officer_request_id;
            // The request id is a long, serialized inside RQUnionOfficerAgree for Release builds.
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("union_officer_request_id", union_officer_request_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_OfficerAgree>(web.rp, coUnionOfficerAgree(union_officer_request_id, cb));

            // cb receives the value 1 only on success. It is never called on failure, on
            // maintenance or when no reply arrives, so a caller cannot use it to learn of
            // failures.
            if (web.rp.code == GD.httpPacket.success && cb != null)
                cb(1);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionOfficerAgree(union_officer_request_id, cb));
        }
    }

    // 조합원 거부
    public IEnumerator coUnionOfficerCancel(long union_officer_request_id, Action<int> cb)
    {
        // Mirrors coUnionOfficerAgree with the officerCancel endpoint and the Union_OfficerCancel
        // error type; the request id and cb(1) work the same way.
        string url = "union/officerCancel";
        if (!CheckInternetReachability(coUnionOfficerCancel(union_officer_request_id, cb)))
            yield break;

        DkWebJSON<apiUnionOfficerCancel, RDUnionOfficerCancel> web = new DkWebJSON<apiUnionOfficerCancel, RDUnionOfficerCancel>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionOfficerCancel data = new RQUnionOfficerCancel();
            data.union_officer_request_id = union_officer_request_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("union_officer_request_id", union_officer_request_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_OfficerCancel>(web.rp, coUnionOfficerCancel(union_officer_request_id, cb));

            // As with approval, a null cb is skipped and the value passed is always 1.
            if (web.rp.code == GD.httpPacket.success && cb != null)
                cb(1);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionOfficerCancel(union_officer_request_id, cb));
        }
    }

    // 서번트 요청
    public IEnumerator coUnionServantRequest(long servant_id)
    {
        // Mirrors the officer request for servants: on success it changes no local state and has
        // no callback.
        string url = "union/servantRequest";
        if (!CheckInternetReachability(coUnionServantRequest(servant_id)))
            yield break;

        DkWebJSON<apiUnionServantRequest, RDUnionServantRequest> web = new DkWebJSON<apiUnionServantRequest, RDUnionServantRequest>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionServantRequest data = new RQUnionServantRequest();
            data.servant_id = servant_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("servant_id", servant_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_ServantRequest>(web.rp, coUnionServantRequest(servant_id));
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionServantRequest(servant_id));
        }
    }

    // 서번트 대기 목록
    public IEnumerator coUnionServantRequestList()
    {
        string url = "union/servantRequestList";
        if (!CheckInternetReachability(coUnionServantRequestList()))
            yield break;

        // Like the officer wait list, this sends no fields and stores the reply only on success.
        DkWebJSON<apiUnionServantRequestList, RDUnionServantRequestList> web = new DkWebJSON<apiUnionServantRequestList, RDUnionServantRequestList>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_ServantRequestList>(web.rp, coUnionServantRequestList());

            // A successful reply is handed to SetInstanceServantWaitList, the servant counterpart
            // of the officer wait-list setter.
            if (web.rp.code == GD.httpPacket.success)
                MonoSingleton<UnionDataProcess>.Instance.SetInstanceServantWaitList(web.rp.body.data);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionServantRequestList());
        }
    }

    // 서번트 승인
    public IEnumerator coUnionServantAgree(long union_servant_request_id, Action<int> cb)
    {
        // Servant approval has the same shape as officer approval: a long request id goes out, and
        // success is signalled by cb(1).
        string url = "union/servantAgree";
        if (!CheckInternetReachability(coUnionServantAgree(union_servant_request_id, cb)))
            yield break;

        DkWebJSON<apiUnionServantAgree, RDUnionServantAgree> web = new DkWebJSON<apiUnionServantAgree, RDUnionServantAgree>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionServantAgree data = new RQUnionServantAgree();
            data.union_servant_request_id = union_servant_request_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("union_servant_request_id", union_servant_request_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_ServantAgree>(web.rp, coUnionServantAgree(union_servant_request_id, cb));

            if (web.rp.code == GD.httpPacket.success && cb != null)
                cb(1);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionServantAgree(union_servant_request_id, cb));
        }
    }

    // 서번트 거부
    public IEnumerator coUnionServantCancel(long union_servant_request_id, Action<int> cb)
    {
        // Servant rejection only changes the endpoint and the error type Union_ServantCancel
        // compared with servant approval.
        string url = "union/servantCancel";
        if (!CheckInternetReachability(coUnionServantCancel(union_servant_request_id, cb)))
            yield break;

        DkWebJSON<apiUnionServantCancel, RDUnionServantCancel> web = new DkWebJSON<apiUnionServantCancel, RDUnionServantCancel>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnionServantCancel data = new RQUnionServantCancel();
            data.union_servant_request_id = union_servant_request_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("union_servant_request_id", union_servant_request_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Union_ServantCancel>(web.rp, coUnionServantCancel(union_servant_request_id, cb));

            if (web.rp.code == GD.httpPacket.success && cb != null)
                cb(1);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnionServantCancel(union_servant_request_id, cb));
        }
    }

    // ================================================================
    // chat
    // ================================================================

    // チャットの発言一覧
    public IEnumerator coChatIndex(int room_id, int target_player_id)
    {
        // The room list comes from the chat_room table, in id order, the first time; the room asked
        // for becomes the current room and its messages replace the ones held for it.
        string url = "chat/index";
        // Both ids are ints and are sent as an RQChatIndex object in Release builds, or as two
        // form fields otherwise.
        if (!CheckInternetReachability(coChatIndex(room_id, target_player_id)))
            yield break;

        DkWebJSON<apiChatIndex, RDChatIndex> web = new DkWebJSON<apiChatIndex, RDChatIndex>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQChatIndex data = new RQChatIndex();
            data.room_id = room_id;
            data.target_player_id = target_player_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("room_id", room_id);
            web.AddField("target_player_id", target_player_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Chat_Index>(web.rp, coChatIndex(room_id, target_player_id));

            if (web.rp.code == GD.httpPacket.success)
            {
                ChatDataProcess chat = MonoSingleton<ChatDataProcess>.Instance;
                // Later calls skip this block because ChatRoomList is no longer null. For example,
                // table rows with ids 3, 1 and 2 come out of the CompareTo lambda as 1, 2, 3.
                if (chat.ChatRoomList == null)
                {
                    List<master_chat_roomRow> rooms = new List<master_chat_roomRow>(Singleton<TableManager>.Instance.chat_roomList.Data.Values);
                    rooms.Sort((a, b) => a.id.CompareTo(b.id));
                    chat.SetChatRoomList(rooms);
                }
                // The current room is matched by comparing each row's room_type with the room_id
                // argument. List.Find returns null when no row matches, and that null is then what
                // SetCurrentChatRoom receives.
                chat.SetCurrentChatRoom(chat.ChatRoomList.Find(r => r.room_type == room_id));
                // The messages are filed under the room_id argument, not under a room id taken
                // from the reply.
                chat.SetMessageList(room_id, web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coChatIndex(room_id, target_player_id));
        }
    }

    // チャットの発言
    public IEnumerator coChatWrite(int room_type, int target_player_id, string message)
    {
        // The message written comes back and joins its room; an open chat clears its input and
        // redraws that room.
        string url = "chat/write";
        if (!CheckInternetReachability(coChatWrite(room_type, target_player_id, message)))
            yield break;

        DkWebJSON<apiChatWrite, RDChatWrite> web = new DkWebJSON<apiChatWrite, RDChatWrite>();
        // Three fields go in before MakeEncrypt: the room type, the target player and the raw
        // message text.
        web.AddField("room_type", room_type);
        web.AddField("target_player_id", target_player_id);
        web.AddField("message", message);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Chat_Write>(web.rp, coChatWrite(room_type, target_player_id, message));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The reply's message is added to ChatDataProcess even when no chat popup is open;
                // only the redraw below depends on the popup.
                MonoSingleton<ChatDataProcess>.Instance.AddChatData(web.rp.body.data);

                // The popup is used only when it is both shown and returned non-null by GetPopup.
                if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.ChatTop))
                {
                    UIPopup_ChatTop ui = MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup<UIPopup_ChatTop>(PopupType.ChatTop);
                    if (ui != null)
                    {
                        ui.ResetInputText();
                        // The scroll is redrawn for the room_id carried in the reply's message
                        // rather than for the room_type argument. This coroutine waits for the
                        // redraw to finish before it ends.
                        yield return ui.coRefreshScroll(web.rp.body.data.room_id);
                    }
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coChatWrite(room_type, target_player_id, message));
        }
    }

    // ================================================================
    // profile
    // ================================================================

    // 自分のプロフィール
    public IEnumerator coPlayerGetProfile()
    {
        string url = "player/getProfile";
        if (!CheckInternetReachability(coPlayerGetProfile()))
            yield break;

        // The player's own profile needs no request fields, so nothing is added before Parse.
        DkWebJSON<apiPlayerGetProfile, RDPlayerGetProfile> web = new DkWebJSON<apiPlayerGetProfile, RDPlayerGetProfile>();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Player_GetProfile>(web.rp, coPlayerGetProfile());

            if (web.rp.code == GD.httpPacket.success)
            {
                // If ScreenManager has no PlayerProfileScreen, the profile reply is dropped and
                // nothing else stores it.
                PlayerProfileScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PlayerProfileScreen>();
                if (screen != null)
                    screen.setData(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerGetProfile());
        }
    }

    // 他のプレイヤーのプロフィール
    public IEnumerator coPlayerGetGuestProfile(int player_id)
    {
        string url = "player/getGuestProfile";
        if (!CheckInternetReachability(coPlayerGetGuestProfile(player_id)))
            yield break;

        DkWebJSON<apiPlayerGetGuestProfile, RDPlayerGetGuestProfile> web = new DkWebJSON<apiPlayerGetGuestProfile, RDPlayerGetGuestProfile>();
        // The guest player_id is an int sent with AddField and MakeEncrypt, unlike the RQ-object
        // style used for ids elsewhere in this class.
        web.AddField("player_id", player_id);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Player_GetGuestProfile>(web.rp, coPlayerGetGuestProfile(player_id));

            if (web.rp.code == GD.httpPacket.success)
            {
                // A guest profile is shown through the same setData as the player's own profile,
                // on the same screen.
                PlayerProfileScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PlayerProfileScreen>();
                if (screen != null)
                    screen.setData(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerGetGuestProfile(player_id));
        }
    }

    // 名前変更
    public IEnumerator coPlayerUpdateName(string name)
    {
        string url = "player/updateName";
        if (!CheckInternetReachability(coPlayerUpdateName(name)))
            yield break;

        DkWebJSON<apiPlayerUpdateName, RDPlayerUpdateName> web = new DkWebJSON<apiPlayerUpdateName, RDPlayerUpdateName>();
        // The name string goes out as a field and is encrypted in Release builds.
        web.AddField("name", name);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<PlayerUpdateName>(web.rp, coPlayerUpdateName(name));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The name stored locally is the argument that was sent, not a value read from the
                // reply. It is set before RefreshProfileScreen runs.
                MonoSingleton<AccountManager>.Instance.MyPageData.name = name;
                RefreshProfileScreen();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerUpdateName(name));
        }
    }

    // 一言コメント変更
    public IEnumerator coPlayerUpdateComment(string comment)
    {
        string url = "player/updateComment";
        if (!CheckInternetReachability(coPlayerUpdateComment(comment)))
            yield break;

        DkWebJSON<apiPlayerUpdateComment, RDPlayerUpdateComment> web = new DkWebJSON<apiPlayerUpdateComment, RDPlayerUpdateComment>();
        // The comment is sent as a single field; it is not written into AccountManager's
        // MyPageData here.
        web.AddField("comment", comment);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<PlayerUpdateComment>(web.rp, coPlayerUpdateComment(comment));

            // The comment is held only in the profile, which is read again.
            if (web.rp.code == GD.httpPacket.success)
                RefreshProfileScreen();
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerUpdateComment(comment));
        }
    }

    // おすすめユニット変更
    public IEnumerator coPlayerUpdateRecommendUnit(int player_unit_id)
    {
        // The recommended unit is the captain (SetAllMyPageData), so the captain follows it.
        string url = "player/updateRecommendUnit";
        if (!CheckInternetReachability(coPlayerUpdateRecommendUnit(player_unit_id)))
            yield break;

        DkWebJSON<apiPlayerUpdateRecommendUnit, RDPlayerUpdateRecommendUnit> web = new DkWebJSON<apiPlayerUpdateRecommendUnit, RDPlayerUpdateRecommendUnit>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQPlayerUpdateRecommendUnit data = new RQPlayerUpdateRecommendUnit();
            data.player_unit_id = player_unit_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("player_unit_id", player_unit_id);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<PlayerUpdateRecommendUnit>(web.rp, coPlayerUpdateRecommendUnit(player_unit_id));

            if (web.rp.code == GD.httpPacket.success)
            {
                // Two local stores follow the sent id: MyPageData's recommend_player_unit_id and
                // CharacterDataProcess's captain. Both are updated before the profile screen
                // refresh.
                MonoSingleton<AccountManager>.Instance.MyPageData.recommend_player_unit_id = player_unit_id;
                MonoSingleton<CharacterDataProcess>.Instance.SetCaptainChar(player_unit_id);
                RefreshProfileScreen();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerUpdateRecommendUnit(player_unit_id));
        }
    }

    /// <summary>
    /// The name, comment and recommended-unit updates share this helper. It does nothing when
    /// ScreenManager returns no PlayerProfileScreen.
    /// </summary>
    private void RefreshProfileScreen()
    {
        PlayerProfileScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PlayerProfileScreen>();
        if (screen != null)
            screen.RefreshScreen();
    }

    // ================================================================
    // inquiry
    // ================================================================

    // お問い合わせ送信
    public IEnumerator coInquirySend(int player_id, string device_model, string os_version, long occurred_time, int player_server_id,
        string error_message, string email, int category, string content, Action cb)
    {
        string url = "inquiry/send";
        // The reachability retry and both OnError retries repeat the whole ten-argument list, cb
        // included, so a retried send still reports to the same callback.
        if (!CheckInternetReachability(coInquirySend(player_id, device_model, os_version, occurred_time, player_server_id, error_message, email, category, content, cb)))
            yield break;

        DkWebJSON<apiInquirySend, RDInquirySend> web = new DkWebJSON<apiInquirySend, RDInquirySend>();
        // The nine values go out as plain form fields, mixing ints, a long time value and strings,
        // and MakeEncrypt is applied only afterwards in Release builds.
        web.AddField("player_id", player_id);
        web.AddField("device_model", device_model);
        web.AddField("os_version", os_version);
        web.AddField("occurred_time", occurred_time);
        web.AddField("player_server_id", player_server_id);
        web.AddField("error_message", error_message);
        web.AddField("email", email);
        web.AddField("category", category);
        web.AddField("content", content);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Inquiry_Send>(web.rp, coInquirySend(player_id, device_model, os_version, occurred_time, player_server_id, error_message, email, category, content, cb));

            // cb takes no arguments and runs only on a success code.
            if (web.rp.code == GD.httpPacket.success && cb != null)
                cb();
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coInquirySend(player_id, device_model, os_version, occurred_time, player_server_id, error_message, email, category, content, cb));
        }
    }

    // ================================================================
    // debug
    // ================================================================

    public IEnumerator coDebugUpdatePlayerLevel(int level)
    {
        // The single int level is sent in the RQ-object style. The coroutine ends only after the
        // nested coHomeIndex(true) has finished, so a caller yielding on this call resumes after
        // that reload.
        string url = "debug/updatePlayerLevel";
        if (!CheckInternetReachability(coDebugUpdatePlayerLevel(level)))
            yield break;

        DkWebJSON<apiDebugUpdatePlayerLevel, RDDebugUpdatePlayerLevel> web = new DkWebJSON<apiDebugUpdatePlayerLevel, RDDebugUpdatePlayerLevel>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQDebugUpdatePlayerLevel data = new RQDebugUpdatePlayerLevel();
            data.level = level;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            // Outside Release builds the level goes out as a plain level field.
            web.AddField("level", level);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Debug_UpdatePlayerLevel>(web.rp, coDebugUpdatePlayerLevel(level));

            // The player data is read again with the home data.
            if (web.rp.code == GD.httpPacket.success)
                yield return coHomeIndex(true);
        }
        else
        {
            // A missing reply is retried through OnError with the same level, like every other
            // call in this class.
            OnError(url, web.GlobalErrorMsg, coDebugUpdatePlayerLevel(level));
        }
    }
}
