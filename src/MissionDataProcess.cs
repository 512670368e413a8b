//------------------
// Source
//------------------

using System.Collections.Generic;


/// <summary>
/// Stores the mission list from a response; SetMissionList keeps the caller's list reference, so
/// later changes to that list show here.
/// </summary>
public class MissionDataProcess : MonoSingleton<MissionDataProcess>
{
	public List<PlayerMissionData> MissionDataList;
	
//	ミッションレスポンス情報
	public void SetMissionList( List<PlayerMissionData> list )
	{
		MissionDataList = list;
	}

}
