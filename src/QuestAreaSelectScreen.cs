/*
 * Drives the quest map screen. During loading it fetches quest lists from the server, loads the
 * world map scene, builds one pooled chapter title and button per chapter, and fills a scrollable
 * menu of quest categories. On entry it picks the current chapter and runs a camera intro.
 * Choosing a chapter plays a two-phase camera push from the world map into the area map, which the
 * QuestArea screen draws, and the world map button plays the pull-back. The selected category
 * lives in menuState, and SetMenu switches it, closing every list popup and opening the one for
 * the new category. Chapter numbers are 1-based in QuestDataProcess and the chapter table, but
 * 0-based for chapter roots, the title array and the button array.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestAreaSelectScreen : ScreenBase
{
    /// <summary>
    /// Key into mapObjects of the scene whose roots are active. The value -1 means nothing has been
    /// shown yet, so the first SetMap call has nothing to hide.
    /// </summary>
    private int currentMapIndex = -1;

    public UIButton BackButton;
    public UIButton WorldMapButton;
    public UIButton LatestQuestButton;
    /// <summary>
    /// Filled in OnLoading with the UIButton under each chapter title, so slot i belongs to chapter
    /// i + 1. EventAreaButton finds the clicked chapter by matching the clicked object against this
    /// array.
    /// </summary>
    UIButton[] WorldButton; // Area_1_Btn

    public UIPanel EffectPanel;
    public UIPanel WorldPanel;
    public UIPanel AreaPanel;

    public UIRecycleScrollView scrollview;

    /// <summary>
    /// Invoked once at the end of IntroCameraAsync, after the intro and any immediate jump into the
    /// current chapter.
    /// </summary>
    public System.Action CBInitCameraViewArea;

    /// <summary>
    /// These values are also used as plain ints: as the menuIndex in SetMenu, as the first field
    /// written by SetQuestMenuString (1, 2 and 3 for character, limit and event_quest), and as row
    /// indexes in EventListUpdate.
    /// </summary>
    public enum Menu
    {
        story = 0,
        character,
        limit,
        event_quest,
        tower,
    }

    private Menu menuState = Menu.story;

    UnityEngine.Video.VideoPlayer videoPlayer;

    public enum State
    {
        worldmap,
        areamap
    }

    /// <summary>
    /// Set to the QuestArea screen's RefreshScreen in OnLoading. Callers pass a 1-based chapter
    /// number and skip the call while this is null.
    /// </summary>
    System.Action<int> refreshArea;

    /// <summary>
    /// Pooled title objects, one per chapter up to MaxChapterNo, parented under WorldPanel. OnExit
    /// returns them to the pool and nulls the slots.
    /// </summary>
    GameObject[] goChapterTitle; // ChapterTitle

    /// <summary>
    /// PushCameraAsync reads this when it finishes, to decide whether the world map button shows,
    /// so it must be set before a push ends.
    /// </summary>
    State mapState;

    /// <summary>
    /// Chapter requested through the saved quest menu string. The value 0 means none, and OnEnter
    /// then falls back to MaxChapterNo.
    /// </summary>
    int latestChpater;
    /// <summary>
    /// Root objects of each loaded scene, keyed by the map index passed to LoadMap. SetMap switches
    /// them on and off.
    /// </summary>
    Dictionary<int, GameObject[]> mapObjects = new Dictionary<int, GameObject[]>();
    /// <summary>
    /// Unlock keys whose release popup was shown in this visit. They are removed from UnLockContent
    /// after the popups and again in OnExit.
    /// </summary>
    List<string> deleteList = null;
    /// <summary>
    /// Quest id taken from the menu string's event field when the story menu is requested,
    /// otherwise 0. It is passed to UnitQuestOpenEvent after the unlock popups.
    /// </summary>
    int unitQuestEventId = 0;
    /// <summary>
    /// Menu rows in display order. Story, character and limit are always added; event_quest is
    /// added only when it is unlocked and has quests, so the list holds three or four entries.
    /// </summary>
    List<Menu> questMenuList = new List<Menu>();

    void Awake()
    {
        // The back button is wired through EventDelegate, while the other two use SetEventOnClick,
        // whose handlers receive the clicked GameObject.
        EventDelegate.Add(BackButton.onClick, OnClickBackButton);

        WorldMapButton.SetEventOnClick(EventWorldMap);
        LatestQuestButton.SetEventOnClick(EventLatestQuest);

        // SoundCancel runs after SetUISound, so the back button ends up with the cancel sound.
        GlobalUtils.SetUISound(gameObject);
        BackButton.SoundCancel();
    }

    public override void OnEnter()
    {
        // The screen starts on the world map with both area-map buttons hidden; PushCameraAsync
        // turns them back on.
        mapState = State.worldmap;
        WorldMapButton.SetActive(false);
        LatestQuestButton.SetActive(false);

        var panel = transform.GetComponent<UIPanel>();
        // Puts the world panel one depth below this screen's own panel.
        WorldPanel.depth = panel.depth - 1;

        // Map input stays off during the intro. IntroCameraAsync, onEnableInput or SetMenu turns
        // it back on.
        MonoSingleton<QuestMapManager>.Instance.EnableInput(false);
        // Shows the world scene that OnLoading loaded under index 0.
        SetMap(0);

        // allSkip stays true only while the story menu is selected and no chapter other than
        // MaxChapterNo was requested. Example with MaxChapterNo 5: latestChpater 0 or 5 keeps it
        // true and sets CurChapterIndex to 5, while latestChpater 3 clears it and leaves
        // CurChapterIndex unchanged.
        bool allSkip = MonoSingleton<QuestDataProcess>.Instance.IsBeginChapterOfMainQuest();

        if (allSkip == true)
        {
            if (menuState != Menu.story)
                allSkip = false;

            if (latestChpater != 0 && MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo != latestChpater)
                allSkip = false;
            else
                MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo;
        }
        else
        {
            // A requested chapter wins; otherwise the newest chapter is used.
            MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = (latestChpater != 0) ? latestChpater : MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo;
        }

        // Lifts the clouds over chapters up to the newest one before the camera moves.
        MonoSingleton<QuestMapManager>.Instance.WorldMapManager.UnLockCloud(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo);

        // The first argument is the negation of allSkip. The second is LoadChapterEvent's result
        // for the current chapter, which chooses between the long fly-in and the short pull-back
        // in IntroCameraAsync.
        IntroCamera(!allSkip, MonoSingletonDontDestroyed<GD>.Instance.LoadChapterEvent(MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex));
    }

    public override void OnExit()
    {
        // This repeats the removal done at the end of coUnlockEventProcess and catches keys added
        // when that coroutine did not reach its own removal loop. Dictionary.Remove returns false
        // for keys that are already gone.
        if (deleteList != null)
        {
            for (int j = 0; j < deleteList.Count; ++j)
                MonoSingleton<ContentsDataProcess>.Instance.UnLockContent.Remove(deleteList[j]);
        }

        if (scrollview != null)
            scrollview.Destory();

        // Every slot is nulled, even an empty one, so the array holds no stale references when
        // OnLoading fills it again.
        for (int i = 0; i < goChapterTitle.Length; i++)
        {
            if (goChapterTitle[i] != null)
                MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/ChapterTitle", goChapterTitle[i]);
            goChapterTitle[i] = null;
        }

        // Resetting to story makes the next OnLoading fetch the main quest list, and it lets
        // SetMenu return at once when menu index 0 is requested.
        menuState = Menu.story;
        

        // Removes the area screen that OnLoading added.
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Remove(ScreenState.QuestArea);
        if (MonoSingleton<QuestMapManager>.IsInstanceExists == true)
            MonoSingleton<QuestMapManager>.Instance.Release();
    }

    public override void OnPop()
    {
        // Restores the header for this screen only while it is still registered.
        if (MonoSingletonDontDestroyed<ScreenManager>.Instance.Get(ScreenState.QuestAreaSelect) != null)
            MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.QuestAreaSelect);

        // On return, reopens the list popup for the category that was active, using CurQuestIndex
        // to find the unit or tab.
        if (menuState == Menu.character)
        {
            // Unit 퀘스트 강제 리프레시 바람에 자동으로 진입하도록 변경.
            // 유닛 퀘스트인 경우는 리프래시
            master_questRow row = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
            // A quest index with no table row opens nothing.
            if (row != null)
            {
                List<QuestBase> questlist = MonoSingleton<QuestDataProcess>.Instance.GetUnitQuestList(row.unit_id); //armd_0235
                UIPopup_QuestUnitList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestUnitList>(PopupType.QuestUnitList);
                popup.Set(questlist);
            }
        }
        else if (menuState == Menu.limit)
        {
            // Limited quests are fetched again before their popup opens, so this branch runs as a
            // coroutine under the transparent loader.
            TransparentLoading.Process(true, onPopProcess());
        }
        else if (menuState == Menu.event_quest)
        {
            int tabIndex = MonoSingleton<QuestDataProcess>.Instance.GetEventQuestTabIndex(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
            UIPopup_QuestEventList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestEventList>(PopupType.QuestEventList);
            popup.Set(tabIndex);
        }
    }

    /// <summary>
    /// Checks menuState again when the coroutine runs, then opens the limited list on the tab that
    /// holds CurQuestIndex once the fetch is done.
    /// </summary>
    IEnumerator onPopProcess()
    {
        if (menuState == Menu.limit)
        {
            yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.limited));
            int tabIndex = MonoSingleton<QuestDataProcess>.Instance.GetLimitedQuestTabIndex(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
            UIPopup_QuestLimitedList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestLimitedList>(PopupType.QuestLimitedList);
            popup.Set(tabIndex);
        }
    }

    public override IEnumerator OnLoading()
    {
        // Clears values from the previous visit before the menu string is parsed again.
        latestChpater = 0;
        unitQuestEventId = 0;
        // The effect panel stays visible and the world panel hidden until the intro fades the
        // world panel in from x = 0.9.
        EffectPanel.gameObject.SetActive(true);
        WorldPanel.gameObject.SetActive(false);

        yield return MonoSingleton<APIRequest>.Instance.coHomeIndex();

        // 기존 QuestAreaInfoPopup의 기능을 QuestAreaScreen으로 이관
        ScreenBase areaScr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestArea);
        // AreaPanel is replaced by the area screen's own panel and kept hidden until
        // PushCameraAsync fades it in.
        AreaPanel = areaScr.gameObject.GetComponent<UIPanel>();
        AreaPanel.gameObject.SetActive(false);

        QuestAreaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaScreen>();
        if (scr != null)
        {
            // Links the area screen in both directions: refreshArea redraws it for a chapter, and
            // clicks on its area points come back to onClickAreaPoint.
            refreshArea = scr.RefreshScreen;
            scr.SetAreaPointCallback(onClickAreaPoint);
        }

        // 리스트는 주로 타입 유무와 기타 용도에 사용되므로 클래스 통으로 버리지 말고 menu enum으로 관리.
        questMenuList.Clear();
        // Main quests are fetched here only while story is selected. SetMenu fetches them again
        // whenever it switches to story.
        if (menuState == Menu.story)
            yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.main));
        questMenuList.Add(Menu.story);

        int menuIndex = 0;
        int flag1 = 0;
        int eventType = 0;
        int areainfo = 0;
        // objMenuSend holds the saved menu string. Parsing yields the menu index, a per-menu value
        // (chapter, unit id or tab), an event value and an area flag.
        if (MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null)
        {
            MonoSingletonDontDestroyed<GD>.Instance.ParseQuestMenuString(ref menuIndex, ref flag1, ref eventType, ref areainfo);
            if (menuIndex == 0)
            {
                // For the story menu the per-menu value is the chapter to open. A positive event
                // value is kept as the quest id for UnitQuestOpenEvent.
                latestChpater = flag1;
                if (eventType > 0)
                    unitQuestEventId = eventType;
            }
        }

        // When menuState is already story and menuIndex is 0, SetMenu returns at once, so
        // latestChpater keeps the parsed chapter. Other indexes open their list popup during
        // loading.
        yield return SetMenu(menuIndex, flag1, true, areainfo);

        // CheckLockContent returns 0 for unlocked content. A locked category still gets a menu
        // row, but its quest list is not fetched.
        int lockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_quest));
        if (lockLevel == 0)
            yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.unit));
        questMenuList.Add(Menu.character);

        lockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.limited_quest));
        if (lockLevel == 0)
            yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.limited));
        questMenuList.Add(Menu.limit);

        lockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.event_quest));
        if (lockLevel == 0)
        {
            // Event quests are fetched only when none are cached yet, and their row appears only
            // if at least one event quest exists afterwards.
            if (MonoSingleton<QuestDataProcess>.Instance.EventQuestList.Count == 0)
                yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.event_quest));

            if (MonoSingleton<QuestDataProcess>.Instance.EventQuestList.Count > 0)
                questMenuList.Add(Menu.event_quest);
        }
        // The row count equals questMenuList.Count, and EventListUpdate binds each row index to
        // the list entry at that index.
        scrollview.Init("UI/Prefab/Scr_QuestMenu", questMenuList.Count, new System.Action<GameObject, int>(EventListUpdate), true); // armd_0244
        scrollview.InitPosition(false);

        // Index 0 loads in single mode, which replaces the loaded scenes, and the scene's roots
        // become mapObjects[0].
        yield return LoadMap(0, "Scenes/100001_QuestMap_World/100001_QuestMap_World.unity");
        yield return MonoSingleton<QuestMapManager>.Instance.OnLoading();

        int max_chapter_count = Singleton<TableManager>.Instance.chapterList.Data.Count;
        // Both arrays are reallocated whenever their length differs from MaxChapterNo, so each has
        // exactly one slot per chapter before the loop below.
        if (WorldButton == null)
        {
            WorldButton = new UIButton[MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo];
            goChapterTitle = new GameObject[MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo];
        }
            
        if (goChapterTitle.Length != MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo)
        {
            goChapterTitle = new GameObject[MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo];
        }
        if (WorldButton.Length != MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo)
        {
            WorldButton = new UIButton[MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo];
        }

        for (int i = 0; i < MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo; i++)
        {
            // Title i shows the table title of chapter i + 1 and follows chapter root i through
            // the map camera; for example, i = 0 uses table row 1 and root 0.
            goChapterTitle[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/ChapterTitle", WorldPanel.gameObject);
            ChapterTitle title = goChapterTitle[i].GetComponent<ChapterTitle>();
            title.Set(Singleton<TableManager>.Instance.chapterList.GetRow(i + 1).title, MonoSingleton<QuestMapManager>.Instance.WorldMapManager.GetChapterRoot(i), MonoSingleton<QuestMapManager>.Instance.Camera);

            goChapterTitle[i].name = "ChapterTitle" + i;

            WorldButton[i] = goChapterTitle[i].GetComponentInChildren<UIButton>();

            // Each chapter button routes to EventAreaButton, which works out the chapter from the
            // button's slot.
            WorldButton[i].SetEventOnClick(EventAreaButton);
        }

        // 가챠 튜토리얼의 경우 메뉴를 조작할 수 없게 만듬.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_scenario ||
            MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_execute ||
            MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.notice)
        {
            // In the gacha scenario phase a tip popup comes first, and its callback
            // onTutorialGuide_Fruit places the tutorial highlight. The gacha execute and notice
            // phases place the highlight directly.
            if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_scenario)
            {
                UIPopup_TutorialTip popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TutorialTip>(PopupType.TutorialTip);
                if (popup != null)
                    popup.Set(UIPopup_TutorialTip.TipType.fruit, onTutorialGuide_Fruit);
            }
            else
            {
                MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(-609, 350, 0), 600.0f, 300.0f);
                MonoStaticUI<UIStaticHeader>.Instance.goTutorialMyPage.SetActive(true);
            }
           
        }
        else
        {
            // Outside those tutorial phases the my-page tutorial object is hidden.
            MonoStaticUI<UIStaticHeader>.Instance.goTutorialMyPage.SetActive(false);
        }

        // Unlock popups run in their own coroutine, so loading finishes without waiting for them.
        StartCoroutine(coUnlockEventProcess());
    }


    /// <summary>
    /// Places the same highlight as the gacha execute branch of OnLoading, after the fruit tip
    /// closes; the value is ignored.
    /// </summary>
    void onTutorialGuide_Fruit(int value)
    {
        MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(-609, 350, 0), 600.0f, 300.0f);
        MonoStaticUI<UIStaticHeader>.Instance.goTutorialMyPage.SetActive(true);
    }

    void UnitQuestOpenEvent(int clear_quest_id)
    {
        int lockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_quest));
        // A positive lock level means unit quests are still locked, so no popup opens.
        if (lockLevel > 0)
            return;

        List<int> questList = null;
        // The table maps a cleared quest id to the unit quests it opens. An id with no entry shows
        // nothing.
        if (Singleton<TableManager>.Instance.openUnitQuestDictionary.TryGetValue(clear_quest_id, out questList))
        {
            UIPopup_UnitQuestOpen popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitQuestOpen>(PopupType.UnitQuestOpen);
            if (popup != null)
            {
                // Only the first opened quest supplies the unit and area for the popup.
                master_questRow row = Singleton<TableManager>.Instance.questList.GetRow(questList[0]);
                if (row != null)
                    popup.Set(null, row.unit_id, row.area_no);
            }
        }
    }

    IEnumerator coUnlockEventProcess()
    {
        // When several entries carry a help post, the last one shown wins, and its article opens
        // once after all popups.
        int helpPostId = 0;
        Dictionary<string, master_contentRow> unLockEvent = MonoSingleton<ContentsDataProcess>.Instance.UnLockContent;

        // The list is reused across visits and emptied here, so it only holds keys shown in this
        // run.
        if (deleteList == null)
            deleteList = new List<string>();
        else
            deleteList.Clear();

        foreach (KeyValuePair<string, master_contentRow> pair in GCFreeDictionaryIterator.GCFreeIterator<string, master_contentRow>(unLockEvent))
        {
            // Only entries with scene_id 5 are handled; the others are left in UnLockContent.
            if (pair.Value.scene_id == 5)
            {
                switch (GD.ContentType.toEnum(pair.Key))
                {
                    case ContentType.unit_quest:
                        {
                            UIPopup_ContentRelease popup;

                            // For unit quests the textbox file is loaded before the release popup
                            // opens.
                            yield return UIPopup_Textbox.LoadFromFileAsync("unit_quest");

                            popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContentRelease>(PopupType.ContentRelease);
                            if (popup != null)
                                popup.Set(pair.Value.content_unlock_desc);

                            helpPostId = pair.Value.help_post_id;
                            if (deleteList == null)
                                deleteList = new List<string>();
                            deleteList.Add(pair.Key);

                            // Each popup stays for 4 seconds (3.5 for the other types) before it
                            // closes, so several unlocks play one after another.
                            yield return new WaitForSeconds(4f);

                            popup.ClosePopup(false);
                        }
                        break;

                    // These types share one popup flow with the shorter display time and no text
                    // file load.
                    case ContentType.limited_quest:
                    case ContentType.event_quest:
                    case ContentType.sweep:
                    case ContentType.sweep_unit:
                    case ContentType.sweep_limited:
                    case ContentType.sweep_event:
                        {
                            UIPopup_ContentRelease popup;
                            popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContentRelease>(PopupType.ContentRelease);
                            if (popup != null)
                                popup.Set(pair.Value.content_unlock_desc);

                            helpPostId = pair.Value.help_post_id;
                            if (deleteList == null)
                                deleteList = new List<string>();
                            deleteList.Add(pair.Key);

                            yield return new WaitForSeconds(3.5f);

                            popup.ClosePopup(false);
                        }
                        break;
                }
            }
        }

        // Keys are collected first and removed after the loop, so the dictionary is not changed
        // while it is iterated. Every header unlock marker is then hidden.
        if (deleteList != null)
        {
            for (int j = 0; j < deleteList.Count; ++j)
                unLockEvent.Remove(deleteList[j]);

            for (int k = 0; k < MonoStaticUI<UIStaticHeader>.Instance.goUnLockMenu.Length; k++)
            {
                MonoStaticUI<UIStaticHeader>.Instance.goUnLockMenu[k].SetActive(false);
            }
        }

        if (helpPostId > 0)
            GLink.sharedInstance().executeArticle(helpPostId);

        // Runs last, after every release popup has closed.
        UnitQuestOpenEvent(unitQuestEventId);

    }

    /// <summary>
    /// Leaving is blocked until the tutorial is finished (phase complete).
    /// </summary>
    void OnClickBackButton()
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;  

        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.MyPage);
    }

    void OnClickDummyWorldButton()
    {
        // PushCameraAsync uses the Vector2's y as the camera's z, so this aims at x 1, z -2.5 on
        // map 1.
        PushCamera(new Vector2(1, -2.5f), 1, false);
    }

    /// <summary>
    /// 이벤트 림 콜라이더 있는 버튼
    /// </summary>
    void EventAreaButton(GameObject go)
    {
        // The chapter is found by matching the clicked object. Clicking WorldButton[2], for
        // example, opens chapter 3 and pushes toward chapter root 2.
        for (int i = 0; i < WorldButton.Length; i++)
        {
            if (WorldButton[i].gameObject == go)
            {
                int index = i + 1;

                chapterRow row = Singleton<TableManager>.Instance.chapterList.GetRow(index);
                // start_at is parsed with DateTime.Parse. A chapter whose start is later than the
                // server time only shows the next-update message with its number, and the camera
                // stays on the world map.
                System.DateTime startTime = System.DateTime.Parse(row.start_at);
                System.DateTime serverTime = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

                int result = System.DateTime.Compare(startTime, serverTime);
                if (result > 0)
                {
                    MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(
                        string.Format(SystemString.Get("msg_chapter_next_update"), index));
                    break;
                }

                MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = index;

                // The area screen is refreshed before the move, so it already shows the new
                // chapter when the push reveals it.
                if (refreshArea != null)
                    refreshArea(i + 1);
                MoveChapterArea(i, false);

                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("click_ok");
                break;
            }
        }
    }

    /// <summary>
    /// index is the 0-based chapter root; skip makes PushCameraAsync set its end states at once
    /// instead of animating.
    /// </summary>
    void MoveChapterArea(int index, bool skip)
    {
        // During the gacha tutorial phases, chapter moves are ignored.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_scenario ||
            MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_execute)
        {
            return;
        }

        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            // In other unfinished tutorial phases the highlight is hidden before the move.
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero, 300.0f, 300.0f);
        }

        // Must be set before PushCameraAsync finishes, because that step shows WorldMapButton only
        // in the area map state.
        mapState = State.areamap;
        MonoSingleton<QuestMapManager>.Instance.EnableInput(false);

        GameObject go = MonoSingleton<QuestMapManager>.Instance.WorldMapManager.GetChapterRoot(index);

        // The root's world x and z form the target. Map index 1 is the one SetMap switches to
        // between the two push phases.
        PushCamera(new Vector2(go.transform.position.x, go.transform.position.z), 1, skip);
    }

    IEnumerator LoadMap(int index, string scenePath = null)
    {       
        // Index 0 loads the scene in single mode; any other index adds it to the scenes already
        // loaded.
        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync(scenePath, (index == 0) ? LoadSceneMode.Single : LoadSceneMode.Additive);

        // The scene is looked up by file name without folder or extension, so a path
        // "Scenes/A/B.unity" finds scene "B".
        Scene scene = SceneManager.GetSceneByName(Path.GetFileNameWithoutExtension(scenePath));
        GameObject[] sceneObjects = scene.GetRootGameObjects();

        // Replaces any roots stored earlier under the same index.
        mapObjects[index] = sceneObjects;
    }

    void SetMap(int index)
    {
        GameObject[] objects;

        // Hides every root of the current map first. An index with no entry in mapObjects then
        // shows nothing new, but it still becomes current.
        if (currentMapIndex >= 0)
        {
            if (mapObjects.TryGetValue(currentMapIndex, out objects) == true)
            {
                for (int i = 0; i < objects.Length; ++i)
                {
                    objects[i].SetActive(false);
                }
            }
        }

        GameObject[] newObjects;
        if (mapObjects.TryGetValue(index, out newObjects) == true)
        {
            for (int i = 0; i < newObjects.Length; ++i)
            {
                newObjects[i].SetActive(true);
            }
        }

        currentMapIndex = index;
    }

    public void IntroCamera(bool allSkip, bool eventSkip)
    {
        StartCoroutine(IntroCameraAsync(allSkip, eventSkip));
    }

    IEnumerator IntroCameraAsync(bool allSkip, bool eventSkip)
    {
        // fTime is used only when eventSkip is false, so it is 4 seconds there, or 0 when allSkip
        // is also true.
        float fTime = 4f;

        if (allSkip == true || eventSkip == true)
        {
            fTime = 0f;
        }

        if (eventSkip == false)
        {
            // Fly-in toward the newest chapter's root (MaxChapterNo - 1). The camera's x stays at
            // the root's x throughout.
            yield return GlobalUtils.ProcessDelta(fTime, (x) =>
            {
                int lastChapter = MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo - 1;

                Vector3 posTarget = MonoSingleton<QuestMapManager>.Instance.WorldMapManager.GetChapterRoot(lastChapter).transform.position;
                // The height factor InverseLerp(-0.8, 0.4, x) * InverseLerp(1, 0.5, x) is about
                // 0.67 at x = 0, 1 for x between 0.4 and 0.5, 0.5 at x = 0.75 and 0 at x = 1. One
                // minus its eased value weights the height between 0.4 and the root's y + 3.7.
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localPosition = new Vector3(
                    Mathf.Lerp(posTarget.x, posTarget.x, Ease.InOutSine(x)), 
                    Mathf.Lerp(0.4f, posTarget.y + 3.7f, 1f - Ease.InOutSine(Mathf.InverseLerp(-0.8f, 0.4f, x) * Mathf.InverseLerp(1f, 0.5f, x))),
                    Mathf.Lerp(posTarget.z + 5.7f, posTarget.z + 1.6f, Ease.InOutSine(x)));
                // The pitch holds at the start of the 40 to 75 degree range until x = 0.5, then
                // eases toward 75 degrees; the yaw stays at 180.
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localEulerAngles = new Vector3(Mathf.Lerp(40f, 75f, Ease.InOutSine(Mathf.InverseLerp(0.5f, 1f, x))), 180f, 0f);

                // The panels cross-fade. The world panel appears at x = 0.9 and reaches full alpha
                // at 1, and the effect panel is fully visible at 0 and gone after 0.1; for
                // example, x = 0.95 gives a world alpha of 0.5.
                WorldPanel.gameObject.SetActive(x >= 0.9f);
                WorldPanel.alpha = Mathf.InverseLerp(0.9f, 1f, x);
                EffectPanel.gameObject.SetActive(x <= 0.1f);
                EffectPanel.alpha = Mathf.InverseLerp(0.1f, 0f, x);

                // Clouds stay at 1 for the whole fly-in.
                MonoSingleton<QuestMapManager>.Instance.CloudDelta = 1f;
            });

            if (allSkip == false)
            {
                // The release popup for MaxChapterNo shows unless LoadChapterEvent returns true.
                // Its callback onEnableInput turns map input back on.
                if (MonoSingletonDontDestroyed<GD>.Instance.LoadChapterEvent(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo) == false)
                {
                    UIPopup_QuestAreaRelease popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestAreaRelease>(PopupType.QuestAreaRelease);
                    if (popup != null)
                        popup.Set(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo, onEnableInput);
                }
            }
        }
        else
        {
            // The pull-back starts near the current chapter's root (CurChapterIndex - 1) rather
            // than the newest one.
            MonoSingleton<QuestMapManager>.Instance.CloudDelta = 1f;

            int chapter_index = MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex - 1;
            Vector3 srcPos = MonoSingleton<QuestMapManager>.Instance.WorldMapManager.GetChapterRoot(chapter_index).transform.position;

            Debug.Log(srcPos);

            // The pull-back lasts 1 second, or 0.1 second when allSkip is set.
            float fDuration = 1f;
            if (allSkip == true)
                fDuration = 0.1f;

            // 카메라 연출 (가까운 거리에서 멀어짐)
            yield return GlobalUtils.ProcessDelta(fDuration, (x) =>
            {
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localPosition = new Vector3(
                    Mathf.Lerp(srcPos.x, srcPos.x, Ease.InOutSine(x)),
                    Mathf.Lerp(srcPos.y + 3.0f, srcPos.y + 3.7f, 1f - Ease.InOutSine(Mathf.InverseLerp(-0.8f, 0.4f, x) * Mathf.InverseLerp(1f, 0.5f, x))),
                    Mathf.Lerp(srcPos.z + 2.6f, srcPos.z + 1.6f, Ease.InOutSine(x)));
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localEulerAngles = new Vector3(Mathf.Lerp(62f, 75f, Ease.InOutSine(Mathf.InverseLerp(0.5f, 1f, x))), 180f, 0f);

                WorldPanel.gameObject.SetActive(x >= 0.9f);
                WorldPanel.alpha = Mathf.InverseLerp(0.9f, 1f, x);
                EffectPanel.gameObject.SetActive(x <= 0.1f);
                EffectPanel.alpha = Mathf.InverseLerp(0.1f, 0f, x);

                // Clouds move from 0 to -1 as x goes from 0.1 to 0.6.
                MonoSingleton<QuestMapManager>.Instance.CloudDelta = -Mathf.InverseLerp(0.1f, 0.6f, x);
            });

            if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory)
            {
                MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(0, 92, 0), 300.0f, 300.0f);
            }

            // On this path, map input is turned on here rather than through a popup callback.
            MonoSingleton<QuestMapManager>.Instance.EnableInput(true);

            // The mission tip shows once. It is set to 1 when the first flag is set and to 2
            // otherwise, and both flags are then cleared.
            if (MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 ||
                MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission02)
            {
                UIPopup_MissionTip popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_MissionTip>(PopupType.MissionTip);
                if (popup != null)
                    popup.Set(MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 == true ? 1 : 2);

                MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission02 = MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 = false;
            }
        }

        // With allSkip, the camera then jumps straight into the current chapter's area with no
        // animation.
        if (allSkip == true)
        {
            if (refreshArea != null)
                refreshArea(MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex);

            MoveChapterArea(MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex - 1, true);
        }

        if (CBInitCameraViewArea != null)
            CBInitCameraViewArea();
    }

    /// <summary>
    /// Callback of the area release popup; the value is ignored.
    /// </summary>
    void onEnableInput(int value)
    {
        MonoSingleton<QuestMapManager>.Instance.EnableInput(true);

        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory)
        {
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(0, 92, 0), 300.0f, 300.0f);
        }
        else
        {
            // The mission tip is offered only once the tutorial is complete, and both flags are
            // cleared after showing it, as in IntroCameraAsync.
            if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
            {
                if (MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 == true ||
                    MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission02 == true)
                {
                    UIPopup_MissionTip popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_MissionTip>(PopupType.MissionTip);
                    if (popup != null)
                        popup.Set(MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 == true ? 1 : 2);

                    MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission02 = MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 = false;
                }
            }
        }
    }

    public void PushCamera(Vector2 targetPosition, int mapIndex, bool skip)
    {
        StartCoroutine(PushCameraAsync(targetPosition, mapIndex, skip));
    }

    IEnumerator PushCameraAsync(Vector2 targetPosition, int mapIndex, bool skip)
    {
        // The push starts from wherever the camera currently is.
        Vector3 startPosition = MonoSingleton<QuestMapManager>.Instance.Camera.transform.localPosition;

        if (skip != true)
        {
            // Phase one, 1.5 seconds: x and z ease to the target (targetPosition.y becomes z), the
            // height eases down to 0.5, and the pitch goes from 65 to 75 degrees over the last 40
            // percent.
            yield return GlobalUtils.ProcessDelta(1.5f, (x) =>
            {
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localPosition = new Vector3(
                    Mathf.Lerp(startPosition.x, targetPosition.x, Ease.InOutQuad(x)),
                    Mathf.Lerp(startPosition.y, 0.5f, Ease.InQuad(x)),
                    Mathf.Lerp(startPosition.z, targetPosition.y, Ease.InOutQuad(x)));
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localEulerAngles = new Vector3(Mathf.Lerp(65f, 75f, Ease.InQuad(Mathf.InverseLerp(0.6f, 1f, x))), 180f, 0f);

                // The world panel fades out by x = 0.15 and the effect panel fades in from x =
                // 0.9. The cloud value InverseLerp(1, 0.7, x) stays at 1 up to x = 0.7 and reaches
                // 0 at x = 1; x = 0.85 gives 0.5.
                WorldPanel.gameObject.SetActive(x <= 0.15f);
                WorldPanel.alpha = Mathf.InverseLerp(0.15f, 0f, x);
                EffectPanel.gameObject.SetActive(x >= 0.9f);
                EffectPanel.alpha = Mathf.InverseLerp(0.9f, 1f, x);

                MonoSingleton<QuestMapManager>.Instance.CloudDelta = Mathf.InverseLerp(1f, 0.7f, x);
            });
        }
        else
        {
            // The skip path sets phase one's end panel states directly but leaves the clouds at 1.
            WorldPanel.gameObject.SetActive(false);
            WorldPanel.alpha = 0f;
            EffectPanel.gameObject.SetActive(true);
            EffectPanel.alpha = 1f;

            MonoSingleton<QuestMapManager>.Instance.CloudDelta = 1f;
        }

        // Between the phases, the world clouds are hidden, the active map is switched and the
        // QuestArea screen's area root is shown.
        MonoSingleton<QuestMapManager>.Instance.WorldMapManager.SetCloudRoot(false);
        SetMap(mapIndex);

        QuestAreaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaScreen>();
        if (scr != null)
        {
            scr.SetAreaRoot(true);
        }

        if (skip != true)
        {
            // Phase two, 1 second: the camera is placed at x 0, z 2 and eases down from height 5.5
            // to 4. The area panel fades in between x = 0.35 and 0.55, the effect panel fades out
            // between 0.1 and 0.4, and the clouds go from 0 to -1 between 0.1 and 0.6.
            yield return GlobalUtils.ProcessDelta(1f, (x) =>
            {
                MonoSingleton<QuestMapManager>.Instance.Camera.transform.localPosition = new Vector3(0f, Mathf.Lerp(5.5f, 4f, Ease.OutQuartic(x)), 2f);

                AreaPanel.gameObject.SetActive(x >= 0.35f);
                AreaPanel.alpha = Mathf.InverseLerp(0.35f, 0.55f, x);
                EffectPanel.gameObject.SetActive(x <= 0.4f);
                EffectPanel.alpha = Mathf.InverseLerp(0.4f, 0.1f, x);

                MonoSingleton<QuestMapManager>.Instance.CloudDelta = -Mathf.InverseLerp(0.1f, 0.6f, x);
            });
        }
        else
        {
            AreaPanel.gameObject.SetActive(true);
            AreaPanel.alpha = 1f;
            EffectPanel.gameObject.SetActive(false);
            EffectPanel.alpha = 0f;

            MonoSingleton<QuestMapManager>.Instance.CloudDelta = -1f;

            // On the skip path, the area screen's 3D root is switched off and then on again.
            if (scr != null)
            {
                scr.SetArea3dRoot(false);
                scr.SetArea3dRoot(true);
            }
        }

        // The world map button shows only in the area map state. The latest quest button shows
        // only when the current chapter is not the newest.
        WorldMapButton.SetActive(mapState == State.areamap);
        LatestQuestButton.SetActive(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo != MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex);

        // Tutorial phases after the first quest move the highlight to fixed header positions for
        // the area map.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory)
        {
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(-250, 198, 0), 200.0f, 200.0f);
        }
        else if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_scenario ||
                    MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_arrange ||
                    MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_victory)
        {
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(-273, 50, 0), 200.0f, 200.0f);
        }
    }

    IEnumerator SetMenu(int menuIndex, int subMenu = 0, bool immediately = false, int areainfo = 0)
    {
        // Asking for the active menu does nothing at all, and the open popups are not closed
        // either.
        if ((int)menuState == menuIndex)
            yield break;

        menuState = (Menu)menuIndex;
        // The new category is also stored in BattleManager.StoryType.
        BattleManager.StoryType = menuState;

        // All four list popups are closed before the new category loads, so only the new
        // category's popup can be open afterwards.
        if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestUnitTop) == true)
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestUnitTop).ClosePopup(false);
        if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestUnitList) == true)
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestUnitList).ClosePopup(false);
        if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestLimitedList) == true)
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestLimitedList).ClosePopup(false);
        if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestEventList) == true)
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestEventList).ClosePopup(false);

        switch (menuState)
        {
            case Menu.story:
                yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.main));

                // The story menu stores its bare index as the menu string and takes subMenu as the
                // chapter to open.
                MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = menuIndex.ToString();
                                MonoSingleton<QuestMapManager>.Instance.EnableInput(true);

                latestChpater = subMenu;
                // Each category sets the header help article to the help post of its own content
                // type.
                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.main_quest));
                break;
            case Menu.character:

                yield return coLoadUnitQuest(subMenu);

                MonoSingleton<QuestMapManager>.Instance.EnableInput(false);

                // With areainfo set to 1, the popups the loader just opened are closed again,
                // leaving only the fetched data.
                if (areainfo == 1)
                {
                    if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestUnitTop) == true)
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestUnitTop).ClosePopup(false);
                    if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestUnitList) == true)
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestUnitList).ClosePopup(false);
                }

                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_quest));
                break;
            case Menu.limit:

                yield return coLoadLimitedQuest(subMenu);

                MonoSingleton<QuestMapManager>.Instance.EnableInput(false);

                if (areainfo == 1)
                {
                    if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestLimitedList) == true)
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestLimitedList).ClosePopup(false);
                }

                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.limited_quest));
                break;

            case Menu.event_quest:

                yield return coLoadEventQuest(subMenu);

                MonoSingleton<QuestMapManager>.Instance.EnableInput(false);

                if (areainfo == 1)
                {
                    if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.QuestEventList) == true)
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup(PopupType.QuestEventList).ClosePopup(false);
                }

                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.event_quest));
                break;
            // The tower menu only turns map input off; it loads nothing and opens no popup.
            case Menu.tower:
                MonoSingleton<QuestMapManager>.Instance.EnableInput(false);
                break;
        }
    }

    IEnumerator coLoadUnitQuest(int unit_id)
    {
        // The unit quest list and the soul fragment items are fetched before any popup opens.
        yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.unit));
        yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment));

        // Unit id 0 opens the unit overview popup and records the menu string as (1, 0, 0).
        if (unit_id == 0)
        {
            UIPopup_QuestUnitTop popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestUnitTop>(PopupType.QuestUnitTop);
            popup.Set(unit_id);
            MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(1, unit_id, 0);
        }
        else
        {
            List<QuestBase> questlist = null; // armd_0235
            // The dictionary's values are copied into a list, empty lists are skipped, and the
            // first list whose first quest belongs to unit_id is picked. A unit with no match
            // opens nothing.
            List<List<QuestBase>> questlist1 = new List<List<QuestBase>>(MonoSingleton<QuestDataProcess>.Instance.UnitQuestList.Values);
            for (int i = 0; i < questlist1.Count; ++i)
            {
                if (questlist1[i].Count == 0)
                    continue;
                QuestBase row = questlist1[i][0];
                if (row != null && unit_id == row.Base.unit_id)
                {
                    questlist = questlist1[i];
                    break;
                }
            }

            if (questlist != null)
            {
                int flag1 = 0, flag2 = 0, eventtype = 0, areainfo = 0;
                // Of the parsed menu string only the event field is used here; a positive value
                // also shows the unit quest open popup for this unit with area 1.
                MonoSingletonDontDestroyed<GD>.Instance.ParseQuestMenuString(ref flag1, ref flag2, ref eventtype, ref areainfo);

                UIPopup_QuestUnitList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestUnitList>(PopupType.QuestUnitList);
                popup.Set(questlist);

                if (eventtype > 0)
                {
                    UIPopup_UnitQuestOpen popup1 = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitQuestOpen>(PopupType.UnitQuestOpen);
                    if (popup1 != null)
                        popup1.Set(null, unit_id, 1);
                }
            }
        }
    }

    IEnumerator coLoadLimitedQuest(int tabIndex)
    {
        // The limited list is fetched, shown on tabIndex and recorded as (2, tabIndex, 0). That
        // first field matches Menu.limit, so a later parse reopens this category.
        yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.limited));

        UIPopup_QuestLimitedList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestLimitedList>(PopupType.QuestLimitedList);
        popup.Set(tabIndex);

        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(2, tabIndex, 0);
    }

    IEnumerator coLoadEventQuest(int tabIndex)
    {
        // The event list is fetched, shown on tabIndex and recorded as (3, tabIndex, 0). That
        // first field matches Menu.event_quest.
        yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.event_quest));

        UIPopup_QuestEventList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_QuestEventList>(PopupType.QuestEventList);
        popup.Set(tabIndex);
        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(3, tabIndex, 0);
    }

    void onClickAreaPoint(PlayerQuest quest)
    {
        // A null quest or quest id 0 is ignored.
        if (quest == null || quest.quest_id == 0)
            return;

        // While the tutorial is unfinished, quests that are already cleared cannot be opened.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            if (quest.clear_count > 0)
                return;
        }

        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero, 300.0f, 300.0f);
        }

        // CurQuestIndex is set before the screen change, and OnPop reads it later to pick the unit
        // or tab to reopen.
        MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex = quest.quest_id;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Push();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestAreaInfo);
    }

    void EventWorldMap(GameObject go)
    {
        // The world map cannot be reopened until the tutorial is complete.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        mapState = State.worldmap;
        WorldMapButton.SetActive(false);
        LatestQuestButton.SetActive(false);
        AreaPanel.gameObject.SetActive(false);

        SetMap(0);
        MonoSingleton<QuestMapManager>.Instance.WorldMapManager.SetCloudRoot(true);
        MonoSingleton<QuestMapManager>.Instance.WorldMapManager.UnLockCloud(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo);
        // Plays the short pull-back around CurChapterIndex without the fly-in. Because allSkip is
        // false, it does not jump back into a chapter.
        IntroCamera(false, true);

        QuestAreaScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaScreen>();
        if (scr != null)
        {
            // Hides the area screen's area root while the world map is shown.
            scr.SetAreaRoot(false);
        }

        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("wind_noise");
    }

    void EventLatestQuest(GameObject go)
    {
        
        LatestQuestButton.SetActive(false);

        // Jumps without animation to the newest chapter, refreshing the area screen first; it does
        // nothing when that chapter is already current.
        if (MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo != MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex)
        {
            MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo;

            if (refreshArea != null)
                refreshArea(MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex);
            MoveChapterArea(MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex - 1, true);
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play("wind_noise");
        }
    }

    public void MoveToCurrentQuestArea()
    {
        // SetMenu(0) is handed to TransparentLoading.Process, and the jump to the newest chapter
        // follows at once without waiting on it here.
        TransparentLoading.Process(true, SetMenu(0));

        if (refreshArea != null)
            refreshArea(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo);
        MoveChapterArea(MonoSingleton<QuestDataProcess>.Instance.MaxChapterNo - 1, true);
    }

    void EventListUpdate(GameObject go, int index)
    {
        UIScr_QuestMenu scr_QuestMenu = go.GetComponent<UIScr_QuestMenu>();
        if (scr_QuestMenu != null)
        {
            // Row index maps to the same index in questMenuList.
            scr_QuestMenu.Set(questMenuList[index], onSelectMenu);

            var toggle = go.GetComponentInChildren<UIToggle>();
            if (toggle != null)
            {
                // startsActive is cleared so that only the row whose index equals the active
                // menu's value comes up on. This relies on questMenuList's order matching the Menu
                // values; for example, row 2 is Menu.limit.
                toggle.startsActive = false;
                if (index == (int)menuState)
                    toggle.value = true;
            }
        }
    }

    void onSelectMenu(Menu menu)
    {
        // Selecting the active menu again does nothing; any other choice runs SetMenu under the
        // transparent loader.
        if (menuState == menu)
            return;
        TransparentLoading.Process(true, SetMenu((int)menu));
    }
}
