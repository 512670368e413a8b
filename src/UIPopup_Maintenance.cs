/*
 * Shows a maintenance notice with a message and a start-to-end schedule. It also shows either a
 * plain OK button group or a group that can open the news article named in the data. Set must run
 * before the notice button is used, because EventNotice reads the data Set stores.
 */
using System;
using UnityEngine;

public class UIPopup_Maintenance : UIPopup
{
    public UIButton btnClose;
    public UIButton btnNoticeOK;
    public UIButton btnNotice;
    public UIButton btnOK;
    public GameObject goNoticeObj;
    public GameObject goOkObj;
    public UILabel labelMessage;

    public UILabel labelMaintenance_Title;
    public UILabel labelMaintenance_Schedule_Title;
    public UILabel labelMaintenance_Schedule_Number;
    public UILabel labelMaintenance_Schedule_Notice;
    public UILabel labelMaintenance_Schedule_Bottom;

    Mainternance mtData;
    
    // Use this for initialization
    void Awake()
    {
        btnClose.SetEventOnClick(EventClose);
        btnOK.SetEventOnClick(EventClose);
        btnNoticeOK.SetEventOnClick(EventClose);
        btnNotice.SetEventOnClick(EventNotice);
    }

    /// <summary>
    /// 初期セット
    /// </summary>
    /// <param name="mt"></param>
    public void Set(Mainternance mt)
    {
        mtData = mt;

        labelMessage.text = mt.message;
        labelMaintenance_Title.text = SystemString.Get("label_maintenance_title");
        labelMaintenance_Schedule_Title.text = SystemString.Get("label_maintenance_schedule_title");
        
        DateTime dtstart = DateTime.MinValue;
        DateTime dtend = DateTime.MinValue;

        // An empty date string keeps DateTime.MinValue and yields empty text. A non-empty string
        // that Convert.ToDateTime cannot parse throws a FormatException.
        if (mt.startDate.Length > 0)
            dtstart = System.Convert.ToDateTime(mt.startDate);
        if (mt.endDate.Length > 0)
            dtend = System.Convert.ToDateTime(mt.endDate);
        // Month, day, hour and minute are zero-padded to two digits, so 3 becomes "03", while the
        // year is passed unpadded.
        string strStr = mt.startDate.Length <= 0 ? string.Empty : SB.FormatStr(SystemString.Get("label_schedult_time"), dtstart.Year, string.Format("{0:00}", dtstart.Month), string.Format("{0:00}", dtstart.Day), string.Format("{0:00}", dtstart.Hour), string.Format("{0:00}", dtstart.Minute));
        string strEnd = mt.endDate.Length <= 0 ? string.Empty : SB.FormatStr(SystemString.Get("label_schedult_time"), dtend.Year, string.Format("{0:00}", dtend.Month), string.Format("{0:00}", dtend.Day), string.Format("{0:00}", dtend.Hour), string.Format("{0:00}", dtend.Minute));
        labelMaintenance_Schedule_Number.text = SB.FormatStr(SystemString.Get("label_maintenance_schedule_number"), strStr, strEnd);
        labelMaintenance_Schedule_Notice.text = SystemString.Get("label_maintenance_schedule_notice");
        labelMaintenance_Schedule_Bottom.text = SystemString.Get("label_maintenance_schedule_bottom");

        // A newsUrlPost of 0 shows only the OK group; any other value shows the notice group
        // instead.
        bool isShow = mt.newsUrlPost == 0;
        goOkObj.SetActive(isShow);
        goNoticeObj.SetActive(!isShow);

        Debug.Log(mt.newsUrlPost);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <param name="go"></param>
    private void EventClose(GameObject go)
    {
        ClosePopup();
    }

    /// <summary>
    /// お知らせページ遷移
    /// </summary>
    /// <param name="go"></param>
    private void EventNotice(GameObject go)
    {
        GLink.sharedInstance().setShowWidgetWhenUnloadSDK(true);
        GLink.sharedInstance().startWidget();
        // newsUrlPost is converted to int and used as the article id, and the widget is started
        // before the article is requested.
        int newsUrlPostNum = System.Convert.ToInt32(mtData.newsUrlPost);
        
        // 記事IDを指定して記事を表示する。
        GLink.sharedInstance().executeArticle(newsUrlPostNum);
    }
}
