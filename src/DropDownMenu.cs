/*
 * Shows a scrollable drop-down list of strings inside a popup. Set stores the list, the size
 * rectangle and the callbacks, sizes the background, clip region and drag area, then fills a
 * recycling scroll view. EventListUpdate fills each item from the stored list and passes on the
 * select callback. Clicking the blocking background runs the close callback and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DropDownMenu : UIPopup
{
    public UISprite sprBG;
    public UIRecycleScrollView scrollview;
    public UIWidget widgetDrag;
    public UIRecycleGrid scrollGrid;
    public UIWidget widgetBlockBg;

    Action callbackClose;
    Action<int> callbackSelect;
    UIPanel scrollPanel = null;
    List<string> strData = null;
    Rect menuRect;

    void Start()
    {
        widgetBlockBg.SetEventOnClick(EventClose);
    }

    void Update()
    {

    }

    /// <summary>
    /// Width and height of rect size the menu, while rect.x and rect.y are the per-item cell width
    /// and height, not a position.
    /// </summary>
    public void Set(List<string> strList, Rect rect, Action<int> cbSelect, Action cbClose)
    {
        // Stored before Init because EventListUpdate reads strData, menuRect and callbackSelect to
        // fill items.
        callbackClose = cbClose;
        callbackSelect = cbSelect;
        strData = strList;
        menuRect = rect;

        int count = strList.Count;

        float width = rect.width;
        float height = rect.height;

        sprBG.width = (int)width;
        sprBG.height = (int)height;

        UIPanel panel = transform.GetComponent<UIPanel>();

        scrollPanel = scrollview.GetComponent<UIPanel>();
        // Scroll panel and drag widget sit one depth above the popup's own panel.
        scrollPanel.depth = panel.depth + 1;
        widgetDrag.depth = panel.depth + 1;

        scrollPanel.baseClipRegion = new Vector4(0f, 0f, width, height);

        widgetDrag.width = (int)width;
        widgetDrag.height = (int)height;

        BoxCollider collider = widgetDrag.GetComponent<BoxCollider>();
        collider.size = new Vector3(width, height);

        scrollview.grid.cellWidth = rect.x;
        scrollview.grid.cellHeight = rect.y;
        scrollview.Init("UI/Prefab/Scr_DropDownItem", count, EventListUpdate);

        scrollview.InitPosition();

        StartCoroutine(coScrollSet());
    }

    /// <summary>
    /// Clamps the scroll position back inside its bounds once, at the end of the frame in which Set
    /// started it.
    /// </summary>
    IEnumerator coScrollSet()
    {
        yield return new WaitForEndOfFrame();

        scrollview.scrollview.RestrictWithinBounds(true);
    }

    void EventListUpdate(GameObject go, int index)
    {
        UIScr_DropDownItem item = go.GetComponent<UIScr_DropDownItem>();

        if (item != null)       
        {
            // index picks the matching string from strData.
            item.Set(index, menuRect.x, menuRect.y, strData[index], callbackSelect);
        }
    }

    public void Release()
    {
        if (scrollview != null)
        {
            scrollview.Destory();
        }
    }

    void EventClose(GameObject go)
    {
        // The close callback is optional; the popup closes either way.
        if (callbackClose != null)
        {
            callbackClose();
        }

        ClosePopup();
    }
}
