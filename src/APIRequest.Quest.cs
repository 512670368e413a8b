using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class APIRequest : MonoSingleton<APIRequest>
{
	// ================================================================
	// quest
	// ================================================================

	/// <summary>
	/// Sweeps quest_id once (a cleared quest is finished without a battle, at the cost of its
	/// stamina and one of the day's attempts). The reply lists the player's sweep records of that
	/// quest type, and carries the player and the quest's progress after the sweep, which replace
	/// the stored ones as the other quest calls do. cb gets 0 once the sweep is done.
	/// </summary>
	public IEnumerator coQuestGetSweepList(string type, int quest_id, Action<int> cb)
	{
		string url = "quest/getSweepList";
		if (!CheckInternetReachability (coQuestGetSweepList (type, quest_id, cb))) {
			yield break;
		}
		DkWebJSON<apiQuestGetSweepList, RDQuestGetSweepList> web = new DkWebJSON<apiQuestGetSweepList, RDQuestGetSweepList> ();
		web.AddField ("type", type);
		web.AddField ("quest_id", quest_id);
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			web.MakeEncrypt ();
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Quest_GetSweepList> (web.rp, coQuestGetSweepList (type, quest_id, cb));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				MonoSingleton<AccountManager>.Instance.SetMyPageDataOnly (web.rp.body.playerData);
				MonoSingleton<QuestDataProcess>.Instance.SetPlayerQuest (quest_id, web.rp.body.playerQuest);
				if (cb != null)
					cb (0);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coQuestGetSweepList (type, quest_id, cb));
		}
	}

	/// <summary>
	/// Buys back the day's attempts of quest_id with platform coin. The quest's progress and the
	/// player's coins are replaced by the reply before cb runs.
	/// </summary>
	public IEnumerator coQuestRecoveryLimitCount(int quest_id, Action<PlayerQuest> cb)
	{
		string url = "quest/recoveryLimitCount";
		if (!CheckInternetReachability (coQuestRecoveryLimitCount (quest_id, cb))) {
			yield break;
		}
		DkWebJSON<apiQuestRecoveryLimitCount, RDQuestRecoveryLimitCount> web = new DkWebJSON<apiQuestRecoveryLimitCount, RDQuestRecoveryLimitCount> ();
		web.AddField ("quest_id", quest_id);
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			web.MakeEncrypt ();
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Quest_RecoveryLimitCount> (web.rp, coQuestRecoveryLimitCount (quest_id, cb));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				MonoSingleton<AccountManager>.Instance.SetMyPageDataOnly (web.rp.body.data.playerData);
				PlayerQuest quest = MonoSingleton<QuestDataProcess>.Instance.SetPlayerQuest (quest_id, web.rp.body.data.playerQuest);
				if (cb != null)
					cb (quest);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coQuestRecoveryLimitCount (quest_id, cb));
		}
	}

	// ================================================================
	// pvp
	// ================================================================

	/// <summary>
	/// Reserves the match with the chosen opponent; on success the top screen, if open, is told the
	/// match is available and moves to the battle ready screen.
	/// </summary>
	public IEnumerator coPvPStartReserve(int target_player_id, int target_player_type)
	{
		string url = "pvp/startReserve";
		if (!CheckInternetReachability (coPvPStartReserve (target_player_id, target_player_type))) {
			yield break;
		}
		DkWebJSON<apiPvPStartReserve, RDPvPStartReserve> web = new DkWebJSON<apiPvPStartReserve, RDPvPStartReserve> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQPvPStartReserve rq = new RQPvPStartReserve ();
			rq.target_player_id = target_player_id;
			rq.target_player_type = target_player_type;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("target_player_id", target_player_id);
			web.AddField ("target_player_type", target_player_type);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<PvPStart_Reserve> (web.rp, coPvPStartReserve (target_player_id, target_player_type));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				PvPTopScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<PvPTopScreen> ();
				if (scr != null) {
					scr.isAvailableMatch = true;
					scr.MoveToBattleReady ();
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPvPStartReserve (target_player_id, target_player_type));
		}
	}

	/// <summary>
	/// Reads the replay of one of the player's records (also one shared in chat); the replay's
	/// seed and decks are set up for PvPDataProcess.BattleProcess(true).
	/// </summary>
	public IEnumerator coPvpReplay(int personal_record_id)
	{
		string url = "pvp/replay";
		if (!CheckInternetReachability (coPvpReplay (personal_record_id))) {
			yield break;
		}
		DkWebJSON<apiPvpReplay, RDPvpReplay> web = new DkWebJSON<apiPvpReplay, RDPvpReplay> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQPvpReplay rq = new RQPvpReplay ();
			rq.personal_record_id = personal_record_id;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("personal_record_id", personal_record_id);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Pvp_Replay> (web.rp, coPvpReplay (personal_record_id));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				SetPvpReplay (web.rp.body.data);
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPvpReplay (personal_record_id));
		}
	}

	/// <summary>
	/// Reserves a match against the opponent of a record again. On success the opponent and its
	/// deck become the target and the history popup, if open, is told the rematch is available.
	/// </summary>
	public IEnumerator coPvpRematch(int personal_record_id)
	{
		string url = "pvp/rematch";
		if (!CheckInternetReachability (coPvpRematch (personal_record_id))) {
			yield break;
		}
		DkWebJSON<apiPvpRematch, RDPvpRematch> web = new DkWebJSON<apiPvpRematch, RDPvpRematch> ();
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			RQPvpRematch rq = new RQPvpRematch ();
			rq.personal_record_id = personal_record_id;
			web.AddEncrypt (GD.GetJsonData (rq));
		}
		else {
			web.AddField ("personal_record_id", personal_record_id);
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<Pvp_Rematch> (web.rp, coPvpRematch (personal_record_id));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData = web.rp.body.data.targetPlayer;
				MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck = web.rp.body.data.targetDeck;
				UIPopup_PvPBattleHistory popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup<UIPopup_PvPBattleHistory> (PopupType.PvPBattleHistory);
				if (popup != null) {
					popup.IsAvailableRematch = true;
				}
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPvpRematch (personal_record_id));
		}
	}

	/// <summary>
	/// Reads the latest replay of a ranker, sets it up as coPvpReplay does and then calls cb.
	/// </summary>
	public IEnumerator coPvPPlayerLatestReplay(int player_id, Action cb)
	{
		string url = "pvp/playerLatestReplay";
		if (!CheckInternetReachability (coPvPPlayerLatestReplay (player_id, cb))) {
			yield break;
		}
		DkWebJSON<apiPvPPlayerLatestReplay, RDPvPPlayerLatestReplay> web = new DkWebJSON<apiPvPPlayerLatestReplay, RDPvPPlayerLatestReplay> ();
		web.AddField ("player_id", player_id);
		if (Setting.instance.ViewTagType == (int)Setting.view_tag.Release) {
			web.MakeEncrypt ();
		}
		yield return StartCoroutine (web.Parse (url, false, true));

		if (web.rp != null) {
			Debug.Log ("code:" + web.rp.code);
			MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime (web.rp.time);

			if (CheckMaintenance (web.rp) == GetResponseError.Type.ErrorMaintenance) {
				yield break;
			}

			if (web.rp.code != (int)RESPONSE_CODE.OK)
				OnError<PvP_PlayerLatestReplay> (web.rp, coPvPPlayerLatestReplay (player_id, cb));
			if (web.rp.code == (int)RESPONSE_CODE.OK) {
				SetPvpReplay (web.rp.body.data);
				if (cb != null)
					cb ();
			}
		} else {
			OnError (url, web.GlobalErrorMsg, coPvPPlayerLatestReplay (player_id, cb));
		}
	}

	/// <summary>
	/// A replay fights the recorded decks again with the recorded seed.
	/// </summary>
	private void SetPvpReplay(ColosseoReplay replay)
	{
		MonoSingleton<PvPDataProcess>.Instance.CurrentReplay = replay;
		MonoSingleton<PvPDataProcess>.Instance.BattleSeed = replay.seed;
		MonoSingleton<PvPDataProcess>.Instance.PlayerDeck = replay.player_deck;
		MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck = replay.target_deck;
	}
}
