/*
 * Shows one unit's quest chain as a recycled list row: the unit icon, fragments held against the
 * amount needed next, lock text while the chain is locked, a mark for each stage, focus markers on
 * stages that drop fragments, and the fragment item icon. Set receives the player's progress
 * entries for the chain. The first entry's base quest identifies the unit, and unitQuestDictionary
 * supplies the whole chain, so stages past the progress list appear as not yet reached. Set takes
 * the pooled character and fragment icons, and OnReleaseUIResources returns them. The select
 * callback is stored only at the end of the unlocked path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScr_UnitQuest : UIRecycleScrollItem
{
	public Transform tsmUnitIcon;

	public UILabel labelUnitName;

	public UILabel labelFragmentCount;

	public UIButton btnSelect;

	public UIStateToggle[] toggleMark;

	public UIStateToggle[] toggleFocus;

	public UILabel[] labelQuestNumber;

	public GameObject goLock;

	public UILabel labelLockText;

	public Transform tsmFragmentIcon;

	private GameObject goFragmentIcon;

	private ItemIcon fragmentIcon;

	private master_questRow baseData;

	private GameObject goCharIcon;

	private CharIcon charIcon;

	private Action<List<QuestBase>> callback;

	private List<master_questRow> baseQuestList;

	private List<QuestBase> progressQuestDataList;

	private void Start()
	{
		NGUIExtensions.SetEventOnClick(btnSelect, EventSelect);
		for (int i = 0; i < toggleMark.Length; i++)
		{
			NGUIExtensions.SetEventOnClick(toggleMark[i], EventMark);
		}
		GlobalUtils.SetUISound(base.gameObject);
	}

	public void Set(List<QuestBase> dataList, Action<List<QuestBase>> cb)
	{
		// A null or empty list leaves the row exactly as it was.
		if (dataList == null || dataList.Count == 0)
		{
			return;
		}
		progressQuestDataList = dataList;
		baseData = dataList[0].Base;
		master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(baseData.unit_id);
		if (row != null)
		{
			labelUnitName.text = row.name_ja;
		}
		else
		{
			labelUnitName.text = "Not Found";
		}
		// Releasing here returns both pooled icons from the previous use.
		if (goCharIcon != null)
		{
			OnReleaseUIResources();
		}
		goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmUnitIcon);
		charIcon = goCharIcon.GetComponent<CharIcon>();
		charIcon.Set(row, null, _bIsPressExclusive: false);
		UnitData unitDataByItemIndex = MonoSingleton<CharacterDataProcess>.Instance.GetUnitDataByItemIndex(row.id);
		// The icon is grayscale when the player does not own the unit.
		charIcon.SetGrayScale(unitDataByItemIndex == null);
		if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(row.id, out master_itemRow value))
		{
			int fragmentCount = 0;
			ItemBase itemByItemIndex = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)value.id);
			if (itemByItemIndex != null)
			{
				fragmentCount = itemByItemIndex.Count;
			}
			// The needed count starts as the total fragments for the unit's initial grade. For an
			// owned unit it becomes the current base grade's next_fragment_count, but only when a
			// next grade exists; otherwise canGradeUp is false.
			master_gradeRow gradeRow = Singleton<TableManager>.Instance.gradeList.GetRow(row.initial_grade);
			int neededCount = gradeRow.total_fragment_count;
			bool canGradeUp = true;
			if (unitDataByItemIndex != null)
			{
				canGradeUp = Singleton<GlobalUtils>.Instance.isNextGradeUpCheck(unitDataByItemIndex.BaseGrade.id + 1);
				if (canGradeUp)
				{
					neededCount = unitDataByItemIndex.BaseGrade.next_fragment_count;
				}
			}
			// Example: 30 fragments against a need of 20 uses the count2 text with "20", or "MAX"
			// when no grade up is possible. 10 fragments against 20 uses the count1 text.
			if (fragmentCount >= neededCount)
			{
				labelFragmentCount.text = SB.FormatStr(SystemString.Get("label_unitquest_fragment_count2"), fragmentCount, (!canGradeUp) ? "MAX" : neededCount.ToString());
			}
			else
			{
				labelFragmentCount.text = SB.FormatStr(SystemString.Get("label_unitquest_fragment_count1"), fragmentCount, neededCount);
			}
		}
		else
		{
			labelFragmentCount.text = SB.FormatStr(SystemString.Get("label_unitquest_fragment_count1"), 0, 0);
		}
		// baseQuestList is the whole chain. The stage marks, the focus markers and the unlock
		// popup all index into it.
		Singleton<TableManager>.Instance.unitQuestDictionary.TryGetValue(baseData.unit_id, out baseQuestList);
		// The chain counts as locked when the first progress entry has no player quest.
		goLock.SetActive(dataList[0].PlayerQuest == null);
		if (dataList[0].PlayerQuest == null)
		{
			// A locked chain takes no tap, also on a row that showed an unlocked one before.
			callback = null;
			master_questRow unlockQuestRow = Singleton<TableManager>.Instance.questList.GetRow(dataList[0].Base.required_quest_id);
			if (unlockQuestRow != null)
			{
				// A main-quest requirement is shown as the chapter plus the quest's 1-based
				// position in that chapter. Example: the third quest of chapter 2 becomes "2-3".
				// If the quest is not found in the chapter list, only the chapter is shown.
				if (unlockQuestRow.type == GD.QuestType.toStr(QuestType.main))
				{
					string text = SB.Str(unlockQuestRow.chapter_id);
					if (Singleton<TableManager>.Instance.mainQuestDictionary.TryGetValue(unlockQuestRow.chapter_id, out List<master_questRow> chapterQuests))
					{
						for (int i = 0; i < chapterQuests.Count; i++)
						{
							if (chapterQuests[i].id == unlockQuestRow.id)
							{
								text += SB.Str("-", i + 1);
								break;
							}
						}
					}
					labelLockText.text = SB.FormatStr(SystemString.Get("label_unitquest_release_main"), text);
				}
				else
				{
					labelLockText.text = SB.FormatStr(SystemString.Get("label_unitquest_release_clear"), unlockQuestRow.name);
				}
			}
			else
			{
				labelLockText.text = SB.Str(SystemString.Get("label_unitquest_release_error"));
			}
			return;
		}
		int j = 0;
		// Progress entries map to marks in chain order. A cleared stage gets state 2, and a
		// reached but uncleared stage gets state 1.
		for (j = 0; j < dataList.Count; j++)
		{
			if (dataList[j].PlayerQuest.clear_count > 0)
			{
				toggleMark[j].SetToggleState(2);
			}
			else
			{
				toggleMark[j].SetToggleState(1);
			}
			toggleMark[j].Grayscale = false;
			labelQuestNumber[j].color = Color.white;
		}
		// The remaining stages of the chain get state 0, a grayscale mark and a gray number.
		for (; j < baseQuestList.Count; j++)
		{
			toggleMark[j].SetToggleState(0);
			toggleMark[j].Grayscale = true;
			labelQuestNumber[j].color = Color.gray;
		}
		for (int k = 0; k < toggleFocus.Length; k++)
		{
			toggleFocus[k].SetActive(tf: false);
		}
		// A stage gets a focus marker when any drop in any of its waves is a unit-fragment item.
		// The marker uses state 1 for reached stages and state 0 for the others.
		for (int l = 0; l < baseQuestList.Count; l++)
		{
			// Every quest in the chain must have waves listed, because the dictionary indexer
			// throws when the id is missing.
			List<master_waveRow> list = Singleton<TableManager>.Instance.waveDictionary[baseQuestList[l].id];
			for (int m = 0; m < list.Count; m++)
			{
				List<master_item_dropRow> dropRows = null;
				if (Singleton<TableManager>.Instance.itemDropDictionary.TryGetValue(list[m].id, out dropRows))
				{
					for (int n = 0; n < dropRows.Count; n++)
					{
						master_itemRow itemRow = Singleton<TableManager>.Instance.itemList.GetRow(dropRows[n].item_id);
						if (itemRow != null && itemRow.effect_type == GD.ItemEffectType.toStr(Item_EffectType.unit_fragment))
						{
							toggleFocus[l].SetActive(tf: true);
							if (l < dataList.Count)
							{
								toggleFocus[l].SetToggleState(1);
							}
							else
							{
								toggleFocus[l].SetToggleState(0);
							}
						}
					}
				}
			}
		}
		int id = 0;
		// The icon id stays 0 when the unit has no fragment item.
		if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(row.id, out master_itemRow fragmentItem))
		{
			id = (int)fragmentItem.id;
		}
		// The fragment icon is returned in OnReleaseUIResources along with the character icon.
		goFragmentIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmFragmentIcon);
		fragmentIcon = goFragmentIcon.GetComponent<ItemIcon>();
		StartCoroutine(fragmentIcon.SetAsync(id, null, bIsUnselected: true, delegate
		{
			fragmentIcon.SetActiveFrame(value: false);
			fragmentIcon.SetActiveCount(flag: false);
		}));
		// The callback is assigned only here, so a locked chain cannot report a tap.
		callback = cb;
	}

	public override void OnReleaseUIResources()
	{
		if (goCharIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon);
			goCharIcon = null;
			charIcon = null;
		}
		if (goFragmentIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goFragmentIcon);
			goFragmentIcon = null;
		}
	}

	private void EventSelect(GameObject go)
	{
		if (callback != null)
		{
			callback(progressQuestDataList);
		}
	}

	private void EventMark(GameObject go)
	{
		for (int i = 0; i < toggleMark.Length; i++)
		{
			// The tapped mark is found by its GameObject. Its position i is also its position in
			// the chain, and the popup receives it 1-based.
			if (toggleMark[i].gameObject == go)
			{
				UIPopup_QuestUnitUnlock uIPopup_QuestUnitUnlock = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestUnitUnlock>(PopupType.QuestUnitUnlock);
				if (uIPopup_QuestUnitUnlock != null)
				{
					uIPopup_QuestUnitUnlock.Set(baseQuestList[i], i + 1, MoveToUnitList);
				}
				break;
			}
		}
	}

	/// <summary>
	/// The popup's integer result is ignored, and the row reports its progress list just as a
	/// select tap does.
	/// </summary>
	private void MoveToUnitList(int flag)
	{
		if (callback != null)
		{
			callback(progressQuestDataList);
		}
	}
}
