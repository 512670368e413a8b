/*
 * Each coroutine sends one request for gacha extras, the special shop, the gold exchange or the
 * birthday check, and all follow one path: a reachability check, the form (encrypted in Release
 * builds when there are fields), Parse, storing the server time, a stop on maintenance, then
 * either OnError with a new instance of the same coroutine or a success branch that updates the
 * data singletons. Some success branches run other request coroutines (coHomeIndex,
 * coPlayerGetItemList, coGachaGetGachaObjects) inline before screens refresh and popups open, so
 * what is drawn uses the new data. Callers must start these with StartCoroutine or yield them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gacha extras, special shop, gold exchange and birthday requests.
/// </summary>
public partial class APIRequest : MonoSingleton<APIRequest>
{
    // 뽑기 제공 비율
    public IEnumerator coGachaGetProvision(int gacha_id)
    {
        string url = "gacha/getProvision";
        // The argument is a new instance of this coroutine with the same gacha_id; when the check
        // fails, this instance ends at once and sends nothing.
        if (!CheckInternetReachability(coGachaGetProvision(gacha_id)))
            yield break;

        DkWebJSON<apiGachaGetProvision, RDGachaGetProvision> web = new DkWebJSON<apiGachaGetProvision, RDGachaGetProvision>();
        // In Release the arguments go as one request object turned into JSON and encrypted whole
        // with AddEncrypt; other builds send them as plain form fields with the same names.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQGachaGetProvision();
            reqData.gacha_id = gacha_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("gacha_id", gacha_id);
        }

        // Only the two gacha calls here pass encryptData: true; every other request in this file
        // calls Parse with its defaults.
        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            // These are two separate checks, not if/else: a failing code only goes to OnError with
            // a fresh coroutine, and the store below is skipped.
            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Gacha_GetProvision>(web.rp, coGachaGetProvision(gacha_id));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Read by the pick-up icons and the probability popup by gacha id.
                MonoSingleton<GachaDataProcess>.Instance.setData(gacha_id, web.rp.body.data);
            }
        }
        else
        {
            // A null rp means no parsed reply at all; the error text comes from the web object,
            // not from a response code.
            OnError(url, web.GlobalErrorMsg, coGachaGetProvision(gacha_id));
        }
    }

    // 포인트 상자 보상 받기
    public IEnumerator coGachaReceiveReward(int gacha_id, int mission_id)
    {
        string url = "gacha/receiveReward";
        if (!CheckInternetReachability(coGachaReceiveReward(gacha_id, mission_id)))
            yield break;

        DkWebJSON<apiGachaReceiveReward, RDGachaReceiveReward> web = new DkWebJSON<apiGachaReceiveReward, RDGachaReceiveReward>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQGachaReceiveReward();
            reqData.gacha_id = gacha_id;
            reqData.mission_id = mission_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("gacha_id", gacha_id);
            web.AddField("mission_id", mission_id);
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
                // On failure no reward is shown and nothing is reloaded.
                OnError<Gacha_ReceiveReward>(web.rp, coGachaReceiveReward(gacha_id, mission_id));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Yielding the iterator runs coHomeIndex to its end inside this coroutine, so the
                // account data is fresh before the banner is fetched again.
                yield return coHomeIndex(true);

                // The banner is fetched again so its point box shows the reward as received.
                master_gachaRow gacha = Singleton<TableManager>.Instance.gachaList.GetRow(gacha_id);
                // If the master table has no row for gacha_id, the banner refetch is skipped, but
                // the screen refresh and the reward popup below still happen.
                if (gacha != null)
                    yield return coGachaGetGachaObjects(gacha_id, gacha.gacha_type);

                // The gacha screen is redrawn only when it is open; Get returns null otherwise.
                GachaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GachaScreen>();
                if (scr != null)
                    scr.RefreshScreen();

                // The popup is opened before Set is called; Set gets the reward data and the
                // mission id turned into a string.
                UIPopup_MissionGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_MissionGetAll>(PopupType.MissionGetAll, true, false);
                if (popup != null)
                    popup.Set(web.rp.body.data, SB.Str(mission_id));
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coGachaReceiveReward(gacha_id, mission_id));
        }
    }

    // 이벤트 상점 목록
    public IEnumerator coSpecialShopGetShopListObjects()
    {
        string url = "specialShop/getShopListObjects";
        if (!CheckInternetReachability(coSpecialShopGetShopListObjects()))
            yield break;

        DkWebJSON<apiSpecialShopGetShopListObjects, RDSpecialShopGetShopListObjects> web = new DkWebJSON<apiSpecialShopGetShopListObjects, RDSpecialShopGetShopListObjects>();
        // No field is sent and nothing is encrypted; the whole list of shops goes to
        // ShopDataProcess.
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<SpecialShop_GetShopListObjects>(web.rp, coSpecialShopGetShopListObjects());

            // A non-success reply leaves the stored shop list as it was.
            if (web.rp.code == GD.httpPacket.success)
                MonoSingleton<ShopDataProcess>.Instance.SetSpecialShopList(web.rp.body.data);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coSpecialShopGetShopListObjects());
        }
    }

    // 이벤트 상점 상품 목록
    public IEnumerator coSpecialShopGetShopObjects(int special_shop_id)
    {
        string url = "specialShop/getShopObjects";
        if (!CheckInternetReachability(coSpecialShopGetShopObjects(special_shop_id)))
            yield break;

        DkWebJSON<apiSpecialShopGetShopObjects, RDSpecialShopGetShopObjects> web = new DkWebJSON<apiSpecialShopGetShopObjects, RDSpecialShopGetShopObjects>();
        // Here the field is added first and MakeEncrypt is called afterwards in Release builds,
        // unlike the request-object style of the gacha calls.
        web.AddField("special_shop_id", special_shop_id);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<SpecialShop_GetShopObjects>(web.rp, coSpecialShopGetShopObjects(special_shop_id));

            // Only the reply's item data is handed on; special_shop_id is not passed to
            // ShopDataProcess.
            if (web.rp.code == GD.httpPacket.success)
                MonoSingleton<ShopDataProcess>.Instance.SetSpecialShopItemList(web.rp.body.data);
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coSpecialShopGetShopObjects(special_shop_id));
        }
    }

    // VIP 상점 구매 (유료 스톤)
    public IEnumerator coSpecialShopBuyShopItem(int special_shop_item_pack_id)
    {
        string url = "specialShop/buyShopItem";
        if (!CheckInternetReachability(coSpecialShopBuyShopItem(special_shop_item_pack_id)))
            yield break;

        DkWebJSON<apiSpecialShopBuyShopItem, RDSpecialShopBuyShopItem> web = new DkWebJSON<apiSpecialShopBuyShopItem, RDSpecialShopBuyShopItem>();
        web.AddField("special_shop_item_pack_id", special_shop_item_pack_id);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<SpecialShop_BuyShopItem>(web.rp, coSpecialShopBuyShopItem(special_shop_item_pack_id));

            // The purchase reply is not applied directly; the balances and items are read again
            // from the server before anything redraws.
            if (web.rp.code == GD.httpPacket.success)
            {
                // Stones and items are read again before the shop and header redraw.
                yield return coHomeIndex(true);
                // Both reads finish in order before the header, screen and popup below are
                // touched.
                yield return coPlayerGetItemList(string.Empty);

                // The header may be absent; when present it is refreshed after the reads so it
                // shows the new balance.
                if (MonoStaticUI<UIStaticHeader>.Instance != null)
                    MonoStaticUI<UIStaticHeader>.Instance.Refresh();

                // The VIP shop screen is redrawn only if it is open.
                VipShopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<VipShopScreen>();
                if (scr != null)
                    scr.RefreshScreen();

                // The popup lists the bought items from the reply, marked with GetItemType.Buy.
                UIPopup_ItemGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemGetAll>(PopupType.ItemGetAll, true);
                if (popup != null)
                    popup.Set(GetItemType.Buy, web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coSpecialShopBuyShopItem(special_shop_item_pack_id));
        }
    }

    /// <summary>
    /// Gold bought with stones. add_num is the amount the purchase info offered; it is only shown,
    /// the server gives its own amount.
    /// </summary>
    public IEnumerator coPlayerAddGameCoin(int add_num)
    {
        string url = "player/addGameCoin";
        if (!CheckInternetReachability(coPlayerAddGameCoin(add_num)))
            yield break;

        DkWebJSON<apiPlayerAddGameCoin, RDPlayerAddGameCoin> web = new DkWebJSON<apiPlayerAddGameCoin, RDPlayerAddGameCoin>();
        // No field is sent, so add_num never reaches the server; it only feeds the completion
        // popup further down.
        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            // On failure the header and popup are left untouched.
            if (web.rp.code != GD.httpPacket.success)
                OnError<Player_AddGameCoin>(web.rp, coPlayerAddGameCoin(add_num));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The gold the server added is read back through the home data before the header
                // refreshes.
                yield return coHomeIndex(true);

                if (MonoStaticUI<UIStaticHeader>.Instance != null)
                    MonoStaticUI<UIStaticHeader>.Instance.Refresh();

                UIPopup_BuyCompleteAP popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BuyCompleteAP>(PopupType.BuyCompleteAP, true, false);
                if (popup != null)
                    popup.Set(add_num);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerAddGameCoin(add_num));
        }
    }

    /// <summary>
    /// Registers the birthday of the age check (yyyy-MM-dd HH:mm:ss); once the server has it the
    /// check is passed and the stone shop goes to the store purchase.
    /// </summary>
    public IEnumerator coPlayerUpdateBirthday(string birthday)
    {
        string url = "player/updateBirthday";
        if (!CheckInternetReachability(coPlayerUpdateBirthday(birthday)))
            yield break;

        DkWebJSON<apiPlayerUpdateBirthday, RDPlayerUpdateBirthday> web = new DkWebJSON<apiPlayerUpdateBirthday, RDPlayerUpdateBirthday>();
        // The string is sent as given; no format check happens before the request.
        web.AddField("birthday", birthday);
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
            web.MakeEncrypt();

        yield return StartCoroutine(web.Parse(url));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
                OnError<Player_UpdateBirthday>(web.rp, coPlayerUpdateBirthday(birthday));

            // The only local effect of success is this flag; the birthday itself is not kept on
            // the client here.
            if (web.rp.code == GD.httpPacket.success)
                MonoSingleton<AccountManager>.Instance.setBuyFirstStone(true);
        }
        else
        {
            // A failed request leaves the flag unchanged, so the age check is not marked passed.
            OnError(url, web.GlobalErrorMsg, coPlayerUpdateBirthday(birthday));
        }
    }
}
