/*
 * Shows the unlock conditions for a unit quest: whether the required quest has been cleared and
 * whether the unit's fealty reaches the threshold set for this quest. Set fills both condition
 * blocks from the table data and the player's progress, and it also keeps the callback. Later, the
 * invasion button either moves the main quest area screen or calls that callback with 0, depending
 * on the required quest's type stored by Set. The touch button switches to MyPage. A missing unit
 * row or missing fealty table logs an error and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_QuestUnitUnlock : UIPopup
{
	public UIButton		btnClose;
	public GameObject	goCheckList01;
	public GameObject	goCheckList02;
	public GameObject	goInvasionCondition;
    public GameObject goFealtyCondition;
    public UILabel labelTitle;
	public UILabel		labelInvasion;
	public UILabel		labelTouch;
	public UILabel		labelQuestName;
	public UILabel		labelOpenFealty;
	public UILabel		labelCurFealty;
	public UILabel		labelLockQuest;
	public UILabel		labelBtnInvasion;
	public UILabel		labelBtnTouch;
	public UIButton		btnInvasion;
	public UIButton		btnTouch;

	/// <summary>
	/// Type of the required quest, recorded by Set and read by EventInvasion to choose between
	/// screen navigation and the callback.
	/// </summary>
	QuestType			destQuestType;
    System.Action<int> cb;

	void Awake()
	{
		btnClose.SetEventOnClick(EventClose);
		btnInvasion.SetEventOnClick (EventInvasion);
		btnTouch.SetEventOnClick (EventTouch);
		labelInvasion.text = SystemString.Get ("word_invasion");
		labelTouch.text = SystemString.Get ("word_touch");
		labelBtnInvasion.text = SystemString.Get ("btn_invasion");
		labelBtnTouch.text = SystemString.Get ("btn_touch");
        labelLockQuest.text = SystemString.Get("word_lock_quest");

        GlobalUtils.SetUISound(gameObject);

        btnClose.SoundCancel();
	}

	/// <summary>
	/// index is used only to number the title. callback is stored at the end even when the unit row
	/// is missing and the popup has already been closed.
	/// </summary>
	public void Set( master_questRow quest, int index, System.Action<int> callback = null ) {
		master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow (quest.unit_id);
		if (row != null) {
			labelTitle.text = SB.FormatStr(SystemString.Get("title_unitquest_open"), index);
			master_questRow row_quest = Singleton<TableManager>.Instance.questList.GetRow (quest.required_quest_id);

			if (row_quest != null) {
				destQuestType = GD.QuestType.toEnum (row_quest.type);
				// Main quests get a chapter step before the name. Other types show only the name
				// and are checked against the unit's own clear list.
				if (row_quest.type == GD.QuestType.toStr(QuestType.main)) {
					string chapterStep = SB.Str(row_quest.chapter_id);
                    List<master_questRow> tableList;
                    if (Singleton<TableManager>.Instance.mainQuestDictionary.TryGetValue(row_quest.chapter_id, out tableList))
					{
						// Stops at the first entry matching the required quest and appends its
						// 1-based position i + 1, so the third entry adds 3. With no match or no
						// chapter list, only the chapter part remains.
						for (int i = 0; i < tableList.Count; ++i) {
							if (tableList[i].id == row_quest.id) {
								chapterStep += SB.Str("_", i + 1);
								break;
							}
						}
						
					}
					labelQuestName.text = SB.Str(chapterStep, " ", row_quest.name);

					PlayerQuest clearQuest = MonoSingleton<QuestDataProcess>.Instance.GetClearMainQuestList (row_quest.id);
					// Exactly one of the lock label and the first check mark is shown: the lock
					// while the required quest is uncleared, the check once it is cleared.
					labelLockQuest.SetActive (clearQuest == null);
					goCheckList01.SetActive (clearQuest != null);
				} else {
					labelQuestName.text = SB.Str(row_quest.name);

					PlayerQuest clearQuest = MonoSingleton<QuestDataProcess>.Instance.GetClearUnitQuestList (quest.unit_id, row_quest.id);
					labelLockQuest.SetActive (clearQuest == null);
					goCheckList01.SetActive (clearQuest != null);
				}
			}
			else {
				labelQuestName.text = string.Empty;
			}

            // The quest condition block is hidden when the required quest id has no table row.
            goInvasionCondition.SetActive(row_quest != null);

            int needFealty = 0;

            List<master_unit_proposalRow> tableFealtyList = null;
            if (Singleton<TableManager>.Instance.unit_proposalDictionary.TryGetValue(quest.unit_id, out tableFealtyList))
            {
               
                // Takes the threshold from the first proposal row whose quest_id is this quest. If
                // none matches, needFealty stays 0.
                for (int i = 0, max = tableFealtyList.Count; i < max; ++i)
                {
                    if (tableFealtyList[i].quest_id == quest.id)
                    {
                        needFealty = tableFealtyList[i].fealty_point_threshold;
                        labelOpenFealty.text = SB.FormatStr(SystemString.Get("label_open_quest_fealty"), tableFealtyList[i].fealty_point_threshold);
                        break;
                    }
                }

                // With no matching row the label is still filled, showing 0.
                if(needFealty == 0)
                {
                    labelOpenFealty.text = SB.FormatStr(SystemString.Get("label_open_quest_fealty"), needFealty);
                }
            }
            else
            {
                Debug.LogError(SB.Str("UIPopup_QuestUnitUnlock Fealty:", quest.unit_id));
                ClosePopup();
            }

            int curFealty = MonoSingleton<CharacterDataProcess>.Instance.GetFealtyByItemIndex(quest.unit_id);

            string colorString = "[ffffff]";
            // Current fealty below the threshold is drawn in red, otherwise white. For example, 40
            // against 50 is red and the second check stays hidden.
            if (curFealty < needFealty)
                colorString = "[ff0000]";

            labelCurFealty.text = SB.Str(colorString, SB.FormatStr(SystemString.Get("label_open_quest_cur_fealty"), curFealty), "[-]");
            goCheckList02.SetActive(curFealty >= needFealty);
            // A threshold of 0 means no fealty condition applies, so the whole block is hidden.
            goFealtyCondition.SetActive(needFealty == 0 ? false : true);
        }
        else {
			Debug.LogError(SB.Str("UIPopup_QuestUnitUnlock:", quest.unit_id));
			ClosePopup();
		}

        cb = callback;
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	void EventInvasion(GameObject go)
	{
		// Main quests navigate through the quest area screen, if it exists, instead of using the
		// callback.
		if (destQuestType == QuestType.main)
		{
			QuestAreaSelectScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaSelectScreen>();
			if (screen != null)
			{
				screen.MoveToCurrentQuestArea();
			}
		}
		else
		{
			if (cb != null)
			{
				cb(0);
			}
		}
		ClosePopup();
	}

	void EventTouch(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set (ScreenState.MyPage);
		ClosePopup();
	}
}
