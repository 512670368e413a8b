/*
 * Caches the player's own union id, name, data and servants, the two request wait lists, and a map
 * of union data keyed by id. SetMyFamily takes the id and name from the family's officer entries
 * and copies in the servant list. SetUnionData stores any union by id and, when the id matches the
 * player's own, also sets MyUnionData and refreshes the name. SetMyFamily therefore has to run
 * first for SetUnionData to recognise the player's union.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnionDataProcess : MonoSingleton<UnionDataProcess>
{
    //유저 자신의 가문 ID
    int myUnionID;
    public int MyUnionID { get { return myUnionID; } }
    //유저 자신의 가문 이름
    string myUnionName;
    public string MyUnionName { get { return myUnionName; } }

    //유저 자신의 가문 데이터
    public UnionData MyUnionData;

    //유저 자신의 가문 가신데이터
    public List<UnionServant> MyServantList = new List<UnionServant>();

    //유저 자신의 가문 초청 대기리스트
    List<OfficerRequestData> instanceOfficerWaitList;
    public List<OfficerRequestData> InstanceOfficerWaitList { get { return instanceOfficerWaitList; } }

    //유저 자신의 가문 초청 대기리스트
    List<ServantRequestData> instanceServantWaitList;
    public List<ServantRequestData> InstanceServantWaitList { get { return instanceServantWaitList; } }

    public Dictionary<int, UnionData> UnionDataList = new Dictionary<int, UnionData>();

    public UnionActor SelectedUnionActor;

    public void SetMyFamily(UnionFamily familyData)
    {
        // With several officers, the last entry's union_id and name are kept. With none, the
        // earlier values stay.
        for (int i = 0; i < familyData.officer.Count; i++)
        {
            myUnionID = familyData.officer[i].union_id;
            myUnionName = familyData.officer[i].name;
        }

        // The list is cleared and refilled in place, so code holding MyServantList still sees the
        // new servants.
        MyServantList.Clear();
        for (int i = 0; i < familyData.servant.Count; i++)
        {
            MyServantList.Add(familyData.servant[i]);
        }
    }

    public void SetInstanceOfficerWaitList(List<OfficerRequestData> list)
    {
        instanceOfficerWaitList = list;
    }

    public void SetInstanceServantWaitList(List<ServantRequestData> list)
    {
        instanceServantWaitList = list;
    }

    public void SetUnionData(UnionData uniondata)
    {
        if (MyUnionID == uniondata.id)
        {
            MyUnionData = uniondata;
            myUnionName = MyUnionData.name;
        }
        UnionData unionData;
        // New ids are added and existing ids are overwritten, so a repeated id replaces the cached
        // entry instead of throwing.
        if (UnionDataList.TryGetValue(uniondata.id, out unionData) == false)
        {
            UnionDataList.Add(uniondata.id, uniondata);
        }
        else
        {
            UnionDataList[uniondata.id] = uniondata;
        }

    }


    public UnionData GetUnionData(int union_id)
    {
        UnionData data;
        if (UnionDataList.TryGetValue(union_id, out data))
        {
            return data;
        }
        // Returns null when SetUnionData has not stored that id.
        return null;
    }
}
