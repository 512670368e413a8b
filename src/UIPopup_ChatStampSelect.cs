/*
 * Shows a popup of chat stamps that have a file and whose start time has passed, and returns the
 * chosen stamp as a formatted chat string. Set rebuilds the list from the stamp table, places the
 * popup above the given parent panel and stores the callback. A tap on a stamp reaches
 * onSelectStamp, which formats the text and closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_ChatStampSelect : UIPopup
{
    public UIButton btnClose;
    public UIRecycleScrollView scrollview;

    private List<master_stampRow> stampDataList = new List<master_stampRow>();

    private System.Action<string> callback = null;

	private void Start ()
    {
        btnClose.SetEventOnClick(EventClose);
    }

    public void Set(System.Action<string> cb, UIPanel parentPanel)
    {
        stampDataList.Clear();

        for(int i = 0; i < Singleton<TableManager>.Instance.stampDataList.Count; i ++)
        {
            if (Singleton<TableManager>.Instance.stampDataList[i].file.Length == 0)
            {
                continue;
            }
            System.DateTime dt = System.Convert.ToDateTime(Singleton<TableManager>.Instance.stampDataList[i].started_at);
            // Only stamps whose start time is strictly earlier than the server time are shown.
            if (MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime > dt)
            {
                stampDataList.Add(Singleton<TableManager>.Instance.stampDataList[i]);
            }

        }
        scrollview.Init("UI/Prefab/StampIcon", stampDataList.Count, EventListUpdate);
        scrollview.InitPosition();

        UIPanel p = transform.GetComponent<UIPanel>();
        UIPanel sp = scrollview.GetComponent<UIPanel>();
        // Ten depths above the caller's panel puts the popup over it, and the scroll view sits one
        // more above the popup.
        p.depth = parentPanel.depth + 10;
        sp.depth = p.depth + 1;

        callback = cb;
    }

    private void EventClose(GameObject go)
    {
        ClosePopup();
    }

    private void EventListUpdate(GameObject go, int index)
    {
        StampIcon dropItem = go.GetComponent<StampIcon>();
        if (dropItem != null)
        {
            dropItem.Set(stampDataList[index], onSelectStamp);
        }
    }

    private void onSelectStamp(master_stampRow row)
    {
        if (callback != null)
        {
            // The localized template is filled with the stamp id; the caller gets this text, not
            // the row.
            callback(SB.FormatStr(SystemString.Get("text_chat_stamp")
                    , row.id));
        }
        ClosePopup();
    }
}
