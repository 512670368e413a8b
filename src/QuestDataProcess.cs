/*
 * Keeps the player's quest progress in memory and pairs each PlayerQuest with its master_questRow
 * from TableManager. Main quests stay in one flat list, with the highest chapter recorded as it is
 * loaded. Unit, limited and event quests are grouped in dictionaries keyed by unit_id or
 * limited_type. GetQuestProgress and SetPlayerQuest read a quest's type from the table row and
 * route the read or the in-place replacement to the store that holds it. The Set*QuestList methods
 * must run before the lookups that use their stores, and the time helpers measure limited and
 * event quests against the server time from GlobalGameDataProcess.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 퀘스트 베이스 데이터 클래스
/// </summary>
public class QuestBase
{
    /// <summary>
    /// 퀘스트 데이터
    /// </summary>
    public PlayerQuest PlayerQuest;
    /// <summary>
    /// 시트 데이터
    /// </summary>
    public master_questRow Base;
}

/// <summary>
/// 퀘스트 데이터 처리 클래스
/// </summary>
public class QuestDataProcess : MonoSingleton<QuestDataProcess>
{
    #region Field
    /// <summary>
    /// 현재 퀘스트 시작 정보
    /// </summary>
    public QuestStartData CurrentQuestStart;
    /// <summary>
    /// 현재 퀘스트 결과 정보
    /// </summary>
    public QuestResultData CurrentQuestResult;
    /// <summary>
    /// 미션_01 첫 클리어 여부
    /// </summary>
    public bool FirstClear_Mission01;
    /// <summary>
    /// 미션_02 첫 클리어 여부
    /// </summary>
    public bool FirstClear_Mission02;
    /// <summary>
    /// Starts at -1 and is only raised inside SetMainQuestList, which never resets it, so a later
    /// call can raise the value but cannot lower it.
    /// </summary>
    private int max_chapter_no = -1;
    /// <summary>
    /// 가장 높은 챕터 번주
    /// </summary>
    public int MaxChapterNo { get { return max_chapter_no; } }
    /// <summary>
    /// 유닛 인연 퀘스트 데이터
    /// </summary>
    public Dictionary<int, List<QuestBase>> UnitQuestList = new Dictionary<int, List<QuestBase>>();
    /// <summary>
    /// 기간한정 퀘스트 데이터
    /// </summary>
    public Dictionary<string, List<QuestBase>> LimitedQuestList = new Dictionary<string, List<QuestBase>>();
    /// <summary>
    /// 이벤트 퀘스트 데이터
    /// </summary>
    public Dictionary<string, List<QuestBase>> EventQuestList = new Dictionary<string, List<QuestBase>>();

	/// <summary>
	/// 선택한 area
	/// </summary>
	public int CurQuestIndex = 1;
	/// <summary>
	/// 선택한 chapter
	/// </summary>
	public int CurChapterIndex = 1;

    /// <summary>
    /// 미션_01 장비강화 ID
    /// </summary>
    public int Mission01_ID = 8;
    /// <summary>
    /// 미션_02 각성 ID
    /// </summary>
    public int Mission02_ID = 30;
    /// <summary>
    /// 게임 종료 챕터 번호
    /// </summary>
    public int EndChapterNo { get { return Singleton<TableManager>.Instance.mainQuestDictionary.Count; } }
    /// <summary>
    /// Holds the list object passed to SetMainQuestList, not a copy, so SetPlayerQuest's element
    /// replacements are seen by anyone else holding that list; it is null until that call.
    /// </summary>
    List<PlayerQuest> mainQuestList;
    #endregion

    #region Public Method
    /// <summary>
    /// 메인 퀘스트 리스트를 받아옴
    /// </summary>
    /// <returns>메인 퀘스트 리스트</returns>
    public List<PlayerQuest> getMainQuestList()
    {
        // Returns the stored list itself, or null if SetMainQuestList has not run yet.
        return mainQuestList;
    }
    /// <summary>
    /// 현재 퀘스트의 정보를 가져옴
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>플레이어 데이터</returns>
    public PlayerQuest GetQuestProgress(int quest_id)
    {
        // The table row is needed only to learn which of the four stores holds the quest; a null
        // row or a type outside the four handled cases ends in null.
        master_questRow quest = Singleton<TableManager>.Instance.questList.GetRow(quest_id);
        if (quest != null)
        {
            QuestType questType = GD.QuestType.toEnum(quest.type);

            switch (questType)
            {
                case QuestType.main:
                    // All four branches pass onlyClear = false, so a quest that was never cleared
                    // is still returned as long as it has a progress entry.
                    return GetClearMainQuestList(quest_id, false);
                case QuestType.limited:
                    // Limited and event quests are both keyed by limited_type, but in separate
                    // dictionaries, so the type decides which one is searched.
                    return GetClearLimitedQuestList(quest.limited_type, quest_id, false);
                case QuestType.unit:
                    return GetClearUnitQuestList(quest.unit_id, quest_id, false);
                case QuestType.event_quest:
                    return GetClearEventQuestList(quest.limited_type, quest_id, false);
            }
        }
        return null;
    }

    /// <summary>
    /// 메인 퀘스트의 리스트를 받아옴
    /// </summary>
    /// <param name="list">메인 퀘스트 리스트</param>
    public void SetMainQuestList(List<PlayerQuest> list)
    {
        // Example: entries whose table rows have chapter_id 1, 1 and 2 leave MaxChapterNo at 2;
        // entries with no table row are skipped and do not count.
        mainQuestList = list;
        master_questRow questRowTemp = null;
        for (int i = 0; i < mainQuestList.Count; i++)
        {
            questRowTemp = Singleton<TableManager>.Instance.questList.GetRow(mainQuestList[i].quest_id);
            if (questRowTemp != null)
            {
                if (MaxChapterNo < questRowTemp.chapter_id)
                    max_chapter_no = questRowTemp.chapter_id;
            }
        }
    }

    /// <summary>
    /// 각 챕터별 메인 퀘스트 리스트
    /// </summary>
    /// <param name="chapter_no">챕터 번호</param>
    /// <param name="list">퀘스트 리스트</param>
    public void GetProgressMainQuestList(int chapter_no, ref List<PlayerQuest> list)
    {
        // Matches are added to the caller's list, which is not cleared first, so reusing one list
        // across chapters keeps the earlier entries; AddSorted gets quest_id as its key.
        master_questRow questRowTemp = null;
        for (int i = 0; i < mainQuestList.Count; i++)
        {
            questRowTemp = Singleton<TableManager>.Instance.questList.GetRow(mainQuestList[i].quest_id);
            if (questRowTemp != null)
            {
                if (questRowTemp.chapter_id == chapter_no)
                    list.AddSorted(mainQuestList[i], (x => x.quest_id));
            }
        }
    }

    /// <summary>
    /// 메인 퀘스트 데이터 리스트에서 clear_count > 0 인거만 찾아서 리턴
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>퀘스트 데이터</returns>
    public PlayerQuest GetClearMainQuestList(int quest_id, bool onlyClear = true)
    {
        // The null guard lets this method be called before SetMainQuestList, unlike the other
        // main-quest helpers, which iterate mainQuestList directly.
        if (mainQuestList == null)
            return null;
        for (int i = 0; i < mainQuestList.Count; ++i)
        {
            if (mainQuestList[i].quest_id == quest_id)
            {
                // With onlyClear true, a match that has clear_count 0 is passed over and the loop
                // keeps looking; with false, the first entry with that quest_id is returned.
                if (mainQuestList[i].clear_count > 0 || !onlyClear)
                {
                    return mainQuestList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 메인 퀘스트 챕터의 첫번째 인지 확인
    /// </summary>
    /// <returns>첫번째 인지 확인</returns>
    public bool IsBeginChapterOfMainQuest()
    {
        // Returns false as soon as any quest in the chapter equal to MaxChapterNo has total_count
        // > 0. Example: chapter-3 entries with total_count 0 and 0 give true, and 0 and 1 give
        // false. An empty list, or MaxChapterNo still at -1, also gives true.
        bool result = true;
        master_questRow questRowTemp = null;
        for (int i = 0; i < mainQuestList.Count; i++)
        {
            questRowTemp = Singleton<TableManager>.Instance.questList.GetRow(mainQuestList[i].quest_id);
            if (questRowTemp == null || questRowTemp.chapter_id != MaxChapterNo)
                continue;
            if (mainQuestList[i].total_count > 0)
                return false;
        }
        return result;
    }

    /// <summary>
    /// 마지막 퀘스트인지 확인
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>결과 값</returns>
    public bool IsLastQuestInChapter(int quest_id)
    {
        // questTemp is used without a null check, so quest_id is expected to be a row in the quest
        // table.
        master_questRow questTemp = null;
        questTemp = Singleton<TableManager>.Instance.questList.GetRow(quest_id);

        List<master_questRow> questByChapter;
        if (Singleton<TableManager>.Instance.mainQuestDictionary.TryGetValue(questTemp.chapter_id, out questByChapter))
        {
            // The quest counts as last when its area_no equals that of the final element of the
            // chapter's list in mainQuestDictionary; the chapter list is expected to be non-empty.
            if (questTemp.area_no == questByChapter[questByChapter.Count - 1].area_no)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 인연 퀘스트 리스트를 받아옴
    /// </summary>
    /// <param name="list">퀘스트 리스트</param>
    public void SetUnitQuestList(List<PlayerQuest> list)
    {
        // Rebuilds the dictionary from scratch on each call. Each group keeps the input order of
        // its quests, and entries whose quest_id has no table row are dropped.
        UnitQuestList.Clear();
        master_questRow questRowTemp = null;
        List<QuestBase> listTemp = null;

        for (int i = 0; i < list.Count; i++)
        {
            questRowTemp = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
            if (questRowTemp != null)
            {
                // A missing key starts a new one-element group, so every stored group has at least
                // one entry; this is what lets the tab-index methods read Value[0].
                if (!UnitQuestList.TryGetValue(questRowTemp.unit_id, out listTemp))
                {
                    List<QuestBase> questbase = new List<QuestBase>();
                    QuestBase data = new QuestBase();
                    data.PlayerQuest = list[i];
                    data.Base = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
                    questbase.Add(data);

                    UnitQuestList.Add(questRowTemp.unit_id, questbase);
                }
                else
                {
                    QuestBase data = new QuestBase();
                    data.PlayerQuest = list[i];
                    data.Base = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
                    listTemp.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// 인연 퀘스트 데이터 리스트에서 clear_count > 0 인거만 찾아서 리턴
    /// </summary>
    /// <param name="unit_id">유닛 ID</param>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>퀘스트 데이터</returns>
    public PlayerQuest GetClearUnitQuestList(int unit_id, int quest_id, bool onlyClear = true)
    {
        // Only the group for unit_id is searched, so a quest filed under a different unit's group
        // is not found here.
        List<QuestBase> list = null;
        if (UnitQuestList.TryGetValue(unit_id, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Base.id == quest_id)
                {
                    if (list[i].PlayerQuest.clear_count > 0 || !onlyClear)
                    {
                        return list[i].PlayerQuest;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 해당 유닛 ID의 인연퀘스트 리스트를 받아옴
    /// </summary>
    /// <param name="unit_id">유닛 ID</param>
    /// <returns>리스트</returns>
    public List<QuestBase> GetUnitQuestList(int unit_id)
    {
        // The returned list is the stored group itself, so changes the caller makes to it change
        // UnitQuestList.
        List<QuestBase> list;
        if (UnitQuestList.TryGetValue(unit_id, out list))
        {
            return list;
        }
        return null;
    }

    /// <summary>
    /// 인연 퀘스트 해금 여부 확인
    /// </summary>
    /// <param name="questid">퀘스트 ID</param>
    /// <returns>해금 여부</returns>
    public bool IsUnlockUnitQuest(int questid)
    {
        // Both conditions must hold: the required quest, if it exists in the table, must be
        // cleared, and the unit's fealty must reach the threshold of the proposal row linked to
        // this quest. A quest id that is not in the table gives false.
        bool result = false;

        master_questRow quest = Singleton<TableManager>.Instance.questList.GetRow(questid);
        if (quest != null)
        {
            // When required_quest_id has no table row, the prerequisite check is skipped and only
            // the fealty check decides.
            master_questRow subQuest = Singleton<TableManager>.Instance.questList.GetRow(quest.required_quest_id);
            if (subQuest != null)
            {
                if (subQuest.type == GD.QuestType.toStr(QuestType.main))
                {
                    PlayerQuest selfQuest = GetClearMainQuestList(subQuest.id, true);
                    if (selfQuest != null)
                    {
                        result = true;
                    }
                    else
                        return false;
                }
                else
                {
                    // A non-main prerequisite is looked up in the group of the quest being
                    // unlocked (quest.unit_id), not under the prerequisite row's own unit_id.
                    PlayerQuest selfQuest = GetClearUnitQuestList(quest.unit_id, subQuest.id, true);
                    if (selfQuest != null)
                    {
                        result = true;
                    }
                    else
                        return false;
                }
            }

            // Stays 0 when the unit has no proposal row for this quest, so the fealty test then
            // passes for any fealty of 0 or more. Example: threshold 50 with fealty 40 gives
            // false, and fealty 50 gives true.
            int reqFealty = 0;
            List<master_unit_proposalRow> unitproposalList = null;
            if (Singleton<TableManager>.Instance.unit_proposalDictionary.TryGetValue(quest.unit_id, out unitproposalList))
            {
                for (int i = 0; i < unitproposalList.Count; i++)
                {
                    if (unitproposalList[i].quest_id == quest.id)
                    {
                        reqFealty = unitproposalList[i].fealty_point_threshold;
                        break;
                    }
                }
            }

            int myFealty = MonoSingleton<CharacterDataProcess>.Instance.GetFealtyByItemIndex(quest.unit_id);
            if (myFealty >= reqFealty)
            {
                result = true;
            }
            else
            {
                return false;
            }
        }
        return result;
    }

    /// <summary>
    /// 기간한정 퀘스트 리스트를 받아옴
    /// </summary>
    /// <param name="list">기간한정 퀘스트 리스트</param>
    public void SetLimitedQuestList(List<PlayerQuest> list)
    {
        // Same grouping as SetUnitQuestList but keyed by limited_type; the dictionary is cleared
        // first, so groups missing from the new list disappear.
        LimitedQuestList.Clear();
        master_questRow questRowTemp = null;
        List<QuestBase> listTemp = null;

        for (int i = 0; i < list.Count; i++)
        {
            questRowTemp = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
            if (questRowTemp != null)
            {
                if (!LimitedQuestList.TryGetValue(questRowTemp.limited_type, out listTemp))
                {
                    List<QuestBase> questbase = new List<QuestBase>();
                    QuestBase data = new QuestBase();
                    data.PlayerQuest = list[i];
                    data.Base = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
                    questbase.Add(data);

                    LimitedQuestList.Add(questRowTemp.limited_type, questbase);
                }
                else
                {
                    QuestBase data = new QuestBase();
                    data.PlayerQuest = list[i];
                    data.Base = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
                    listTemp.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// 기간한정 퀘스트 데이터 리스트에서 clear_count > 0 인거만 찾아서 리턴
    /// </summary>
    /// <param name="limitedtype">기간한정 퀘스트 분류</param>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>퀘스트 데이터</returns>
    public PlayerQuest GetClearLimitedQuestList(string limitedtype, int quest_id, bool onlyClear = true)
    {
        // Searches only the group for limitedtype; with onlyClear true an uncleared match is
        // skipped.
        List<QuestBase> list = null;
        if (LimitedQuestList.TryGetValue(limitedtype, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Base.id == quest_id)
                {
                    if (list[i].PlayerQuest.clear_count > 0 || !onlyClear)
                    {
                        return list[i].PlayerQuest;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 해당 분류의 기간한정 퀘스트 리스트를 받아옴
    /// </summary>
    /// <param name="limitedtype">기간한정 분류 타입</param>
    /// <returns>리스트</returns>
    public List<QuestBase> GetLimitedQuestList(string limitedtype)
    {
        // Returns the stored group, or null when no loaded limited quest has that limited_type.
        List<QuestBase> list;
        if (LimitedQuestList.TryGetValue(limitedtype, out list))
        {
            return list;
        }
        return null;
    }

    /// <summary>
    /// 이벤트 퀘스트 리스트를 받아옴
    /// </summary>
    /// <param name="list">이벤트 퀘스트 리스트</param>
    public void SetEventQuestList(List<PlayerQuest> list)
    {
        // Event quests are grouped by the same limited_type column as limited quests, but into
        // EventQuestList.
        EventQuestList.Clear();
        master_questRow questRowTemp = null;
        List<QuestBase> listTemp = null;

        for (int i = 0; i < list.Count; i++)
        {
            questRowTemp = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
            if (questRowTemp != null)
            {
                if (!EventQuestList.TryGetValue(questRowTemp.limited_type, out listTemp))
                {
                    List<QuestBase> questbase = new List<QuestBase>();
                    QuestBase data = new QuestBase();
                    data.PlayerQuest = list[i];
                    data.Base = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
                    questbase.Add(data);

                    EventQuestList.Add(questRowTemp.limited_type, questbase);
                }
                else
                {
                    QuestBase data = new QuestBase();
                    data.PlayerQuest = list[i];
                    data.Base = Singleton<TableManager>.Instance.questList.GetRow(list[i].quest_id);
                    listTemp.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// 이벤트 퀘스트 데이터 리스트에서 clear_count > 0 인거만 찾아서 리턴
    /// </summary>
    /// <param name="limitedtype">이벤트 퀘스트 분류</param>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>퀘스트 데이터</returns>
    public PlayerQuest GetClearEventQuestList(string limitedtype, int quest_id, bool onlyClear = true)
    {
        // Same lookup as GetClearLimitedQuestList, applied to the event store.
        List<QuestBase> list = null;
        if (EventQuestList.TryGetValue(limitedtype, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Base.id == quest_id)
                {
                    if (list[i].PlayerQuest.clear_count > 0 || !onlyClear)
                    {
                        return list[i].PlayerQuest;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 해당 분류의 이벤트 퀘스트 리스트를 받아옴
    /// </summary>
    /// <param name="limitedtype">이벤트 분류</param>
    /// <returns>리스트</returns>
    public List<QuestBase> GetEventQuestList(string limitedtype)
    {
        // Returns the stored event group, or null for an unknown limitedtype.
        List<QuestBase> list;
        if (EventQuestList.TryGetValue(limitedtype, out list))
        {
            return list;
        }
        return null;
    }

    /// <summary>
    /// 현재 인연포인트에 맞는 proposal를 얻어옴
    /// </summary>
    /// <param name="unit_id">유닛 ID</param>
    /// <param name="fealty">유닛 인연 포인트</param>
    /// <returns>unit_proposal 테이블</returns>
    public master_unit_proposalRow GetCurrentProposal(int unit_id, int fealty)
    {
        // Walks the unit's proposal rows and keeps the last one whose threshold is at or below
        // fealty, stopping at the first one above it; this picks the highest reached step only
        // when the rows are in ascending threshold order. Example: thresholds 0, 100, 300 with
        // fealty 150 give the 100 row; fealty below the first threshold gives null.
        List<master_unit_proposalRow> unitproposalList = null;
        master_unit_proposalRow current_unit_proposal = null;

        if (Singleton<TableManager>.Instance.unit_proposalDictionary.TryGetValue(unit_id, out unitproposalList))
        {
            for (int i = 0; i < unitproposalList.Count; i++)
            {
                if (unitproposalList[i].fealty_point_threshold > fealty)
                    break;
                current_unit_proposal = unitproposalList[i];
            }
        }

        return current_unit_proposal;
    }

    /// <summary>
    /// 유닛 사용 룰 확인
    /// </summary>
    /// <param name="ruleData">사용 룰</param>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <param name="unit_id">유닛 ID</param>
    /// <returns>사용 여부</returns>
    public bool CheckUsableUnit(master_party_edit_ruleRow ruleData, int quest_id, int unit_id)
    {
        // Only the "usable" rule type is handled: the unit passes when the rule's tag_id lists it
        // in unitTagDictionary. Any other type, or a missing tag, gives false.
        switch (ruleData.type)
        {
            case "usable":
                {
                    List<master_unit_tagRow> unitTag = null;
                    if (Singleton<TableManager>.Instance.unitTagDictionary.TryGetValue(ruleData.tag_id, out unitTag))
                    {
                        if (unitTag.Find(x => x.unit_id == unit_id) != null)
                            return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// 퀘스트 정보를 변경해줌
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <param name="questData">퀘스트 정보</param>
    /// <returns>퀘스트 정보</returns>
    public PlayerQuest SetPlayerQuest(int quest_id, PlayerQuest questData)
    {
        // Replaces the stored progress in place: main quests swap the list element, and the other
        // types swap the PlayerQuest inside the existing QuestBase. When no stored entry matches,
        // nothing is stored, but questData is still returned. MaxChapterNo is not recomputed here.
        master_questRow quest = Singleton<TableManager>.Instance.questList.GetRow(quest_id);
        if (quest != null)
        {
            QuestType questType = GD.QuestType.toEnum(quest.type);

            switch (questType)
            {
                case QuestType.main:
                    for (int i = 0; i < mainQuestList.Count; ++i)
                    {
                        if (mainQuestList[i].quest_id == quest_id)
                        {
                            mainQuestList[i] = questData;
                            break;
                        }
                    }
                    break;
                case QuestType.unit:
                    List<QuestBase> unitList = null;
                    if (UnitQuestList.TryGetValue(quest.unit_id, out unitList))
                    {
                        for (int i = 0; i < unitList.Count; i++)
                        {
                            if (unitList[i].Base.id == quest_id)
                            {
                                UnitQuestList[quest.unit_id][i].PlayerQuest = questData;
                                break;
                            }
                        }
                    }
                    break;
                case QuestType.limited:
                    List<QuestBase> limitedList = null;
                    if (LimitedQuestList.TryGetValue(quest.limited_type, out limitedList))
                    {
                        for (int i = 0; i < limitedList.Count; i++)
                        {
                            if (limitedList[i].Base.id == quest_id)
                            {
                                LimitedQuestList[quest.limited_type][i].PlayerQuest = questData;
                                break;
                            }
                        }
                    }
                    break;
                case QuestType.event_quest:
                    List<QuestBase> eventList = null;
                    if (EventQuestList.TryGetValue(quest.limited_type, out eventList))
                    {
                        for (int i = 0; i < eventList.Count; i++)
                        {
                            if (eventList[i].Base.id == quest_id)
                            {
                                EventQuestList[quest.limited_type][i].PlayerQuest = questData;
                                break;
                            }
                        }
                    }
                    break;
            }
        }
        return questData;
    }

    /// <summary>
    /// 기간한정 종료 시간 얻어옴
    /// </summary>
    /// <param name="quest">퀘스트 테이블</param>
    /// <param name="remainString">종료시간 문구</param>
    /// <returns>종료 시간</returns>
    public DateTime GetRemainTimeOfLimitedQuest(master_questRow quest, ref string remainString)
    {
        // Returns DateTime.MinValue when the quest is closed today. Otherwise it counts
        // consecutive open days from today and ends at midnight after the last of them. If every
        // day is open, the walk comes back to today and returns DateTime.MaxValue, leaving
        // remainString unchanged.
        DateTime result = DateTime.MinValue;
        DayOfWeek today = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.DayOfWeek;

        DayOfWeek dayTemp = today;
        if (!IsOpenQuest(quest, today))
        {
            return result;
        }

        // DayOfWeek runs from Sunday = 0 to Saturday = 6, so incrementing Saturday gives 7, which
        // the check at the top of the loop wraps to Sunday.
        dayTemp++;

        // Counts today as the first open day. Example: Friday and Saturday open and Sunday closed
        // give 2, so the end is the coming Sunday at 00:00.
        int openDayCount = 1;
        while (true)
        {
            if (dayTemp > DayOfWeek.Saturday)
                dayTemp = DayOfWeek.Sunday;

            if (dayTemp == today)
            {
                result = DateTime.MaxValue;
                break;
            }

            if (IsOpenQuest(quest, dayTemp))
            {
                openDayCount++;
            }
            else
            {
                // The end is midnight, openDayCount days after today, and may fall in the next
                // month. Example: the 29th of a 30-day month with 3 open days gives the 2nd.
                DateTime tt = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.Date.AddDays(openDayCount);

                TimeSpan ts = tt - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

                // Whole days are folded into the hour field, so hours can go past 24. Example: a
                // span of 1 day 5 h 30 m 5 s gives "29:30:05".
                int time = 24 * ts.Days + ts.Hours;
                // The parenthesised sections are for negative values.
                remainString = string.Format("{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", time, ts.Minutes, ts.Seconds);
                result = tt;
                Debug.Log("End:" + result + " / " + remainString);
                break;
            }
            dayTemp++;
        }
        return result;
    }

    /// <summary>
    /// 이벤트 퀘스트 종료 시간
    /// </summary>
    /// <param name="quest">퀘스트 시트</param>
    /// <param name="remainString">종료 문구</param>
    /// <returns>종료 시간</returns>
    public DateTime GetRemainTimeOfEventQuest(master_questRow quest, ref string remainString)
    {
        // The end comes from parsing the row's end_at text with Convert.ToDateTime, so the string
        // has to be in a format that call accepts.
        DateTime result = DateTime.MinValue;
        DateTime endtime = Convert.ToDateTime(quest.end_at);

        // Once the end has passed, DateTime.MaxValue is returned and remainString is left
        // unchanged; GetRemainTimeOfLimitedQuest uses the same value for a quest that is open
        // every day.
        if (MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime > endtime)
        {
            return DateTime.MaxValue;
        }

        TimeSpan ts = endtime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

        // Same hour folding and format as the limited-quest timer.
        int time = 24 * ts.Days + ts.Hours;
        remainString = string.Format("{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", time, ts.Minutes, ts.Seconds);
        result = endtime;
        Debug.Log("End:" + result + " / " + remainString);

        return result;
    }

    /// <summary>
    /// 퀘스트 열린 날짜인지 확인
    /// </summary>
    /// <param name="quest">퀘스트 시트</param>
    /// <param name="day">요일</param>
    /// <returns>열린 날짜 여부</returns>
    bool IsOpenQuest(master_questRow quest, DayOfWeek day)
    {
        // A day counts as open only when its column equals "open" exactly; any other text,
        // including a different letter case, means closed.
        switch (day)
        {
            case DayOfWeek.Sunday:
                return quest.holding_status_sunday == "open";
            case DayOfWeek.Monday:
                return quest.holding_status_monday == "open";
            case DayOfWeek.Tuesday:
                return quest.holding_status_tuesday == "open";
            case DayOfWeek.Wednesday:
                return quest.holding_status_wednesday == "open";
            case DayOfWeek.Thursday:
                return quest.holding_status_thursday == "open";
            case DayOfWeek.Friday:
                return quest.holding_status_friday == "open";
            case DayOfWeek.Saturday:
                return quest.holding_status_saturday == "open";
        }
        // Reached only for a DayOfWeek value outside the seven named days, which is then treated
        // as open.
        return true;
    }

    /// <summary>
    /// 일일 퀘스트 요일 문구 얻어옴
    /// </summary>
    /// <param name="day">요일</param>
    /// <returns>문구</returns>
    public string GetDailyQuestString(DayOfWeek day)
    {
        // Maps each weekday to its label key in SystemString; a value outside the seven days gives
        // an empty string.
        switch (day)
        {
            case DayOfWeek.Sunday:
                return SystemString.Get("label_sunday_quest");
            case DayOfWeek.Monday:
                return SystemString.Get("label_monday_quest");
            case DayOfWeek.Tuesday:
                return SystemString.Get("label_tuesday_quest");
            case DayOfWeek.Wednesday:
                return SystemString.Get("label_wednesday_quest");
            case DayOfWeek.Thursday:
                return SystemString.Get("label_thursday_quest");
            case DayOfWeek.Friday:
                return SystemString.Get("label_friday_quest");
            case DayOfWeek.Saturday:
                return SystemString.Get("label_saturday_quest");
        }
        return string.Empty;
    }
    /// <summary>
    /// 유닛이 퀘스트가 있는지
    /// </summary>
    /// <param name="unit_id">유닛 ID</param>
    /// <returns>퀘스트 보유 여부</returns>
    public bool IsHaveUnitQuest(int unit_id)
    {
        // Returns true right away when the unit already has a loaded unit-quest group.
        List<QuestBase> list = null;
        if(UnitQuestList.TryGetValue(unit_id, out list))
        {
            return true;
        }

        // 열리지 않았지만 조각이 있을때
        List<ItemBase> fragmentItem = MonoSingleton<ItemDataProcess>.Instance.GetItemListFromEffectType(Item_EffectType.unit_fragment);
        // Otherwise it looks for a unit_fragment item whose EffectValue equals unit_id and whose
        // Count is above 0.
        if (fragmentItem != null)
        {
            for (int i = 0; i < fragmentItem.Count; i++)
            {
                if (unit_id != fragmentItem[i].EffectValue)
                    continue;
                if (fragmentItem[i].Count > 0)
                {
                    bool haveSrc = false;
                    if (list != null)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list[j].Base.unit_id == fragmentItem[i].Data.effect_value)
                            {
                                haveSrc = true;
                                return true;
                            }
                        }
                    }
                    if (!haveSrc)
                    {
                        // For such a fragment, the unit counts as having quests when
                        // unitQuestDictionary holds table rows for the fragment's
                        // Data.effect_value, even though none of them are loaded yet.
                        List<master_questRow> unlockUnitQuestList;
                        if (Singleton<TableManager>.Instance.unitQuestDictionary.TryGetValue(fragmentItem[i].Data.effect_value, out unlockUnitQuestList))
                        {
                            return true;
                        }
                    }
                }
            }
        } 
        return false;
    }

    /// <summary>
    /// 기간 한정 quest index
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>탭 index</returns>
    public int GetLimitedQuestTabIndex(int quest_id)
    {
        // Returns the position of the quest's limited_type group in the order GCFreeIterator
        // yields the groups. Example: groups A, B and C with the quest in C give 2. A quest with
        // no table row, or with no loaded group, also gives 0, the same as the first tab.
        master_questRow limitedQuest = Singleton<TableManager>.Instance.questList.GetRow(quest_id);
        if (limitedQuest != null)
        {
            int count = 0;
            foreach (var item in LimitedQuestList.GCFreeIterator())
            {
                if (item.Value[0].Base.limited_type == limitedQuest.limited_type)
                {
                    return count;
                }
                count++;
            }
        }
        return 0;
    }
    /// <summary>
    /// event 퀘스트 index
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>탭 index</returns>
    public int GetEventQuestTabIndex(int quest_id)
    {
        // Same tab search as GetLimitedQuestTabIndex, over the event groups.
        master_questRow limitedQuest = Singleton<TableManager>.Instance.questList.GetRow(quest_id);
        if (limitedQuest != null)
        {
            int count = 0;
            foreach (var item in EventQuestList.GCFreeIterator())
            {
                if (item.Value[0].Base.limited_type == limitedQuest.limited_type)
                {
                    return count;
                }
                count++;
            }
        }
        return 0;
    }

    /// <summary>
    /// max daily limit count
    /// </summary>
    /// <param name="quest_id">퀘스트 ID</param>
    /// <returns>일일 최대 입장 횟수</returns>
    public int GetMaxDailyLimitCount(int quest_id)
    {
        // The player's max_daily_limit_count is used when a progress entry exists in any store;
        // otherwise it falls back to the table's daily_limit_count.
        PlayerQuest playerQuest = MonoSingleton<QuestDataProcess>.Instance.GetQuestProgress(quest_id);
        // The fallback row comes from quest_id, and throws when that id is not in the table.
        master_questRow questrow = Singleton<TableManager>.Instance.questList.GetRow(quest_id);

        return playerQuest == null ? questrow.daily_limit_count : playerQuest.max_daily_limit_count;
    }

    #endregion
}
