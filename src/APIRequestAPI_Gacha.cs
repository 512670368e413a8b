/*
 * Handles gacha, item-use and PvP target requests on the same APIRequest singleton, each following
 * the shared sequence of request, maintenance check, OnError retry and applying the result. The
 * two gacha calls look at the tutorial phase first, and while the tutorial is unfinished they run
 * tutorial-data coroutines instead of contacting the server. A successful draw reloads home data
 * and that gacha's objects, then switches to the progress screen and hands it the result along
 * with onRefreshCharList. Item use reloads home data, the item list screen and the header before
 * showing a result popup.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public partial class APIRequest : MonoSingleton<APIRequest>
{
    // 뽑기 화면
    public IEnumerator coGachaGetGachaObjects(int gacha_id, string gacha_type)
    {
        // Before the tutorial completes no request is sent. Only the gacha_scenario and
        // gacha_execute phases load tutorial gacha data; every other unfinished phase simply
        // returns.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_scenario
                || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_execute)
            {
                yield return coTutorialGetData_GachaScenario();
            }
            yield break;
        }

        string url = "gacha/getGachaObjects";
        if (!CheckInternetReachability(coGachaGetGachaObjects(gacha_id, gacha_type)))
            yield break;

        DkWebJSON<apiGachaGetGachaObjects, RDGachaGetGachaObjects> web = new DkWebJSON<apiGachaGetGachaObjects, RDGachaGetGachaObjects>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQGachaGetGachaObjects();
            reqData.gacha_id = gacha_id;
            // gacha_type is sent as the "type" field in both request forms.
            reqData.type = gacha_type;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("gacha_id", gacha_id);
            web.AddField("type", gacha_type);
        }

        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Gacha_GetGachaObjects>(web.rp, coGachaGetGachaObjects(gacha_id, gacha_type));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The phase is read again after the awaited request. Only when it is complete is
                // the reply stored and the soul_fragment item list reloaded; otherwise the open
                // screen is filled from the tutorial's GachaDataList instead of the reply.
                if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
                {
                    MonoSingleton<GachaDataProcess>.Instance.setData(web.rp.body.data);
                    yield return coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment));
                }

                GachaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaScreen>();
                if (scr != null)
                {
                    if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
                        scr.SetGachaMenu(web.rp.body.data);
                    else
                        scr.SetGachaMenu(MonoSingleton<TutorialDataProcess>.Instance.GachaDataList);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coGachaGetGachaObjects(gacha_id, gacha_type));
        }
    }

    // 뽑기하기
    public IEnumerator coGachaExecute(int gacha_id, int count)
    {
        // Any unfinished tutorial phase replaces the real draw with coTutorialSetData_GachaExecute
        // and ends without a request.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            yield return coTutorialSetData_GachaExecute();
            yield break;
        }

        string url = "gacha/execute";
        if (!CheckInternetReachability(coGachaExecute(gacha_id, count)))
            yield break;

        DkWebJSON<apiGachaExecute, RDGachaExecute> web = new DkWebJSON<apiGachaExecute, RDGachaExecute>();
        // Unlike the other calls, the fields are always added as plain form data, and in Release
        // MakeEncrypt is then applied on top of them instead of building an RQ object.
        web.AddField("gacha_id", gacha_id);
        web.AddField("count", count);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            web.MakeEncrypt();
        }

        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Gacha_Execute>(web.rp, coGachaExecute(gacha_id, count));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Home data is reloaded with true first. Then the gacha table row supplies
                // gacha_type so this gacha's objects can be fetched again; when no row exists for
                // gacha_id, that reload is skipped.
                yield return coHomeIndex(true);

                master_gachaRow gacha = Singleton<TableManager>.Instance.gachaList.GetRow(gacha_id);
                if (gacha != null)
                    yield return coGachaGetGachaObjects(gacha_id, gacha.gacha_type);

                GachaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaScreen>();
                if (scr != null)
                {
                    scr.RefreshScreen();
                }

                // The progress screen is filled inside the Set callback. It reads the draw result
                // through the captured web, and receives onRefreshCharList and the gacha id, only
                // when the screen can be found.
                MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.GachaProgress, (obj) =>
                {
                    var go = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaProgressScreen>();
                    if(go != null)
                    {
                        go.GachaData = web.rp.body.data;
                        go.cbRefreshChar = onRefreshCharList;
                        go.CurrentGachaId = gacha_id;
                    }
                });
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coGachaExecute(gacha_id, count));
        }
    }

    /// <summary>
    /// Passed to the gacha progress screen as cbRefreshChar; it starts the character list reset
    /// under the transparent loading overlay.
    /// </summary>
    void onRefreshCharList()
    {
        TransparentLoading.Process(true, MonoSingleton<CharacterDataProcess>.Instance.coResetCharList());
    }

    // 소울 조각 선물상자
    public IEnumerator coPlayerUseItem(int item_id, int use_count)
    {
        string url = "player/useItem";
        if (!CheckInternetReachability(coPlayerUseItem(item_id, use_count)))
            yield break;

        DkWebJSON<apiPlayerUseItem, RDPlayerUseItem> web = new DkWebJSON<apiPlayerUseItem, RDPlayerUseItem>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQPlayerUseItem();
            reqData.item_id = item_id;
            reqData.use_count = use_count;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("item_id", item_id);
            web.AddField("use_count", use_count);
        }

        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Player_UseItem>(web.rp, coPlayerUseItem(item_id, use_count));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Home data is reloaded and awaited first. The item list screen refresh is then
                // started under the loading overlay without being awaited, and the static header
                // refreshes right after.
                yield return coHomeIndex(false);
                ItemListScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<ItemListScreen>();
                if (scr != null)
                    TransparentLoading.Process(true, scr.coRefreshScreen());
                MonoStaticUI<UIStaticHeader>.Instance.Refresh();

                // The popup depends on how many items the reply grants. Exactly one uses the shop
                // purchase popup with that item's id and count, more than one uses the get-all
                // popup as a box, and an empty list shows no popup.
                if (web.rp.body.data.Count == 1)
                {
                    UIPopup_ShopBuyComplete popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShopBuyComplete>(PopupType.ShopBuyComplete);

                    if (popup != null)
                        popup.Set(web.rp.body.data[0].item_id, web.rp.body.data[0].item_count, 2);
                }
                else if(web.rp.body.data.Count > 1)
                {
                    UIPopup_ItemGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemGetAll>(PopupType.ItemGetAll);
                    if(popup != null)
                        popup.Set(GetItemType.Box, web.rp.body.data);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerUseItem(item_id, use_count));
        }
    }

    // use_item 체력
    public IEnumerator coPlayerUseItem_AP(int item_id, int use_count)
    {
        string url = "player/useItem";
        if (!CheckInternetReachability(coPlayerUseItem_AP(item_id, use_count)))
            yield break;

        // Same endpoint and request fields as coPlayerUseItem, but with the AP reply types; the
        // popup below shows the requested item_id and use_count rather than reply data.
        DkWebJSON<apiPlayerUseItemAP, RDPlayerUseItemAP> web = new DkWebJSON<apiPlayerUseItemAP, RDPlayerUseItemAP>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQPlayerUseItem();
            reqData.item_id = item_id;
            reqData.use_count = use_count;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("item_id", item_id);
            web.AddField("use_count", use_count);
        }

        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Player_UseItemAP>(web.rp, coPlayerUseItem_AP(item_id, use_count));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Home data is awaited before the header refresh, so the header reads the reloaded
                // values.
                yield return coHomeIndex(false);
                MonoStaticUI<UIStaticHeader>.Instance.Refresh();
                ItemListScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<ItemListScreen>();
                if (scr != null)
                    TransparentLoading.Process(true, scr.coRefreshScreen());

                var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShopBuyComplete>(PopupType.ShopBuyComplete);
                if (popup != null)
                    popup.Set(item_id, use_count, 2);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerUseItem_AP(item_id, use_count));
        }
    }

    public IEnumerator coPvpGetTargetList()
    {
        string url = "pvp/getTargetList";
        if (!CheckInternetReachability(coPvpGetTargetList()))
            yield break;

        DkWebJSON<apiPvpGetTargetList, RDPvpGetTargetList> web = new DkWebJSON<apiPvpGetTargetList, RDPvpGetTargetList>();

        // No request fields are added; the call only fetches.
        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Pvp_GetTargetList>(web.rp, coPvpGetTargetList());
            }
            if (web.rp.code == GD.httpPacket.success)
            {
                // On success the reply's targetPlayers are handed to PvPDataProcess through
                // SetPlayers.
                MonoSingleton<PvPDataProcess>.Instance.SetPlayers(web.rp.body.data.targetPlayers);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPvpGetTargetList());
        }
    }
}
