/*
 * Downloads text from a URL and shows it line by line in a recycling scroll view. Set starts
 * loadprocess, which wraps the text with a hidden label made from the same row prefab and splits
 * it on newlines into m_lines. It then builds the scroll view with that line count.
 * EventListUpdate fills each recycled row from m_lines by index. Closing by button or back key
 * runs onClose at most once before closing the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_WebText : UIPopup
{
    public UIButton btnClose;
    public UILabel labelTitle;
    public UIRecycleScrollView scrollview;
    public System.Action onClose;

    List<string> m_lines = new List<string>();
    UILabel m_label;

    void Start()
    {
        btnClose.SetEventOnClick(EventClose);
    }

    public override void OnEnter()
    {
        // This keeps the scroll view's panel drawn above the popup.
        scrollview.panel.depth = popupDepth + 1;
    }

    public override void OnExit()
    {
        scrollview.Destory();
    }

    public void Set(string title, string url)
    {
        labelTitle.text = title;
        StartCoroutine(loadprocess(url));
    }

    IEnumerator loadprocess(string url)
    {
        // The list is cleared first so a repeated Set does not append to earlier text. On a
        // download error or an empty body, the list is built with zero rows.
        m_lines.Clear();

        WWW download = new UnityEngine.WWW(url);
        yield return download;

        if (download.error == null && string.IsNullOrEmpty(download.text) == false)
        {
            string wrappedText = string.Empty;
            // The measuring label is created once, reused, and kept inactive, so it is used only
            // for Wrap.
            if (null == m_label)
            {
                GameObject go = Instantiate(Resources.Load("UI/Prefab/WebTextList_Unit")) as GameObject;
                GlobalUtils.SetParent(go, gameObject);
                m_label = go.GetComponent<UILabel>();
                m_label.keepCrispWhenShrunk = UILabel.Crispness.Always;
                go.SetActive(false);
            }
            m_label.Wrap(download.text, out wrappedText);
            string[] lines = wrappedText.Split('\n');
            m_lines.AddRange(lines);
        }

        yield return new WaitForEndOfFrame();

        scrollview.SetMargin(10);
        scrollview.Init("UI/Prefab/WebTextList_Unit", m_lines.Count, EventListUpdate, true);
        scrollview.InitPosition();
    }

    void EventListUpdate(GameObject go, int index)
    {
        UILabel label = go.GetComponent<UILabel>();
        if (null != label)
        {
            label.text = m_lines[index];
        }
    }

    public override void OnAndroidEscape()
    {
        if (onClose != null)
        {
            onClose();
            onClose = null;
        }

        ClosePopup();
    }

    private void EventClose(GameObject go)
    {
        OnAndroidEscape();
    }
}
