/*
 * Client-side request coroutines for PvP colosseum data, player lookups, the shop, missions, VIP
 * and stamina purchase, unit fealty, a debug unit grant and rankings. Each method runs the same
 * sequence. It checks reachability, builds a DkWebJSON request and yields its Parse. If a response
 * arrives, it records server time and stops on maintenance. Error codes go to OnError, and on
 * success the data is pushed into the matching data-process singleton and any open screen or popup
 * is refreshed. Requests that send fields use an encrypted JSON payload under the Release view tag
 * and plain form fields otherwise. Error handlers receive a fresh instance of the same coroutine
 * with the same arguments so the whole call can be started again. Several success paths yield
 * coHomeIndex(true) or other request coroutines first, so the later steps see the reloaded state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using static Constants;
using UnityEngine.Networking;

public partial class APIRequest : MonoSingleton<APIRequest>
{
	// ================================================================
	// pvp
	// ================================================================

	public IEnumerator coPvpTop()
    {
		// Gated on the tutorial: until its next phase is complete, the coroutine ends without
		// sending anything, and PvP main data keeps whatever it held before.
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			yield break;

		string url = "pvp/top";

		// A new coPvpTop() instance is passed rather than the running one, because this instance
		// has already advanced past its start; the reachability handler can use the fresh one to
		// rerun the request from the beginning.
		if (!CheckInternetReachability(coPvpTop()))
			yield break;

		DkWebJSON<apiPvpTop, RDPvpTop> web = new DkWebJSON<apiPvpTop, RDPvpTop>();
		// Yielding the started coroutine suspends this one until Parse completes, so web.rp is
		// settled before it is read; a null rp is treated below as a failure reported through
		// GlobalErrorMsg.
		yield return StartCoroutine(web.Parse(url));

		if (web.rp != null)
		{
			Debug.Log("code:" + web.rp.code);

			// Server time is taken from every response that arrives, including error and
			// maintenance responses, because this runs before either check.
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

			// A maintenance response ends the coroutine here, so neither OnError nor the success
			// handling runs for it.
			if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
				yield break;

			// Execution continues after OnError, but the success test below is then false, so an
			// error response changes no PvP data.
			if (web.rp.code != GD.httpPacket.success)
				OnError<Pvp_Top>(web.rp, coPvpTop());

			if (web.rp.code == GD.httpPacket.success)
            {
                // The whole body data object replaces PvP main data in PvPDataProcess; nothing
                // else is refreshed by this call.
                MonoSingleton<PvPDataProcess>.Instance.PvPMainData(web.rp.body.data);
			}
		}
		else
		{
			// No response object: the endpoint path and the request's global error message go to
			// OnError, again with a fresh coroutine for a rerun.
			OnError(url, web.GlobalErrorMsg, coPvpTop());
		}
	}

    // ================================================================
    // player 취득
    // ================================================================

    public IEnumerator coPlayerGetSelfObjects()
    {
        // Requests the player's own objects with no request fields.
        string url = "player/getSelfObjects";

        if (!CheckInternetReachability(coPlayerGetSelfObjects()))
            yield break;

        DkWebJSON<apiPlayerGetSelfObjects, RDPlayerGetSelfObjects> web = new DkWebJSON<apiPlayerGetSelfObjects, RDPlayerGetSelfObjects>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Player_GetSelfObjects>(web.rp, coPlayerGetSelfObjects());

            // The success branch is empty, so a successful call only updates server time; the body
            // is not stored anywhere by this method.
            if (web.rp.code == GD.httpPacket.success)
            {
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerGetSelfObjects());
        }
    }

    //////////////////////////////////////////////////////////////////

    public IEnumerator coPlayerGetPlayerObjects(string player_id, Action<List<PlayerData>> cb)
    {
        string url = "player/getPlayerObjects";

        if (!CheckInternetReachability(coPlayerGetPlayerObjects(player_id, cb)))
            yield break;

        DkWebJSON<apiPlayerGetPlayerObjects, RDPlayerGetPlayerObjects> web = new DkWebJSON<apiPlayerGetPlayerObjects, RDPlayerGetPlayerObjects>();
        // Under the Release view tag, the parameters are copied into an RQ object, serialized with
        // GD.GetJsonData and added encrypted. Other view tags send the same value as a plain form
        // field with the same name. The other methods in this file repeat this split.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQPlayerGetPlayerObjects data = new RQPlayerGetPlayerObjects();
            data.player_id_array = player_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
            web.AddField("player_id_array", player_id);

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Player_GetPlayerObjects>(web.rp, coPlayerGetPlayerObjects(player_id, cb));

            // The callback runs only on a success code and only when non-null; maintenance, error
            // codes and a missing response never invoke it, so a caller must not wait on it
            // unconditionally.
            if (web.rp.code == GD.httpPacket.success && cb != null)
            {
                cb(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerGetPlayerObjects(player_id, cb));
        }
    }
    // ================================================================
    // pvp
    // ================================================================

    //pvp/updateTargetList
    public IEnumerator coPvpUpdateTargetList()
    {
        // Asks the server for a new set of PvP opponents; the response carries players, decks and
        // the cost of the next refresh.
        string url = "pvp/updateTargetList";

        if (!CheckInternetReachability(coPvpUpdateTargetList()))
            yield break;

        DkWebJSON<apiPvpUpdateTargetList, RDPvpUpdateTargetList> web = new DkWebJSON<apiPvpUpdateTargetList, RDPvpUpdateTargetList>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Pvp_UpdateTargetList>(web.rp, coPvpUpdateTargetList());

            if (web.rp.code == GD.httpPacket.success)
            {
				// A nested IEnumerator yielded directly runs to completion inside this coroutine,
				// so home data is reloaded before the target data is written and before the screen
				// redraws.
				yield return coHomeIndex(true);
                MonoSingleton<PvPDataProcess>.Instance.SetPlayers(web.rp.body.data.targetPlayers);
                MonoSingleton<PvPDataProcess>.Instance.SetDecks(web.rp.body.data.targetDeck);
                // The cost of the next list refresh is stored on MainData, where the PvP top
                // screen can read it during the refresh below.
                MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin = web.rp.body.data.nextUsePfCoin;

                // The refresh is skipped when the screen manager returns no PvPTopScreen.
                PvPTopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PvPTopScreen>();
                if (scr != null)
                {
                    scr.RefreshScreen();
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPvpUpdateTargetList());
        }
    }

    /// <summary>
    /// Loads the player's colosseum battle record and hands the same body data to both the
    /// battle-history popup and the battle-result popup, each only if the popup manager returns it;
    /// nothing is stored in a data-process singleton.
    /// </summary>
    public IEnumerator coPvpGetColosseoPersonalRecord()
    {
        string url = "pvp/getColosseoPersonalRecord";

        if (!CheckInternetReachability(coPvpGetColosseoPersonalRecord()))
            yield break;

        DkWebJSON<apiPvpGetColosseoPersonalRecord, RDPvpGetColosseoPersonalRecord> web = new DkWebJSON<apiPvpGetColosseoPersonalRecord, RDPvpGetColosseoPersonalRecord>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Pvp_GetColosseoPersonalRecord>(web.rp, coPvpGetColosseoPersonalRecord());

            if (web.rp.code == GD.httpPacket.success)
            {
                UIPopup_PvPBattleHistory popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup<UIPopup_PvPBattleHistory>(PopupType.PvPBattleHistory);
                if (popup != null)
                {
                    popup.SetData(web.rp.body.data);
                }

                UIPopup_PvPBattleResult resultPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup<UIPopup_PvPBattleResult>(PopupType.PvPBattleResult);
                if (resultPopup != null)
                {
                    resultPopup.SetData(web.rp.body.data);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPvpGetColosseoPersonalRecord());
        }
    }

    /// <summary>
    /// Reports a finished colosseum fight with its state, seed and force values and keeps the
    /// server's verdict. No screen is touched, so callers read PvPDataProcess.CurrentResult after
    /// yielding this coroutine.
    /// </summary>
    public IEnumerator coPvpColosseoResult(int state, int seed, int force)
    {
        string url = "pvp/colosseoResult";

        if (!CheckInternetReachability(coPvpColosseoResult(state, seed, force)))
            yield break;

        DkWebJSON<apiPvpColosseoResult, RDPvpColosseoResult> web = new DkWebJSON<apiPvpColosseoResult, RDPvpColosseoResult>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQPvpColosseoResult data = new RQPvpColosseoResult();
            data.state = state;
            data.seed = seed;
            data.force = force;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("state", state);
            web.AddField("seed", seed);
            web.AddField("force", force);
        }
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Pvp_ColosseoResult>(web.rp, coPvpColosseoResult(state, seed, force));

            if (web.rp.code == GD.httpPacket.success)
            {
                // Assignment replaces any earlier result, so CurrentResult always reflects the
                // most recent successful call.
                MonoSingleton<PvPDataProcess>.Instance.CurrentResult = web.rp.body.data;
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPvpColosseoResult(state, seed, force));
        }
    }

    /// <summary>
    /// Adds colosseum points with no request fields, then applies the returned player data, ranking
    /// info, point caps and refresh cost, and redraws the PvP top and battle-ready screens if
    /// either is present.
    /// </summary>
    public IEnumerator coPvpAddColosseoPoint()
    {
        string url = "pvp/addColosseoPoint";

        if (!CheckInternetReachability(coPvpAddColosseoPoint()))
            yield break;

        DkWebJSON<apiPvpAddColosseoPoint, RDPvpAddColosseoPoint> web = new DkWebJSON<apiPvpAddColosseoPoint, RDPvpAddColosseoPoint>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Pvp_AddColosseoPoint>(web.rp, coPvpAddColosseoPoint());

            if (web.rp.code == GD.httpPacket.success)
            {
				// Home data is reloaded before the response fields are applied, so values written
				// below are not overwritten by that reload's later steps in this method.
				yield return coHomeIndex(true);
                MonoSingleton<AccountManager>.Instance.SetMyPageDataOnly(web.rp.body.data.playerData);
                MonoSingleton<PvPDataProcess>.Instance.SetMyDataInfo(web.rp.body.data.ranking);
				MonoSingleton<PvPDataProcess>.Instance.MainData.maxPoint = web.rp.body.data.maxPoint;
				// maxRecoveryCount is filled from the response field named maxRecoveryPoint.
				MonoSingleton<PvPDataProcess>.Instance.MainData.maxRecoveryCount = web.rp.body.data.maxRecoveryPoint;
				MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin = web.rp.body.data.nextUsePfCoin;

                PvPTopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PvPTopScreen>();
                if (scr != null)
                {
                    scr.SetDetailData();
                }

                // Both screens are updated independently; either, both or neither may be returned
                // by the screen manager.
                PvPBattleReady scrBattleReady = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PvPBattleReady>();
                if (scrBattleReady != null)
                {
                    scrBattleReady.SetDetailData();
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPvpAddColosseoPoint());
        }
    }

    // ================================================================
    // shop
    // ================================================================

    public IEnumerator coShopGetShopListObjects()
    {
        // Fetches the list of shops and stores it via SetShopList; no screen is refreshed here.
        string url = "shop/getShopListObjects";

        if (!CheckInternetReachability(coShopGetShopListObjects()))
            yield break;

        DkWebJSON<apiShopGetShopListObjects, RDShopGetShopListObjects> web = new DkWebJSON<apiShopGetShopListObjects, RDShopGetShopListObjects>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Shop_GetShopListObjects>(web.rp, coShopGetShopListObjects());

            if (web.rp.code == GD.httpPacket.success)
            {
                MonoSingleton<ShopDataProcess>.Instance.SetShopList(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coShopGetShopListObjects());
        }
    }

    /// <summary>
    /// refreshScrollIndex is not sent to the server; it is only forwarded to
    /// ShopScreen.RefreshShopItemList after the item data is stored.
    /// </summary>
    public IEnumerator coShopGetShopObjects(string shopType, int refreshScrollIndex = 0)
    {
        string url = "shop/getShopObjects";

        // The retry instances here and below are built from shopType only, so a rerun uses the
        // default scroll index 0.
        if (!CheckInternetReachability(coShopGetShopObjects(shopType)))
            yield break;

        DkWebJSON<apiShopGetShopObjects, RDShopGetShopObjects> web = new DkWebJSON<apiShopGetShopObjects, RDShopGetShopObjects>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQShopGetShopObjects data = new RQShopGetShopObjects();
            data.type = shopType;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
            web.AddField("type", shopType);

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Shop_GetShopObjects>(web.rp, coShopGetShopObjects(shopType));

            if (web.rp.code == GD.httpPacket.success)
            {
                // Current shop items are replaced before the screen redraw so the list reads the
                // new data.
                MonoSingleton<ShopDataProcess>.Instance.SetCurrentShopItemData(web.rp.body.data);

                ShopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<ShopScreen>();
                if (scr != null)
                {
                    scr.RefreshShopItemList(refreshScrollIndex);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coShopGetShopObjects(shopType));
        }
    }

    /// <summary>
    /// Buys the item at array_index in the given shop. The index is sent as shop_item_num. The
    /// scroll index only controls the redraw afterward, and retry instances fall back to index 0.
    /// </summary>
    public IEnumerator coShopBuyShopItem(string shopType, int array_index, int refreshScrollIndex = 0)
    {
        string url = "shop/buyShopItem";

        if (!CheckInternetReachability(coShopBuyShopItem(shopType, array_index)))
            yield break;

        DkWebJSON<apiShopBuyShopItem, RDShopBuyShopItem> web = new DkWebJSON<apiShopBuyShopItem, RDShopBuyShopItem>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQShopBuyShopItem data = new RQShopBuyShopItem();
            data.type = shopType;
            data.shop_item_num = array_index;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("type", shopType);
            web.AddField("shop_item_num", array_index);
        }

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Shop_BuyShopItem>(web.rp, coShopBuyShopItem(shopType, array_index));

            if (web.rp.code == GD.httpPacket.success)
            {
                // Reloads run one after another inside this coroutine. Home data comes first, then
                // the item list with an empty string argument, then this shop's items. The
                // shop-items call itself already refreshes ShopScreen at refreshScrollIndex.
                yield return coHomeIndex(true);
				yield return coPlayerGetItemList(string.Empty);
                yield return coShopGetShopObjects(shopType, refreshScrollIndex);

                // The header is refreshed only after all three reloads have finished, so it shows
                // post-purchase values.
                MonoStaticUI<UIStaticHeader>.Instance.Refresh();

                ShopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<ShopScreen>();
                if (scr != null)
                {
                    // The list is redrawn a second time at the same index after the header
                    // refresh; the earlier redraw happened inside coShopGetShopObjects.
                    scr.RefreshShopItemList(refreshScrollIndex);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coShopBuyShopItem(shopType, array_index));
        }
    }

    /// <summary>
    /// Refreshes the item lineup of one shop. The response body is applied directly as the current
    /// shop item data, so no separate item fetch follows.
    /// </summary>
    public IEnumerator coShopUpdateList(string shopType)
    {
        string url = "shop/updateList";

        if (!CheckInternetReachability(coShopUpdateList(shopType)))
            yield break;

        DkWebJSON<apiShopUpdateList, RDShopUpdateList> web = new DkWebJSON<apiShopUpdateList, RDShopUpdateList>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQShopUpdateList data = new RQShopUpdateList();
            data.type = shopType;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
            web.AddField("type", shopType);

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Shop_UpdateList>(web.rp, coShopUpdateList(shopType));

            if (web.rp.code == GD.httpPacket.success)
            {
                // Home data is reloaded before the new lineup is stored.
                yield return coHomeIndex(true);
                MonoSingleton<ShopDataProcess>.Instance.SetCurrentShopItemData(web.rp.body.data);

                ShopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<ShopScreen>();
                if (scr != null)
                {
                    // Called without an index, so the method's default scroll index applies.
                    scr.RefreshShopItemList();
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coShopUpdateList(shopType));
        }
    }

    // ================================================================
    // mission
    // ================================================================
    public IEnumerator coMissionGetPlayerMissionList()
    {
        // Same tutorial gate as coPvpTop: before the complete phase, the mission list is neither
        // requested nor changed, and callers that yield this coroutine get back immediately.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            yield break;

        string url = "mission/getPlayerMissionList";

        if (!CheckInternetReachability(coMissionGetPlayerMissionList()))
            yield break;

        DkWebJSON<apiMissionGetPlayerMissionList, RDMissionGetPlayerMissionList> web = new DkWebJSON<apiMissionGetPlayerMissionList, RDMissionGetPlayerMissionList>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Mission_GetPlayerMissionList>(web.rp, coMissionGetPlayerMissionList());

            if (web.rp.code == GD.httpPacket.success)
            {
                // The whole mission list in MissionDataProcess is replaced by the response data.
                MonoSingleton<MissionDataProcess>.Instance.SetMissionList(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coMissionGetPlayerMissionList());
        }
    }

    /// <summary>
    /// Claims mission rewards. mission_id is sent in the field named mission_ids, and the same
    /// string is passed to the reward popup.
    /// </summary>
    public IEnumerator coMissionGetIncentive(string mission_id)
    {
        string url = "mission/getIncentive";

        if (!CheckInternetReachability(coMissionGetIncentive(mission_id)))
            yield break;

        DkWebJSON<apiMissionGetIncentive, RDMissionGetIncentive> web = new DkWebJSON<apiMissionGetIncentive, RDMissionGetIncentive>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQMissionGetIncentive data = new RQMissionGetIncentive();
            data.mission_ids = mission_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
            web.AddField("mission_ids", mission_id);

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Mission_GetIncentive>(web.rp, coMissionGetIncentive(mission_id));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The level is read before any reload so a change caused by this claim can be
                // detected. For example, prev_level 12 and a level of 13 after coHomeIndex show
                // the level-up popup with 12 and 13. An unchanged level shows no popup.
                int prev_level = MonoSingleton<AccountManager>.Instance.MyPageData.level;

                // The mission list is reloaded first, then home data; both finish before any
                // screen or popup is touched.
                yield return coMissionGetPlayerMissionList();
                yield return coHomeIndex(true);

                // The header is null-checked here, unlike in coShopBuyShopItem, so this path
                // tolerates no header instance.
                if (MonoStaticUI<UIStaticHeader>.Instance != null)
                    MonoStaticUI<UIStaticHeader>.Instance.Refresh();

                MissionScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MissionScreen>();
                if (scr != null)
                {
                    scr.RefreshScreen();
                }

                // The alchemy screen is refreshed as well when it is returned, since claimed
                // rewards can change what it shows.
                AlchemyScreen scrAlchemy = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<AlchemyScreen>();
                if (scrAlchemy != null)
                {
                    scrAlchemy.RefreshScreen();
                }

                {
                    // The reward popup is opened on every successful claim, and before the
                    // level-up popup, whatever the level comparison gives.
                    UIPopup_MissionGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_MissionGetAll>(PopupType.MissionGetAll, true, false);
                    if (popup != null)
                    {
                        popup.Set(web.rp.body.data, mission_id);
                    }
                }

                int cur_level = MonoSingleton<AccountManager>.Instance.MyPageData.level;

                if (prev_level != cur_level)
                {
                    UIPopup_PlayerLvup popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PlayerLvup>(PopupType.PlayerLvup, true, false);
                    if (popup != null)
                    {
                        // The level-up popup also receives the action point maximum read after the
                        // reload; the sound plays only when the popup was returned.
                        popup.Set(prev_level, cur_level, MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max);
                        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("ui_level_up");
                    }
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coMissionGetIncentive(mission_id));
        }
    }

    // ================================================================
    // vip
    // ================================================================

    public IEnumerator coVipTop()
    {
        // Fetches VIP status and stores the player's VIP data and the data for the next VIP tier
        // in VipDataProcess.
        string url = "vip/top";

        if (!CheckInternetReachability(coVipTop()))
            yield break;

        DkWebJSON<apiVipTop, RDVipTop> web = new DkWebJSON<apiVipTop, RDVipTop>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Vip_Top>(web.rp, coVipTop());

            if (web.rp.code == GD.httpPacket.success)
            {
                MonoSingleton<VipDataProcess>.Instance.setPlayerData(web.rp.body.data.playerData);
                MonoSingleton<VipDataProcess>.Instance.setNextVipData(web.rp.body.data.next_vip_data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coVipTop());
        }
    }

    /// <summary>
    /// _nBuyCount is never added to the request, so the server gets no fields; the count is only
    /// shown by the completion popup.
    /// </summary>
    public IEnumerator coPlayerAddActionPoint(int _nBuyCount)
    {
        string url = "player/addActionPoint";

        if (!CheckInternetReachability(coPlayerAddActionPoint(_nBuyCount)))
            yield break;

        DkWebJSON<apiVipAddActionPoint, RDVipAddActionPoint> web = new DkWebJSON<apiVipAddActionPoint, RDVipAddActionPoint>();
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Vip_AddActionPoint>(web.rp, coPlayerAddActionPoint(_nBuyCount));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The reload brings in the new action points before the header and the quest area
                // screen redraw.
                yield return coHomeIndex(true);

                if (MonoStaticUI<UIStaticHeader>.Instance != null)
                    MonoStaticUI<UIStaticHeader>.Instance.Refresh();

                QuestAreaInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaInfoScreen>();
                if (scr != null)
                    scr.RefreshScreen();

                {
                    // The completion popup opens after the redraws, on every successful purchase.
                    UIPopup_BuyCompleteAP popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BuyCompleteAP>(PopupType.BuyCompleteAP, true, false);
                    if (popup != null)
                    {
                        popup.Set(_nBuyCount);
                    }
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerAddActionPoint(_nBuyCount));
        }
    }

    // ================================================================
    // unit
    // ================================================================

    public IEnumerator coUnitFealtyUp(string unitarray, Action<string> cb = null)
    {
        // unitarray is sent as playerUnitIdArray in its given string form and is handed back
        // unchanged to the callback.
        string url = "unit/fealtyUp";

        if (!CheckInternetReachability(coUnitFealtyUp(unitarray, cb)))
            yield break;

        DkWebJSON<apiUnitFealtyUp, RDUnitFealtyUp> web = new DkWebJSON<apiUnitFealtyUp, RDUnitFealtyUp>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQUnitFealtyUp data = new RQUnitFealtyUp();
            data.playerUnitIdArray = unitarray;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
            web.AddField("playerUnitIdArray", unitarray);

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Unit_FealtyUp>(web.rp, coUnitFealtyUp(unitarray, cb));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The response data is processed by MyPageScreen only when that screen is
                // returned; otherwise it is not stored here.
                MyPageScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
                if (scr != null)
                    scr.UnitFealtyUpProcess(web.rp.body.data);

                if (cb != null)
                    cb(unitarray);
            }
            else if (cb != null)
            {
                cb(unitarray);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitFealtyUp(unitarray, cb));
        }
    }

    // ================================================================
    // debug
    // ================================================================

    public IEnumerator coDebugUnitGrant(int unit_id)
    {
        // Asks the server to grant the unit with unit_id. On success, the player's unit objects
        // are reloaded so the new unit appears locally.
        string url = "debug/unitGrant";

        if (!CheckInternetReachability(coDebugUnitGrant(unit_id)))
            yield break;

        DkWebJSON<apiDebugUnitGrant, RDDebugUnitGrant> web = new DkWebJSON<apiDebugUnitGrant, RDDebugUnitGrant>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQDebugUnitGrant data = new RQDebugUnitGrant();
            data.unit_id = unit_id;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
            web.AddField("unit_id", unit_id);

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Debug_UnitGrant>(web.rp, coDebugUnitGrant(unit_id));

            if (web.rp.code == GD.httpPacket.success)
            {
                yield return coUnitGetPlayerUnitObjects();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDebugUnitGrant(unit_id));
        }
    }

    // ================================================================
    // rank
    // ================================================================

    public IEnumerator coRankGetList(int nType, int _nTargetID = 0)
    {
        // nType selects the ranking sent as type, and _nTargetID, which defaults to 0, is sent as
        // target_id; retries reuse both values.
        string url = "ranking/getList";

        if (!CheckInternetReachability(coRankGetList(nType, _nTargetID)))
            yield break;

        DkWebJSON<apiRankGetList, RDRankGetList> web = new DkWebJSON<apiRankGetList, RDRankGetList>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            RQRankGetList data = new RQRankGetList();
            data.type = nType;
            data.target_id = _nTargetID;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("type", nType);
            web.AddField("target_id", _nTargetID);
        }

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Rank_GetList>(web.rp, coRankGetList(nType, _nTargetID));


            if (web.rp.code == GD.httpPacket.success)
            {
                // The self and top entries are written into the ranking screen separately, under
                // their own menu types, only when that screen is returned.
                RankingScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<RankingScreen>();

                if (screen != null)
                {
                    screen.setRank(web.rp.body.data.self, RankingScreen.TopMenuType.Self);
                    screen.setRank(web.rp.body.data.top, RankingScreen.TopMenuType.Top);
                }

                // The auction ranking popup opens only when GachaScreen is returned. It receives
                // the whole body data, so the same request serves both the ranking screen and that
                // popup.
                GachaScreen gs = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaScreen>();

                if (gs != null)
                {
                    UIPopup_AuctionRanking popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AuctionRanking>(PopupType.AuctionRanking, true, false);
                    if (popup != null)
                        popup.Set(web.rp.body.data);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coRankGetList(nType, _nTargetID));
        }
    }
}
