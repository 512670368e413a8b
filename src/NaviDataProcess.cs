/*
 * Builds a queue of navigation hints from the navi master table and plays them back one at a time.
 * CheckNavi, ignored while a run is active, resets the queue, tests each row against its
 * type-specific game condition and the once-per-day flags saved locally, and enqueues the rows
 * that pass. coNaviProcess then hands each entry to the callback with true, five seconds apart,
 * clears the active flag and calls the callback with false and null. Release stops a run without
 * that final callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class NaviDataProcess : MonoSingleton<NaviDataProcess>
{	
	public class NaviQueue
	{
		public naviRow			Base;
		public int				player_unit_id;			// プレイヤーユニットID
		public string           text = string.Empty;    // ランタイムでテキストを変更しているので、マスタの値を変更させないためにここで独自に持つ
	}

	/// <summary>
	/// True from the start of CheckNavi until coNaviProcess drains the queue or Release runs; while
	/// it is true, new CheckNavi calls are dropped.
	/// </summary>
	private bool naviOn;

	private Queue<NaviQueue> queueNaviData = new Queue<NaviQueue>();
	private List<naviRow> naviList;
	private System.Action<bool, NaviQueue> callback;
	
	private Coroutine naviProcess;
	
	private bool isNaviOn {	get { return naviOn; } }
	
	private void Awake()
	{
		// Sorted once per instance, so rows with higher order values are examined and queued
		// first.
		if(naviList == null)
		{
			//	並び順で表示する
			naviList = new List<naviRow>(Singleton<TableManager>.Instance.naviList.Data.Values)
				.OrderByDescending(x => x.order).ToList();
		}
	}

	public void Release()
	{
		naviOn = false;
		queueNaviData.Clear();
		if(naviProcess != null)
		{
			StopCoroutine(naviProcess);
			naviProcess = null;
		}
	}

	//	ナビゲーション情報をキューに入れておいてナビゲーションコールバックを処理してもらう
	public void CheckNavi(System.Action<bool, NaviQueue> cb)
	{
		if(!naviOn)
		{
			naviOn = true;
			if(naviProcess != null)
			{
				StopCoroutine(naviProcess);
				naviProcess = null;
			}
			callback = cb;
			queueNaviData.Clear();

			var isEnabled = false;
			var id = string.Empty;
			var tempId = string.Empty;
			var text = string.Empty;
			var unitID = 0;
			var bCheckOn = false;
			
			for (int ii = 0; ii < naviList.Count; ii++)
			{
				isEnabled = false;
				text = naviList[ii].text;
				//表示するかはコレで確認し、過去表示しているかはTempIDで確認する
				id = SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_navi_", DateTime.Now.Day,
					"_", naviList[ii].id);

				// A once row already flagged under today's key is skipped; bCheckOn true marks a
				// repeatable row, for which no flag is written.
				if (Convert.ToBoolean (naviList [ii].once)) {
					tempId = GlobalUtils.GetLocalData (id);
					if(tempId.Length > 0)
					{
						continue;
					}
					else
					{
						bCheckOn = false;
					}
				} else {
					bCheckOn = true;
				}
				
				switch(naviList[ii].type)
				{
				case "always":
					// An always row is enabled only as a once row; with bCheckOn true this case
					// queues nothing.
					if(!bCheckOn) {
						GlobalUtils.SetLocalData(id, "true");
						isEnabled = true;
					}
					break;
				case "unit_proposal_facility":
					if(MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits != null)
					{
						var pu = default(master_unit_proposalRow);
						for(int iii = 0; iii < MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits.Count; ++iii)
						{
							pu = Singleton<TableManager>.Instance.unit_proposalList.GetRow(MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits[iii].master_unit_proposal_id);
							if(pu != null)
							{
								// The first facility-type proposal enables the row and puts that
								// unit's name_ja into "{unit.name}"; the break leaves only the
								// proposal loop.
								if(pu.type == "facility")
								{
									if(!bCheckOn) {
										GlobalUtils.SetLocalData(id, "true");
									}
									isEnabled = true;

									//	項目名の取得
									var unit = Singleton<TableManager>.Instance.unitList.GetRow(pu.unit_id);
									text	 = text.Replace("{unit.name}",unit.name_ja);
									break;
								}
							}
						}
					}
					break;
				case "unit_proposal_quest":
					if(MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits != null)
					{
						var pu = default(master_unit_proposalRow);
						for(int iii = 0; iii < MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits.Count; ++iii)
						{
							pu = Singleton<TableManager>.Instance.unit_proposalList.GetRow(MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits[iii].master_unit_proposal_id);
							if(pu != null)
							{
								if(pu.type == "quest")
								{
									if(!bCheckOn) {
										GlobalUtils.SetLocalData(id, "true");
									}
									isEnabled = true;
									
									//	項目名の取得
									var unit = Singleton<TableManager>.Instance.unitList.GetRow(pu.unit_id);
									text	 = text.Replace("{unit.name}",unit.name_ja);
									break;
								}
							}
						}
					}
					break;
				case "unit_levelup":
					var lres = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_level), string.Empty);
					// Needs the content unlocked (result 0) and the header badge on; the badge's
					// unit id is passed on with the entry.
					if (lres == 0 && MonoStaticUI<UIStaticHeader>.Instance.isBadgeOn_UnitLv) {
						
						if (!bCheckOn) {
							GlobalUtils.SetLocalData (id, "true");
						}
						isEnabled = true;
						unitID = MonoStaticUI<UIStaticHeader>.Instance.BadgeOn_UnitLvID;
					}
					break;
				case "unit_powerup":
					var pres = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_power), string.Empty);
					if(pres == 0 && MonoStaticUI<UIStaticHeader>.Instance.isBadgeOn_Ability)
					{
						if(!bCheckOn) {
							GlobalUtils.SetLocalData(id, "true");
						}
						isEnabled = true;
						unitID = MonoStaticUI<UIStaticHeader>.Instance.BadgeOn_AbilityUnitID;						
					}
					break;
				case "unit_skillup":
					if (MonoStaticUI<UIStaticHeader>.Instance.isBadgeOn_SkillLv) {
						if(!bCheckOn) {
							GlobalUtils.SetLocalData(id, "true");
						}
						isEnabled = true;
						unitID = MonoStaticUI<UIStaticHeader>.Instance.BadgeOn_SkillLvID;
					}
					break;
				case "unit_gradeup":
					var gres = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_grade), string.Empty);
					if(gres == 0 && MonoStaticUI<UIStaticHeader>.Instance.isBadgeOn_Grade)
					{
						if(!bCheckOn) {
							GlobalUtils.SetLocalData(id, "true");
						}
						isEnabled = true;
						unitID = MonoStaticUI<UIStaticHeader>.Instance.BadgeOn_GradeUnitID;						
					}
					break;
				case "unit_equipment":
					var eres = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_equipment), string.Empty);
					if(eres == 0 && MonoStaticUI<UIStaticHeader>.Instance.isBadgeOn_Equipment)
					{
						if(!bCheckOn) {
							GlobalUtils.SetLocalData (id, "true");
						}
						isEnabled = true;
						unitID = MonoStaticUI<UIStaticHeader>.Instance.BadgeOn_EquipmentUnitID;
					}
					break;
				case "colosseum":
					var cres = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.colosseo), string.Empty);
					break;
				case "elixir_max":
					break;
				case "collect_facility_item":
                    if (MonoSingleton<MyPageDataProcess>.Instance.Facilities != null)
                    {
                        for (int iii = 0; iii < MonoSingleton<MyPageDataProcess>.Instance.Facilities.Count; ++iii)
                        {
                            // Enabled when any facility has production_volume above 0.
                            if (MonoSingleton<MyPageDataProcess>.Instance.Facilities[iii].Data.production_volume > 0)
                            {
                                if(!bCheckOn) {
                                    GlobalUtils.SetLocalData(id, "true");
                                }
                                isEnabled = true;
                            }
                        }
                    }
                    break;
                case "quest_main":
					var quest = MonoSingleton<QuestDataProcess>.Instance.GetClearMainQuestList(naviList[ii].num, false);
					// Enabled only while the main quest for this row's num exists and has never
					// been cleared.
					if(quest != null && quest.clear_count == 0)
					{
						if(!bCheckOn) {
							GlobalUtils.SetLocalData(id, "true");
						}
						isEnabled = true;
					}
					break;
				}
				
				// Flags are written during the scan, before display, so a once row counts as shown
				// even if Release later drops it from the queue.
				if(isEnabled)
				{
					NaviQueue navi = new NaviQueue();
					
					navi.Base		= naviList[ii];
					navi.text 		= text;
					navi.player_unit_id = unitID;
					
					queueNaviData.Enqueue(navi);
				
					// A row whose next is "false" or "FALSE" ends the scan after being queued, so
					// rows after it are neither queued nor flagged.
					if(naviList[ii].next == "FALSE" || naviList[ii].next == "false")
					{
						break;
					}
				}
			}

			// With an empty queue the coroutine runs to its end inside StartCoroutine, so the
			// callback gets false before CheckNavi returns.
			naviProcess = StartCoroutine(coNaviProcess());
		}
	}

	private IEnumerator coNaviProcess()
	{
		while(queueNaviData.Count > 0)
		{
			var data = queueNaviData.Dequeue();
			
			if(data != null && callback != null)
			{
				callback.Invoke(true, data);
			}
			
			// Each hint gets five seconds: three entries are delivered at 0, 5 and 10 seconds and
			// the false callback comes at 15.
			yield return new WaitForSeconds(5.0f);
		}

		naviOn = false;
		
		if(callback != null)
		{
			callback.Invoke(false, null);
		}
	}
}
