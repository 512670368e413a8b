/*
 * Builds the my-page banner carousel from the banner table, keeps the rows active at server time,
 * and auto-advances it. Initialization is a coroutine that raises the scroll panel above the
 * my-page panel and returns old units to the pool. It then spawns and loads one unit per active
 * row, syncs the page toggles, lays out the wrap content and centres on the next banner. Each
 * onCenter callback lights the matching toggle and restarts coUpdate, which advances every
 * DURATION seconds unless a move or press is in progress. A click opens the screen or article
 * named by the selected row.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class UIBannerMyPage : MonoBehaviour
{
    /// <summary>
    /// Seconds between automatic advances, measured in real time.
    /// </summary>
    private const float DURATION = 3f;

    public UIScrollView             scrollView;
    public UICenterOnChild          uiCenterOnChild;
    public TsUICenterOnChild        uiCenterOnChildTS;
    public UIWrapContent            wrapContent;
    public UIWidget                 widget;
    public Transform                tsmParentUnit;

    public List<UIStateToggle>      listToggle;

    public UIGrid                   uiGrid;
    public List<UIBannerMyPage_Unit> listBanner;

    public List<mypage_bannerRow>   listData;

    /// <summary>
    /// Index into listBanner of the centred banner; the toggle with the same index is the lit one.
    /// </summary>
    private int                     m_nSel;
    private float                   m_fDuration;
    private float                   m_fWrapWdith;
    /// <summary>
    /// Set by a press or an automatic advance and cleared by onFinished; coUpdate does not advance
    /// while it is set.
    /// </summary>
    private bool                    m_isMove        = false;
    /// <summary>
    /// False while Initialization replaces units, so coUpdate cannot centre on a banner being
    /// rebuilt.
    /// </summary>
    private bool                    m_isInitialize  = false;
    
    private Coroutine               m_UpdateCoroutine;

    /// <summary>
    /// One wait object reused by every coUpdate iteration.
    /// </summary>
    private WaitForSeconds          waitUpdate;

    private UIPanel                 panelMyPage;

    private void Start()
    {
        // These callbacks drive the advance loop: centring starts coUpdate, and finishing a move
        // lets it advance again.
        uiCenterOnChild.onCenter = EventBannerCenterCallback;
        uiCenterOnChild.onFinished = EventMovingFinished;

        UIEventListener event_listener = UIEventListener.Get(widget.gameObject);
        event_listener.onClick = EventClick;
        event_listener.onPress = EventPress;
        
        m_fWrapWdith = wrapContent.itemSize;
        
        waitUpdate = new WaitForSeconds(0.1f);
    }

    public IEnumerator Initialization()
    {
        // The my-page panel is looked up once and cached; if the screen is not found, the scroll
        // panel keeps its depth.
        if (panelMyPage == null)
        {
            var manager = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
            if (manager != null)
            {
                panelMyPage = manager.GetComponent<UIPanel>();
            }
        }

        if (panelMyPage != null)
        {
            // One above the page panel so the banners draw on top of it.
            scrollView.panel.depth = panelMyPage.depth + 1;
        }
        
        m_isInitialize = false;
        m_nSel = 0;

        scrollView.ResetPosition();

        // The table is copied only on the first call; later calls reuse listData and filter it
        // again by the current server time.
        if (listData == null)
        {
            listData = new List<mypage_bannerRow>(Singleton<TableManager>.Instance.mypage_bannerList.Data.Values);
        }

        if (listBanner == null)
        {
            listBanner = new List<UIBannerMyPage_Unit>();
        }

        // Units from the previous build go back to the pool before the list is cleared, so a
        // rebuild reuses objects.
        for (int i = 0; i < listBanner.Count; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/UIBannerMyPage_Unit", listBanner[i].gameObject);
        }

        listBanner.Clear();

        DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

        for (int i = 0; i < listData.Count; ++i)
        {
            DateTime openDate = DateTime.Parse(listData[i].started_at);
            DateTime closeDate = DateTime.Parse(listData[i].finished_at);

            // Rows outside their period are skipped, except rows whose open date is in year 2030,
            // which are always kept. DateTime.Parse throws on text it cannot read as a date.
            if (!GlobalUtils.IsPeriodCheck(openDate, closeDate, curDate) && openDate.Year != 2030)
            {
                continue;
            }

            var go = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/UIBannerMyPage_Unit", wrapContent.gameObject);
            var unit = go.GetComponent<UIBannerMyPage_Unit>();

            // Each unit's texture load is awaited before the unit is added, so banners join in
            // table order one at a time.
            yield return unit.Set(listData[i], closeDate);

            listBanner.Add(unit);

            // The name uses the table index i, not the list position; SortAlphabetically below
            // orders the children by these names.
            go.name = "Banner_" + i;
        }

        for (int i = 0; i < listToggle.Count; i++)
        {
            // Toggles beyond the banner count are hidden, and only toggle 0 is lit because m_nSel
            // was reset to 0.
            NGUIExtensions.SetActive(listToggle[i], i < listBanner.Count);
            listToggle[i].SetToggleState(m_nSel == i ? 1 : 0);
        }

        uiGrid.Reposition();

        wrapContent.SortAlphabetically();
        wrapContent.WrapContent();

        m_isInitialize = true;

        // Centres on the second banner, which fires onCenter and starts the auto-advance loop.
        // With no banners listed there is nothing to centre on.
        if (listBanner.Count > 0)
        {
            uiCenterOnChild.CenterOn(listBanner[(m_nSel + 1) % listBanner.Count].transform);
        }
    }

    /// <summary>
    /// Matches the centred object by reference; if no banner matches, m_nSel keeps its value and
    /// every toggle is turned off.
    /// </summary>
    void EventBannerCenterCallback(GameObject centeredObject)
    {
        for (int i = 0; i < listBanner.Count; ++i)
        {
            if (listBanner[i].gameObject == centeredObject)
            {
                m_nSel = i;

                listToggle[i].SetToggleState(1);
            }
            else
            {
                listToggle[i].SetToggleState(0);
            }
        }
        
        m_isInitialize = true;
        
        // Only one loop runs at a time, and restarting resets its timer, so every centring,
        // dragged or automatic, is followed by a full DURATION before the next advance.
        if (m_UpdateCoroutine != null)
        {
            StopCoroutine(m_UpdateCoroutine);
            m_UpdateCoroutine = null;
        }

        m_UpdateCoroutine = StartCoroutine(coUpdate());
    }
    
    IEnumerator coUpdate()
    {
        float fLastTime = Time.realtimeSinceStartup;
        
        while (true)
        {
            // While waiting, fLastTime is not refreshed, so elapsed time keeps counting and an
            // overdue advance happens at the first check after the wait ends.
            if (m_isMove || !m_isInitialize)
            {
                yield return 0;
                continue;
            }

            if (Time.realtimeSinceStartup - fLastTime >= DURATION)
            {
                fLastTime = Time.realtimeSinceStartup;

                m_isMove = true;

                // Wraps around: with 3 banners and m_nSel 2, (2 + 1) % 3 centres banner 0.
                uiCenterOnChild.CenterOn(listBanner[(m_nSel + 1) % listBanner.Count].transform);
            }
            
            // The timer is checked ten times a second rather than every frame.
            yield return waitUpdate;
        }
    }

    void EventMovingFinished()
    {
        m_isMove = false;
        m_fDuration = 0f;
    }

    void EventPress(GameObject go, bool state)
    {
        // A press pauses automatic advancing until the next onFinished clears the flag.
        m_isMove = true;
    }

    void EventClick(GameObject go)
    {
        m_fDuration = 0f;

        // With no banners listed there is nothing to open.
        if (listBanner.Count == 0)
            return;

        // Opens the last centred banner, not necessarily the object under the pointer.
        mypage_bannerRow data = listBanner[m_nSel].data;

        if (!string.IsNullOrEmpty(data.scene))
        {
            // A non-empty scene takes priority over URL. Both alchemy entries set objMenuSend
            // before switching to the Alchemy screen, and an unlisted name does nothing.
            switch (data.scene)
            {
                case "Gacha":
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Gacha);
                    break;
                case "SpecialShop":
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop);
                    break;
                case "Alchemy":
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = AlchemyMenu.Super;
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Alchemy);
                    break;
                case "Darkmatter":
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = AlchemyMenu.DarkMatter;
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Alchemy);
                    break;
                case "Vip":
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Vip);
                    break;
            }
        }
        else if (!string.IsNullOrEmpty(data.URL))
        {
            // URL holds an article number; Convert.ToInt32 throws on text that is not numeric.
            GLink.sharedInstance().executeArticle(Convert.ToInt32(data.URL));
        }
    }
}
