/*
 * Shows a popup listing the other players from a chat history, one row per player, and reports the
 * row the user picks. Set filters and deduplicates the talk list, sizes the scroll view and stores
 * the callback. Picking a row calls onSelectTell, which passes the player id and name on and
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_ChatDestinationList : UIPopup
{
    public UIButton btnClose;
    public UIRecycleScrollView scrollview;

    private System.Action<int, string> callback = null;

    private List<UIPopup_ChatTop.ChatTalkData> talkList = new List<UIPopup_ChatTop.ChatTalkData>();


    private void Awake()
    {
        btnClose.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(gameObject);
        btnClose.SoundCancel();
    }

    public void Set(List<UIPopup_ChatTop.ChatTalkData> list, System.Action<int, string> cb)
    {
        talkList.Clear();

        for (int i = 0; i < list.Count; i ++)
        {
            // Skips the user's own messages, and the check below skips empty entries.
            if (AccountManager.Instance.UserID == list[i].Data.player_id)
            {
                continue;
            }

            if (list[i].TalkType == UIPopup_ChatTop.TalkType.empty)
            {
                continue;
            }

            // Duplicates by player_id are collapsed: a later entry replaces the earlier one in its
            // original position. The order therefore follows each player's first appearance, while
            // the data is the latest.
            bool isExist = false;
            for (int n = 0; n < talkList.Count; n ++)
            {
                if (talkList[n].Data.player_id == list[i].Data.player_id)
                {
                    talkList[n] = list[i];
                    isExist = true;
                    break;
                }
            }

            if (!isExist)
            {
                talkList.Add(list[i]);
            }
        }

        scrollview.Init("UI/Prefab/Scr_UserTalkList", talkList.Count, EventListUpdate);
        scrollview.InitPosition();

        UIPanel p = transform.GetComponent<UIPanel>();
        UIPanel sp = scrollview.GetComponent<UIPanel>();
        // Keeps the list one depth above the popup's panel so it draws on top.
        sp.depth = p.depth + 1;

        callback = cb;
    }

    private void EventClose(GameObject go)
    {
        ClosePopup();
    }

    private void EventListUpdate(GameObject go, int index)
    {
        UIScr_UserTalkList item = go.GetComponent<UIScr_UserTalkList>();
        if (item != null)
        {
            item.Set(talkList[index], onSelectTell);
        }
    }

    private void onSelectTell(int playerId, string playerName)
    {
        if (callback != null)
        {
            callback(playerId, playerName);
        }
        // Closes even when no callback was set.
        ClosePopup();
    }
}
