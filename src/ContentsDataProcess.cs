/*
 * Tracks which content is locked by player level, using master content rows whose group has type
 * 2. SetRefreshContents rebuilds the locked list and the equipment-slot unlock levels for the
 * current level, and later lookups read those lists. Two paths build unlock messages: one from a
 * level range (prev, next], the other from ids queued by SetContentUnlockData and drained by
 * GetContentUnlockString. Both record unlocked rows in UnLockContent by group name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/**
* 운영ㆍ유지 보수를 위한 컨텐츠 클래스 
*/
public class ContentsDataProcess : MonoSingleton<ContentsDataProcess> 
{
    private int lastPlayerLevel;

    /// <summary>
    /// Must be called again after a level change, because CheckLockContent and
    /// GetEquipmentLimitedLevel read only these cached lists.
    /// </summary>
    public void SetRefreshContents()
    {
        lockContentsList.Clear();
        equipmentUnlock.Clear();
        foreach (var pair in Singleton<TableManager>.Instance.master_contentList.Data.GCFreeIterator())
        {
            var row = Singleton<TableManager>.Instance.master_content_groupList.GetRow(pair.Value.group_id);

            if ( row == null )
                continue;

            if (row.type != 2)
                continue;

            if( MonoSingleton<AccountManager>.Instance.MyPageData.level < pair.Value.required_user_level )
                lockContentsList.Add(pair.Value);

            // Rows of both equipment groups go into one list, which is then sorted by required
            // level so that its index is the slot index.
            if( row.name == GD.ContentType.toStr(ContentType.unit_equipment))
                equipmentUnlock.Add(pair.Value);

            if (row.name == GD.ContentType.toStr(ContentType.unit_equipment_limit))
                equipmentUnlock.Add(pair.Value);
        }

        equipmentUnlock = equipmentUnlock.OrderBy(x=>x.required_user_level).ToList();
        lastPlayerLevel = MonoSingleton<AccountManager>.Instance.MyPageData.level;
    }

    /// <summary>
    /// Returns the required level of the first locked row in the group, or 0 when nothing matches.
    /// An empty scene_name matches any scene.
    /// </summary>
    public int CheckLockContent(string contents_type, string scene_name = "")
    {
        int groupId = Singleton<TableManager>.Instance.ContentGroupID(contents_type); 

        // 2. 잠김확인
        var clientData = lockContentsList.Find(x=>x.group_id == groupId && (scene_name.Length <= 0 || x.scene_name == scene_name ));
        if (clientData != null)
            return clientData.required_user_level;

        return 0;
    }

    /// <summary>
    /// Returns the help post of the first row in the group in iteration order, whatever its group
    /// type, or 0 if none.
    /// </summary>
    public int GetHelpPostId(string contents_type, string scene_name = "")
    {
        int groupId = Singleton<TableManager>.Instance.ContentGroupID(contents_type);

        foreach (var pair in Singleton<TableManager>.Instance.master_contentList.Data.GCFreeIterator())
        {
            if (pair.Value.group_id == groupId)
            {
                return pair.Value.help_post_id;
            }
        }

        return 0;
    }

    /// <summary>
    /// With unlock levels [5, 10, 20], slot 1 returns 10 and slot 3 returns 0.
    /// </summary>
    public int GetEquipmentLimitedLevel(int slotIndex)
    {
        if( equipmentUnlock.Count <= slotIndex )
            return 0;
        return equipmentUnlock[slotIndex].required_user_level;
    }

    List<master_contentRow> lockContentsList = new List<master_contentRow>();
    List<master_contentRow> equipmentUnlock = new List<master_contentRow>();
    
    // 잠금 개방 테이블
    public Dictionary<string, master_contentRow> UnLockContent = new Dictionary<string, master_contentRow>();       //Tip 표시할때마다 Dictionay에 넣어줌

    /// <summary>
    /// Includes rows with prev &lt; level &lt;= next: for prev 9 and next 12, rows needing 10, 11
    /// or 12 are included. Equal values, or prev above next, give an empty string.
    /// </summary>
    public string GetContentUnlockString(int prev, int next)
    {
        string contents = string.Empty;
        if (prev == next)
            return contents;

        foreach (var pair in Singleton<TableManager>.Instance.master_contentList.Data.GCFreeIterator())
        {
            var row = Singleton<TableManager>.Instance.master_content_groupList.GetRow(pair.Value.group_id);

            if (row == null)
                continue;

            if (row.type != 2)
                continue;
            
            // Collects entries whose level falls in (prev, next] and appends each message.
            if (prev < pair.Value.required_user_level && next >= pair.Value.required_user_level )
            {
                contents += SB.Str(pair.Value.content_unlock_desc, SystemString.Get("label_content_unlock_msg"), "\n");
                // Only scene_type 1 rows are recorded, and the first row per group name is kept.
                if (pair.Value.scene_type == 1 && !UnLockContent.ContainsKey(row.name))
                    UnLockContent.Add(row.name, pair.Value);
            }
            
        }

        return contents;
    }

    List<int> unLockContents = new List<int>();

    /// <summary>
    /// Skips ids the player's level already reaches and queues each remaining id once. Ids missing
    /// from the table are still queued.
    /// </summary>
    public void SetContentUnlockData(List<int> contents)
    {
        for(int i = 0; i < contents.Count; ++i)
        {
            master_contentRow row = Singleton<TableManager>.Instance.master_contentList.GetRow(contents[i]);
            if ( row != null )
            {
                if( row.required_user_level <= MonoSingleton<AccountManager>.Instance.MyPageData.level )
                    continue;
            }

            if ( !unLockContents.Contains(contents[i]))
            {
                unLockContents.Add(contents[i]);
                UnityEngine.Debug.LogError("UnLock Contents:" + contents[i]);
            }
        }
    }

    /// <summary>
    /// Builds messages for queued ids of type 2 groups and records rows with any non-zero
    /// scene_type. The whole queue is then cleared, including ids skipped here.
    /// </summary>
    public string GetContentUnlockString()
    {
        string contents = string.Empty;
        for(int i = 0 ; i < unLockContents.Count; ++i)
        {
            master_contentRow row = Singleton<TableManager>.Instance.master_contentList.GetRow(unLockContents[i]);
            if ( row == null )
                continue;

            var groupRow = Singleton<TableManager>.Instance.master_content_groupList.GetRow(row.group_id);
            if (groupRow == null)
                continue;

            if (groupRow.type != 2)
                continue;

            if ( row != null )
            {
                contents += SB.Str(row.content_unlock_desc, SystemString.Get("label_content_unlock_msg"), "\n");
                if (row.scene_type != 0 && !UnLockContent.ContainsKey(groupRow.name))
                    UnLockContent.Add(groupRow.name, row);
            }
        }
        unLockContents.Clear();

        return contents;
    }

}
