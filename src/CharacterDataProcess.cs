/*
 * Keeps the player's units keyed by id, filled from server unit lists, and builds several views
 * from them. coSetCharDataList and AddOrRefreshChar fill charDataList. When a refreshed unit's
 * locally computed power differs from the server's total_power, the unit is queued in
 * unitPowerRefreshList. coUpdateUnitPowerRefreshList sends that queue as two comma-separated
 * strings. ArrangeForWorldInfo fills a reused list with the units shown in the world view, capped
 * at MyPageDataProcess.MaxUnit, and other methods look units up by player unit id or by master
 * unit_id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;


/**
* 전체서버로부터 전송받은 캐릭터 클래스
*/
public class CharacterDataProcess : MonoSingleton<CharacterDataProcess>
{
	public const int MaxFealty = 500;
	private UnitData captainChar;
	public UnitData CaptainChar{ get { return captainChar; } }

	/// <summary>
	/// Keyed by the player unit id (Data.id), not the master unit_id.
	/// </summary>
	Dictionary<long, UnitData> charDataList = new Dictionary<long, UnitData>();
	public Dictionary<long, UnitData> CharList { get { return charDataList;} }
	List<WorldCharData> arrangedWorldCharList = new List<WorldCharData>();

	class RefreshUnitPower
	{
		public int	player_unit_id;
		public int	unit_power;
	}
	/// <summary>
	/// Holds at most one entry per player unit id; it is emptied only by ClearUnitPowerRefreshList.
	/// </summary>
	List<RefreshUnitPower> unitPowerRefreshList = new List<RefreshUnitPower>();



	/// <summary>
	/// Scans the whole list, overwriting the power of a matching id, so a unit queued twice keeps
	/// only its latest power.
	/// </summary>
	public void AddUnitPowerRefreshList( UnitData unitdata ,int unit_power )
	{
		bool add = true;

		for( int i=0; i<unitPowerRefreshList.Count; ++i )
		{
			if( unitPowerRefreshList[i].player_unit_id == unitdata.Data.id )
			{
				unitPowerRefreshList[i].unit_power = unit_power;
				add = false;
			}
		}

		//unitPowerRefreshList에 이미 player_unit_id가 없을때만 추가한다.
		if(add)
		{
			RefreshUnitPower rup = new RefreshUnitPower();
			rup.player_unit_id = unitdata.Data.id;
			rup.unit_power = unit_power;
			unitPowerRefreshList.Add(rup);
		}
	}

	public void ClearUnitPowerRefreshList()
	{
		unitPowerRefreshList.Clear();
	}


	/// <summary>
	/// Joins ids and powers in the same order, so the two strings line up by position: entries (12,
	/// 500) and (15, 820) send "12,15" and "500,820". The queue is not cleared here.
	/// </summary>
	public IEnumerator coUpdateUnitPowerRefreshList()
	{
		//변경이 없다면 리턴
		if( unitPowerRefreshList.Count == 0 )
			yield break;


		//unitPowerRefreshList로부터 API 요청했을때 보낼 String을 생성
		string unitIds = string.Empty;
		string powerList = string.Empty;
		for(int i=0; i<unitPowerRefreshList.Count; ++i)
		{
			unitIds += SB.Str(unitPowerRefreshList[i].player_unit_id)+",";
			powerList += SB.Str(unitPowerRefreshList[i].unit_power)+",";
		}
		// The list is non-empty at this point, so both strings end with a comma and Substring on
		// the last character is safe.
		if(unitIds.Substring(unitIds.Length-1)==",")
			unitIds = unitIds.Remove(unitIds.Length-1, 1); //맨뒤의 불필요한 ','를 제거
		if( powerList.Substring(powerList.Length-1) == ",")
			powerList = powerList.Remove(powerList.Length-1, 1); //맨뒤의 불필요한 ','를 제거

		Debug.Log(unitIds);
		Debug.Log(powerList);

		yield return MonoSingleton<APIRequest>.Instance.coUnitUpdateTotalPower(unitIds, powerList);

		yield break;
	}



	//클라이언트에서만 보유중인 자당원 리스트를 리프레쉬시킨다
	public void RefreshAllCharUnitPower()
	{
		// The return value is discarded; the upload below sends whatever the queue holds
		// afterwards.
		foreach(var pair in charDataList.GCFreeIterator())
		{
			pair.Value.GetUnitPower();
		}

		TransparentLoading.Process(false, coUpdateUnitPowerRefreshList());
	}


	//전체서버에서 캐릭터를 받아왔을 경우, 전체 캐릭터 클래스에 동기화 시킨다
	public IEnumerator coSetCharDataList(List<PlayerUnit> dataList)	//전체서버에서 캐릭터를 받아왔을 경우, 전체 캐릭터 클래스에 삽입시켜주는 함수
	{
		if( dataList == null )
			yield break;

		// The dictionary is cleared first, so the else branch below runs only when dataList
		// repeats an id. A null list leaves the dictionary untouched.
		charDataList.Clear();
		List<int> addCharList = new List<int>();
		for(int i = 0; i < dataList.Count; i++)
		{
			UnitData unit_data = null;

			if( charDataList.TryGetValue(dataList[i].id , out unit_data) == false)
			{
				unit_data = AddOrRefreshChar(dataList[i]);
				addCharList.Add(dataList[i].id);
			}
			else	//마스터 데이터(unit_master.csv) 를 갱신후에 다시 서버에서 데이터를 받는 과정에서 어떠한 복잡한 경우에 걸리기때문에 캐릭터마스터데이터 재설정 
			{
				unit_data.SetData(dataList[i]);

			}
		}

		// Builds a comma list of the newly added ids, for example 4,7,9, and requests their
		// equipment; an empty dataList sends an empty string.
		StringBuilder sb = new StringBuilder();
		for( int i=0; i<addCharList.Count; ++i )
		{
			sb.Append(addCharList[i]);
			if( i<addCharList.Count-1 )
				sb.Append(",");
		}
		yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitEquipList(sb.ToString());
		addCharList.Clear();
		addCharList = null;
	}

	//대표캐릭 클래스의 인스턴스를 획득함
	public void SetCaptainChar(int id)
	{
		// TryGetValue sets captainChar to null when the id is not owned.
		charDataList.TryGetValue(id, out captainChar);
    }



	/// <summary>
	/// A new unit has its power computed but is not queued. An existing unit is updated in place
	/// and queued only when the recomputed power differs from the server's total_power, for example
	/// local 1200 against a stored 1150.
	/// </summary>
	public UnitData AddOrRefreshChar(PlayerUnit data)
	{
		UnitData char_info = null;

		if(charDataList.TryGetValue(data.id, out char_info) == false)	//기존에 산하/비산하 리스트에 없었으면 추가
		{
			char_info = new UnitData(data);
			char_info.GetUnitPower();
			charDataList.Add(data.id, char_info);
		}
		else	//마스터 데이터(unit_master.csv) 를 갱신후에 다시 서버에서 데이터를 받는 과정에서 어떠한 복잡한 경우에 걸리기때문에 캐릭터마스터데이터 재설정 
		{
			char_info.SetData(data);
			int unit_power = 0;
			if( char_info != null )
			{
				unit_power = char_info.GetUnitPower();
                if (unit_power != char_info.Data.total_power)
                {
                    //로컬 total_power 값이 다를경우 갱신처리를 한다
                    AddUnitPowerRefreshList(char_info, unit_power);
                }
			}
		}
		return char_info;
	}

	public void RemoveChar(long id)
	{
		charDataList.Remove(id);
    }

	//산하,비산하 리스트를 동기화시키고, WorldCharData 클래스에 리스트를 세팅해준뒤, 이를 리턴해줌.
	public List<WorldCharData> ArrangeForWorldInfo()
	{
		// The list is cleared and refilled in place, so a list returned earlier by this method or
		// GetArrangeWorldActor changes with it.
		arrangedWorldCharList.Clear();
        if (MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits != null)
        {
            for (int i = 0; i < MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits.Count; i++)
            {
                // Proposal units are taken first with the request icon, then inspection units with
                // the fealty icon. A false return (list full or no units owned) stops that loop.
                if (AddToArrangeCharList(WorldActorIcon.request, MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits[i].player_unit_id) == false)
                    break;
            }
        }

        if (MonoSingleton<MyPageDataProcess>.Instance.InspectionUnits != null)
        {
            for (int i = 0; i < MonoSingleton<MyPageDataProcess>.Instance.InspectionUnits.Count; i++)
            {
                if (AddToArrangeCharList(WorldActorIcon.fealty, MonoSingleton<MyPageDataProcess>.Instance.InspectionUnits[i].id) == false)
                    break;
            }
        }

		// Remaining slots are filled with a random pick of owned units that appear in neither
		// list. For example, with MaxUnit 5 and 2 slots taken, 3 are drawn. Each pick is removed,
		// so no unit repeats.
		if( arrangedWorldCharList.Count < MonoSingleton<MyPageDataProcess>.Instance.MaxUnit)	//만약 대화하는 마법사를 다채우지 못하면..
		{
			int countToFill = MonoSingleton<MyPageDataProcess>.Instance.MaxUnit - arrangedWorldCharList.Count;
			if( countToFill > 0 )
			{
				//남은 인원수만큼 비산하 리스트에서 뽑아 와서 추가해 줌
				List<UnitData> unprocessedLastChars = new List<UnitData>();
				foreach(var pair in charDataList.GCFreeIterator())
				{
					if ( MonoSingleton<MyPageDataProcess>.Instance.GetPlayerUnitFromProposal( pair.Value.Data.id ) != null )
						continue;

					if ( MonoSingleton<MyPageDataProcess>.Instance.GetPlayUnitFromInspection( pair.Value.Data.id ) != null )
						continue;
					unprocessedLastChars.Add(pair.Value);
				}

				while(unprocessedLastChars.Count>0 && arrangedWorldCharList.Count < MonoSingleton<MyPageDataProcess>.Instance.MaxUnit)
				{
					int r = UnityEngine.Random.Range(0, unprocessedLastChars.Count);
					arrangedWorldCharList.Add(new WorldCharData(WorldActorIcon.none, unprocessedLastChars[r]));
					unprocessedLastChars.Remove(unprocessedLastChars[r]);
				}
			}
		}

		return arrangedWorldCharList;
	}

	//ArrangeForWorldInfo 함수중에 두 경우(산하/비산하)에 공통으로 작용하는 함수임
	bool AddToArrangeCharList(WorldActorIcon state, int player_unit_id)
	{
		// Returns false only to stop the caller's loop. An unknown id is logged and returns true
		// so the loop continues, and an id already present is silently skipped.
		if (arrangedWorldCharList.Count >= MonoSingleton<MyPageDataProcess>.Instance.MaxUnit)
			return false;

		if (charDataList.Count == 0)	//예외처리
			return false;

		UnitData char_info = null;
		if(charDataList.TryGetValue(player_unit_id, out char_info))
		{
			bool alreadyExist = false;
			for(int i = 0; i < arrangedWorldCharList.Count; i++)
			{
				if(arrangedWorldCharList[i].CharData.Data.id == player_unit_id)
				{
					alreadyExist = true;
					break;
				}
			}
			if(alreadyExist == false)
			{
				arrangedWorldCharList.Add(new WorldCharData(state, char_info));
			}
		}
		else
		{
			Debug.LogError("Not Found PlayerUnit:" + player_unit_id);
		}
		return true;
	}

	public List<WorldCharData> GetArrangeWorldActor()
	{
		return arrangedWorldCharList;
	}

	public UnitData GetUnitData(long key)
	{
		UnitData unit_data = null;
		if(charDataList.TryGetValue(key, out unit_data))
		{
			return unit_data;
		}

		return null;
	}

    

	/// <summary>
	/// Empties the local list before requesting the full unit list again, so lookups return null
	/// until the response arrives.
	/// </summary>
	public IEnumerator coResetCharList()
	{
        charDataList.Clear();
		yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitObjects(string.Empty);
	}

	/// <summary>
	/// Returns the highest fealty among owned units of one master unit_id, or 0 if none are owned.
	/// </summary>
	public int GetFealtyByItemIndex(int unit_id)
	{
		int value = 0;
		foreach(var pair in charDataList.GCFreeIterator())
		{
			if( pair.Value.Data.unit_id == unit_id && value < pair.Value.Data.fealty )
				value = pair.Value.Data.fealty;
		}
		return value;
	}

	/// <summary>
	/// Returns the first owned unit with this master unit_id in dictionary iteration order.
	/// </summary>
	public UnitData GetUnitDataByItemIndex(int unit_id)
	{
		foreach(var pair in charDataList.GCFreeIterator())
		{
			if( pair.Value.Data.unit_id == unit_id )
				return pair.Value;
		}

		return null;
	}

	/// <summary>
	/// True when some fragment item points at a master unit not yet owned and its count reaches the
	/// total_fragment_count of that unit's initial grade. Owned units, and units or grades missing
	/// from the tables, are skipped.
	/// </summary>
	public bool IsHaveOpenUnit()
	{
		List<UnitData> newList = new List<UnitData>(CharList.Values);
		newList = newList.OrderByDescending(x => x.Data.level).ToList();

		List<ItemBase> fragmentItemList = MonoSingleton<ItemDataProcess>.Instance.GetItemListFromEffectType(Item_EffectType.unit_fragment);
		
		if( fragmentItemList != null)
		{
			for(int i = 0; i < fragmentItemList.Count; i++)
			{
				UnitData newUnit = newList.Find(x=>x.Data.unit_id == fragmentItemList[i].EffectValue);
				if( newUnit != null)
					continue;
				
		        master_unitRow unit_row = Singleton<TableManager>.Instance.unitList.GetRow(fragmentItemList[i].EffectValue);
		        if( unit_row != null )
		        {
		            master_gradeRow grade_row = Singleton<TableManager>.Instance.gradeList.GetRow(unit_row.initial_grade);
		            if(grade_row != null)
		            {
		                if(fragmentItemList[i].Count >= grade_row.total_fragment_count)
		                	return true;
		            }
		        }
			}
		}
        return false;
    }
}
