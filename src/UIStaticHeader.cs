/*
 * Drives the shared top header of the game UI: it maps the current ScreenState to a HeaderType
 * layout, fills the title, currency and action-point labels from account singletons, and routes
 * header, side-menu and main-menu clicks to screen changes or popups. Screen changes come in
 * through Set or SetUI, which toggle the layout objects and pick the title text and help article.
 * Refresh then repaints the numbers, lays out the left event menu and applies content locks. Badge
 * data comes from the server through coUpdateBadgeData and is cached in LatestBadgeData behind a
 * refresh timer; coSetUpBadge, coSetAlchemyBadge and setLeftMenuPoint all read that cache. Start
 * wires every click handler, and the inspector arrays indexed by the enums must have at least as
 * many entries as those enums.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// Other code reaches the header through the static instance that MonoStaticUI provides, as
/// EventMainQuest does with MonoStaticUI&lt;UIStaticHeader&gt;.Instance.
/// </summary>
public class UIStaticHeader : MonoStaticUI<UIStaticHeader>
{
    #region ENUM

    /// <summary>
    /// SetMainMenuLock casts these values to indexes into goLockMenu and labelLockMenu. all is not
    /// an index: it is a flag meaning every entry of goLockMenu.
    /// </summary>
    public enum MenuIndex
    {
        unit = 0,
        pvp,
        mission,
        present,
        shop,
        gacha,
        quest,
        all
    }

    /// <summary>
    /// These values index goRightLockSubMenu and labelRightLockSubMenu through SetRightSubMenuLock.
    /// SetContentsUnlock applies a lock only to ranking.
    /// </summary>
    public enum RightSubMenu
    {
        item = 0,
        ranking,
        notice,
        profile,
        option,
        title,
        sns,
    }

    // 순서에 의미가 담겨있으므로 제일 위로 올리거나, 삭제 시 순서 중요.
    public enum HeaderType
    {
        /// <summary>
        /// SetUI treats none as "hide the whole header", including goCommon and the title objects.
        /// </summary>
        none = 0,
        normal,
        mypage,
        union,
        darkmatter
    }

    /// <summary>
    /// One order is shared by goLeftLockSubMenu, labelLeftLockSubMenu, m_trnLeftMenuItem and the
    /// m_btnLeftMenu handlers wired in Start. The handlers run from limited_shop
    /// (OnClickSpecialShop) through to stone (OnClickStone). Reordering the values means reordering
    /// all of those arrays.
    /// </summary>
    public enum LeftSubMenu
    {
        limited_shop = 0,
        featured_summon,
        eventquest,
        fund,
        darkmatter,
        alchemy,
        stone
    }

    #endregion

    /// <summary>
    /// Active for both the normal and the mypage header types; SetUI computes this before its type
    /// switch.
    /// </summary>
    public GameObject goNormal;


    public GameObject goGacha;

    public GameObject goUnion;

    public GameObject goCommon;

    public GameObject goTitle;
    public GameObject goUnionTitle;
    public GameObject goSubMenu;

    public GameObject goMainMenu;

    public GameObject goEventMenu;

    public UIToggle toggleEventMenu;

    public UIButton btnMyPage;

    public UIButton btnMenu;

    public UILabel labelTitle;

    public UILabel labelUnionTitle;

    public UILabel labelNormalElixir;

    public UILabel labelNormalGold;

    public UILabel labelNormalCash;

    public UIButton btnNormalGold;

    public UIButton btnNormalCash;

    public GameObject[] goElixirDarkmetter; // 엘릭서 & 다크메터 Header UI 전환용 오브젝트 구성

    public UILabel labelNormalDarkmetter; // 다크매터 숫자 표시용

    public UILabel labelGachaTicket;

    public UILabel labelGachaGold;

    public UILabel labelGachaCash;

    public UIButton btnGachaGold;

    public UIButton btnGachaCash;

    public UILabel labelUnionRank;

    public UILabel labelGvGRank;

    public UILabel labelUnionElixir;

    public UILabel labelAP;

    public UIButton btnChat;

    public UIButton btnAddAP;

    public UIButton btnHelp;

    public UIButton btnItem;

    public UIButton btnRanking;

    public UIButton btnNotice;

    public UIButton btnProfile;

    public UIButton btnConfig;
    public UIButton btnTitle;
    public UIButton btnSNS;

    public UIButton btnSubMenuClose;

    public UIButton btnMainUnion;

    public UIButton btnMainChar;

    public UIButton btnMainPvP;

    public UIButton btnMainMission;

    public UIButton btnMainPresent;

    public UIButton btnMainShop;

    public UIButton btnMainGacha;

    public UIButton btnMainQuest;

    /// <summary>
    /// One lock overlay per MenuIndex value below all, indexed by the enum cast to int.
    /// </summary>
    public GameObject[] goLockMenu;

    public UILabel[] labelLockMenu;

    public GameObject[] goUnLockMenu;

    public GameObject goTutorialQuest;

    public GameObject goTutorialGacha;

    public GameObject goTutorialMyPage;

    public GameObject goTutorialUnit;

    /// <summary>
    /// Lock overlays and labels for the left submenu, indexed by LeftSubMenu.
    /// </summary>
    public GameObject[] goLeftLockSubMenu;

    public UILabel[] labelLeftLockSubMenu;

    public GameObject[] goRightLockSubMenu;

    public UILabel[] labelRightLockSubMenu;

    public GameObject goChatLock;
    public UILabel labelSubMenu;

    public UISprite sprBackBG;

    /// <summary>
    /// Badge toggles in this group are driven with state 1 for a lit badge and 0 for an unlit one.
    /// </summary>
    public UIStateToggle m_toggleBadge_Item;

    public UIStateToggle m_toggleBadge_Char;
    public UIStateToggle m_toggleBadge_PvP;
    public UIStateToggle m_toggleBadge_Mission;
    public UIStateToggle m_toggleBadge_Present;
    public UIStateToggle m_toggleBadge_Shop;
    public UIStateToggle m_toggleBadge_Gacha;

    public UIStateToggle m_togggleBadge_LeftMenu;
    /// <summary>
    /// These two are serialized but private, so only the inspector and this class set them.
    /// setLeftMenuPoint and coSetUpBadge drive them.
    /// </summary>
    [SerializeField] UIStateToggle m_toggleBadge_LeftMenuShop;
    [SerializeField] UIStateToggle m_toggleBadge_LeftMenuAuction;
    public UIStateToggle m_toggleBadge_AlchemyFactory;
    public UIStateToggle m_toggleBadge_AlchemyLvFund;
    public UIStateToggle m_toggleBadge_AlchemyDarkmatter;
    public UIStateToggle m_toggleBadge_AlchemySuper;
    public UIStateToggle m_toggleBadge_EventQuest;

    public UIPanel PanelTutorialBG;

    /// <summary>
    /// m_trnLeftMenuPoint holds the fixed slot positions. m_trnLeftMenuItem holds the seven movable
    /// items, in LeftSubMenu order. setLeftMenuPoint fills the slots in order with only the items
    /// that are visible, so up to seven slots can be used.
    /// </summary>
    public Transform[] m_trnLeftMenuPoint;
    public Transform[] m_trnLeftMenuItem;

    public UIButton[] m_btnLeftMenu;
    public UILabel[] m_labelLeftMenu;

    /// <summary>
    /// Current layout type. SetHeader, SetHeaderRefresh and Hide write it. Refresh reads it through
    /// Header, and EventSubMenuClose checks it.
    /// </summary>
    protected HeaderType hType = HeaderType.normal;
    protected HeaderType Header { get { return hType; } }

    /// <summary>
    /// Last screen passed to Set. Hide reuses it so that it can redraw the header as none without
    /// knowing the screen.
    /// </summary>
    private ScreenState curState;

    public GameObject goBtnDebug;
    //** gameplay func
    private bool isSubMenuOpen;
    /// <summary>
    /// Remembers the event-menu toggle so that returning to MyPage restores the player's last
    /// choice. Start initialises it to true.
    /// </summary>
    private bool isLeftSubMenuOpen;
    /// <summary>
    /// Created the first time coUpdateBadgeData runs. It decides whether a new server badge request
    /// is due or the cached data is reused.
    /// </summary>
    private TsRefreshTimer badgeUpdate;
    /// <summary>
    /// Stays null until the first coHomeBadge callback arrives, so setLeftMenuPoint and
    /// coSetAlchemyBadge both check it for null before reading flags.
    /// </summary>
    private Home_Badge.Data LatestBadgeData;

    public int HelpArticle; //현재 출력중인 화면에서 사용되는 constellation 테이블의 아이디

    /// <summary>
    /// Each field holds the Data.id of the first unit that meets one badge condition, and 0 means
    /// no such unit. isCheckCharScreenBadge resets and refills them on every run.
    /// </summary>
    private int badgeOn_UnitLv;
    private int badgeOn_SkillLv;
    private int badgeOn_Grade;
    private int badgeOn_Ability;
    private int badgeOn_Equipment;
    private List<UnitData> listUnit;

    public UILabel m_labelIsHaveOpenUnit;
    public GameObject goIsHaveOpenUnit;

    public int BadgeOn_UnitLvID { get { return badgeOn_UnitLv; } }
    public int BadgeOn_SkillLvID { get { return badgeOn_SkillLv; } }
    public int BadgeOn_GradeUnitID { get { return badgeOn_Grade; } }
    public int BadgeOn_AbilityUnitID { get { return badgeOn_Ability; } }
    public int BadgeOn_EquipmentUnitID { get { return badgeOn_Equipment; } }

    /// <summary>
    /// Each flag tests its id against 0, so a unit whose id were 0 would read as no badge.
    /// </summary>
    public bool isBadgeOn_UnitLv { get { return badgeOn_UnitLv != 0; } }
    public bool isBadgeOn_SkillLv { get { return badgeOn_SkillLv != 0; } }
    public bool isBadgeOn_Grade { get { return badgeOn_Grade != 0; } }
    public bool isBadgeOn_Ability { get { return badgeOn_Ability != 0; } }
    public bool isBadgeOn_Equipment { get { return badgeOn_Equipment != 0; } }

    /// <summary>
    /// A list copied from CharacterDataProcess.CharList on every isCheckCharScreenBadge call. It is
    /// null until that method has run once.
    /// </summary>
    public List<UnitData> ListUnit { get { return listUnit; } }

    /// <summary>
    /// Wires every header button to its handler and sets the fixed label texts. Click handlers
    /// depend on this having run.
    /// </summary>
    private void Start()
    {
        NGUIExtensions.SetEventOnClick(btnMyPage, EventMyPage);

        NGUIExtensions.SetEventOnClick(btnMenu, EventMenu);

        NGUIExtensions.SetEventOnClick(btnNormalGold, EventBuyGold);
        NGUIExtensions.SetEventOnClick(btnNormalCash, EventBuyCash);

        NGUIExtensions.SetEventOnClick(btnGachaGold, EventBuyGold);
        NGUIExtensions.SetEventOnClick(btnGachaCash, EventBuyCash);

        NGUIExtensions.SetEventOnClick(btnChat, EventChat);
        NGUIExtensions.SetEventOnClick(btnAddAP, EventBuyAP);

        NGUIExtensions.SetEventOnClick(btnItem, EventItem);
        NGUIExtensions.SetEventOnClick(btnRanking, EventRanking);
        NGUIExtensions.SetEventOnClick(btnNotice, EventNotice);
        NGUIExtensions.SetEventOnClick(btnProfile, EventProfile);
        NGUIExtensions.SetEventOnClick(btnConfig, EventConfig);
        NGUIExtensions.SetEventOnClick(btnTitle, EventTitle);
        NGUIExtensions.SetEventOnClick(btnSNS, EventSNS);

        NGUIExtensions.SetEventOnClick(btnSubMenuClose, EventSubMenuClose);

        NGUIExtensions.SetEventOnClick(btnMainUnion, EventMainUnion);
        NGUIExtensions.SetEventOnClick(btnMainChar, EventMainChar);
        NGUIExtensions.SetEventOnClick(btnMainPvP, EventMainPvP);
        NGUIExtensions.SetEventOnClick(btnMainMission, EventMainMission);
        NGUIExtensions.SetEventOnClick(btnMainPresent, EventMainPresent);
        NGUIExtensions.SetEventOnClick(btnMainShop, EventMainShop);
        NGUIExtensions.SetEventOnClick(btnMainGacha, EventMainGacha);
        NGUIExtensions.SetEventOnClick(btnMainQuest, EventMainQuest);

        NGUIExtensions.SetEventOnClick(btnHelp, EventHelp);
        NGUIExtensions.SetEventOnClick(sprBackBG, EventBackBG);
        NGUIExtensions.SetEventOnClick(toggleEventMenu, EventDetailMenu);

        // The left menu buttons use NGUI onClick delegate lists with parameterless handlers.
        // Indexes 0 to 6 follow LeftSubMenu order, so m_btnLeftMenu needs at least seven entries.
        EventDelegate.Add(m_btnLeftMenu[0].onClick, OnClickSpecialShop);
        EventDelegate.Add(m_btnLeftMenu[1].onClick, OnClickFeatured);
        EventDelegate.Add(m_btnLeftMenu[2].onClick, OnClickEventQuest);
        EventDelegate.Add(m_btnLeftMenu[3].onClick, OnClickLevelFund);
        EventDelegate.Add(m_btnLeftMenu[4].onClick, OnClickDarkMatter);
        EventDelegate.Add(m_btnLeftMenu[5].onClick, OnClickAlchemy);
        EventDelegate.Add(m_btnLeftMenu[6].onClick, OnClickStone);

        m_labelLeftMenu[0].text = SystemString.Get("label_limited_shop");

        m_labelIsHaveOpenUnit.text = SystemString.Get("word_limit_unit");

        goBtnDebug.SetActive(false);

        GlobalUtils.SetUISound(gameObject);

        NGUIExtensions.SoundCancel(btnMyPage);
        NGUIExtensions.RemoveButtonSound(btnMenu);

        NGUIExtensions.RemoveButtonSound(toggleEventMenu);

        // Starting as true means the first visit to MyPage shows the event menu expanded, because
        // SetUI passes this value to SetToggleEventMenu there.
        isLeftSubMenuOpen = true;
    }

    /// <summary>
    /// Stores the mapped type in hType and also returns it. Progress screens and Game hide the
    /// header, MyPage and Union get their own layouts, and every other state falls back to normal.
    /// For example, ScreenState.Union gives HeaderType.union.
    /// </summary>
    public HeaderType SetHeader(ScreenState state)
    {
        switch (state)
        {
            case ScreenState.GachaProgress:
            case ScreenState.GradeUpProgress:
            case ScreenState.UnitUnlockProgress:
                hType = HeaderType.none;
                break;
            case ScreenState.MyPage:
                hType = HeaderType.mypage;
                break;
            case ScreenState.Union:
                hType = HeaderType.union;
                break;
            case ScreenState.Game:
                hType = HeaderType.none;
                break;
            default:
                hType = HeaderType.normal;
                break;
        }
        return hType;
    }

    // 크로스 스레드 화면 전환을 대비해서 ScreenState -> HeaderType 변환 및 갱신을 한번에.
    public void SetHeaderRefresh(HeaderType _eHeader)
    {
        // This only sets the type and repaints the numbers through Refresh. Layout objects are not
        // toggled; showing or hiding them is done by SetUI.
        hType = _eHeader;
        Refresh();
    }

    /// <summary>
    /// Records the screen in curState first, so a later Hide can redraw with the same state.
    /// </summary>
    public void Set(ScreenState scr)
    {
        curState = scr;
        SetUI(curState);
    }

    /// <summary>
    /// Calls the two-argument SetUI directly, because the ScreenState overload would rerun
    /// SetHeader and overwrite none. With none, the title lookup still runs, but the title object
    /// stays hidden.
    /// </summary>
    public void Hide()
    {
        hType = HeaderType.none;
        SetUI(hType, curState);
    }

    public void SetUI(ScreenState State) // 기존 public. 호환을 위해서 유지
    {
        // Because hType is always recomputed here, a type set earlier by SetHeaderRefresh or Hide
        // does not survive this call.
        SetHeader(State);   // 여기서는 강제로 overwrite
        SetUI(Header, State);
    }

    /// <summary>
    /// Starts from a baseline: common objects shown, title shown, union title and all tutorial
    /// markers hidden. The type switch then overrides that baseline. darkmatter has no case, so it
    /// keeps the baseline, with goNormal and goUnion off and btnMyPage and btnHelp left as they
    /// were.
    /// </summary>
    public void SetUI(HeaderType Type, ScreenState State)
    {
        goCommon.SetActive(true);
        goNormal.SetActive(Type == HeaderType.normal || Type == HeaderType.mypage);
        goUnion.SetActive(Type == HeaderType.union);
        goTitle.SetActive(true);
        goUnionTitle.SetActive(false);

        goTutorialUnit.SetActive(false);
        goTutorialGacha.SetActive(false);
        goTutorialMyPage.SetActive(false);
        goTutorialQuest.SetActive(false);

        switch (Type)
        {
            case HeaderType.normal:
                btnMyPage.SetActive(true);
                btnHelp.SetActive(true);
                break;
            case HeaderType.mypage:
                goTitle.SetActive(false);
                btnMyPage.SetActive(false);
                btnHelp.SetActive(false);
                break;
            case HeaderType.union:
                goTitle.SetActive(false);
                goUnionTitle.SetActive(true);
                btnMyPage.SetActive(true);
                break;
            case HeaderType.none:
                goNormal.SetActive(false);
                goGacha.SetActive(false);
                goUnion.SetActive(false);
                goCommon.SetActive(false);
                btnHelp.SetActive(false);
                goTitle.SetActive(false);
                goUnionTitle.SetActive(false);
                break;
        }

        // Each screen change closes the right submenu. EventSubMenuClose reads hType, which is
        // already set by this point, so on mypage it leaves the main and event menus alone.
        EventSubMenuClose(this.gameObject);

        // Outside MyPage, the toggle's own value is passed back in only to refresh its label. On
        // MyPage, the remembered isLeftSubMenuOpen is restored, the main menu is shown, the event
        // menu appears only once the tutorial is complete, and content locks are reapplied.
        if (State != ScreenState.MyPage)
        {

            SetToggleEventMenu(toggleEventMenu.value);
        }
        else
        {
            SetToggleEventMenu(isLeftSubMenuOpen);
            goMainMenu.SetActive(true);
            goEventMenu.SetActive(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete);

            SetContentsUnlock();
        }

        // Sets the title key and help article for each listed screen. Screens not listed here keep
        // the previous title text and HelpArticle. For example, a move from Shop to an unlisted
        // state still leaves the shop help id in place.
        switch (State)
        {
            case ScreenState.Character:
                labelTitle.text = SystemString.Get("screen_character");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit));
                break;
            case ScreenState.Pvp:
                labelTitle.text = SystemString.Get("screen_pvp_top");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.colosseo));
                break;
            case ScreenState.PvPArrangeDeck:
                labelTitle.text = SystemString.Get("screen_pvp_arrangedeck");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.colosseo));
                break;
            case ScreenState.PvPBattleReady:
                labelTitle.text = SystemString.Get("screen_pvp_battleready");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.colosseo));
                break;
            case ScreenState.Gacha:
                labelTitle.text = SystemString.Get("screen_gacha");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.gacha));
                break;
            case ScreenState.ItemList:
                labelTitle.text = SystemString.Get("screen_itemlist");
                HelpArticle = 0;
                break;
            case ScreenState.Mission:
                labelTitle.text = SystemString.Get("screen_mission");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.mission));
                break;
            case ScreenState.QuestAreaInfo:
                labelTitle.text = SystemString.Get("screen_quest_ready");
                HelpArticle = 0;
                break;
            case ScreenState.QuestAreaSelect:
                labelTitle.text = SystemString.Get("screen_quest_selectarea");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.main_quest));
                break;
            case ScreenState.Shop:
                labelTitle.text = SystemString.Get("screen_shop");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.shop));
                break;
            case ScreenState.AccEquip:
                labelTitle.text = SystemString.Get("screen_equipment");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_equipment));
                break;
            case ScreenState.Vip:
                labelTitle.text = SystemString.Get("screen_vip_privilege");
                HelpArticle = 0;
                break;
            case ScreenState.VipShop:
                labelTitle.text = SystemString.Get("screen_vip_shop");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.special_shop));
                break;
            case ScreenState.Ranking:
                labelTitle.text = SystemString.Get("screen_ranking");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.ranking));
                break;
            case ScreenState.Present:
                labelTitle.text = SystemString.Get("screen_present");
                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.present));
                break;
            case ScreenState.Alchemy:
                labelTitle.text = SystemString.Get("screen_alchemy");

                HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.alchemy));
                break;
            case ScreenState.PlayerProfile:
                labelTitle.text = SystemString.Get("screen_profile");
                HelpArticle = 0;
                break;
        }

        // This only hides the help button. When the id is nonzero, btnHelp stays as the type
        // switch above left it: shown for normal, hidden for mypage and none, and untouched for
        // union.
        if (HelpArticle == 0)
        {
            btnHelp.SetActive(false);
        }
    }
    /// <summary>
    /// Resets the elixir/dark-matter pair to its elixir object before the switch, so only the
    /// darkmatter case shows the dark-matter counter. goElixirDarkmetter needs at least two
    /// entries.
    /// </summary>
    public void Refresh()
    {
        goElixirDarkmetter[0].SetActive(true);
        goElixirDarkmetter[1].SetActive(false);

        switch (Header)
        {
            case HeaderType.normal:
            case HeaderType.mypage:
                labelNormalGold.text = MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1.ToString();
                labelNormalElixir.text = MonoSingleton<AccountManager>.Instance.MyPageData.elixir.ToString();

                labelNormalCash.text = MonoSingleton<AccountManager>.Instance.Cash_All.ToString();
                break;
            case HeaderType.union:
                // A positive MyUnionID means the player is in a union. The title is then built
                // from the level, name and id pieces in the order shown, and a null name
                // contributes an empty string.
                if (MonoSingleton<UnionDataProcess>.Instance.MyUnionID > 0)
                    labelUnionTitle.text = SB.Str("Lv.", MonoSingleton<UnionDataProcess>.Instance.MyUnionData.level, " ", MonoSingleton<UnionDataProcess>.Instance.MyUnionName == null ? string.Empty : MonoSingleton<UnionDataProcess>.Instance.MyUnionName, " [id:", MonoSingleton<UnionDataProcess>.Instance.MyUnionID, "]");
                else
                {
                    labelUnionTitle.text = SB.Str("No Union!");
                }
                break;

            case HeaderType.darkmatter:
                goElixirDarkmetter[0].SetActive(false);
                goElixirDarkmetter[1].SetActive(true);

                labelNormalGold.text = MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1.ToString();
                labelNormalDarkmetter.text = MonoSingleton<AlchemyDataProcess>.Instance.getDarkMatterCoin().ToString();
                labelNormalCash.text = MonoSingleton<AccountManager>.Instance.Cash_All.ToString();

                break;
        }

        // The action-point text uses NGUI colour markup. While the tutorial is unfinished, it
        // shows max/max with the first number highlighted, whatever the current value. After the
        // tutorial, the highlight appears only at or above the cap. For example, 120 against a max
        // of 100 is highlighted, while 40 against 100 is written plainly through SB.Str.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            labelAP.text = string.Format("[ffd905]{0}[-]/{1}", MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max, MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max);
        }
        else
        {
            if (MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now >= MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max)
                labelAP.text = string.Format("[ffd905]{0}[-]/{1}", MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now, MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max);
            else
                labelAP.text = SB.Str(MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now, "/", MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max);
        }


        // Every refresh also redoes the left-menu layout, the content locks and the open-unit
        // marker, so these stay in step with the latest data.
        setLeftMenuPoint();
        SetContentsUnlock();

        goIsHaveOpenUnit.SetActive(MonoSingleton<CharacterDataProcess>.Instance.IsHaveOpenUnit());
    }

    /// <summary>
    /// 좌측 서브메뉴의 노출포인트를 조정한다.(이벤트 항목의 런타임 시각에 따른 노출/미노출 여부로 조정)
    /// </summary>
    void setLeftMenuPoint()
    {
        // counter is the next free slot in m_trnLeftMenuPoint. It only grows when an item is
        // shown, so visible items pack together with no gaps. For example, with no special shop,
        // auction open, dark matter closed and super alchemy open, the items land in this order:
        // featured in slot 0, event quest in 1, fund in 2, alchemy in 3 and stone in 4.
        int counter = 0;

        
        // Hides every item first, so an item whose open condition has lapsed does not stay visible
        // at an old position.
        for (int i = 0; i < m_trnLeftMenuItem.Length; i++)
        {
            m_trnLeftMenuItem[i].gameObject.SetActive(false);
        }



        var specialShopList = MonoSingleton<ShopDataProcess>.Instance.getOpenDateList();

        // The limited shop item shows only when the open-date list has an entry with id 3 or
        // higher. Find returns null when there is none.
        var arrayShop = specialShopList.Find((x) => { return x.id >= 3; });

        if (arrayShop != null)
        {            
            m_trnLeftMenuItem[0].localPosition = m_trnLeftMenuPoint[counter].localPosition;
            m_trnLeftMenuItem[0].gameObject.SetActive(true);
            counter++;
        }

        // A result above 0 shows the featured item. The auction badge uses the cached server flag
        // when badge data exists; otherwise it falls back to the result being exactly 3.
        int iResultGachaCheck = MonoSingleton<GachaDataProcess>.Instance.IsAuctionOpenCheck();
        bool badgeshopAuction = (LatestBadgeData == null) ? (iResultGachaCheck == 3) : LatestBadgeData.auctionGachaBadge;
        m_toggleBadge_LeftMenuAuction.SetToggleState(badgeshopAuction ? 1 : 0);

        if (iResultGachaCheck > 0)
        {
            m_trnLeftMenuItem[1].localPosition = m_trnLeftMenuPoint[counter].localPosition;
            m_trnLeftMenuItem[1].gameObject.SetActive(true);
            counter++;
        }

        // The event quest and fund items have no open condition here and always take the next two
        // slots.
        m_trnLeftMenuItem[2].localPosition = m_trnLeftMenuPoint[counter].localPosition;
        m_trnLeftMenuItem[2].gameObject.SetActive(true);
        counter++;

        m_trnLeftMenuItem[3].localPosition = m_trnLeftMenuPoint[counter].localPosition;
        m_trnLeftMenuItem[3].gameObject.SetActive(true);
        counter++;

        // 알케미 콘텐츠 개방
        int mRemainDay_darkmtter = 0;
        // Only the returned bool matters here; the remaining-day value written through ref is not
        // used in this method.
        bool bIsOpenDateCheck_darkmatter = MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Darkmatter(ref mRemainDay_darkmtter);

        if (bIsOpenDateCheck_darkmatter)
        {
            m_trnLeftMenuItem[4].localPosition = m_trnLeftMenuPoint[counter].localPosition;
            m_trnLeftMenuItem[4].gameObject.SetActive(true);
            counter++;
        }

        int mRemainDay_super = 0;
        bool bIsOpenDateCheck_super = MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Super(ref mRemainDay_super);

        if (bIsOpenDateCheck_super)
        {
            m_trnLeftMenuItem[5].localPosition = m_trnLeftMenuPoint[counter].localPosition;
            m_trnLeftMenuItem[5].gameObject.SetActive(true);
            counter++;
        }

        // Stone is always placed last, so counter is not advanced after it.
        m_trnLeftMenuItem[6].localPosition = m_trnLeftMenuPoint[counter].localPosition;
        m_trnLeftMenuItem[6].gameObject.SetActive(true);

    }

    /// <summary>
    /// For each content type, CheckLockContent returns a level. A value above 0 shows the lock
    /// overlay and puts that level in the label; 0 or below hides the overlay. Chat only toggles
    /// goChatLock and has no label.
    /// </summary>
    void SetContentsUnlock()
    {
        int nPlv;

        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
            CheckLockContent(GD.ContentType.toStr(ContentType.ranking));
        SetRightSubMenuLock(RightSubMenu.ranking,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
            CheckLockContent(GD.ContentType.toStr(ContentType.special_shop));
        SetLeftSubMenuLock(LeftSubMenu.limited_shop,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
            CheckLockContent(GD.ContentType.toStr(ContentType.event_quest));
        SetLeftSubMenuLock(LeftSubMenu.eventquest,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
            CheckLockContent(GD.ContentType.toStr(ContentType.mining));
        SetLeftSubMenuLock(LeftSubMenu.stone,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
            CheckLockContent(GD.ContentType.toStr(ContentType.fund));
        SetLeftSubMenuLock(LeftSubMenu.fund,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
           CheckLockContent(GD.ContentType.toStr(ContentType.darkmatter));
        SetLeftSubMenuLock(LeftSubMenu.darkmatter,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
            CheckLockContent(GD.ContentType.toStr(ContentType.alchemy));
        SetLeftSubMenuLock(LeftSubMenu.alchemy,
            nPlv > 0, nPlv);
        nPlv = MonoSingleton<ContentsDataProcess>.Instance.
         CheckLockContent(GD.ContentType.toStr(ContentType.chat));
        goChatLock.SetActive(nPlv > 0);


    }
    /// <summary>
    /// During the gacha_scenario and quest_second_scenario tutorial phases, the click hides the
    /// tutorial highlight and proceeds. Any other unfinished phase ignores the click.
    /// </summary>
    void EventMyPage(GameObject go)
    {
        // 튜토리얼 처리
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_scenario ||
            MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_scenario)
        {
            SetTutorialBG(false, Vector3.zero);
        }
        else if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        // When a deck arrangement screen exists, its deck send coroutine is started before the
        // switch to MyPage.
        DeckArrangeScreen scrDeckArrange = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<DeckArrangeScreen>();
        if (scrDeckArrange != null)
        {
            TransparentLoading.Process(false, scrDeckArrange.coDeckSendAPI());
        }

        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.MyPage, null);
    }

    /// <summary>
    /// Ignored until the tutorial is complete. Opening the menu also starts a badge refresh.
    /// coSetUpBadge reaches coUpdateBadgeData again through coSetAlchemyBadge, where the refresh
    /// timer decides whether a second server request is made.
    /// </summary>
    void EventMenu(GameObject go)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        isSubMenuOpen = true;
        goSubMenu.SetActive(isSubMenuOpen);
        btnMenu.SetActive(false);
        btnSubMenuClose.SetActive(true);

        goMainMenu.SetActive(isSubMenuOpen);
        goEventMenu.SetActive(isSubMenuOpen);

        SetToggleEventMenu(toggleEventMenu.value);
        TransparentLoading.Process(false, coUpdateBadgeData());
        TransparentLoading.Process(false, coSetUpBadge());

        goIsHaveOpenUnit.SetActive(MonoSingleton<CharacterDataProcess>.Instance.IsHaveOpenUnit());
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("select_tab", 0);
    }

    void onChangeLeftMenuToggle()
    {
    }

    /// <summary>
    /// Reads the toggle after the click has changed it and stores the value for the next MyPage
    /// visit. The label then offers the opposite action: word_invisible while the menu is open,
    /// word_visible while it is closed.
    /// </summary>
    void EventDetailMenu(GameObject go)
    {
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("select_tab", 0);
        Debug.Log(toggleEventMenu.value);
        isLeftSubMenuOpen = toggleEventMenu.value;
        labelSubMenu.text = toggleEventMenu.value ? SystemString.Get("word_invisible") : SystemString.Get("word_visible");
        
    }

    void EventBackBG(GameObject go)
    {
        EventSubMenuClose(go);
    }

    /// <summary>
    /// On the mypage header, the main and event menus stay as they are, because SetUI shows the
    /// main menu permanently on that screen.
    /// </summary>
    void EventSubMenuClose(GameObject go)
    {
        isSubMenuOpen = false;
        goSubMenu.SetActive(isSubMenuOpen);
        btnMenu.SetActive(true);
        btnSubMenuClose.SetActive(false);

        if (hType != HeaderType.mypage)
        {
            goMainMenu.SetActive(isSubMenuOpen);
            goEventMenu.SetActive(isSubMenuOpen);
        }
    }

    /// <summary>
    /// Blocked during the tutorial. popup.Set returns a coroutine, so it is run on this component
    /// with StartCoroutine.
    /// </summary>
    void EventBuyGold(GameObject go)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;
        
        UIPopup_Exchange popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Exchange>(PopupType.Exchange, true, false);
        if (popup != null)
        {
            StartCoroutine(popup.Set(ExchangeType.Gold));
        }
    }

    void EventBuyCash(GameObject go)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;
      
		// objMenuSend is set before the screen switch so that the VipShop screen can open on the
		// platform_coin menu.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop, null);
    }

    void EventBuyAP(GameObject go)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        UIPopup_Exchange popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Exchange>(PopupType.Exchange, true, false);
        if (popup != null)
        {
            StartCoroutine(popup.Set(ExchangeType.AP));
        }
    }

    void EventChat(GameObject go)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        ShowChat();
    }

    /// <summary>
    /// Public so that other code can open chat without the tutorial check in EventChat. The popup
    /// gets onPvpReplay as its replay callback.
    /// </summary>
    public void ShowChat()
    {
        UIPopup_ChatTop popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ChatTop>(PopupType.ChatTop, true, false);
        if (popup != null)
        {
            popup.Set(onPvpReplay);
        }
    }

    void onPvpReplay(int id)
    {
        TransparentLoading.Process(true, coReplay(id));
    }

    /// <summary>
    /// Runs in sequence: the battle process starts only after the replay request coroutine has
    /// finished.
    /// </summary>
    IEnumerator coReplay(int id)
    {
        yield return MonoSingleton<APIRequest>.Instance.coPvpReplay(id);
        yield return TransparentLoading.ProcessAsync(true, MonoSingleton<PvPDataProcess>.Instance.BattleProcess(true));
    }

    /// <summary>
    /// The submenu handlers switch or open their target first and then close the submenu.
    /// EventTitle and EventSNS close it first.
    /// </summary>
    void EventItem(GameObject go)
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.ItemList, null);
        EventSubMenuClose(go);
    }

    void EventRanking(GameObject go)
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Ranking, null);
        EventSubMenuClose(go);
    }

    void EventNotice(GameObject go)
    {
        GLink.sharedInstance().executeHome();
        EventSubMenuClose(go);

    }

    void EventProfile(GameObject go)
    {
        // ResetObjMenuSend runs before the switch, so the target screen does not pick up a menu
        // value left over from an earlier navigation.
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.PlayerProfile, null);
        EventSubMenuClose(go);
    }

    void EventConfig(GameObject go)
    {
        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Config>(PopupType.Config, true, false);
        EventSubMenuClose(go);
    }

    /// <summary>
    /// The scene change happens only through onGotoTitle, which the message box calls back.
    /// </summary>
    void EventTitle(GameObject go)
    {
        EventSubMenuClose(go);
        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_go_to_title"), onGotoTitle, false);
    }

    void EventSNS(GameObject go)
    {
        EventSubMenuClose(go);
        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_CheatBox>(PopupType.CheatBox, true, false);
    }

    void onGotoTitle()
    {
        // 타이틀로 이동
        StartCoroutine(coLogoutDelay());
    }

    /// <summary>
    /// Waits for the end of the current frame and then a further 0.01 seconds before loading the
    /// scene at build index 1.
    /// </summary>
    IEnumerator coLogoutDelay()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.01f);
        
        SceneManager.LoadScene(1);
    }

    void EventMainUnion(GameObject go)
    {
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Union, null);
    }

    void EventMainChar(GameObject go)
    {
        // Also clears ScreenManager.objSend, so the character screen opens with no unit passed in.
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objSend = null;
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Character, null);
    }

    void EventMainPvP(GameObject go)
    {
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Pvp, null);
    }

    void EventMainMission(GameObject go)
    {
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Mission, null);
    }

    void EventMainPresent(GameObject go)
    {
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Present, null);
    }

    void EventMainShop(GameObject go)
    {
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Shop, null);
    }

    void EventMainGacha(GameObject go)
    {
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Gacha, null);
    }

    /// <summary>
    /// Unlike most handlers, this one does not block during the tutorial; it only hides the
    /// tutorial highlight before navigating.
    /// </summary>
    void EventMainQuest(GameObject go)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero);
        }
        MonoSingletonDontDestroyed<GD>.Instance.ResetObjMenuSend();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.QuestAreaSelect, null);
        
    }

    /// <summary>
    /// With all, every overlay is set to value and no label is touched. For a single index, the
    /// label is written only when locking: a nonzero plv formats label_menu_unlock with that level
    /// (for example 15), and 0 gives "LOCK". Unlocking leaves the old text behind the hidden
    /// overlay.
    /// </summary>
    public void SetMainMenuLock(MenuIndex index, bool value, int plv = 0)
    {
        if (index == MenuIndex.all)
        {
            for (int i = 0; i < goLockMenu.Length; i++)
            {
                goLockMenu[i].SetActive(value);
            }
        }
        else
        {
            int idx = (int)index;
            goLockMenu[idx].SetActive(value);
            if (labelLockMenu[idx] != null)
            {
                if (value)
                {
                    if (plv != 0)
                        labelLockMenu[idx].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), plv);
                    else
                        labelLockMenu[idx].text = "LOCK";
                }
            }

        }
    }

    /// <summary>
    /// Follows the same label rules as SetMainMenuLock, but for a single right-submenu index only.
    /// </summary>
    public void SetRightSubMenuLock(RightSubMenu index, bool value, int plv = 0)
    {        
        int idx = (int)index;
        goRightLockSubMenu[idx].SetActive(value);
        if (labelRightLockSubMenu[idx] != null)
        {
            if (value)
            {
                if (plv != 0)
                    labelRightLockSubMenu[idx].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), plv);
                else
                    labelRightLockSubMenu[idx].text = "LOCK";
            }
        }
    }

    /// <summary>
    /// Follows the same label rules for a single left-submenu index.
    /// </summary>
    public void SetLeftSubMenuLock(LeftSubMenu index, bool value, int plv = 0)
    {

        int idx = (int)index;
        goLeftLockSubMenu[idx].SetActive(value);
        if (labelLeftLockSubMenu[idx] != null)
        {
            if (value)
            {
                if (plv != 0)
                    labelLeftLockSubMenu[idx].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), plv);
                else
                    labelLeftLockSubMenu[idx].text = "LOCK";
            }
        }
    }
    void OnClickSpecialShop()
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop, null);
    }
    /// <summary>
    /// The gacha screen selection is stored in GD before the switch, so the Gacha screen can read
    /// it when it opens.
    /// </summary>
    void OnClickFeatured()
    {
        MonoSingletonDontDestroyed<GD>.Instance.SetGachaScreenString(3);
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Gacha, null);
    }


    /// <summary>
    /// The dark matter, alchemy, stone and level fund handlers all open the Alchemy screen. They
    /// differ only in the AlchemyMenu value put in objMenuSend beforehand.
    /// </summary>
    void OnClickDarkMatter()
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = AlchemyMenu.DarkMatter;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Alchemy, null);
    }

    void OnClickAlchemy()
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = AlchemyMenu.Super;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Alchemy, null);
    }

    void OnClickStone()
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = AlchemyMenu.Daily;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Alchemy, null);
    }

    void OnClickLevelFund()
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = AlchemyMenu.Level;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Alchemy, null);
    }

    /// <summary>
    /// The quest menu selection is stored in GD before QuestAreaSelect opens.
    /// </summary>
    void OnClickEventQuest()
    {
        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(3, 0, 0, 0);
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.QuestAreaSelect, null);
    }

    /// <summary>
    /// 서버에서 온 데이터를 가지고 뱃지 셋업
    /// </summary>
    public IEnumerator coSetUpBadge()
    {
        // 캐릭터 화면뱃지 먼저 셋업
        bool _bCharBadgeOn = isCheckCharScreenBadge();
        // The character badge is computed synchronously from local data before any coroutine is
        // waited on.
        m_toggleBadge_Char.SetToggleState(_bCharBadgeOn == true ? 1 : 0);

        // Waits for the VIP menu badge coroutine so that isBadgeMenu(VipShopMenu.vip) below reads
        // its result.
        var vip = MonoSingleton<ShopDataProcess>.Instance.coBadge_SpecialShopVipMenu(true);
        yield return vip;

        bool bLimitedShopCheck = MonoSingleton<ShopDataProcess>.Instance.GetBadge_SpecialShopLimitedMenu(Singleton<TableManager>.Instance.special_shopArrayList);
        // The main shop badge lights for either the VIP menu or the limited shop. The left-menu
        // shop badge reflects the limited shop only.
        bool bCheck = MonoSingleton<ShopDataProcess>.Instance.isBadgeMenu(VipShopMenu.vip) || bLimitedShopCheck;
        m_toggleBadge_Shop.SetToggleState(bCheck ? 1 : 0);
        m_toggleBadge_LeftMenuShop.SetToggleState(bLimitedShopCheck ? 1 : 0);

        yield return coSetAlchemyBadge();
    }

    /// <summary>
    /// 서버에 뱃지정보 요청하고 정보반환후 뱃지 정보 업데이트
    /// </summary>
    /// <returns></returns>
    public IEnumerator coUpdateBadgeData(System.Action<Home_Badge.Data> cb = null)
    {
        if(badgeUpdate == null)
        {
            badgeUpdate = new TsRefreshTimer(10);
        }
        if (badgeUpdate.isHaveToRefresh)
        {
            yield return MonoSingleton<APIRequest>.Instance.coHomeBadge(x =>
            {
                LatestBadgeData = x;
                if(cb != null)
                {
                    cb(x);
                }
            });
            badgeUpdate.SetRefreshed();
        }
        else
        {
            if(cb != null)
            {
                cb(LatestBadgeData);
            }
        }
    }

    /// <summary>
    /// Reads badgeData without a null check, so callers must pass a non-null value. For example,
    /// the cached data before the first request would be null.
    /// </summary>
    public void SetBadgeState(Home_Badge.Data badgeData)
    {
        m_toggleBadge_PvP.SetToggleState(badgeData.colosseoBadge ? 1 : 0);
        m_toggleBadge_Mission.SetToggleState(badgeData.missionBadge ? 1 : 0);
        m_toggleBadge_Present.SetToggleState(badgeData.presentBadge ? 1 : 0);
        m_toggleBadge_Gacha.SetToggleState(badgeData.gachaBadge ? 1 : 0);
        m_toggleBadge_EventQuest.SetToggleState(badgeData.eventQuestBadge ? 1 : 0);
    }

    /// <summary>
    /// Waits for coUpdateBadgeData first, so LatestBadgeData is as fresh as the timer allows. If it
    /// is still null, only the level fund and left-menu toggles are updated.
    /// </summary>
    IEnumerator coSetAlchemyBadge()
    {
        yield return coUpdateBadgeData();
        bool bIsMenuBadgeOn = false;
        if (LatestBadgeData != null)
        {
            // 슈퍼 연금술
            int mRemainDay = 0;
            MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Super(ref mRemainDay);
            // Each local key joins the UserID, a badge name and a suffix. For super alchemy and
            // dark matter, the suffix is the remaining-day value from the open-date check, so a
            // different value gives a key with nothing stored under it. A badge lights when the
            // server flag is set or the stored string under its key is empty.
            string saveData_super = GlobalUtils.GetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_badge_alchemy_super_" + mRemainDay);//슈퍼 연금술.
            bool bIsBadgeOn_super = LatestBadgeData.alchemyBadge || saveData_super.Length == 0;
            m_toggleBadge_AlchemySuper.SetToggleState(bIsBadgeOn_super ? 1 : 0);

            // 암흑물질
            int mRemainDay_darkmtter = 0;
            MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Darkmatter(ref mRemainDay_darkmtter);
            string saveData_darkmtter = GlobalUtils.GetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_badge_alchemy_darkmatter_" + mRemainDay_darkmtter);//암흑물질 적출.
            bool bIsBadgeOn_darkmtter = LatestBadgeData.darkMatterBadge || saveData_darkmtter.Length == 0;
            m_toggleBadge_AlchemyDarkmatter.SetToggleState(bIsBadgeOn_darkmtter ? 1 : 0);

            // 마력석 채굴공장
            string saveData_factory = GlobalUtils.GetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_badge_alchemy_factory_" + 1);//마력의석 채굴공장.
            bool bIsBadgeOn_factory = LatestBadgeData.magicStoneFundMinigBadge || saveData_factory.Length == 0;
            m_toggleBadge_AlchemyFactory.SetToggleState(bIsBadgeOn_factory ? 1 : 0);
        }

        // 레벨펀드(보상 수령 가능할때 뜨는 Hot 알림.)
        string saveData = GlobalUtils.GetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_badge_lvfund_" + 1);//레벨펀드
        // The level fund badge depends only on the local entry with fixed suffix 1, and this check
        // runs even without server badge data.
        if (saveData.Length == 0)
        {
            m_toggleBadge_AlchemyLvFund.SetToggleState(1);
        }
        else
        {
            m_toggleBadge_AlchemyLvFund.SetToggleState(0);
        }

        // 메뉴버튼..
        if (bIsMenuBadgeOn)
        {
            m_togggleBadge_LeftMenu.SetToggleState(1);
        }
        else
        {
            m_togggleBadge_LeftMenu.SetToggleState(0);
        }
    }

    /// <summary>
    /// When hiding, pos and size are ignored. When showing, the panel moves to pos and is resized
    /// to width by height, 300 by 300 by default.
    /// </summary>
    public void SetTutorialBG(bool value, Vector3 pos, float width = 300f, float height = 300f)
    {
        PanelTutorialBG.gameObject.SetActive(value);

        if (value)
        {
            PanelTutorialBG.transform.localPosition = pos;
            PanelTutorialBG.SetRect(0, 0, width, height);
        }
    }

    public void SetToggleEventMenu(bool flag)
    {
        // Sets the toggle and its label together, so the label cannot disagree with the value
        // passed in.
        toggleEventMenu.value = flag;
        labelSubMenu.text = (toggleEventMenu.value) ? SystemString.Get("word_invisible") : SystemString.Get("word_visible");
    }


    public void setUnitBadgeCheck(ref List<int> listUnit, ref List<int> listMenu, List<UnitData> sortedCharList, UnitData selectedUnitData)
    {
    }

    /// <summary>
    /// A help id of 0 means this screen has no article.
    /// </summary>
    void EventHelp(GameObject go)
    {
        if (HelpArticle == 0)
            return;

        Debug.Log(HelpArticle);
        GLink.sharedInstance().executeArticle(HelpArticle);
    }

    /// <summary>
    /// 캐릭터 화면이동없이 체크해서 있으면 값 셋업
    /// </summary>
    bool isCheckCharScreenBadge()
    {
        // Each condition below records only the first matching unit. Once its id is nonzero, the
        // check is skipped for the remaining units.
        bool bBadgeOn = false;

        // unit level up, skill level up, grade up, unit ability 초큰
        badgeOn_UnitLv = badgeOn_SkillLv = badgeOn_Grade = badgeOn_Ability = badgeOn_Equipment =  0;
        // Takes a fresh copy of the character list, which is also what ListUnit exposes
        // afterwards.
        listUnit = new List<UnitData>(MonoSingleton<CharacterDataProcess>.Instance.CharList.Values);

        #region 유닛 랩업 체크용 데이터

        List<ItemBase> expItemList = MonoSingleton<ItemDataProcess>.Instance.getItemList(Item_EffectType.unit_exp_increase);
        int getExpValue_total = 0;
        // The total adds up item counts, not any experience amounts the items carry. Any
        // experience item at all lets the level check pass.
        if (expItemList != null)
        {
            for (int i = 0; i < expItemList.Count; i++)
                getExpValue_total += expItemList[i].Count;
        }

        #endregion

        #region 능력치 업 관련 데이터

        // These five slots hold the item ids and required counts from one power-up row. They are
        // reused for every unit.
        int[] itemIDArr_Abillity = new int[5];
        int[] nCountArr_Abillity = new int[5];

        #endregion

        for (int i = 0; i < listUnit.Count; i++)
        {
            if (badgeOn_UnitLv == 0)
            {
                if (expItemList != null)
                {
                    // A unit qualifies for the level badge when its level is below the account
                    // level and at least one experience item is owned.
                    if (listUnit[i].Data.level < MonoSingleton<AccountManager>.Instance.MyPageData.level && getExpValue_total > 0)
                        badgeOn_UnitLv = listUnit[i].Data.id;
                }
            }

            if (badgeOn_Grade == 0)
            {
                {
                    // Checks whether the grade after the unit's base grade is allowed before
                    // counting any fragments.
                    bool bIsNextGradeUp = Singleton<GlobalUtils>.Instance.isNextGradeUpCheck(listUnit[i].BaseGrade.id + 1);
                    if (bIsNextGradeUp)
                    {
                        master_itemRow itemRow = null;
                        int iCombineCount = 0;

                        // Unit-specific, grade and class fragments are summed. For example, 10
                        // unit fragments plus 5 grade fragments plus 0 class fragments gives 15,
                        // which misses a next_fragment_count of 20.
                        if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(listUnit[i].Data.unit_id, out itemRow))
                        {
                            var itData = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)itemRow.id);
                            if (itData != null)
                                iCombineCount = itData.Count;
                        }
                        if (Singleton<TableManager>.Instance.grade_fragmentList.TryGetValue(listUnit[i].Data.grade, out itemRow))
                        {
                            var itData = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)itemRow.id);
                            if (itData != null)
                                iCombineCount += itData.Count;

                        }
                        if (Singleton<TableManager>.Instance.class_fragmentList.TryGetValue(listUnit[i].Data.class_id, out itemRow))
                        {
                            var itData = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)itemRow.id);
                            if (itData != null)
                                iCombineCount += itData.Count;
                        }

                        if (iCombineCount >= listUnit[i].BaseGrade.next_fragment_count)
                        {
                            badgeOn_Grade = listUnit[i].Data.id;
                        }
                    }
                }
            }

            if (badgeOn_Ability == 0)
            {
                // A null row means no power-up level applies, and the unit is skipped for this
                // badge.
                master_power_upRow row = listUnit[i].GetCurrentPowerLevel();
                if (row != null)
                {
                    itemIDArr_Abillity[0] = row.use_ether_item_id;
                    nCountArr_Abillity[0] = row.use_ether;
                    itemIDArr_Abillity[1] = row.use_power_item_id;
                    nCountArr_Abillity[1] = row.use_power_count;
                    itemIDArr_Abillity[2] = row.use_technique_item_id;
                    nCountArr_Abillity[2] = row.use_technique_count;
                    itemIDArr_Abillity[3] = row.use_heart_item_id;
                    nCountArr_Abillity[3] = row.use_heart_count;
                    itemIDArr_Abillity[4] = row.use_intellect_item_id;
                    nCountArr_Abillity[4] = row.use_intellect_count;

                    bool bPossible = true;
                    for (int k = 0; k < itemIDArr_Abillity.Length; k++)
                    {
                        ItemBase item = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(itemIDArr_Abillity[k]);
                        // All five items must be owned in at least the required count. A missing
                        // item also blocks the badge, even if its required count is 0.
                        if (item != null && item.Count < nCountArr_Abillity[k])
                        {
                            bPossible = false;
                        }
                        else if (item == null)
                        {
                            bPossible = false;
                        }
                    }
                    if (bPossible)
                    {
                        badgeOn_Ability = listUnit[i].Data.id;
                    }
                }
            }

            if( badgeOn_Equipment == 0 )
            {
                // Equipment badge detection is delegated to GlobalUtils. Its returned value is
                // stored the same way as the other ids, with 0 meaning none.
                badgeOn_Equipment = GlobalUtils.IsBadge_Equipment(listUnit[i]);
            }
        }

        bBadgeOn = isBadgeOn_UnitLv || isBadgeOn_SkillLv || isBadgeOn_Grade || isBadgeOn_Ability || isBadgeOn_Equipment;

        return bBadgeOn;
    }

    /// <summary>
    /// A sweep count of 0 is treated as 1, and the cost is the sweep count times necessary_elixir.
    /// For example, 3 sweeps at 8 cost 24, so 20 action points fails. Main and unit quests check
    /// action points and show the AP_Lack exchange popup. Limited quests check elixir and show the
    /// elixir popup. Any other quest type returns true.
    /// </summary>
    public bool isQuestAPCheck(int quest_id, int nSweepCount = 1)
    {
        var questRow = Singleton<TableManager>.Instance.questList.GetRow(quest_id);
        if (nSweepCount == 0)
            nSweepCount = 1;
        int nNecessaryAP = nSweepCount * questRow.necessary_elixir;
        if (questRow.type == GD.QuestType.toStr(QuestType.main) ||
            questRow.type == GD.QuestType.toStr(QuestType.unit))
        {
            if (MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now < nNecessaryAP)
            {
                UIPopup_Exchange popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Exchange>(PopupType.Exchange, true, false);
                if (popup != null)
                {
                    StartCoroutine(popup.Set(ExchangeType.AP_Lack));
                }
                return false;
            }
        }
        else if (questRow.type == GD.QuestType.toStr(QuestType.limited))
        {
            if (MonoSingleton<AccountManager>.Instance.MyPageData.elixir < nNecessaryAP)
            {

                UIPopup_Elixir popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_Elixir>(PopupType.Elixir, true, false);
                if (popup != null)
                {
                    popup.Set();
                }

                return false;
            }
        }
        return true;
    }

}
