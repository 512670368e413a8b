/*
 * Keeps the player's owned equipment keyed by player equipment id, plus a separate per-unit list
 * of equipment records, and answers lookups against both. ResetEquipList rebuilds the owned set
 * from a server list, and UpdatePlayerEquipment upserts single entries. setUnitEquipList and
 * setUnitEquipRelease maintain the per-unit records. AutoEquipToUnit is a coroutine that ties
 * these together: it takes owned pieces with a spare copy, fetches the unit's current records from
 * the server, frees eligible slots and sends the chosen ids back in one request. Unit-level attach
 * and detach are passed on to the UnitData held by CharacterDataProcess.
 */
using System.Collections;
using System.Collections.Generic;

public class EquipmentDataProcess : MonoSingleton<EquipmentDataProcess>
{
    /// <summary>
    /// ResetEquipList and UpdatePlayerEquipment are the only writers; keys are PlayerEquipment.id.
    /// </summary>
    Dictionary<int, EquipmentBase> equipList = new Dictionary<int, EquipmentBase>();          // 가지고 있는 전체 장비 리스트
    /// <summary>
    /// Per-unit records keyed by unit id. A key exists only while its list is non-empty, because
    /// setUnitEquipRelease removes the key together with its last entry.
    /// </summary>
    Dictionary<int, List<PlayerUnitEquipment>> dicUnitEquip = new Dictionary<int, List<PlayerUnitEquipment>>();

    public bool isEmpty
    {
        get { return equipList.Count == 0; }
    }
    //-------------------------------------------------
    public void ResetEquipList(List<PlayerEquipment> list)
    {
        // Clearing first makes this a full replacement. Dictionary.Add below throws if the
        // incoming list repeats an id.
        equipList.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            EquipmentBase equip = new EquipmentBase(list[i]);
            equipList.Add(list[i].id, equip);
        }
    }
    //-------------------------------------------------
    public EquipmentBase GetEquipment(int id)
    {
        EquipmentBase equip = null;
        if (equipList.TryGetValue(id, out equip))
        {
            return equip;
        }
        return null;
    }
    //-------------------------------------------------
    public EquipmentBase GetEquipmentTableID(int _nID)
    {
        EquipmentBase equip = null;

        foreach (KeyValuePair<int, EquipmentBase> kvp in equipList)
        {
            if (kvp.Value.Data.equipment_id == _nID)
            {
                equip = kvp.Value;
                break;
            }
        }

        return equip;
    }
    //-------------------------------------------------
    public Dictionary<int, EquipmentBase> getEquipment()
    {
        // Returns the live dictionary, not a copy, so callers that modify it change this
        // singleton's state.
        return equipList;
    }
    //-------------------------------------------------
    // 습득했으나 슬롯이 비어있는 것
    public List<int> GetPossibleEquipmentId()
    {
        List<int> list = new List<int>();

        foreach (KeyValuePair<int, EquipmentBase> kvp in equipList.GCFreeIterator())
        {
            // A piece is available when fewer copies are equipped than owned. For example,
            // item_count 3 with equip_count 2 qualifies, but 3 with 3 does not.
            if (kvp.Value.Data.equip_count < kvp.Value.Data.item_count)
                list.Add(kvp.Key);
        }

        return list;
    }
    //------------------------------------------------------
    public void Cheat_GetItem(int id)
    {
        // Requests a debug grant of one copy of the given equipment through the API coroutine, run
        // under the transparent loading overlay.
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coDebugItemGrant("equipment", "equipment", id, 1));
    }
    //------------------------------------------------------
    public IEnumerator AutoEquipToUnit(UnitData unit)
    {
        UnityEngine.Debug.Log("일괄 장착 프로세스 시작 : " + unit.Data.id);
        // Candidates are owned pieces with a spare copy. With none, there is nothing to equip, so
        // the coroutine ends before any server call.
        List<int> listEquipId = GetPossibleEquipmentId();

        if (listEquipId == null || listEquipId.Count == 0)
        {
            yield break;
        }

        List<PlayerUnitEquipment> listUnitEquip = null;
        // The callback stores the server's record list for this unit, and the yield waits for the
        // request. If the callback never assigns it, the list stays null and the coroutine ends
        // below.
        yield return APIRequest.Instance.coUnitGetPlayerUnitEquipList(SB.Str(unit.Data.id), 0, (x) =>
          {
              listUnitEquip = x;
          });

        if (listUnitEquip == null)
        {
            yield break;
        }
        for (int i = 0; i < listUnitEquip.Count; i++)
        {
            if (listUnitEquip[i].is_master == TableCode.YesNo.YES)
            {
                // Find returns the matching id value itself, or 0 when no candidate matches. The
                // check then skips removal on no match, and Remove deletes that id, so
                // master-flagged pieces leave the candidate list.
                int index = listEquipId.Find((x) => x == listUnitEquip[i].player_equipment_id);
                if (index != 0)
                {
                    listEquipId.Remove(index);
                }
            }

            // Also drops pieces already equipped on this same unit so they are not sent again.
            if (listUnitEquip[i].is_equip == 1 && unit.Data.id == listUnitEquip[i].player_unit_id)
            {
                int index = listEquipId.Find((x) => x == listUnitEquip[i].player_equipment_id);
                if (index != 0)
                    listEquipId.Remove(index);
            }
        }
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int nCount = 0;
        // Counts the slots that can take a piece. Slots locked by account level are skipped and
        // empty slots count. Slots holding a master-flagged piece also count, once that piece is
        // queued for detachment and removed from the local per-unit record.
        for (int i = 0; i < unit.EquipmentList.Length; ++i)
        {
            // 레벨 제한으로 착용 가능 체크
            int _nLimitLv = ContentsDataProcess.Instance.GetEquipmentLimitedLevel(i);
            if (MonoSingleton<AccountManager>.Instance.MyPageData.level < _nLimitLv)
                continue;

            if (unit.EquipmentList[i] == null)
            {
                nCount++;
                continue;
            }
            if (unit.EquipmentList[i].is_master == TableCode.YesNo.YES)
            {
                sb.Append(unit.EquipmentList[i].player_equipment_id);
                // A comma follows every slot id except at the last index, giving the
                // comma-separated string used by the detach request.
                if (i < unit.EquipmentList.Length - 1)
                    sb.Append(",");

                nCount++;
                setUnitEquipRelease(unit.Data.id, unit.EquipmentList[i].player_equipment_id);
            }
        }
        UnityEngine.Debug.Log("해제할 장비 : " + sb.ToString());
        // Detachment is requested only when at least one master piece was queued, and it completes
        // before the equip request is sent.
        if (!string.IsNullOrEmpty(sb.ToString()))
        {
            yield return APIRequest.Instance.coUnitDetachEquipments(unit.Data.id, sb.ToString());
        }

        sb = new System.Text.StringBuilder();
        // Joins at most nCount candidate ids. With nCount 2 and candidates [5, 8, 9]: i=0 appends
        // "5,", then i=1 appends "8" and breaks, giving "5,8".
        for (int i = 0; i < listEquipId.Count; ++i)
        {
            sb.Append(listEquipId[i]);

            if (i == nCount - 1)
                break;

            if (i < listEquipId.Count - 1)
            {
                sb.Append(",");
            }
        }
        // With nCount at zero, the loop above would join every candidate, so this guard sends
        // nothing in that case.
        if (nCount > 0 && !string.IsNullOrEmpty(sb.ToString()))
        {
            yield return MonoSingleton<APIRequest>.Instance.coUnitSetEquipments(unit.Data.id, sb.ToString());
        }
    }

    //-------------------------------------------------
    public void UpdatePlayerEquipment(PlayerEquipment data)
    {
        // Upsert: an existing entry gets its Data replaced in place and keeps the same
        // EquipmentBase object, while an unknown id gets a new entry.
        EquipmentBase instance;
        if (equipList.TryGetValue(data.id, out instance))
        {
            instance.Data = data;
        }
        else
        {
            EquipmentBase equip = new EquipmentBase(data);
            equipList.Add(data.id, equip);
        }
    }

    //-------------------------------------------------
    public void SetPlayerUnitEquipment(PlayerUnitEquipment data)
    {
        // Records for units that CharacterDataProcess does not know are ignored.
        UnitData unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(data.player_unit_id);
        if (unitData != null)
        {
            unitData.SetEquipment(data);
        }
    }

    //-------------------------------------------------
    public void DetachPlayerUnitEquipment(PlayerUnitEquipment data)
    {
        // Uses the same unit lookup as SetPlayerUnitEquipment; unknown units are ignored.
        UnitData unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(data.player_unit_id);
        if (unitData != null)
        {
            unitData.DetachEquipment(data);
        }
    }

    //-------------------------------------------------
    public void setUnitEquipList(int _nUnitID, PlayerUnitEquipment _cData)
    {
        // Creates the unit's list on first use. If a record with the same player_equipment_id is
        // already listed, the new one is not added and the existing one is not replaced.
        if (!dicUnitEquip.ContainsKey(_nUnitID))
            dicUnitEquip.Add(_nUnitID, new List<PlayerUnitEquipment>());

        PlayerUnitEquipment _equipData = dicUnitEquip[_nUnitID].Find(x => x.player_equipment_id == _cData.player_equipment_id);
        if (_equipData == null)
            dicUnitEquip[_nUnitID].Add(_cData);
    }

    //-------------------------------------------------
    public void setUnitEquipRelease(int _nUnitID, int _nEquipmentID)
    {
        // Does nothing when either the unit or the record is absent.
        if (!dicUnitEquip.ContainsKey(_nUnitID))
            return;

        PlayerUnitEquipment _equipData = dicUnitEquip[_nUnitID].Find(x => x.player_equipment_id == _nEquipmentID);
        if (_equipData == null)
            return;

        dicUnitEquip[_nUnitID].Remove(_equipData);

        // Dropping the key when the list empties makes getUnitEquipList return null instead of an
        // empty list.
        if (dicUnitEquip[_nUnitID].Count == 0)
            dicUnitEquip.Remove(_nUnitID);
    }

    //-------------------------------------------------
    public List<PlayerUnitEquipment> getUnitEquipList(int _nUnitID)
    {
        // Returns the live list, or null for units with no records.
        if (dicUnitEquip.ContainsKey(_nUnitID))
            return dicUnitEquip[_nUnitID];

        return null;
    }

    //-------------------------------------------------
    public PlayerUnitEquipment getUnitEquipData(int _nUnitID, int _nEquipID)
    {
        if (!dicUnitEquip.ContainsKey(_nUnitID))
            return null;

        return dicUnitEquip[_nUnitID].Find(x => x.player_equipment_id == _nEquipID);
    }

    //-------------------------------------------------
    public bool IsUnitEquip(int _nUnitID, int _nEquipID)
    {
        if (!dicUnitEquip.ContainsKey(_nUnitID))
            return false;

        PlayerUnitEquipment _data = dicUnitEquip[_nUnitID].Find(x => x.player_equipment_id == _nEquipID);
        if (_data == null)
            return false;

        // Unlike the single-argument overload, a listed record counts only when its is_equip flag
        // is nonzero.
        if (_data.is_equip == 0)
            return false;
        return true;
    }

    //-------------------------------------------------
    // 누구라도 착용 중인지
    public bool IsUnitEquip(int _nEquipID)
    {
        // Counts any record for the piece on any unit, without checking is_equip.
        foreach (KeyValuePair<int, List<PlayerUnitEquipment>> kvp in dicUnitEquip)
        {
            PlayerUnitEquipment _data = kvp.Value.Find(x => x.player_equipment_id == _nEquipID);
            if (_data != null)
                return true;
        }
        return false;
    }

    //-------------------------------------------------
    // 사용 가능한 장비인지
    public bool IsEquipPossible(int _nEquipID)
    {
        // Scans values comparing Data.id and applies the same spare-copy rule as
        // GetPossibleEquipmentId.
        foreach (KeyValuePair<int, EquipmentBase> kvp in equipList.GCFreeIterator())
        {
            if (_nEquipID == kvp.Value.Data.id && kvp.Value.Data.equip_count < kvp.Value.Data.item_count)
                return true;
        }
        return false;
    }

    //-------------------------------------------------
    public void GetUnitIdsByEquipment(int equipment_id, ref List<int> list)
    {
        // Appends to the caller's list without clearing it, adding at most one unit id per unit.
        // The list must already exist.
        foreach (KeyValuePair<int, List<PlayerUnitEquipment>> kvp in dicUnitEquip.GCFreeIterator())
        {
            PlayerUnitEquipment _data = kvp.Value.Find(x => x.player_equipment_id == equipment_id);
            if (_data != null)
                list.Add(_data.player_unit_id);
        }
    }
}
