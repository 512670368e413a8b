/*
 * Runs server API calls for presents, quests, PvP, magic-stone fund and alchemy, facilities and
 * unit proposals as Unity coroutines on the APIRequest singleton, and passes each result to data
 * singletons, screens or popups. Every coroutine takes the same path: an optional gate, a
 * reachability check, a request body built either as one encrypted JSON object (Release view tag)
 * or as plain form fields, a wait on DkWebJSON.Parse, then a server-time update, a maintenance
 * check, and either error reporting or success handling. Both error paths receive a new instance
 * of the same coroutine built with the same arguments. Several success paths wait for
 * coHomeIndex(true) to finish before they refresh the header and screens. Callers must start these
 * iterators with StartCoroutine or yield them.
 */
using UnityEngine;
using System.Collections;
public partial class APIRequest : MonoSingleton<APIRequest>
{
	/// <summary>
	/// Requests page 0 of the present list with sort 0 and the given filter. The result is stored
	/// under a PresentType built from that filter. Nothing is sent unless the tutorial's next phase
	/// is already complete.
	/// </summary>
	public IEnumerator coPresentGetPresentList (int nFilter)
	{
		// チュートリアルトップならリクエスト送らない
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete) yield break;

		string url = "present/getPresentList";
		// CheckInternetReachability gets a fresh coroutine with the same filter. When it returns
		// false, this run ends before any request is built.
		if (!CheckInternetReachability (coPresentGetPresentList (nFilter))) {
			yield break;
		}
		DkWebJSON<apiPresentGetPresentList, RDPresentGetPresentList> web = new DkWebJSON<apiPresentGetPresentList, RDPresentGetPresentList> ();
		// In the Release view tag, the three values are serialized from RQPresentGetPresentList
		// and sent encrypted as one body. Other view tags send the same names as separate plain
		// form fields.
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQPresentGetPresentList rq = new RQPresentGetPresentList ();

			rq.page			= 0;
			rq.sort			= 0;
			rq.filter		= nFilter;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("page", 0);
			web.AddField ("sort", 0);
			web.AddField ("filter", nFilter);
		}
		// Waits for the request and its parsing to finish. A null web.rp leads to the else branch
		// at the end, which reports web.GlobalErrorMsg instead of a response code.
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			// The server time is taken from every parsed response before the maintenance and code
			// checks, so error responses update it too.
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			// On maintenance the coroutine stops here, so it neither calls OnError nor stores any
			// data.
			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			// The two code checks exclude each other. A non-OK code goes only to OnError along
			// with a retry coroutine, and OK goes only to the success block.
			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Present_GetPresentList> (web.rp, coPresentGetPresentList (nFilter));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                // The filter is cast to byte before it becomes a PresentType, so only its low 8
                // bits survive. For example, a filter of 257 is stored as PresentType 1.
                MonoSingleton<PresentDataProcess>.Instance.setData((PresentType)((System.Byte)nFilter), web.rp.body.data);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPresentGetPresentList (nFilter));
		}
	}

	/// <summary>
	/// Sends the given present id string unchanged as present_id_array. On OK it waits for
	/// coHomeIndex(true) to finish, then passes the received data to PresentScreen. Unlike the
	/// present list call, it has no tutorial gate.
	/// </summary>
	public IEnumerator coPresentReceive (string strPresentIds)
	{
		string url = "present/receive";
		if (!CheckInternetReachability (coPresentReceive (strPresentIds))) {
			yield break;
		}
		DkWebJSON<apiPresentReceive, RDPresentReceive> web = new DkWebJSON<apiPresentReceive, RDPresentReceive> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQPresentReceive rq = new RQPresentReceive ();

			rq.present_id_array	= strPresentIds;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("present_id_array", strPresentIds);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance)
				yield break;
			
			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Present_Receive> (web.rp, coPresentReceive (strPresentIds));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                // Yielding a nested IEnumerator inside a Unity coroutine waits for it to finish.
                // The PresentScreen update below therefore runs only after coHomeIndex ends.
                yield return coHomeIndex (true);

				// The screen lookup is null-checked. When no PresentScreen is found, the received
				// data is not shown by this method.
				var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PresentScreen>();
                if(scr != null)
				{
					scr.SetReceiveData(web.rp.body.data);
					scr.RefreshScreen();
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPresentReceive (strPresentIds));
		}
	}

	/// <summary>
	/// Calls the debug present grant endpoint with an item id, type and count. The response and
	/// error types are the Debug unit-grant ones. On OK it only refreshes an open PresentScreen;
	/// the response body is not read.
	/// </summary>
	public IEnumerator coDebugPresentGrant (int nItemId, int nItemType, int nItemCount)
	{
		string url = "debug/presentGrant";
		if (!CheckInternetReachability (coDebugPresentGrant (nItemId, nItemType, nItemCount))) {
			yield break;
		}
		DkWebJSON<apiDebugUnitGrant, RDDebugUnitGrant> web = new DkWebJSON<apiDebugUnitGrant, RDDebugUnitGrant> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQDebugPresentGrant rq = new RQDebugPresentGrant ();

			rq.item_type			= nItemType;
			rq.item_id				= nItemId;
			rq.item_count			= nItemCount;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("item_id", nItemId);
			web.AddField ("item_type", nItemType);
			web.AddField ("item_count", nItemCount);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Debug_UnitGrant> (web.rp, coDebugPresentGrant (nItemId, nItemType, nItemCount));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PresentScreen>();
                if (scr != null)
				{
					scr.RefreshScreen();
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coDebugPresentGrant (nItemId, nItemType, nItemCount));
		}
	}

	/// <summary>
	/// Takes no parameters and sends no request fields in either view tag. On OK it opens the
	/// PvPRankReward popup and fills it only when ShowPopup returns an instance.
	/// </summary>
	public IEnumerator coPvpGetRankingRewardList ()
	{
		string url = "pvp/getRankingRewardList";
		if (!CheckInternetReachability (coPvpGetRankingRewardList ())) {
			yield break;
		}
		DkWebJSON<apiPvpGetRankingRewardList, RDPvpGetRankingRewardList> web = new DkWebJSON<apiPvpGetRankingRewardList, RDPvpGetRankingRewardList> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Pvp_GetRankingRewardList> (web.rp, coPvpGetRankingRewardList ());
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				var p = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPRankReward>(PopupType.PvPRankReward);
				if (p != null) {
					p.Set (web.rp.body.data);
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPvpGetRankingRewardList ());
		}
	}

	/// <summary>
	/// Requests the quest list for one type string, after the same tutorial gate as the present
	/// list. On OK, the first QuestType whose GD string matches picks which QuestDataProcess setter
	/// stores the body. A type matching none of the four gets an OK response that is not stored.
	/// </summary>
	public IEnumerator coQuestGetQuestList (string type)
	{
		// チュートリアルトップならリクエスト送らない
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete) yield break;

		string url = "quest/getQuestList";
		if (!CheckInternetReachability (coQuestGetQuestList (type))) {
			yield break;
		}
		DkWebJSON<apiQuestGetQuestList, RDQuestGetQuestList> web = new DkWebJSON<apiQuestGetQuestList, RDQuestGetQuestList> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQQuestGetQuestList rq = new RQQuestGetQuestList ();

			rq.type			= type;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("type", type);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Quest_GetQuestList> (web.rp, coQuestGetQuestList (type));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				// For example, when type equals the string for QuestType.unit, this main check
				// fails and SetUnitQuestList below receives the data.
				if (type == GD.QuestType.toStr (QuestType.main)) {
                    MonoSingleton<QuestDataProcess>.Instance.SetMainQuestList(web.rp.body.data);
				}
                else if (type == GD.QuestType.toStr(QuestType.unit)) {
                    MonoSingleton<QuestDataProcess>.Instance.SetUnitQuestList(web.rp.body.data);
				}
                else if (type == GD.QuestType.toStr(QuestType.limited)) {
                    MonoSingleton<QuestDataProcess>.Instance.SetLimitedQuestList(web.rp.body.data);
                }
                else if (type == GD.QuestType.toStr(QuestType.event_quest))
                {
                    MonoSingleton<QuestDataProcess>.Instance.SetEventQuestList(web.rp.body.data);
                }
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coQuestGetQuestList (type));
		}
	}

	/// <summary>
	/// Sends no fields and stores the mining camp body through AlchemyDataProcess.setMiningData on
	/// OK.
	/// </summary>
	public IEnumerator coMagicStoneFundMiningCampTop()
	{
		string url = "magicStoneFund/miningCampTop";
		if (!CheckInternetReachability (coMagicStoneFundMiningCampTop ())) {
			yield break;
		}
		DkWebJSON<apiMagicStoneFundMiningCampTop, RDMagicStoneFundMiningCampTop> web = new DkWebJSON<apiMagicStoneFundMiningCampTop, RDMagicStoneFundMiningCampTop> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_MiningCampTop> (web.rp, coMagicStoneFundMiningCampTop ());
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                MonoSingleton<AlchemyDataProcess>.Instance.setMiningData(web.rp.body.data);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coMagicStoneFundMiningCampTop());
		}
	}
	
	/// <summary>
	/// Asks AlchemyDataProcess whether the super alchemy period is open before any network step,
	/// and ends quietly if it is not. Because a retry coroutine starts from the top, it repeats
	/// this date check too. On OK the body goes to setSuperData.
	/// </summary>
	public IEnumerator coMagicStoneFundAlchemyTop()
	{
		int super_id = 0;
		if (!MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Super (ref super_id)) {
			yield break;
		}
		string url = "magicStoneFund/alchemyTop";
		if (!CheckInternetReachability (coMagicStoneFundAlchemyTop ())) {
			yield break;
		}
		DkWebJSON<apiMagicStoneFundAlchemyTop, RDMagicStoneFundAlchemyTop> web = new DkWebJSON<apiMagicStoneFundAlchemyTop, RDMagicStoneFundAlchemyTop> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_AlchemyTop> (web.rp, coMagicStoneFundAlchemyTop ());
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                MonoSingleton<AlchemyDataProcess>.Instance.setSuperData(web.rp.body.data);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coMagicStoneFundAlchemyTop());
		}
	}

	/// <summary>
	/// Sends no fields and stores the level bonus body through AlchemyDataProcess.setFundData on
	/// OK.
	/// </summary>
	public IEnumerator coMagicStoneFundLevelBonusTop()
	{
		string url = "magicStoneFund/levelBonusTop";
		if (!CheckInternetReachability (coMagicStoneFundLevelBonusTop ())) {
			yield break;
		}
		DkWebJSON<apiMagicStoneFundLevelBonusTop, RDMagicStoneFundLevelBonusTop> web = new DkWebJSON<apiMagicStoneFundLevelBonusTop, RDMagicStoneFundLevelBonusTop> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_LevelBonusTop> (web.rp, coMagicStoneFundLevelBonusTop ());
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                MonoSingleton<AlchemyDataProcess>.Instance.setFundData(web.rp.body.data);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coMagicStoneFundLevelBonusTop ());
		}
	}
	
	/// <summary>
	/// Sends no fields. On OK it waits for coHomeIndex(true), refreshes the static header and any
	/// AlchemyScreen, then shows a completion message box. The message box text comes from two
	/// SystemString keys, and it appears even when no AlchemyScreen is found.
	/// </summary>
	public IEnumerator coMagicStoneFundOpenLevelBonus()
	{
		string url = "magicStoneFund/openLevelBonus";
		if (!CheckInternetReachability (coMagicStoneFundOpenLevelBonus ())) {
			yield break;
		}
		DkWebJSON<apiMagicStoneFundOpenLevelBonus, RDMagicStoneFundOpenLevelBonus> web = new DkWebJSON<apiMagicStoneFundOpenLevelBonus, RDMagicStoneFundOpenLevelBonus> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_OpenLevelBonus> (web.rp, coMagicStoneFundOpenLevelBonus ());
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
                yield return coHomeIndex(true);
				if(MonoStaticUI<UIStaticHeader>.Instance!=null)
				{
					MonoStaticUI<UIStaticHeader>.Instance.Refresh();
				}
                var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<AlchemyScreen>();
                if (scr != null)
				{
					// Passing null asks the screen to refresh without production data. The
					// facility production call below passes real data here instead.
					scr.RefreshScreen(null);
				}
                MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("word_buy_complete"), SystemString.Get("msg_buy_level_fund"));
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coMagicStoneFundOpenLevelBonus());
		}
	}

	/// <summary>
	/// Runs only while AlchemyDataProcess reports the dark matter period open. On OK it stores the
	/// body with setDarkMatterData. coMagicStoneFundOpenDarkMatterBonus also calls it after opening
	/// a bonus, so the date check applies to that reload as well.
	/// </summary>
	public IEnumerator coMagicStoneFunddarkMatterTop()
	{
		int dark_matter_id = 0;
		if (!MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Darkmatter (ref dark_matter_id)) {
			yield break;
		}
		string url = "magicStoneFund/darkMatterTop";
		if (!CheckInternetReachability (coMagicStoneFunddarkMatterTop ())) {
			yield break;
		}
		DkWebJSON<apiMagicStoneFundDarkMatterTop, RDMagicStoneFundDarkMatterTop> web = new DkWebJSON<apiMagicStoneFundDarkMatterTop, RDMagicStoneFundDarkMatterTop> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null)
		{
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance)
			{
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_DarkMatterTop> (web.rp, coMagicStoneFunddarkMatterTop ());
			if (web.rp.code == (int)RESPONSE_CODE.OK)
			{
				MonoSingleton<AlchemyDataProcess>.Instance.setDarkMatterData (web.rp.body.data);
			}
		} 
		else
		{
			OnError (url, web.GlobalErrorMsg, coMagicStoneFunddarkMatterTop ());
		}
	}
	
	/// <summary>
	/// Sends the chosen index as select_id. On OK it runs several steps in order, each waiting for
	/// the one before: home reload, storing the added item, reloading the use_item item list,
	/// reloading dark matter data, refreshing the UI, and finally showing the result popup.
	/// </summary>
	public IEnumerator coMagicStoneFundOpenDarkMatterBonus(int _nIndex)
	{
		string url = "magicStoneFund/openDarkMatterBonus";
		DkWebJSON<apiMagicStoneFundOpenDarkMatterBonus, RDMagicStoneFundOpenDarkMatterBonus> web = new DkWebJSON<apiMagicStoneFundOpenDarkMatterBonus, RDMagicStoneFundOpenDarkMatterBonus> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQMagicStoneFundOpenDarkMatterBonus rq = new RQMagicStoneFundOpenDarkMatterBonus ();

			rq.select_id = _nIndex;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("select_id", _nIndex);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_OpenDarkMatterBonus> (web.rp, coMagicStoneFundOpenDarkMatterBonus (_nIndex));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				// None of the nested coroutines here returns a status to this method. Each one
				// handles its own errors through its own OnError path.
				yield return coHomeIndex (true);
				// The added item is stored before the item list and dark matter data are reloaded.
				// The popup below reads item_count from this same response object, not from the
				// reloaded data.
				MonoSingleton<AlchemyDataProcess>.Instance.setDarkMatterBonusData (web.rp.body.data.addItemData);
				yield return coPlayerGetItemList (GD.ItemCategory.toStr (Item_Category.use_item), string.Empty);
				// If the dark matter date check fails at this point, the nested call ends at once
				// and the dark matter data is not reloaded.
				yield return coMagicStoneFunddarkMatterTop ();

				if (MonoStaticUI<UIStaticHeader>.Instance != null) {
					MonoStaticUI<UIStaticHeader>.Instance.Refresh ();
				}
                var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<AlchemyScreen>();
                if (scr != null)
				{
					scr.RefreshScreen(null);
				}
				//オープン
                var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AlchemyDarkMatterResult>(PopupType.AlchemyDarkMatterResult);
				if (popup != null) {
					popup.Set (web.rp.body.data.addItemData.item_count);
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coMagicStoneFundOpenDarkMatterBonus(_nIndex));
		}
	}
	

	/// <summary>
	/// Sends no fields. On OK it waits for coHomeIndex(true), stores addItemData with
	/// setSuperBonusData, refreshes the header and AlchemyScreen, then shows the super result popup
	/// with the added item count. Unlike the dark matter flow, it does not reload the alchemy top
	/// data.
	/// </summary>
	public IEnumerator coMagicStoneFundAlchemyMake()
	{
		string url = "magicStoneFund/alchemyMake";
		if (!CheckInternetReachability (coMagicStoneFundAlchemyMake ())) {
			yield break;
		}
		DkWebJSON<apiMagicStoneFundAlchemyMake, RDMagicStoneFundAlchemyMake> web = new DkWebJSON<apiMagicStoneFundAlchemyMake, RDMagicStoneFundAlchemyMake> ();
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<MagicStoneFund_AlchemyMake> (web.rp, coMagicStoneFundAlchemyMake());
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				yield return coHomeIndex (true);
				MonoSingleton<AlchemyDataProcess>.Instance.setSuperBonusData (web.rp.body.data.addItemData);
				if(MonoStaticUI<UIStaticHeader>.Instance!=null)
				{
					MonoStaticUI<UIStaticHeader>.Instance.Refresh();
				}
                var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<AlchemyScreen>();
                if (scr != null)
				{
					scr.RefreshScreen(null);
				}
				//オープン
                var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AlchemySuperResult>(PopupType.AlchemySuperResult);
				if (popup != null)
				{
					popup.Set(web.rp.body.data.addItemData.item_count);
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coMagicStoneFundAlchemyMake());
		}
	}

	/// <summary>
	/// Sends the facility id string and reports non-OK codes or failed responses. On success it
	/// changes nothing apart from the server time.
	/// </summary>
	public IEnumerator coFacilityGetFacilities (string facility_ids)
	{
		string url = "facility/getFacilities";
		if (!CheckInternetReachability (coFacilityGetFacilities (facility_ids))) {
			yield break;
		}
		DkWebJSON<apiFacilityGetFacilities, RDFacilityGetFacilities> web = new DkWebJSON<apiFacilityGetFacilities, RDFacilityGetFacilities> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQFacilityGetFacilities rq = new RQFacilityGetFacilities ();

			rq.facility_ids		= facility_ids;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("facility_ids", facility_ids);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Facility_GetFacilities> (web.rp, coFacilityGetFacilities (facility_ids));

			if (web.rp.code == (int)RESPONSE_CODE.OK) {
			}

		}
		else {
			OnError (url, web.GlobalErrorMsg, coFacilityGetFacilities (facility_ids));
		}
	}

	/// <summary>
	/// Requests productions for the given facility ids and passes the collected productions to
	/// MyPageScreen and AlchemyScreen when either one is found. The optional callback receives the
	/// same facility_ids after a success and after a non-OK code. It is not called on maintenance
	/// or when no response is parsed.
	/// </summary>
	public IEnumerator coFacilityGetFacilityProductions (string facility_ids, System.Action<string> cb = null)
	{
		string url = "facility/getFacilityProductions";
		// The retry coroutine carries the same callback, so a retried call can invoke it again.
		if (!CheckInternetReachability (coFacilityGetFacilityProductions (facility_ids, cb))) {
			yield break;
		}
		DkWebJSON<apiFacilityGetFacilityProductions, RDFacilityGetFacilityProductions> web = new DkWebJSON<apiFacilityGetFacilityProductions, RDFacilityGetFacilityProductions> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQFacilityGetFacilityProductions rq = new RQFacilityGetFacilityProductions ();

			rq.facility_ids		= facility_ids;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("facility_ids", facility_ids);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Facility_GetFacilityProductions> (web.rp, coFacilityGetFacilityProductions (facility_ids, cb));

			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				if (MonoStaticUI<UIStaticHeader>.Instance != null)
				{
					MonoStaticUI<UIStaticHeader>.Instance.Refresh();
				}
				var myPageScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
                if (myPageScreen != null)
				{
					// MyPageScreen receives both the requested id string and the productions
					// returned, so it can match the two. The header has already been refreshed
					// above.
					myPageScreen.GetFacilityProductionProcess(facility_ids, web.rp.body.data.got_facility_productions);
				}
                var alcheScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<AlchemyScreen>();
                if (alcheScreen != null)
				{
					// AlchemyScreen gets the productions as its refresh argument, while the other
					// alchemy calls pass null.
					alcheScreen.RefreshScreen(web.rp.body.data.got_facility_productions);
				}
				if(cb!=null) cb(facility_ids);
			}
			else {
				// This branch runs after OnError has already been called at the code check above.
				// The caller hears back on error codes as well as on success.
				if(cb!=null) cb(facility_ids);
			}

		}
		else {
			OnError (url, web.GlobalErrorMsg, coFacilityGetFacilityProductions (facility_ids, cb));
		}
	}

	/// <summary>
	/// Accepts a unit proposal for a player unit at a position, after the tutorial gate. On OK the
	/// actor is dereferenced with no null check, so callers must pass a live WorldActor. The actor
	/// takes the proposal data and moves to CommandReady before any facility handling.
	/// </summary>
	public IEnumerator coUnitAcceptProposal (int player_unit_id, int pos, WorldActor actor)
	{
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete) yield break;

        string url = "unit/acceptProposal";
		if (!CheckInternetReachability (coUnitAcceptProposal (player_unit_id, pos, actor))) {
			yield break;
		}
		DkWebJSON<apiUnitAcceptProposal, RDUnitAcceptProposal> web = new DkWebJSON<apiUnitAcceptProposal, RDUnitAcceptProposal> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQUnitAcceptProposal rq = new RQUnitAcceptProposal ();

			rq.playerUnitId		= player_unit_id;
			rq.pos				= pos;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("playerUnitId", player_unit_id);
			web.AddField ("pos", pos);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Unit_AcceptProposal> (web.rp, coUnitAcceptProposal (player_unit_id, pos, actor));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {

				actor.SetUnitProposalData (web.rp.body.data);
				actor.ChangeState (WorldAIState.CommandReady);

				// Only a proposal of type "facility" updates the facility through
				// MyPageDataProcess and reloads home data. Other types end after the actor changes
				// state.
				if (web.rp.body.data.type == "facility") {
					//更新
					if (!MonoSingleton<MyPageDataProcess>.Instance.UpdateFacilityByUnitProposal (web.rp.body.data.proposal)) {
						//施設更新失敗
					}

					// The home reload and header refresh come after the local facility update and
					// run whatever that update returned.
					yield return coHomeIndex (true);
					
					if (MonoStaticUI<UIStaticHeader>.Instance != null) {
						MonoStaticUI<UIStaticHeader>.Instance.Refresh ();
					}
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coUnitAcceptProposal (player_unit_id, pos, actor));
		}
	}

	/// <summary>
	/// Calls the debug endpoint that changes a facility on a hex by an added level. On OK it passes
	/// body.playerFacility, read directly from the body rather than from a data field, to
	/// MyPageScreen.FacilityProcessFlow when that screen is found.
	/// </summary>
	public IEnumerator coDebugUpdatePlayerFacility (int hex_id, int facility_id, int facility_add_level)
	{
		string url = "debug/updatePlayerFacility";
		if (!CheckInternetReachability (coDebugUpdatePlayerFacility (hex_id, facility_id, facility_add_level))) {
			yield break;
		}
		DkWebJSON<apiDebugUpdatePlayerFacility, RDDebugUpdatePlayerFacility> web = new DkWebJSON<apiDebugUpdatePlayerFacility, RDDebugUpdatePlayerFacility> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQDebugUpdatePlayerFacility rq = new RQDebugUpdatePlayerFacility ();

			rq.hex_id					= hex_id;
			rq.facility_id			= facility_id;
			rq.facility_add_level	= facility_add_level;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("hex_id", hex_id);
			web.AddField ("facility_id", facility_id);
			web.AddField ("facility_add_level", facility_add_level);
		}
		yield return StartCoroutine (web.Parse (url, false, true));
		
		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Debug_UpdatePlayerFacility> (web.rp, coDebugUpdatePlayerFacility (hex_id, facility_id, facility_add_level));

			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				//私への命令のレスポンスだったらマイルームをちゃんと更新してみるか

				var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
				if(scr!=null)
				{
					scr.FacilityProcessFlow(web.rp.body.playerFacility);
				}
			}
		}
		else {
			OnError (url, web.GlobalErrorMsg, coDebugUpdatePlayerFacility (hex_id, facility_id, facility_add_level));
		}
	}

	// 対人戦
	public IEnumerator coPvpStartValidate(int force)
	{
		// Sends the force value to the PvP start validation endpoint. Only the error paths act. An
		// OK code leaves no state behind here beyond the server time.
		string url = "pvp/startValidate";
		if (!CheckInternetReachability (coPvpStartValidate (force))) {
			yield break;
		}
		DkWebJSON<apiPvpStartValidate, RDPvpStartValidate> web = new DkWebJSON<apiPvpStartValidate, RDPvpStartValidate> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQPvpStartValidate rq = new RQPvpStartValidate ();

			rq.force			= force;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("force", force);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Pvp_StartValidate> (web.rp, coPvpStartValidate (force));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPvpStartValidate (force));
		}
	}
}
