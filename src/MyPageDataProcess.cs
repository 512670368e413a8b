//------------------
// Custom Source
//------------------

using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds the home-screen state: owned facilities with their master rows, units in proposal and
/// inspection, per-type facility buff totals and the continent chosen for the map. SetResponseData
/// stores a home response, and SetHomeIndexData later spreads it into the account manager and these
/// lists once the tutorial is complete, then refreshes the header and world actors.
/// GetCurrentSceneName and SetHomeIndexData read the stored response, so SetResponseData must come
/// first. FacilityBuffStat is a cache rebuilt whenever the facility list or a facility's level
/// changes.
/// </summary>
public class MyPageDataProcess : MonoSingleton<MyPageDataProcess>
{
	public Bounds Bounds;

	public List<FacilityServerData> Facilities = new List<FacilityServerData>();

	private float pinch_in;
	public float Pinch_In 			{	get	{	return pinch_in;	}	}
	private float pinch_out;
	public float Pinch_Out 			{	get	{	return pinch_out;	}	}
	private int max_unit;
	public int MaxUnit 				{	get	{	return max_unit;	}	}
	
	public List<Proposal> ProposalUnits;		//	企画．施設配置してるユニット
	public List<PlayerUnit> InspectionUnits;	//	検品してるユニット
	public Dictionary<string, float> FacilityBuffStat = new Dictionary<string, float>();

	public continentRow Continent;
	
	public int[] FixedFacilityHexId = new int[]{1, 2, 3, 4, 5};

	private RDHomeIndex responseData;

	public List<continentRow> ClearContinentByLevel = new List<continentRow>();
	public continentRow CurrentContinent;
	public List<continentRow> ClearContinentByFacilityCount = new List<continentRow>();

	public void Release()
	{
		// After Release, SetResponseData must run again before GetCurrentSceneName or
		// SetHomeIndexData; clearing Continent makes the next getter choose it afresh.
		responseData = null;
		Continent = null;
	}

	public void Initialize()
	{
		// Invariant culture keeps "." as the decimal point whatever the device locale, so a stored
		// "1.5" parses the same everywhere.
		pinch_in  = System.Convert.ToSingle(Singleton<TableManager>.Instance.basicdataList.GetRow(1010).value, System.Globalization.CultureInfo.InvariantCulture);
		pinch_out = System.Convert.ToSingle(Singleton<TableManager>.Instance.basicdataList.GetRow(1020).value, System.Globalization.CultureInfo.InvariantCulture);
		max_unit = System.Convert.ToInt32(Singleton<TableManager>.Instance.basicdataList.GetRow(1100).value);
	}

	//	企画中のユニット情報
	public void SetProposalList( List<Proposal> list )
	{
		ProposalUnits = list;
	}

	//	クリア済みの名産施設
	public void SetFacilityList( List<PlayerFacility> list )
	{
		// A null list leaves the previous facilities and buff totals untouched; any other list
		// replaces them entirely.
		if(list == null)
			return;
		
		Facilities.Clear();
		
		for(int i = 0; i < list.Count; i++)
		{
			var data		= new FacilityServerData();
			data.Data		= list[i];
			data.Base		= Singleton<TableManager>.Instance.facilityList.GetRow(data.Data.facility_id);
			Facilities.Add(data);
		}
		
		SetFacilityBuffStat();
	}
	
	//	施設によって調整された値
	private void SetFacilityBuffStat()
	{
		// Sums GetStat per buff type, skipping facilities whose type is empty: two facilities of
		// one type with stats 5 and 3 store 8 under that type.
		FacilityBuffStat.Clear();

		float value = 0; 

		for (int i = 0; i < Facilities.Count; ++i) {
			if( Facilities [i].Base.buff_status_type.Length > 0 ) {
				if( FacilityBuffStat.TryGetValue( Facilities [i].Base.buff_status_type, out value ) == false ) 
					FacilityBuffStat.Add( Facilities [i].Base.buff_status_type, Facilities [i].GetStat() );
				else 
					FacilityBuffStat [Facilities [i].Base.buff_status_type] += Facilities [i].GetStat();
			}
		}
	}

	//- 指定したユニットの企義の効果を施設へ反映させる
	//- ゲーム起動時に一回表示した後名産生産表示企義実行でしか使わない
	public bool UpdateFacilityByUnitProposal( ProposalData data )
	{
		bool bUpdateBuff = false;

		//- ゲーム起動時に表示したときのデータを現在実行時のもので書き換える
		for (int i = 0; i < Facilities.Count; ++i) {
			// Every facility with this id is updated, and buffs are recomputed only when at least
			// one matched; the return value tells the caller whether anything changed.
			if( Facilities[i].Data.facility_id == data.facility_id ) 
			{
				Facilities[i].Data.facility_level		= data.facility_level;
				Facilities[i].Data.production_volume	= data.production_volume;

				bUpdateBuff = true;
			}
		}

		//- 変化があるならバフ量更新
		if(bUpdateBuff)
		{
			SetFacilityBuffStat();
		}

		return bUpdateBuff;
	}

	//	検品中のユニット情報
	public void SetInspection( List<PlayerUnit> list )
	{
		InspectionUnits = list;
	}

	//------------------------------------------
	//	ユニット関連共通処理
	//	企画中のユニットデータの取得
	public PlayerUnit GetPlayerUnitFromProposal( int player_unit_id )
	{
		if (ProposalUnits == null)
			return null;

		for (int i = 0; i < ProposalUnits.Count; i++) 
		{
			// A unit is returned only if it is in the proposal list and CharacterDataProcess has
			// it; if that lookup is null the search goes on and may end with null.
			if( ProposalUnits[i].player_unit_id == player_unit_id )	
			{
				var unit = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(player_unit_id);					
				if(unit != null)
				{
					return unit.Data;
				}
			}
		}
		return null;
	}

	//	ユニット関連共通処理
	//	検品中のユニットデータの取得
	public PlayerUnit GetPlayUnitFromInspection(int player_unit_id)
	{
		if(InspectionUnits == null)
		{
			return null;
		}
		for (int i = 0; i < InspectionUnits.Count; i++) 
		{
			if(InspectionUnits[i].id == player_unit_id)
			{
				return InspectionUnits[i];
			}
		}
		return null;
	}

	public void RefreshGotFacilityItem(GotFacilityProductions data)
	{
		// Only these four effect types add to the account; any other type changes nothing, though
		// the header is still refreshed.
		switch(GD.ItemEffectType.toEnum(data.item_effect_type))
		{
			case Item_EffectType.game_coin:
				MonoSingleton<AccountManager>.Instance.AddGameCoin(data.item_count);
				break;
			case Item_EffectType.elixir:
				MonoSingleton<AccountManager>.Instance.AddElixir(data.item_count);
				break;
			case Item_EffectType.platform_coin:
				MonoSingleton<AccountManager>.Instance.AddPlatformCoin(data.item_count);
				break;
			case Item_EffectType.action_point:
				MonoSingleton<AccountManager>.Instance.AddActionPoint(data.item_count);
				break;
		}

		if(MonoStaticUI<UIStaticHeader>.Instance != null)
		{
			MonoStaticUI<UIStaticHeader>.Instance.Refresh();
		}
	}

	public bool AllowFacilityPos(int hex_id)
	{
		// Hex ids listed in FixedFacilityHexId (1 to 5 by default) are reserved and rejected.
		for(int ii = 0; ii < FixedFacilityHexId.Length; ++ii)
		{
			if(FixedFacilityHexId[ii] == hex_id)
				return false;
		}

		return true;
	}

	private void SetCurrentContinentByLevel()
	{
		ClearContinentByLevel.Clear();
		// Walks continent rows in table order and stops at the first whose id exceeds the player
		// level, so Continent ends on the last row passed: with level 3 and ids 1 to 5, rows 1 to
		// 3 are recorded and Continent is row 3. If the first row already exceeds the level,
		// Continent is left unchanged.
		foreach (var data in Singleton<TableManager>.Instance.continentList.Data.GCFreeIterator())
		{
			if(MonoSingleton<AccountManager>.Instance.MyPageData.level < data.Value.id)
				return;
			
			ClearContinentByLevel.Add(data.Value);
			
			Continent = data.Value;
		}
	}

	public int GetCurrentSceneName(ref string scenename)
	{
		int retId = 0;

		// Until the tutorial is complete the first continent is forced and 0 returned without
		// reading the response.
		if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
		{
			Continent = Singleton<TableManager>.Instance.continentList.GetRow(1);
			scenename = Continent.scene_name;
			return 0;
		}

		if(Continent == null)
		{
			SetCurrentContinentByLevel();
		}
		
		int value;
		// A response with no facility list counts as zero facilities.
		if(responseData.body.player_facilities == null)
			value = 0;
		else
			value = responseData.body.player_facilities.Count;
		
		retId = CheckExtendGround(value, ref scenename);
		return retId;
	}

	public int CheckExtendGround(int facilityCount, ref string scenename)
	{
		int retId = 0;

		ClearContinentByFacilityCount.Clear();
		
		// Rows whose facility_count the player has reached are recorded as cleared and set the
		// scene name. At the first row not reached, nextCnt is a percentage of its facility_count:
		// with facility_count 10 and next_rankup_step 75, 7.5 truncates to 7, so 7 or more
		// facilities records that row and returns its id, while fewer still set its scene but
		// return 0. If every row is reached, the last row's scene is used and 0 returned.
		foreach (var data in Singleton<TableManager>.Instance.continentList.Data.GCFreeIterator())
		{
			if(facilityCount < data.Value.facility_count)
			{
				int nextCnt = (int)(data.Value.facility_count * (data.Value.next_rankup_step * 0.01f));
				if(facilityCount >= nextCnt)
				{
					scenename = data.Value.scene_name;
					retId = data.Value.id;

					ClearContinentByFacilityCount.Add(data.Value);
				}
				else
				{
					scenename = data.Value.scene_name;
				}
				
				break;
			}
			else
				scenename = data.Value.scene_name;

			ClearContinentByFacilityCount.Add(data.Value);
		}

		return retId;
	}
	
	// 	object_nameは地形オブジェクトの名称となり現状は施設数に依存するものになっている
	public string GetCurrentObjectName()
	{
		// The continent is chosen by level only when none is set, so one forced during the
		// tutorial by GetCurrentSceneName stays in place.
		if(Continent == null)
			SetCurrentContinentByLevel();
		return Continent.object_name;
	}
	
	public string GetCurrentCastleName()
	{
		if(Continent == null)
			SetCurrentContinentByLevel();
		return Continent.castle_name;
	}
	
	public void SetResponseData(RDHomeIndex data)
	{
		responseData = data;
	}
	
	public void SetHomeIndexData()
	{
		// Does nothing before the tutorial is complete. Account data is set before the lists, and
		// the header and world actors are refreshed only after all of them, so they see the new
		// values.
		if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			return;

		MonoSingleton<AccountManager>.Instance.SetAllMyPageData(responseData.body.player_manage_data, responseData.body.player_data);
		
		SetProposalList(responseData.body.proposals);
		SetFacilityList(responseData.body.player_facilities);
		SetInspection(responseData.body.inspection_units);

		if(MonoStaticUI<UIStaticHeader>.Instance != null)
		{
			MonoStaticUI<UIStaticHeader>.Instance.Refresh();
		}

		MyPageScreen myPageScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();

		if( myPageScreen != null)
		{
			myPageScreen.ArrangeWorldActors();
		}
	}
	
	//	施設によって調整された値を返す
	public float GetFacilityBuffStat(string buffType)
	{
		var retStat = 0f;

		// Returns 0 for a buff type no facility provides.
		if (FacilityBuffStat.TryGetValue(buffType, out retStat)) {
			return retStat;
		}
		return retStat;
	}

	public float GetFacilityBuffStatEach(string buffType)
	{
		var retStat = 0f;
		// Recomputes directly from Facilities instead of the cache, so it matches
		// GetFacilityBuffStat only while the cache is current.
		for (int i = 0 ; i < Facilities.Count; ++i)
		{
			if (Facilities [i].Base.buff_status_type == buffType)
			{
				retStat += Facilities [i].GetStat();
			}
		}

		return retStat;
	}

	//	小タスク中で使用されている　小タスクのスキル判定に使用
	public float GetFacilityBuffStat(Buff_Status_Type buffType)
	{
		// Converts the enum with toStr so it reads the same string key the cache uses.
		var retStat = GetFacilityBuffStat(GD.Buff_Status_Type.toStr(buffType));
		return retStat;
	}
//=============================================================================
// End of Source
//=============================================================================
}
