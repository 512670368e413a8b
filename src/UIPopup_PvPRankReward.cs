/*
 * Shows a colosseum rank-reward table with two tabs. Tab 0 lists reward tiers from the ranking
 * reward tables against the player's current rank, and tab 1 lists mission rewards for the
 * best-record milestones in Data. Set stores the RankingRewardList and builds tab 0, and the
 * toggles route to SetMenu, which rebuilds rankRewardData and re-creates the recycle scroll view
 * over it. The scroll view calls EventListUpdate with a row object and an index into
 * rankRewardData, so the list must not change between Init and the row callbacks. Closing destroys
 * the scroll view before the popup closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIPopup_PvPRankReward : UIPopup {
    public UIButton btnClose;
    public UIRecycleScrollView scrollview;
    /// <summary>
    /// Rows rendered by the scroll view; each entry carries one or two reward items.
    /// </summary>
    private List<RankRewardDataItem> rankRewardData = new List<RankRewardDataItem>();
 
    /// <summary>
    /// Ranking and best-record data for the player; it must be set through Set before any tab is
    /// built, since both cases of SetMenu read it.
    /// </summary>
    private RankingRewardList Data;
    public UILabel labelMyRank;

    public UIToggle[] toggleMenu;

    private void Awake() {

        NGUIExtensions.SetEventOnClick(btnClose, EventClose);
        for(int i = 0 ; i < toggleMenu.Length ; ++i) {
            NGUIExtensions.SetEventOnClick(toggleMenu[i], EventMenu);
        }
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(btnClose);
    }

    public void Set(RankingRewardList data) {
        Data = data;

        for(int i = 0 ; i < toggleMenu.Length ; ++i) {
            // Every toggle is cleared before the first is turned on, so only tab 0 shows as
            // selected.
            toggleMenu[i].value = false;
        }
        toggleMenu[0].value = true;
        SetMenu(0);

        UIPanel panel = transform.GetComponent<UIPanel>();
            
        UIPanel scrollPanel = scrollview.GetComponent<UIPanel>();
        // One step above the popup panel so the list draws over the popup's own widgets.
        scrollPanel.depth = panel.depth + 1;
    }
    
    private void EventClose(GameObject go) {
        ReleaseScrollView();
        ClosePopup();
    }
    
    private void EventListUpdate(GameObject go, int index) {
        UIScr_RankingReward _revScrEntity = go.GetComponent<UIScr_RankingReward>();
        if(_revScrEntity != null) {
            // index is the row position the scroll view is filling and stays below the count
            // passed to Init.
            _revScrEntity.Set(rankRewardData[index]);
        }
    }

    private void ReleaseScrollView() {
        if(scrollview != null)
            scrollview.Destory();
    }

    private void EventMenu(GameObject go) {
        for(int i = 0 ; i < toggleMenu.Length ; ++i) {
            if(toggleMenu[i].gameObject == go) {
                SetMenu(i);
                break;
            }
        }
    }

    private void SetMenu(int menu) {
        // Both cases pack rewards two per row: a group or mission with three rewards yields a
        // first row with items 0 and 1 (isFirst true) and a second row with item 2 alone.
        switch(menu) {
            case 0: {
                rankRewardData.Clear();
                int index = 0;
                // index counts reward groups, not rows, so all rows of one group share a bgType
                // and the background alternates per group.
                foreach(var item in GCFreeDictionaryIterator.GCFreeIterator<int, master_colosseo_ranking_reward_groupRow>(Singleton<TableManager>.Instance.colosseo_ranking_reward_groupList.Data)) {
                    int detailIndex = 0;
                    List<master_colosseo_ranking_reward_detailRow> detailList = null;
                    if(Singleton<TableManager>.Instance.colosseo_ranking_reward_detailDictionary.TryGetValue(item.Value.id, out detailList))
                    {
                        while(detailIndex < detailList.Count)
                        {
                            RankRewardDataItem chapter = new RankRewardDataItem();
                            chapter.isFirst = (detailIndex == 0);
                            chapter.bgType = index % 2 == 0;
                            chapter.upper = item.Value.upper_limit_rank;
                            chapter.lower = item.Value.lower_limit_rank;
                            chapter.item_id1 = detailList[detailIndex].reward_item_id;
                            chapter.amount1 = detailList[detailIndex++].reward_item_amount;
                            // Ranks grow downward, so upper_limit_rank is the smaller number: with
                            // upper 11, lower 20 and playerRank 15 the row is marked as the
                            // player's tier.
                            chapter.myRank = (Data.ranking.playerRank <= item.Value.lower_limit_rank)
                                          && (Data.ranking.playerRank >= item.Value.upper_limit_rank);
                            chapter.isComplete = false;
                            if(detailIndex < detailList.Count)
                            {
                                chapter.item_id2 = detailList[detailIndex].reward_item_id;
                                chapter.amount2 = detailList[detailIndex++].reward_item_amount;
                            }
                            rankRewardData.Add(chapter);
                        }
                    }
                    
                    ++index;
                }
                
                labelMyRank.text = SB.Str(Data.ranking.playerRank);

                // The previous tab's rows are destroyed before Init builds rows for the new count.
                ReleaseScrollView();

                scrollview.Init("UI/Prefab/Scr_RankingReward", rankRewardData.Count, EventListUpdate);
                scrollview.InitPosition();
            } break;

            case 1: {
                rankRewardData.Clear();
                // Sorts Data.bestRecordRewards in descending order so the highest mission id comes
                // first; the list held by Data is reordered.
                Data.bestRecordRewards.Sort((lhs, rhs) => rhs.CompareTo(lhs));
                for(int i = 0; i < Data.bestRecordRewards.Count; ++i)
                {
                    int index = 0;
                    List<master_mission_rewardRow> detailList = null;
                    // Zero ids are skipped, but i still advances, so bgType follows the position
                    // in the sorted list including skipped entries.
                    if(Data.bestRecordRewards[i] == 0) continue;
                    
                    if(Singleton<TableManager>.Instance.mission_rewardDictionary.TryGetValue(Data.bestRecordRewards[i], out detailList))
                    {
                        master_missionRow master = Singleton<TableManager>.Instance.missionList.GetRow(Data.bestRecordRewards[i]);
                        while(index < detailList.Count)
                        {
                            RankRewardDataItem chapter = new RankRewardDataItem();
                            chapter.isFirst = index == 0;
                            chapter.bgType = i % 2 == 0;
                            chapter.upper = master.threshold_number;
                            // upper and lower both carry the mission threshold, since a milestone
                            // is one value rather than a rank range.
                            chapter.lower = master.threshold_number;
                            chapter.item_id1 = detailList[index].contents_id;
                            chapter.amount1 = detailList[index++].amount;
                            chapter.myRank = false;
                            // A milestone counts as reached when bestRecord is at or below its
                            // threshold: bestRecord 8 against threshold 10 is complete, 12 is not.
                            chapter.isComplete = (Data.ranking.bestRecord <= master.threshold_number);
                            if(index < detailList.Count)
                            {
                                chapter.item_id2 = detailList[index].contents_id;
                                chapter.amount2 = detailList[index++].amount;
                            }
                            rankRewardData.Add(chapter);
                        }
                    }
                }
                
                // This tab puts the best record, not the current rank, in the same label.
                labelMyRank.text = SB.Str(Data.ranking.bestRecord);

                ReleaseScrollView();

                scrollview.Init("UI/Prefab/Scr_RankingReward", rankRewardData.Count, EventListUpdate);
                scrollview.InitPosition();
            } break;
        }
    }
}
