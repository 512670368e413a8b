/*
 * Sends unit and equipment requests from the APIRequest singleton as coroutines and applies each
 * server reply to the local data singletons and any open screens. Every method runs the same
 * sequence. It builds a typed DkWebJSON, fills it as an encrypted JSON body in Release or as plain
 * fields otherwise, and awaits Parse. It then records server time, stops on maintenance, and
 * reports a non-success code through OnError with a fresh copy of itself for retry. Only after
 * that does it apply the body. The set and detach calls go on to chain into
 * coUnitGetPlayerUnitEquipList or screen refreshes, so callers that yield on them resume only
 * after local state and UI have been brought in line with the reply.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using System;

public partial class APIRequest : MonoSingleton<APIRequest>
{
    // 유닛 승급
    public IEnumerator coUnitPowerUp(int unit_id, Action<int> cbEnd)
    {
        string url = "unit/powerUp";
        // The check gets a new, unstarted copy of this same call so it can rerun the whole request
        // later; when it returns false this run ends without sending anything.
        if (!CheckInternetReachability(coUnitPowerUp(unit_id, cbEnd)))
            yield break;

        DkWebJSON<apiUnitPowerUp, RDUnitPowerUp> web = new DkWebJSON<apiUnitPowerUp, RDUnitPowerUp>();
        // Release sends the request object serialized to JSON and encrypted, while other view tags
        // post each field as plain form data, so both branches must carry the same field names and
        // values.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitPowerUp();
            reqData.player_unit_id = unit_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
        }

        // Waits until the request is done; if web.rp is still null afterwards, the else branch
        // reports web.GlobalErrorMsg instead of a server code.
        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            // Server time is taken from every reply that arrived, before the maintenance and code
            // checks, so failed calls also update the clock.
            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            // A maintenance reply ends the coroutine here, skipping OnError, the item reload and
            // cbEnd.
            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // OnError does not stop this coroutine; execution carries on to the next step even
                // on a failure code.
                OnError<Unit_PowerUp>(web.rp, coUnitPowerUp(unit_id, cbEnd));
            }

            // The unit_enhancement item list is reloaded whenever a non-maintenance reply arrived,
            // on failure as well as success, and it is awaited before the unit data and callback
            // below.
            yield return coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.unit_enhancement));

            if (web.rp.code == GD.httpPacket.success)
            {
                // The unit's after-state from the reply is added to or refreshes the cached
                // character, then cbEnd gets 1; on a failure code cbEnd is never called.
                MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(web.rp.body.data.after);
                if (cbEnd != null) cbEnd(1);
            }
        }
        else
        {
            // No reply was parsed, so the retry copy goes to the URL-based OnError overload with
            // the transport message.
            OnError(url, web.GlobalErrorMsg, coUnitPowerUp(unit_id, cbEnd));
        }
    }

    // 장비 목록
    public IEnumerator coPlayerGetEquipmentList()
    {
        // The whole call is skipped until the tutorial is complete, so no equipment list is
        // fetched during it.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            yield break;

        string url = "player/getEquipmentList";
        if (!CheckInternetReachability(coPlayerGetEquipmentList()))
            yield break;

        // No request fields are added before Parse.
        DkWebJSON<apiPlayerEquipmentList, RDPlayerEquipmentList> web = new DkWebJSON<apiPlayerEquipmentList, RDPlayerEquipmentList>();

        yield return StartCoroutine(web.Parse(url	, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<Player_EquipmentList>(web.rp, coPlayerGetEquipmentList());
            }


            if (web.rp.code == GD.httpPacket.success)
            {
                // The reply body is passed whole to the equipment store on success; nothing is
                // merged here.
                MonoSingleton<EquipmentDataProcess>.Instance.ResetEquipList(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerGetEquipmentList());
        }
    }


    public IEnumerator coUnitGetPlayerUnitEquipList(string unit_id, int nType = 1, Action<List<PlayerUnitEquipment>> cbResponse = null)
    {
        // Like the full equipment list, this is skipped until the tutorial is complete.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            yield break;

        string url = "unit/getPlayerUnitEquipList";
        if (!CheckInternetReachability(coUnitGetPlayerUnitEquipList(unit_id, nType, cbResponse)))
            yield break;

        DkWebJSON<apiUnitGetPlayerUnitEquipList, RDUnitGetPlayerUnitEquipList> web = new DkWebJSON<apiUnitGetPlayerUnitEquipList, RDUnitGetPlayerUnitEquipList>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitGetPlayerUnitEquipList();
            // unit_id is a comma-separated string of player unit ids and is sent unchanged; the
            // same string is split again below to apply the reply.
            reqData.playerUnitIdArray = unit_id;
            reqData.type = nType;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("playerUnitIdArray", unit_id);
            web.AddField("type", nType);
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
                OnError<Unit_GetPlayerUnitEquipList>(web.rp, coUnitGetPlayerUnitEquipList(unit_id, nType));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // nType decides where the reply goes: 1 stores it as each listed unit's current
                // equipment list, while 0 stores it as the equipped list and also hands it to
                // cbResponse. Any other value still sends the request but applies nothing.
                if (nType == 1)
                {
                    // Example: "12,34," splits into "12", "34" and an empty piece. The empty piece
                    // is skipped, and units 12 and 34 each receive the whole reply list rather
                    // than a per-unit slice. Any other non-numeric piece makes int.Parse throw.
                    string[] dataArray = unit_id.Split(',');
                    for (int i = 0; i < dataArray.Length; i++)
                    {
						if (dataArray[i].Length == 0)
							continue;
						
                        int select_unit_id = int.Parse(dataArray[i]);

                        UnitData unitdata = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(select_unit_id);
                        // Ids with no cached unit are skipped without any message.
                        if (unitdata != null)
                        {
                            unitdata.SetCurrentEquipList(web.rp.body.data.playerUnitEquipment);
                        }
                    }
                }
                else if (nType == 0)
                {
                    string[] dataArray = unit_id.Split(',');
                    for (int i = 0; i < dataArray.Length; i++)
                    {
						if (dataArray[i].Length == 0)
							continue;
						
                        int select_unit_id = int.Parse(dataArray[i]);

                        UnitData unitdata = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(select_unit_id);
                        if (unitdata != null)
                        {
                            unitdata.SetEquippedList(web.rp.body.data.playerUnitEquipment);                            
                        }
                    }

					// cbResponse runs only for type 0 and only on a success code, so on failure a
					// caller waiting on it gets no call.
					if(cbResponse != null)
						cbResponse(web.rp.body.data.playerUnitEquipment);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitGetPlayerUnitEquipList(unit_id, nType, cbResponse));
        }
    }


    public IEnumerator coUnitSetEquipment(int unit_id, int equipment_id, Action<int> cbEnd)
    {
        string url = "unit/setEquipment";
        if (!CheckInternetReachability(coUnitSetEquipment(unit_id, equipment_id, cbEnd)))
            yield break;

        DkWebJSON<apiUnitSetEquipment, RDUnitSetEquipment> web = new DkWebJSON<apiUnitSetEquipment, RDUnitSetEquipment>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitSetEquipment();
            reqData.player_unit_id = unit_id;
            reqData.player_equipment_id = equipment_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
            web.AddField("player_equipment_id", equipment_id);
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
                OnError<Unit_SetEquipment>(web.rp, coUnitSetEquipment(unit_id, equipment_id, cbEnd));
            }


            if (web.rp.code == GD.httpPacket.success)
            {
                // The equip sound plays on every success code, before the equipment id is checked.
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("equipment");
                // A success reply whose equipment id is 0 is treated as a failed attach: the
                // failure message is shown and cbEnd is not called.
                if (web.rp.body.data.playerEquipment.id != 0)
                {
                    // Both the equipment entry and the unit link are updated locally before the
                    // type-0 refetch below, so cached data is current even before the server list
                    // returns.
                    MonoSingleton<EquipmentDataProcess>.Instance.UpdatePlayerEquipment(web.rp.body.data.playerEquipment);
                    MonoSingleton<EquipmentDataProcess>.Instance.SetPlayerUnitEquipment(web.rp.body.data.playerUnitEquipment);

                    // Refetches only this unit's equipped list with type 0, and waits for it so
                    // the screen refresh that follows reads the new list.
                    yield return coUnitGetPlayerUnitEquipList(SB.Str(unit_id), 0);
                    Debug.Log("완료 ID : " + equipment_id);
                    // The character info screen is refreshed only when it is currently open, and
                    // that refresh is awaited before cbEnd(1).
                    CharInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<CharInfoScreen>();
                    if (scr != null)
                    {
                        yield return scr.RefreshScreen();
                    }

                    if (cbEnd != null)
                        cbEnd(1);
                }
                else
                {
                    MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_failed_equipment"));
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitSetEquipment(unit_id, equipment_id, cbEnd));
        }
    }

    public IEnumerator coUnitSetEquipments(int unit_id, string player_equipment_ids, Action<int> cbEnd = null)
    {
        string url = "unit/setEquipments";

        DkWebJSON<apiUnitSetEquipments, RDUnitSetEquipments> web = new DkWebJSON<apiUnitSetEquipments, RDUnitSetEquipments>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitSetEquipments();
            reqData.player_unit_id = unit_id;
            reqData.player_equipment_ids = player_equipment_ids;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
            web.AddField("player_equipment_ids", player_equipment_ids);
        }

        yield return StartCoroutine(web.Parse(url	, encryptData: true));
        // Logged after Parse returns, whatever the outcome.
        Debug.Log("장비 장착 : " + unit_id + " : " + player_equipment_ids);

        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                OnError<UnitSetEquipments>(web.rp, coUnitSetEquipments(unit_id, player_equipment_ids));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("equipment");
                // Each reply entry is applied on its own. An entry with equipment id 0 shows the
                // failure message without stopping the loop, so several failures can open several
                // message boxes while the other entries still apply.
                for (int i = 0; i < web.rp.body.data.Count; i++)
                {
                    if (web.rp.body.data[i].playerEquipment.id != 0)
                    {
                        MonoSingleton<EquipmentDataProcess>.Instance.UpdatePlayerEquipment(web.rp.body.data[i].playerEquipment);
                        MonoSingleton<EquipmentDataProcess>.Instance.SetPlayerUnitEquipment(web.rp.body.data[i].playerUnitEquipment);
                    }
                    else
                    {
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_failed_equipment"));
                    }
                }
                // The refetch, screen refresh and cbEnd(1) follow every success code, even when
                // some or all entries failed.
                yield return coUnitGetPlayerUnitEquipList(SB.Str(unit_id), 0);

                CharInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<CharInfoScreen>();
                if (scr != null)
                {
                    yield return scr.RefreshScreen();
                }

                if (cbEnd != null)
                    cbEnd(1);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitSetEquipments(unit_id, player_equipment_ids));
        }
    }
    

    public IEnumerator coUnitDetachEquipment(int unit_id, int equipment_id, EquipItemIcon icon = null, Action<EquipItemIcon> cbEnd = null, Action<PlayerUnitEquipment> cbEndData = null)
    {
        string url = "unit/detachEquipment";
        if (!CheckInternetReachability(coUnitDetachEquipment(unit_id, equipment_id, icon, cbEnd, null)))
            yield break;

        DkWebJSON<apiUnitDetachEquipment, RDUnitDetachEquipment> web = new DkWebJSON<apiUnitDetachEquipment, RDUnitDetachEquipment>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitDetachEquipment();
            reqData.player_unit_id = unit_id;
            reqData.player_equipment_id = equipment_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
            web.AddField("player_equipment_id", equipment_id);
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
                OnError<Unit_DetachEquipment>(web.rp, coUnitDetachEquipment(unit_id, equipment_id, icon, cbEnd));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Order matters: the equipment entry is updated, then the unit link is removed
                // from the reply data, then setUnitEquipRelease clears the pairing using the ids
                // passed in rather than the reply's ids.
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("equipment");
                MonoSingleton<EquipmentDataProcess>.Instance.UpdatePlayerEquipment(web.rp.body.data.playerEquipment);
                MonoSingleton<EquipmentDataProcess>.Instance.DetachPlayerUnitEquipment(web.rp.body.data.playerUnitEquipment);

                MonoSingleton<EquipmentDataProcess>.Instance.setUnitEquipRelease(unit_id, equipment_id);
                // The icon is marked unequipped before cbEnd runs, so the callback receives it
                // already in its new state.
                if (icon != null)
                    icon.setEquip(false);
                if (cbEnd != null)
                    cbEnd(icon);
                if (cbEndData != null)
                    cbEndData(web.rp.body.data.playerUnitEquipment);
                // The equipment screen refresh runs last, after both callbacks, and only if that
                // screen is open.
                EquipmentScreen AcceEquip = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<EquipmentScreen>();
                if (AcceEquip != null)
                {
                    yield return AcceEquip.RefreshScreen();
                }
            }
            else
            {
                // A failure code reaches here after OnError, and both callbacks get null. When no
                // reply was parsed at all, neither callback runs.
                if (cbEnd != null)
                    cbEnd(null);
                if (cbEndData != null)
                    cbEndData(null);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitDetachEquipment(unit_id, equipment_id, icon, cbEnd));
        }
    }

    public IEnumerator coUnitDetachEquipments(int unit_id, string player_equipment_ids)
    {
        string url = "unit/detachEquipments";
        if (!CheckInternetReachability(coUnitDetachEquipments(unit_id, player_equipment_ids)))
            yield break;

        DkWebJSON<apiUnitDetachEquipments, RDUnitDetachEquipments> web = new DkWebJSON<apiUnitDetachEquipments, RDUnitDetachEquipments>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitDetachEquipments();
            reqData.player_unit_id = unit_id;
            reqData.player_equipment_ids = player_equipment_ids;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
            web.AddField("player_equipment_ids", player_equipment_ids);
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
                OnError<UnitDetachEquipments>(web.rp, coUnitDetachEquipments(unit_id, player_equipment_ids));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("equipment");
                // Each reply entry is applied by updating the equipment and then removing its unit
                // link. There is no callback, so callers learn of completion only by yielding on
                // this coroutine.
                for (int i = 0; i < web.rp.body.data.Count; i++)
                {
                    MonoSingleton<EquipmentDataProcess>.Instance.UpdatePlayerEquipment(web.rp.body.data[i].playerEquipment);
                    MonoSingleton<EquipmentDataProcess>.Instance.DetachPlayerUnitEquipment(web.rp.body.data[i].playerUnitEquipment);
                }
                EquipmentScreen AcceEquip = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<EquipmentScreen>();
                if (AcceEquip != null)
                {
                    yield return AcceEquip.RefreshScreen();
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitDetachEquipments(unit_id, player_equipment_ids));
        }
    }

    public IEnumerator coUnitDetachEquipment(PlayerUnitEquipment playerUnitEquipment, Action<PlayerUnitEquipment> cbEnd)
    {
        string url = "unit/detachEquipment";
        DkWebJSON<apiUnitDetachEquipment, RDUnitDetachEquipment> web = new DkWebJSON<apiUnitDetachEquipment, RDUnitDetachEquipment>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitDetachEquipment();
            // Both ids are read from the given link object, so a null argument throws before any
            // request is built.
            reqData.player_unit_id = playerUnitEquipment.player_unit_id;
            reqData.player_equipment_id = playerUnitEquipment.player_equipment_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", playerUnitEquipment.player_unit_id);
            web.AddField("player_equipment_id", playerUnitEquipment.player_equipment_id);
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
                OnError<Unit_DetachEquipment>(web.rp, coUnitDetachEquipment(playerUnitEquipment, cbEnd));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("equipment");
                MonoSingleton<EquipmentDataProcess>.Instance.UpdatePlayerEquipment(web.rp.body.data.playerEquipment);
                MonoSingleton<EquipmentDataProcess>.Instance.DetachPlayerUnitEquipment(web.rp.body.data.playerUnitEquipment);

                // cbEnd receives the caller's own link object rather than the one in the reply; on
                // a failure code it receives null.
                if (cbEnd != null)
                    cbEnd(playerUnitEquipment);

                EquipmentScreen AcceEquip = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<EquipmentScreen>();
                if (AcceEquip != null)
                {
                    yield return AcceEquip.RefreshScreen();
                }
            }
            else
            {
                if (cbEnd != null)
                    cbEnd(null);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitDetachEquipment(playerUnitEquipment, cbEnd));
        }
    }
}
