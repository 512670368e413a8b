/*
 * Wraps the server calls for units, items and decks as Unity coroutines on the APIRequest
 * singleton, and each one is built the same way. It checks reachability, then builds a request
 * body: one encrypted JSON object in Release view, plain form fields otherwise. It yields on the
 * parse, then handles server time, maintenance and errors before a success branch writes the reply
 * into the shared data processes. Several calls chain others and wait on them: opening a unit
 * reloads the unit list and fragments, grade up and fragment conversion reload fragments, and
 * skill level up reloads use items and home data. Loading the unit list ends by recomputing every
 * unit's power and waiting on the character process's power refresh coroutine. A successful power
 * update clears that process's refresh list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Units, items and decks: the unit list and its power, the unit growth calls (exp items, grade,
/// skill, fragments, opening a unit), the item list and item boxes, the deck, and the debug item
/// grant. Each follows coUnitPowerUp: reachability check, plain or encrypted fields, maintenance
/// check, error box with a retry, then the reply into the data processes.
/// </summary>
public partial class APIRequest : MonoSingleton<APIRequest>
{
    // 유닛 목록
    public IEnumerator coUnitGetPlayerUnitObjects(string playerUnitIdArray = "")
    {
        // The relative path goes to web.Parse and is reused by the transport-level OnError at the
        // end, so both always name the same call.
        string url = "unit/getPlayerUnitObjects";
        // CheckInternetReachability is handed a new instance of this same coroutine with the same
        // argument; when it returns false the call stops before any request is built.
        if (!CheckInternetReachability(coUnitGetPlayerUnitObjects(playerUnitIdArray)))
            yield break;

        DkWebJSON<apiUnitGetPlayerUnitObjects, RDUnitGetPlayerUnitObjects> web = new DkWebJSON<apiUnitGetPlayerUnitObjects, RDUnitGetPlayerUnitObjects>();
        // Release view packs the arguments into one request object that GD.GetJsonData serializes
        // for AddEncrypt; every other view tag sends the same names as plain form fields, so both
        // branches must change together when a field is added.
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitGetPlayerUnitObjects();
            reqData.playerUnitIdArray = playerUnitIdArray;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("playerUnitIdArray", playerUnitIdArray);
        }

        // The parse runs as a started coroutine and is yielded, so web.rp is read only after the
        // reply, or its absence, is known.
        yield return StartCoroutine(web.Parse(url, encryptData: true));

        // A null rp means no parsed reply; that case goes to the string form of OnError with
        // web.GlobalErrorMsg instead of the typed form.
        if (web.rp != null)
        {
            Debug.Log(SB.Str("code:", web.rp.code));

            // Server time is set before the maintenance check, so even a maintenance reply updates
            // the clock.
            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            // On maintenance the coroutine ends with no error box and no data change.
            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            if (web.rp.code != GD.httpPacket.success)
            {
                // The typed OnError gets the reply and a fresh coroutine with the same argument;
                // execution then reaches the success check, which cannot match the same code, so a
                // failed reply changes no local data.
                OnError<Unit_GetPlayerUnitObjects>(web.rp, coUnitGetPlayerUnitObjects(playerUnitIdArray));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The list and each unit's equipment are set first, then every unit's power is
                // worked out again with its equipment and the changed ones are sent
                // (coUnitUpdateTotalPower).
                yield return MonoSingleton<CharacterDataProcess>.Instance.coSetCharDataList(web.rp.body.data);
                // Power is worked out only after coSetCharDataList has finished, so every unit
                // held in CharList at that point is recomputed with its equipment already set.
                foreach (UnitData unit in MonoSingleton<CharacterDataProcess>.Instance.CharList.Values)
                    unit.GetUnitPower();
                // The refresh coroutine is yielded, so whoever waits on this list load resumes
                // only after the power refresh step is done.
                yield return MonoSingleton<CharacterDataProcess>.Instance.coUpdateUnitPowerRefreshList();
            }
        }
        else
        {
            // The retry handed over here repeats the whole load, including the power recomputation
            // and refresh.
            OnError(url, web.GlobalErrorMsg, coUnitGetPlayerUnitObjects(playerUnitIdArray));
        }
    }

    // 유닛 전투력 갱신
    public IEnumerator coUnitUpdateTotalPower(string unitIds, string powerList)
    {
        string url = "unit/updateTotalPower";
        // As above, the reachability check keeps a ready-made call with the same two strings.
        if (!CheckInternetReachability(coUnitUpdateTotalPower(unitIds, powerList)))
            yield break;

        DkWebJSON<apiUnitUpdateTotalPower, RDUnitUpdateTotalPower> web = new DkWebJSON<apiUnitUpdateTotalPower, RDUnitUpdateTotalPower>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitUpdateTotalPower();
            // Both strings are passed through unchanged, with no parsing or checks on this side.
            reqData.playerUnitIdArray = unitIds;
            reqData.totalPowerArray = powerList;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("playerUnitIdArray", unitIds);
            web.AddField("totalPowerArray", powerList);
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
                // The retry reuses the strings captured at the first call, so the powers sent
                // again are those values, not ones recomputed since.
                OnError<Unit_UpdateTotalPower>(web.rp, coUnitUpdateTotalPower(unitIds, powerList));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The server has the queued powers now; a failed send keeps them for the next one.
                MonoSingleton<CharacterDataProcess>.Instance.ClearUnitPowerRefreshList();
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitUpdateTotalPower(unitIds, powerList));
        }
    }

    // 경험치 아이템 사용
    /// <summary>
    /// item_id_array holds "itemId:count" pairs joined by commas. On success the used counts are
    /// taken off the local items, the returned unit replaces the local copy and cbLvUp learns
    /// whether the level rose.
    /// </summary>
    public IEnumerator coUnitUseExpItem(int unit_id, string item_id_array, Action<bool> cbLvUp)
    {
        string url = "unit/useExpItem";
        if (!CheckInternetReachability(coUnitUseExpItem(unit_id, item_id_array, cbLvUp)))
            yield break;

        DkWebJSON<apiUnitUseExpItem, RDUnitUseExpItem> web = new DkWebJSON<apiUnitUseExpItem, RDUnitUseExpItem>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitUseExpItem();
            // unit_id fills player_unit_id, so it is the player's unit instance id that the server
            // matches, as in the other unit calls here.
            reqData.player_unit_id = unit_id;
            reqData.item_id_array = item_id_array;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            // In the plain branch the ints go straight to AddField; the field names match the
            // Release request object's members one for one.
            web.AddField("player_unit_id", unit_id);
            web.AddField("item_id_array", item_id_array);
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
                OnError<Unit_UseExpItem>(web.rp, coUnitUseExpItem(unit_id, item_id_array, cbLvUp));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Local counts are cut from the same item_id_array string that was sent; the reply
                // supplies only the unit, so the item counts follow the request.
                MonoSingleton<ItemDataProcess>.Instance.ConsumeItem(item_id_array);
                // The after copy replaces the local unit before the screen refresh, so
                // CharInfoScreen redraws from the new unit data.
                MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(web.rp.body.data.after);

                // The screen is looked up each time, so the redraw runs only while ScreenManager
                // has a CharInfoScreen; it is yielded, so cbLvUp fires after the redraw.
                CharInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<CharInfoScreen>();
                if (scr != null)
                {
                    yield return scr.RefreshScreen();
                }

                // Level up is a strict compare of after against before: level 5 to 7 gives true, 5
                // to 5 gives false, and a null callback skips the call.
                if (cbLvUp != null)
                    cbLvUp(web.rp.body.data.after.level > web.rp.body.data.before.level);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitUseExpItem(unit_id, item_id_array, cbLvUp));
        }
    }

    // 유닛 등급업
    /// <summary>
    /// Spends the unit's fragments for its next grade step. cbEnd gets true when the grade itself
    /// rose and false when only the sub grade did (GradeUpProgressScreen's two events).
    /// </summary>
    public IEnumerator coUnitGradeUp(int unit_id, Action<bool> cbEnd)
    {
        string url = "unit/gradeUp";
        if (!CheckInternetReachability(coUnitGradeUp(unit_id, cbEnd)))
            yield break;

        DkWebJSON<apiUnitGradeUp, RDUnitGradeUp> web = new DkWebJSON<apiUnitGradeUp, RDUnitGradeUp>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitGradeUp();
            reqData.player_unit_id = unit_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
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
                // The retry carries the same cbEnd, so a retried grade up still reports to the
                // original caller.
                OnError<Unit_GradeUp>(web.rp, coUnitGradeUp(unit_id, cbEnd));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Fragments are reloaded and awaited before the unit is replaced, so when cbEnd
                // runs both the fragment counts and the unit match the reply.
                yield return coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment));

                MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(web.rp.body.data.after);
                // Only grade is compared: grade 3 to 4 gives true, and an unchanged grade gives
                // false whatever else in the unit changed.
                if (cbEnd != null)
                    cbEnd(web.rp.body.data.after.grade > web.rp.body.data.before.grade);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitGradeUp(unit_id, cbEnd));
        }
    }

    // 스킬 레벨업
    public IEnumerator coUnitSkillLvUp(int unit_id, int skill_id, Action<int> cbEnd)
    {
        string url = "unit/skillLvUp";
        if (!CheckInternetReachability(coUnitSkillLvUp(unit_id, skill_id, cbEnd)))
            yield break;

        DkWebJSON<apiUnitSkillLvUp, RDUnitSkillLvUp> web = new DkWebJSON<apiUnitSkillLvUp, RDUnitSkillLvUp>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitSkillLvUp();
            reqData.player_unit_id = unit_id;
            reqData.skill_id = skill_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
            web.AddField("skill_id", skill_id);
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
                OnError<Unit_SkillLvUp>(web.rp, coUnitSkillLvUp(unit_id, skill_id, cbEnd));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The scrolls are use items (the skill tab reads them so) and the cost is gold (home data,
                // which also redraws the header), so both are read again.
                yield return coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item));
                yield return coHomeIndex(false);

                // The unit is replaced only after both reloads, in that order; if a reload fails
                // it goes through its own OnError and ends, and this coroutine still replaces the
                // unit and calls cbEnd.
                MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(web.rp.body.data.after);
                // cbEnd always gets the constant 1 on success and nothing from the reply; on any
                // failure it is not called.
                if (cbEnd != null)
                    cbEnd(1);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitSkillLvUp(unit_id, skill_id, cbEnd));
        }
    }

    // 범용 조각 -> 유닛 조각 변환
    /// <summary>
    /// Trades count of the generic fragment of effect_type (all_around_fragment,
    /// same_grade_fragment or same_class_fragment) for the same count of the unit's own fragment.
    /// </summary>
    public IEnumerator coUnitConvertFragment(int unit_id, string effect_type, int count)
    {
        string url = "unit/convertFragment";
        if (!CheckInternetReachability(coUnitConvertFragment(unit_id, effect_type, count)))
            yield break;

        DkWebJSON<apiUnitConvertFragment, RDUnitConvertFragment> web = new DkWebJSON<apiUnitConvertFragment, RDUnitConvertFragment>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitConvertFragment();
            reqData.player_unit_id = unit_id;
            // effect_type goes out as item_effect_type unchanged; it is not checked here against
            // any list of kinds.
            reqData.item_effect_type = effect_type;
            // count is sent as given, with no lower or upper bound checked on this side.
            reqData.item_count = count;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("player_unit_id", unit_id);
            web.AddField("item_effect_type", effect_type);
            web.AddField("item_count", count);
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
                OnError<Unit_ConvertFragment>(web.rp, coUnitConvertFragment(unit_id, effect_type, count));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Only the fragment list is reloaded; the unit is not replaced from the reply, so
                // the screen redraw works from the fresh fragment counts.
                yield return coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment));

                CharInfoScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<CharInfoScreen>();
                if (scr != null)
                {
                    yield return scr.RefreshScreen();
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitConvertFragment(unit_id, effect_type, count));
        }
    }

    // 조각으로 유닛 획득
    /// <summary>
    /// Opens the unit of the fragment item_id. On success the unit list and the fragments are read
    /// again and cbEnd gets the opened unit's unit_id (the fragment's effect value).
    /// </summary>
    public IEnumerator coUnitOpen(int item_id, Action<int> cbEnd)
    {
        string url = "unit/open";
        if (!CheckInternetReachability(coUnitOpen(item_id, cbEnd)))
            yield break;

        DkWebJSON<apiUnitOpen, RDUnitOpen> web = new DkWebJSON<apiUnitOpen, RDUnitOpen>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitOpen();
            reqData.item_id = item_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("item_id", item_id);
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
                OnError<Unit_Open>(web.rp, coUnitOpen(item_id, cbEnd));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The full unit list reload is awaited first, which also recomputes every unit's
                // power, so the opened unit is in CharList before fragments are read again.
                yield return coUnitGetPlayerUnitObjects();
                yield return coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment));

                // The id handed to cbEnd comes from the local item table row for item_id, not from
                // the reply; with no row, cbEnd is never called even though the open succeeded.
                master_itemRow row = Singleton<TableManager>.Instance.itemList.GetRow(item_id);
                if (cbEnd != null && row != null)
                    cbEnd(row.effect_value);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitOpen(item_id, cbEnd));
        }
    }

    // 부대 정보
    public IEnumerator coUnitGetPlayerDeck(int deck_type)
    {
        string url = "unit/getPlayerDeck";
        if (!CheckInternetReachability(coUnitGetPlayerDeck(deck_type)))
            yield break;

        DkWebJSON<apiUnitGetPlayerDeck, RDUnitGetPlayerDeck> web = new DkWebJSON<apiUnitGetPlayerDeck, RDUnitGetPlayerDeck>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQUnitGetPlayerDeck();
            reqData.deck_type = deck_type;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("deck_type", deck_type);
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
                OnError<Unit_GetPlayerDeck>(web.rp, coUnitGetPlayerDeck(deck_type));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Each deck replaces the stored one of its type, as the tutorial's own deck does.
                List<PlayerDeck> decks = web.rp.body.data;
                // Each entry is stored under the deck_type it carries, not under the argument; an
                // empty list leaves every stored deck as it was.
                for (int i = 0; i < decks.Count; i++)
                {
                    MonoSingleton<AccountManager>.Instance.SetPlayerDeck(decks[i].deck_type, decks[i]);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coUnitGetPlayerDeck(deck_type));
        }
    }

    // 부대 저장
    /// <summary>
    /// player_unit_id_array is the five slots' player unit ids, "0" for an empty slot. The saved
    /// deck replaces the local one; when bJoin is set cbJoin gets unit_id (the joining unit's
    /// voice).
    /// </summary>
    public IEnumerator coDeckUpdatePlayerDeck(int deck_type, string player_unit_id_array, bool bJoin = true, int unit_id = 0, Action<int> cbJoin = null)
    {
        string url = "deck/updatePlayerDeck";
        if (!CheckInternetReachability(coDeckUpdatePlayerDeck(deck_type, player_unit_id_array, bJoin, unit_id, cbJoin)))
            yield break;

        DkWebJSON<apiDeckUpdatePlayerDeck, RDDeckUpdatePlayerDeck> web = new DkWebJSON<apiDeckUpdatePlayerDeck, RDDeckUpdatePlayerDeck>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQDeckUpdatePlayerDeck();
            reqData.deck_type = deck_type;
            // The slot string is sent unchanged; nothing here counts the slots or checks the ids.
            reqData.player_unit_id_array = player_unit_id_array;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("deck_type", deck_type);
            web.AddField("player_unit_id_array", player_unit_id_array);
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
                // The retry carries every argument, bJoin, unit_id and cbJoin included, so a
                // retried save still reports the joining unit.
                OnError<Deck_UpdatePlayerDeck>(web.rp, coDeckUpdatePlayerDeck(deck_type, player_unit_id_array, bJoin, unit_id, cbJoin));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The reply deck goes through UpdateDeck, a different path from the SetPlayerDeck
                // used when decks are loaded.
                MonoSingleton<AccountManager>.Instance.UpdateDeck(web.rp.body.data);
                // The tutorial's second deck step is taken by saving the deck.
                if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_arrange)
                    MonoSingleton<TutorialDataProcess>.Instance.NextPhase();

                // The join callback needs bJoin true, a nonzero unit_id and a callback; with the
                // defaults (true, 0, null) it never runs, and it fires after the tutorial step.
                if (bJoin && unit_id != 0 && cbJoin != null)
                    cbJoin(unit_id);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDeckUpdatePlayerDeck(deck_type, player_unit_id_array, bJoin, unit_id, cbJoin));
        }
    }

    // 아이템 목록
    /// <summary>
    /// Reads the player's items of one category, narrowed to one effect type when effect_type is
    /// given, into ItemDataProcess (the effect types returned replace their local lists).
    /// </summary>
    public IEnumerator coPlayerGetItemList(string category, string effect_type = "")
    {
        string url = "player/getItemList";
        if (!CheckInternetReachability(coPlayerGetItemList(category, effect_type)))
            yield break;

        DkWebJSON<apiPlayerGetItemList, RDPlayerGetItemList> web = new DkWebJSON<apiPlayerGetItemList, RDPlayerGetItemList>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQPlayerGetItemList();
            reqData.category = category;
            reqData.effect_type = effect_type;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("category", category);
            // Both fields are always sent, the default effect_type included, in either branch.
            web.AddField("effect_type", effect_type);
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
                OnError<Player_GetItemList>(web.rp, coPlayerGetItemList(category, effect_type));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // The whole reply goes to ResetItemList; grade up, skill level up, fragment
                // conversion and unit open all await this call to refresh one category after a
                // change.
                MonoSingleton<ItemDataProcess>.Instance.ResetItemList(web.rp.body.data);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerGetItemList(category, effect_type));
        }
    }

    // 선택 상자 사용
    /// <summary>
    /// Opens use_count of the select box box_item_id, taking add_item_id from it for each; like
    /// coPlayerUseItem it reads the home data again (which redraws the header), refreshes the item
    /// screen and shows what came out.
    /// </summary>
    public IEnumerator coPlayerUseItemBox(int box_item_id, int use_count, int add_item_id)
    {
        string url = "player/useItemBox";
        if (!CheckInternetReachability(coPlayerUseItemBox(box_item_id, use_count, add_item_id)))
            yield break;

        DkWebJSON<apiPlayerUseItemBox, RDPlayerUseItemBox> web = new DkWebJSON<apiPlayerUseItemBox, RDPlayerUseItemBox>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            var reqData = new RQPlayerUseItemBox();
            reqData.box_item_id = box_item_id;
            reqData.use_count = use_count;
            reqData.add_item_id = add_item_id;
            web.AddEncrypt(GD.GetJsonData(reqData));
        }
        else
        {
            web.AddField("box_item_id", box_item_id);
            web.AddField("use_count", use_count);
            web.AddField("add_item_id", add_item_id);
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
                OnError<Player_UseItemBox>(web.rp, coPlayerUseItemBox(box_item_id, use_count, add_item_id));
            }

            if (web.rp.code == GD.httpPacket.success)
            {
                // Home data is awaited first; the item screen refresh is handed to
                // TransparentLoading.Process rather than yielded, so this coroutine goes on to the
                // popups without waiting on it.
                yield return coHomeIndex(false);
                ItemListScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<ItemListScreen>();
                if (scr != null)
                    TransparentLoading.Process(true, scr.coRefreshScreen());

                // The popup follows the number of entries returned: one entry gets the single
                // result popup with its id and count, more than one gets the whole list tagged as
                // a box result, and an empty list shows nothing.
                if (web.rp.body.data.Count == 1)
                {
                    UIPopup_ShopBuyComplete popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShopBuyComplete>(PopupType.ShopBuyComplete);
                    if (popup != null)
                        popup.Set(web.rp.body.data[0].item_id, web.rp.body.data[0].item_count, 2);
                }
                else if (web.rp.body.data.Count > 1)
                {
                    UIPopup_ItemGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemGetAll>(PopupType.ItemGetAll);
                    if (popup != null)
                        popup.Set(GetItemType.Box, web.rp.body.data);
                }
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coPlayerUseItemBox(box_item_id, use_count, add_item_id));
        }
    }

    // ================================================================
    // debug
    // ================================================================

    /// <summary>
    /// Cheat: gives count of an item (category "equipment": an equipment) and reads that
    /// category's list again.
    /// </summary>
    public IEnumerator coDebugItemGrant(string category, string effect_type, int item_id, int item_count)
    {
        string url = "debug/itemGrant";

        if (!CheckInternetReachability(coDebugItemGrant(category, effect_type, item_id, item_count)))
            yield break;

        DkWebJSON<apiDebugItemGrant, RDDebugItemGrant> web = new DkWebJSON<apiDebugItemGrant, RDDebugItemGrant>();
        if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release)
        {
            // The request object is named data here, but it is built and encrypted the same way as
            // in the other calls.
            RQDebugItemGrant data = new RQDebugItemGrant();
            data.item_category = category;
            data.item_effect_type = effect_type;
            data.item_id = item_id;
            data.item_count = item_count;
            web.AddEncrypt(GD.GetJsonData(data));
        }
        else
        {
            web.AddField("item_category", category);
            web.AddField("item_effect_type", effect_type);
            web.AddField("item_id", item_id);
            web.AddField("item_count", item_count);
        }

        yield return StartCoroutine(web.Parse(url, encryptData: true));

        if (web.rp != null)
        {
            Debug.Log("code:" + web.rp.code);

            MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(web.rp.time);

            if (CheckMaintenance(web.rp) == GetResponseError.Type.ErrorMaintenance)
                yield break;

            // This check has no braces; only the OnError call depends on the failed code, and the
            // success check below still cannot match.
            if (web.rp.code != GD.httpPacket.success)
                OnError<Debug_ItemGrant>(web.rp, coDebugItemGrant(category, effect_type, item_id, item_count));

            if (web.rp.code == GD.httpPacket.success)
            {
                // "equipment" is compared exactly, so any other spelling or case falls to the item
                // list reload, which asks for the whole category with no effect type filter.
                if (category == "equipment")
                    yield return coPlayerGetEquipmentList();
                else
                    yield return coPlayerGetItemList(category);
            }
        }
        else
        {
            OnError(url, web.GlobalErrorMsg, coDebugItemGrant(category, effect_type, item_id, item_count));
        }
    }
}
