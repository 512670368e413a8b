/*
 * Runs the unit information screen. It shows a scrollable list of owned units and fragment-only
 * placeholder units, a 3D model of the selected unit, and five tab panels for level, skill, grade,
 * power and equipment. OnLoading builds the list with SortCharList, picks a unit, loads its actor
 * through coLoadChar and opens a tab through SetMenu. Every tab switch runs coGetItemData, which
 * fetches that tab's items from the server and then RefreshScreen, which redraws stats, badges and
 * the tab's pooled icons. Action buttons send APIRequest calls whose callbacks, such as EndPowerUp
 * or onGradeUpReturn, refresh or leave the screen. OnExit hands pooled icons, effects and the
 * model back to their pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Most methods read three shared fields: selectedUnitData (the unit on display), menuState (the
/// open tab) and sortedCharList (the list backing the scroll view). Changing one of these without
/// calling RefreshScreen leaves the panels showing the old values.
/// </summary>
public class CharInfoScreen : ScreenBase
{
    /// <summary>
    /// Sizes the exp icon arrays and must equal the number of ids in expItemIds. The levelup
    /// refresh fills six slots and indexes tsmExpItemRoot up to five.
    /// </summary>
    private const int MaxExpItemCount = 6;
    private const int MaxMenuCount = 5;
    private const int MaxSkillItemCount = 6;
    private const int MaxSkillUseItemCount = 2;
    private const int MaxGradeItemCount = 3;
    private const int MaxPowerItemCount = 5;
    private const int MaxEquipCount = 6;
    private const int MaxViewStat = 5;
    /// <summary>
    /// The integer value of each entry is the tab index into toggleMenu and goDetailInfo. Badge
    /// lists store value + 1, so 0 can mean "absent" in them.
    /// </summary>
    public enum MainMenu
    {
        levelup = 0,
        skillup,
        gradeup,
        powerup,
        equipment,
    }
    public UIButton BackButton;
    public UIButton btnCharLvUp;

    public GameObject goBGRoot;

    public UILabel labelName;
    public UILabel labelLv;
    public UILabel labelExpValue;
    public UILabel labelTribe;
    public UISlider sliderExp;

    public GameObject goCommonInfo;
    /// <summary>
    /// Holds one panel per MainMenu value. SetMenu activates only the panel whose index matches the
    /// chosen tab.
    /// </summary>
    public GameObject[] goDetailInfo;

    public UILabel labelFealty;
    public UIStateToggle toggleStarColor;
    public UIStateToggle toggleRarity;
    public UIStateToggle toggleAbilityBg;
    public UIStateToggle toggleAbilityLevel;
    public UIStateToggle[] toggleSubGradeIcon;
    public UIStateToggle toggleClass;
    public UILabel[] labelStatName;
    public UILabel[] labelStatValue;

    public UIRecycleScrollView charScrollview;

    public Transform[] tsmExpItemRoot;
    GameObject[] goExpItem = null;
    ItemIcon[] itemIcon;

    public UIToggle[] toggleMenu;
    public UIStateToggle[] toggleMenuBadgeLamp;
    /// <summary>
    /// Holds list positions plus one for units that should show a growth badge. The offset keeps 0
    /// free, because List&lt;int&gt;.Find returns 0 when nothing matches.
    /// </summary>
    public List<int> listCharBadgeLamp;
    public UIStateToggle toggleEquipPossible;

    public GameObject[] goMenuLock;
    public UILabel[] labelMenuLock;
    /// <summary>
    /// Holds six item ids that RefreshScreen turns into the exp item icons and setUnitBadgeCheck
    /// counts for the level-up badge.
    /// </summary>
    int[] expItemIds;
    /// <summary>
    /// True while coUseExpItem is stepping. UseExpItemPressUp or a level-cap hit sets it false,
    /// which ends the loop after the use in progress.
    /// </summary>
    bool m_bIsUesExp = false;

    public Transform[] tsmSkillRoot;

    GameObject[] goSkillItem = null;
    SkillItem[] skillItem;
    public UILabel labelSkillItem1;
    public UILabel labelSkillItem2;
    public UILabel labelSkillItem3;
    /// <summary>
    /// Holds the two skill scroll item ids taken from the table manager. Slot 0 feeds
    /// labelSkillItem1 and slot 1 feeds labelSkillItem2.
    /// </summary>
    int[] expSkillUserItemIds;
    public Transform[] tsmSkillScrollRoot;
    GameObject[] goSkillScrollItem = null;
    ItemIcon[] skillScrollIcon;

    public Transform tsmGradePieceRoot;
    GameObject goGradePieceItem = null;
    ItemIcon gradePieceItemIcon;
    public Transform[] tsmGradeRoot;
    GameObject[] goGradeItem = null;
    ItemIcon[] gradeItemIcon;
    public UILabel labelGradePieceCount;
    public UIButton btnGradeUp;
    /// <summary>
    /// Slot 0 holds the all-around fragment, slot 1 the fragment for the unit's grade and slot 2
    /// the fragment for its class. The gradeup refresh rewrites each slot, but a slot whose table
    /// lookup fails keeps its previous id, starting from the values set in Awake.
    /// </summary>
    int[] expGradeItemIds;
    public UISlider gradeSlider;

    public GameObject goGradeButtonLock;
    public UILabel labelGradeButtonLock;

    public Transform[] tsmPowerRoot;
    GameObject[] goPowerItem = null;
    ItemIcon[] powerItemIcon;    
    public UILabel labelPowerUpText;
    public UIButton btnPowerUp;
    /// <summary>
    /// expPowerItemIds and expPowerItemCounts are parallel arrays holding the five item ids and
    /// required counts from a power_up row. setUnitBadgeCheck overwrites both for every unit it
    /// checks. RefreshScreen runs that check before the powerup case, and the powerup case then
    /// reloads them for the selected unit.
    /// </summary>
    int[] expPowerItemIds;
    int[] expPowerItemCounts;
    public GameObject goPowerButtonLock;
    public UILabel labelPowerButtonLock;

    public Transform[] tsmEquipRoot;
    GameObject[] goEquipItem = null;
    EquipItemIcon[] equipIcon2 = null;
    int[] expEquipIds;
    public GameObject[] goUnlockEquip;
    public GameObject goEquipButtonLock;
    public UILabel labelEquipButtonLock;
    public UILabel labelBtnAcceEquip;

    [SerializeField]
    GameObject goChaListRoot;

    [SerializeField]
    GameObject goChaMenuRoot;

    [SerializeField]
    GameObject goCommInfoRoot;

    [SerializeField]
    GameObject goSubMenuRoot;

    [SerializeField]
    UIButton btnProfile;

    [SerializeField]
    UIButton btnDetail;

    [SerializeField]
    UIProfile m_scrProfile;

    [SerializeField]
    GameObject goFrameBG;

    [SerializeField]
    UIButton btnAcceEquip;

    [SerializeField]
    UIButton btnSkin;

    [SerializeField]
    UIButton btnUnitFragmentDetail;

    /// <summary>
    /// These two colors tint labelGradePieceCount: the first when owned fragments meet the
    /// requirement, the second when they fall short.
    /// </summary>
    Color availableColor = new Color(151f / 255.0f, 234f / 255.0f, 1f, 1f);
    Color disableColor = new Color(234f / 255.0f, 53f / 255.0f, 72f / 255.0f, 1f);

    /// <summary>
    /// Set only by SetNeedFragmentCount. It decides whether EventGradeUp sends the request or opens
    /// the shortage popup, and whether the fragment icon is drawn empty.
    /// </summary>
    bool isAvailableGradeUp = true;
    /// <summary>
    /// Recomputed in the powerup refresh. It is false if any of the five required item icons
    /// reports itself unavailable.
    /// </summary>
    bool isAvailablePowerUp = true;
    /// <summary>
    /// Holds the ids of the power-up items owned in too small a number. EventPowerUp shows the
    /// first one in the shortage popup.
    /// </summary>
    List<int> m_listPowerUpLack = new List<int>();

    GameObject goHeaderUI = null;
    /// <summary>
    /// Points to the list icon that shows the selected unit, so CharLvUp can update its level. It
    /// is cleared when the recycle view reuses that icon for another unit.
    /// </summary>
    CharIcon selectedCharIcon = null;
    /// <summary>
    /// Holds the entry for the displayed unit. It may be a placeholder built in SortCharList with
    /// player_id 0.
    /// </summary>
    ListCharData selectedUnitData = null;
    /// <summary>
    /// Holds the 3D model component built by coLoadChar. It is released before a new one is built,
    /// and released again in OnExit.
    /// </summary>
    UnionActor selectedActor = null;

    GameObject goCharUI3D = null;
    Camera cameraCharUI3D = null;
    GameObject goLvUpEffect = null;
    GameObject goPowerUpEffect = null;

    /// <summary>
    /// Holds the open tab. SetMenu writes it, and RefreshScreen, coGetItemData and onSelectedUnit
    /// branch on it.
    /// </summary>
    MainMenu menuState;    

    /// <summary>
    /// Rebuilt by SortCharList. RefreshSortedList updates it in place, and list positions in it
    /// double as scroll item indexes and badge keys (index + 1).
    /// </summary>
    List<ListCharData> sortedCharList;
    
    Vector3[] menuPos;

    public GameObject goCenter;
    /// <summary>
    /// Holds the unit fragment item id last passed to SetNeedFragmentCount. EventGradeUp shows it
    /// in the shortage popup.
    /// </summary>
    int m_nCurGradeUpItemId = 0;

    /// <summary>
    /// Holds the unlock keys shown by coUnlockEventProcess. OnExit removes them from UnLockContent
    /// again, in case the coroutine stopped before its own removal step.
    /// </summary>
    List<string> deleteList;

    /// <summary>
    /// Wires every button callback and allocates the pooled icon arrays. This must happen before
    /// OnLoading or RefreshScreen index those arrays.
    /// </summary>
    private void Awake()
    {
        // Every menu toggle shares EventMenu, which finds the clicked tab by comparing
        // GameObjects.
        for ( int i = 0 ; i < toggleMenu.Length ; ++i )
            toggleMenu[i].SetEventOnClick(EventMenu);

        goExpItem = new GameObject[MaxExpItemCount];
        itemIcon = new ItemIcon[MaxExpItemCount];

        btnCharLvUp.SetEventOnClick(EventCharLvUp);

        goGradeItem = new GameObject[MaxGradeItemCount];
        gradeItemIcon = new ItemIcon[MaxGradeItemCount];

        btnGradeUp.SetEventOnClick(EventGradeUp);

        // Starting ids for the three grade exchange slots. The gradeup refresh overwrites each one
        // from table lookups that succeed.
        expGradeItemIds = new int[] {
            157,
            144,
            145
        };

        expItemIds = new int[MaxExpItemCount] { 20, 21, 22, 23, 24, 25 };

        goSkillItem = new GameObject[MaxSkillItemCount];
        skillItem = new SkillItem[MaxSkillItemCount];

        // The order matches skillScrollIcon: slot 0 uses RA_SkillScrollItemIndex and slot 1 uses
        // SkillScrollItemIndex.
        expSkillUserItemIds = new int[MaxSkillUseItemCount] { Singleton<TableManager>.Instance.RA_SkillScrollItemIndex, Singleton<TableManager>.Instance.SkillScrollItemIndex };

        goSkillScrollItem = new GameObject[MaxSkillUseItemCount];
        skillScrollIcon = new ItemIcon[MaxSkillUseItemCount];

        goPowerItem = new GameObject[MaxPowerItemCount];
        powerItemIcon = new ItemIcon[MaxPowerItemCount];

        // Only allocated here. The powerup refresh and setUnitBadgeCheck fill these arrays from
        // power_up rows.
        expPowerItemIds = new int[MaxPowerItemCount];
        expPowerItemCounts = new int[MaxPowerItemCount];
        btnPowerUp.SetEventOnClick(EventPowerUp);

        goEquipItem = new GameObject[MaxEquipCount];
        equipIcon2 = new EquipItemIcon[MaxEquipCount];
        expEquipIds = new int[MaxEquipCount];

        btnProfile.SetEventOnClick(EventProfile);
        btnDetail.SetEventOnClick(EventDetailState);
        btnAcceEquip.SetEventOnClick(EventAcceEquip);
        btnSkin.SetEventOnClick(EventSkin);
        btnUnitFragmentDetail.SetEventOnClick(EventUnitDetail);

        BackButton.SetEventOnClick(EventBack);

        // Writes five fixed positions, so toggleMenu needs at least five entries or this throws.
        menuPos = new Vector3[toggleMenu.Length];
        menuPos[0] = new Vector3(-415, 262);
        menuPos[1] = new Vector3(-258, 262);
        menuPos[2] = new Vector3(-100, 262);
        menuPos[3] = new Vector3(58, 262);
        menuPos[4] = new Vector3(216, 262);

        // Sized by the number of stat name labels. RefreshStatValue writes indexes 0 through 5, so
        // at least six labels are needed.
        arrStatValue_Cur = new int[labelStatName.Length];
        arrStatValue_Prev = new int[labelStatName.Length];

        // Applies the shared UI click sound to this screen's hierarchy, then gives the back button
        // the cancel sound instead.
        GlobalUtils.SetUISound(gameObject);
        BackButton.SoundCancel();
    }

    /// <summary>
    /// Fills the six stat captions in the same order RefreshStatValue fills arrStatValue_Cur. Index
    /// 1 uses a fixed "HP" string instead of a table lookup.
    /// </summary>
    void Start()
    {
        labelStatName[0].text = Singleton<TableManager>.Instance.systemstringList.GetRow("word_unit_power").str_ja;
        labelStatName[1].text = "HP";
        labelStatName[2].text = Singleton<TableManager>.Instance.systemstringList.GetRow("word_phy_att").str_ja;
        labelStatName[3].text = Singleton<TableManager>.Instance.systemstringList.GetRow("word_magic_att").str_ja;
        labelStatName[4].text = Singleton<TableManager>.Instance.systemstringList.GetRow("word_phy_def").str_ja;
        labelStatName[5].text = Singleton<TableManager>.Instance.systemstringList.GetRow("word_magic_def").str_ja;

        labelBtnAcceEquip.text = SystemString.Get("word_recommend_equip");
    }

    /// <summary>
    /// Computes the six displayed stats for the selected unit into arrStatValue_Cur and writes them
    /// to the labels. EndPowerUp compares these values against arrStatValue_Prev.
    /// </summary>
    public void RefreshStatValue()
    {
        if (selectedUnitData == null)
            return;

        // Each base stat adds the buff amount from GetAllBuffStatRate to the raw stat, then rounds
        // to an int. The derived values below are computed from these rounded numbers.
        int nStrength = (int)Math.Round(selectedUnitData.Unit.Strength + selectedUnitData.Unit.GetAllBuffStatRate(selectedUnitData.Unit.Strength, Buff_Status_Type.strength, Equipment_Buff_Stat.strength));
        int nIntelligence = (int)Math.Round(selectedUnitData.Unit.Intelligence + selectedUnitData.Unit.GetAllBuffStatRate(selectedUnitData.Unit.Intelligence, Buff_Status_Type.intelligence, Equipment_Buff_Stat.intelligence));
        int nHealth = (int)Math.Round(selectedUnitData.Unit.Health + selectedUnitData.Unit.GetAllBuffStatRate(selectedUnitData.Unit.Health, Buff_Status_Type.health, Equipment_Buff_Stat.health));
        int nAgility = (int)Math.Round(selectedUnitData.Unit.Agility + selectedUnitData.Unit.GetAllBuffStatRate(selectedUnitData.Unit.Agility, Buff_Status_Type.agility, Equipment_Buff_Stat.agility));

        // Index 0 is the stored total power, not a derived value, so buffs are not added to it
        // here.
        arrStatValue_Cur[0] = selectedUnitData.Unit.Data.total_power;
        arrStatValue_Cur[1] = selectedUnitData.Unit.GetCalcMaxHP(nStrength, nIntelligence, nHealth);
        // Each attack and defense value adds the facility buff percentage, rounded. For example, a
        // physical attack of 1200 with a facility buff of 5 gives 1200 + round(1200 × 0.05) =
        // 1260.
        arrStatValue_Cur[2] = selectedUnitData.Unit.GetCalcPhysicalAttack(nStrength) + (int)Math.Round(selectedUnitData.Unit.GetCalcPhysicalAttack(nStrength) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.pysical_offence) * 0.01f));
        arrStatValue_Cur[3] = selectedUnitData.Unit.GetCalcMagicalAttack(nIntelligence) + (int)Math.Round(selectedUnitData.Unit.GetCalcMagicalAttack(nIntelligence) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.magical_offence) * 0.01f));
        arrStatValue_Cur[4] = selectedUnitData.Unit.GetCalcPhysicalDefense(nStrength) + (int)Math.Round(selectedUnitData.Unit.GetCalcPhysicalDefense(nStrength) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.pysical_defence) * 0.01f));
        arrStatValue_Cur[5] = selectedUnitData.Unit.GetCalcMagicalDefense(nIntelligence) + (int)Math.Round(selectedUnitData.Unit.GetCalcMagicalDefense(nIntelligence) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.magical_defence) * 0.01f));

        // Null labels are skipped, but their values are still computed above.
        for (int i = 0; i < labelStatValue.Length; ++i)
        {
            if (labelStatValue[i] == null)
                continue;

            labelStatValue[i].text = arrStatValue_Cur[i].ToString();
        }
    }

    /// <summary>
    /// Current and previous stat snapshots with the same indexes as the labels. The previous
    /// snapshot lets EndPowerUp show only the increases.
    /// </summary>
    int[] arrStatValue_Cur;
    int[] arrStatValue_Prev;

    /// <summary>
    /// Copies the current stats into the previous snapshot. RefreshScreen calls it right after
    /// RefreshStatValue, so after a power-up EndPowerUp diffs new values against the state from
    /// before the request.
    /// </summary>
    public void SetPrevStatValue()
    {
        for (int i = 0; i < labelStatValue.Length; ++i)
        {
            if (labelStatValue[i] == null)
                continue;

            arrStatValue_Prev[i] = arrStatValue_Cur[i];
        }
    }

    /// <summary>
    /// Subscribes to the profile view's events and shows all menu roots. The profile starts
    /// stopped, so the normal menu layout is visible first.
    /// </summary>
    public override void OnEnter()
    {
        Debug.Log("OnEnter By CharInfoScreen");

        // OnExit removes these same handlers. Without the pairing, each visit would add another
        // copy of them.
        m_scrProfile.m_ActionUiEnable += OnEventProfileUiEnable;
        m_scrProfile.m_ActionExit += OnEventProfileExit;
        m_scrProfile.setStop();

        goChaMenuRoot.SetActive(true);
        goCommInfoRoot.SetActive(true);
        goSubMenuRoot.SetActive(true);
        goFrameBG.SetActive(true);


        BackButton.SetActive(true);
        goChaListRoot.SetActive(true);

        // At the end_scenario tutorial phase the screen opens straight into the profile, saves the
        // step and then moves on to MyPage by itself.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.end_scenario)
        {
            SetProfileUI(true);
            StartCoroutine(coTutorialEvent());
        }
    }

    /// <summary>
    /// Waits for the tutorial text box to load and advances the tutorial phase. After two seconds
    /// it fades to MyPage.
    /// </summary>
    private IEnumerator coTutorialEvent()
    {
        yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_start_13");
        MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
        yield return new WaitForSeconds(2.0f);

        FadeLoading.Process(MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync(ScreenState.MyPage));
    }

    /// <summary>
    /// Undoes what OnLoading and RefreshScreen set up: it clears unlock keys, returns pooled icons
    /// under the same prefab keys they were taken with, returns effects and the 3D root, and
    /// removes the profile handlers.
    /// </summary>
    public override void OnExit()
    {
        Debug.Log("OnExit By CharInfoScreen");

        // Removes the unlock entries already shown. This also covers the case where
        // coUnlockEventProcess did not reach its own removal step.
        if (deleteList != null)
        {
            for (int i = 0; i < deleteList.Count; ++i)
                MonoSingleton<ContentsDataProcess>.Instance.UnLockContent.Remove(deleteList[i]);
        }

        if (charScrollview != null)
            charScrollview.Destory();

        // Each pool Return uses the prefab path the icon was taken with, and the slot is nulled so
        // a later refresh does not return it twice.
        for (int i = 0; i < goEquipItem.Length; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EquipIcon", goEquipItem[i]);
            goEquipItem[i] = null;
        }
        for (int i = 0; i < goPowerItem.Length; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goPowerItem[i]);
            goPowerItem[i] = null;
        }
        for (int i = 0; i < goGradeItem.Length; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goGradeItem[i]);
            goGradeItem[i] = null;
        }
        for (int i = 0; i < goSkillItem.Length; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/SkillItem", goSkillItem[i]);
            goSkillItem[i] = null;
        }
        // Skill scroll slots are only filled once the skill tab has been opened, so empty slots
        // are skipped here.
        for (int i = 0; i < goSkillScrollItem.Length; ++i)
        {
            if (goSkillScrollItem[i] != null)
            {
                MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goSkillScrollItem[i]);
                goSkillScrollItem[i] = null;
            }
        }
        for (int i = 0; i < goExpItem.Length; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goExpItem[i]);
            goExpItem[i] = null;
        }

        // Reparents the background under this screen again. SetLayerArrangeForDetailCharView had
        // moved it under the bottom UI root.
        goBGRoot.transform.parent = transform;
        MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goLvUpEffect);
        MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goPowerUpEffect);

        if (goCharUI3D != null)
        {
            cameraCharUI3D = null;
            MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goCharUI3D);
        }
        if (selectedActor != null)
        {
            selectedActor.Release();
        }

        // Removes the handlers added in OnEnter.
        m_scrProfile.m_ActionUiEnable -= OnEventProfileUiEnable;
        m_scrProfile.m_ActionExit -= OnEventProfileExit;
    }

    /// <summary>
    /// Loads the 3D root and the two effects, builds the unit list, and chooses the unit and tab.
    /// It then loads the unit's model, opens the tab, sets the lighting, and starts the unlock
    /// popups.
    /// </summary>
    public override IEnumerator OnLoading()
    {
        // 완료 대기
        yield return new WaitForEndOfFrame();

        // The 3D root holds the camera that EndPowerUp uses for floating texts. When the root is
        // missing, cameraCharUI3D stays null.
        goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_CHAR");
        if (null != goCharUI3D)
        {
            cameraCharUI3D = goCharUI3D.GetComponentInChildren<Camera>();
        }

        // Each effect is loaded into the CHARUI3D layer and hidden. CharLvUp and EndPowerUp later
        // restart it by toggling it off and on.
        yield return StartCoroutine(MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync("Effect/common/ef_level_up.prefab", x =>
        {
            goLvUpEffect = x;
            goLvUpEffect.transform.localPosition = new Vector3(0, 0, 0);
            goLvUpEffect.SetLayerRecursively("CHARUI3D");
            goLvUpEffect.SetActive(false);
        }));

        yield return StartCoroutine(MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync("Effect/UI/ef_ability_up.prefab", x =>
        {
            goPowerUpEffect = x;
            goPowerUpEffect.transform.localPosition = new Vector3(0, 0, 0);
            goPowerUpEffect.SetLayerRecursively("CHARUI3D");
            goPowerUpEffect.SetActive(false);
        }));

        // The list must exist before a unit is chosen or the scroll view is sized.
        SortCharList();

        bool specificMenu = false;
        // When another screen passed a menu request, the tab index and the unit are parsed from
        // it. Otherwise the first owned unit is shown, and ScreenManager picks the tab.
        if (MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null)
        {
            int nMenuIndex = 0;
            int player_unit_id = 0;
            MonoSingletonDontDestroyed<GD>.Instance.ParseCharacterMenuString(ref nMenuIndex, ref player_unit_id);

            menuState = (MainMenu)nMenuIndex;

            // Looks up the requested unit by player unit id. If the lookup fails or the id is 0,
            // the first entry with a non-zero player_id is used instead.
            selectedUnitData = sortedCharList.Find(x => (x.Unit != null && x.Unit.Data.id == player_unit_id));

            if (selectedUnitData == null || player_unit_id == 0)
            {
                if (sortedCharList.Count > 0)
                {
                    for (int i = 0; i < sortedCharList.Count; ++i)
                    {
                        if (sortedCharList[i].Unit.Data.player_id != 0)
                        {
                            selectedUnitData = sortedCharList[i];
                            break;
                        }
                    }
                }
            }

            specificMenu = true;
        }
        else
        {
            // Placeholder entries with player_id 0 come first in the sorted list, so they are
            // skipped to reach the first owned unit.
            if (sortedCharList.Count > 0)
            {
                for (int i = 0; i < sortedCharList.Count; ++i)
                {
                    if (sortedCharList[i].Unit.Data.player_id != 0)
                    {
                        // 첫번째 유닛을 보여주자
                        selectedUnitData = sortedCharList[i];
                        break;
                    }
                }
            }
        }

        // The recycle view creates only the visible icons. EventListUpdate fills each one by its
        // list index.
        charScrollview.Init("UI/Prefab/Ico_CharaIcon", sortedCharList.Count, EventListUpdate, isRecycle: true);
        charScrollview.InitPosition();

        // If the list holds no owned unit, nothing is selected and no model is loaded.
        if (selectedUnitData != null)
        {
            yield return coLoadChar(selectedUnitData);
        }

        yield return new WaitForEndOfFrame();

        SetLayerArrangeForDetailCharView();
        // A requested tab is used as is. Otherwise ScreenManager.backMoveMenu chooses the tab from
        // the current menuState.
        var nMenu = (specificMenu == false) ? (int)MonoSingletonDontDestroyed<ScreenManager>.Instance.backMoveMenu((int)menuState) : (int)menuState;
        SetMenu(nMenu);

        // Clears every toggle and then sets only the chosen tab, so exactly one toggle shows as
        // active.
        for (int i = 0; i < toggleMenu.Length; ++i)
            toggleMenu[i].value = false;

        toggleMenu[nMenu].value = true;

        // Fixes the ambient light and the main light for viewing the model, whatever the previous
        // screen had set.
        RenderSettings.ambientLight = new Color(54f / 255f, 58f / 255f, 66f / 255f);
        var mainLight = GameObject.FindGameObjectWithTag("MainLight");
        if (mainLight != null)
        {
            var light = mainLight.GetComponent<Light>();
            if (light != null)
            {
                light.intensity = 1f;
                light.color = new Color(1f, 1f, 1f);
            }
        }


        // Runs in the background, so the unlock popups appear on top of the loaded screen.
        StartCoroutine(coUnlockEventProcess());

        // Scrolls the list to the selected unit only after the list has been initialized above.
        SetCharScrollViewStartPosition();
    }

    /// <summary>
    /// Shows one popup for each pending unlock that belongs to this screen (scene_id 3) and is one
    /// of the four growth content types. Each popup stays for four seconds. Afterwards the shown
    /// keys are removed, the header unlock markers are hidden and the last help article is opened.
    /// </summary>
    private IEnumerator coUnlockEventProcess()
    {
        int nHelpPostId = 0;
        var cUnLockEvent = MonoSingleton<ContentsDataProcess>.Instance.UnLockContent;
        // Reuses the field list, which OnExit also reads, and empties any keys left from an
        // earlier run.
        if(deleteList == null)
            deleteList = new List<string>();
        else deleteList.Clear();

        foreach (var cPair in cUnLockEvent.GCFreeIterator())
        {
            // Entries for other scenes are left untouched in UnLockContent.
            if (cPair.Value.scene_id == 3)
            {
                var eEventType = GD.ContentType.toEnum(cPair.Key);
                if (eEventType != ContentType.unit_skill
                    && eEventType != ContentType.unit_power
                    && eEventType != ContentType.unit_grade
                    && eEventType != ContentType.unit_equipment)
                    continue;

                // If ShowPopup returns null, the Set call is skipped. The popup is still closed
                // after the wait.
                var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContentRelease>(PopupType.ContentRelease);
                if (popup != null)
                    popup.Set(cPair.Value.content_unlock_desc);

                nHelpPostId = cPair.Value.help_post_id;

                if (deleteList == null)
                    deleteList = new List<string>();

                deleteList.Add(cPair.Key);

                // Popups are shown one after another, four seconds each. For example, two matching
                // unlocks take about eight seconds in total.
                yield return new WaitForSeconds(4f);

                popup.ClosePopup();
            }
        }

        // Keys are collected during the walk and removed only after it finishes.
        if(deleteList != null)
        {
            for (int i = 0; i < deleteList.Count; ++i)
                cUnLockEvent.Remove(deleteList[i]);

            // Hides every unlock marker in the header once the matching unlocks have been shown.
            for (int i = 0; i < MonoStaticUI<UIStaticHeader>.Instance.goUnLockMenu.Length; ++i)
                MonoStaticUI<UIStaticHeader>.Instance.goUnLockMenu[i].SetActive(false);
        }

        // Only the help post id of the last unlock shown is opened. An id of 0 opens nothing.
        if (nHelpPostId > 0)
        {
            GLink.sharedInstance().executeArticle(nHelpPostId);
        }
    }

    private void SetContentsMenuLock()
    {
        int unlockLevel = 0;

        //레벨
        unlockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_level));
        if (unlockLevel > 0)
        {
            goMenuLock[0].SetActive(true);
            labelMenuLock[0].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), unlockLevel);
        }
        else
        {
            goMenuLock[0].SetActive(false);
        }

        unlockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_skill));
        //스킬
        if (unlockLevel > 0)
        {
            goMenuLock[1].SetActive(true);
            labelMenuLock[1].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), unlockLevel);
        }
        else
        {
            goMenuLock[1].SetActive(false);
        }

        //성급
        unlockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_grade));
        if (unlockLevel > 0)
        {
            goMenuLock[2].SetActive(true);
            labelMenuLock[2].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), unlockLevel);
        }
        else
        {
            goMenuLock[2].SetActive(false);
        }

        //각성
        unlockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_power));
        if (unlockLevel > 0)
        {
            goMenuLock[3].SetActive(true);
            labelMenuLock[3].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), unlockLevel);
        }
        else
        {
            goMenuLock[3].SetActive(false);
        }

        //장비
        unlockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_equipment));
        if (unlockLevel > 0)
        {
            goMenuLock[4].SetActive(true);
            labelMenuLock[4].text = SB.FormatStr(SystemString.Get("label_menu_unlock"), unlockLevel);
        }
        else
        {
            goMenuLock[4].SetActive(false);
        }
    }

    /// <summary>
    /// While the profile view is playing for an owned unit (type 1), Back closes the profile and
    /// restores the menus. Otherwise it leaves the screen.
    /// </summary>
    void EventBack(GameObject go)
    {
        if (m_scrProfile.isPlay && selectedUnitData.type == 1)
        {
            m_scrProfile.setStop();

            OnEventProfileExit();
            return;
        }

        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen();
    }

    #region UNIT LOAD
    /// <summary>
    /// Replaces the displayed model. The old actor is released and destroyed, and a new GameObject
    /// with a UnionActor is initialized from the unit's data. When isProfile is set and the profile
    /// is playing, the profile is set up again with the new actor.
    /// </summary>
    private IEnumerator coLoadChar(ListCharData data, bool isProfile = false)
    {
        // The previous actor is destroyed before the new one exists, so selectedActor points to a
        // destroyed object until Initialize finishes.
        if (selectedActor != null)
        {
            selectedActor.Release();
            Destroy(selectedActor.gameObject);
        }
        // The object name includes unit_id, which keeps models of different units apart in the
        // hierarchy.
        var obj = new GameObject("Char3D:" + data.Unit.Data.unit_id);
        var actor = obj.AddComponent<UnionActor>();
        yield return actor.Initialize(data.Unit);
        actor.SetCharUIScreen(true);
        actor.VisibleLabel(false);

        selectedActor = actor;

        SetLayerArrangeForDetailCharView();

        // SetProfileUI may have called setUp with the old actor. This second setUp hands the
        // profile the model that has just been built.
        if (isProfile && m_scrProfile.isPlay == true)
            m_scrProfile.setUp(selectedUnitData, selectedActor.gameObject, goCharUI3D);
    }

    /// <summary>
    /// Moves the background under the bottom UI root and puts both it and the bottom camera on the
    /// GUI_BOTTOM layer, so the bottom camera draws it behind the model.
    /// </summary>
    void SetLayerArrangeForDetailCharView()
    {
        // 리소스
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetLayerRecursively("GUI_BOTTOM");
        goBGRoot.SetLayerRecursively("GUI_BOTTOM");

        MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, goBGRoot);

        // Turning the camera object off and on runs its disable and enable handling again after
        // the new child and layers are in place.
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
        MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
    }

    void SetSceneLightSetting()
    {
        GameObject goTempCam = new GameObject("UILight");

        Light sceneLight = goTempCam.AddComponent<Light>();
        sceneLight.type = LightType.Directional;

        sceneLight.intensity = 1.2f;
        sceneLight.color = new Color(200f / 255f, 200f / 255f, 200f / 255f);
        sceneLight.cullingMask = (int)LayerMask.GetMask("CHARUI3D");
    }

    #endregion
    #region DETAIL DATA
    /// <summary>
    /// Fills the shared header for the selected unit: name, level, class, role, fealty, exp bar,
    /// power and grade badges and sub-grade icons.
    /// </summary>
    void SetDetailData()
    {
        // Stores the unit's player id in ScreenManager.objSend, the same slot EventAcceInven fills
        // before changing screens.
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objSend = selectedUnitData.Unit.Data.id;

        master_unitRow unitData = Singleton<TableManager>.Instance.unitList.GetRow(selectedUnitData.Unit.Data.unit_id);

        string name = string.Empty;
        // 이름		
        name = unitData.name_ja;

        labelName.text = name;

        // 레벨
        labelLv.text = selectedUnitData.Unit.Data.level.ToString();

        // 클래스
        class_upRow classData = Singleton<TableManager>.Instance.class_upList.GetRow(selectedUnitData.Unit.Data.class_id);

        // Class toggle states are zero-based, so a class_level of 1 maps to state 0.
        if (classData != null)
            toggleClass.SetToggleState(classData.class_level - 1);

        // 종족
        master_unit_role_typeRow roleData = Singleton<TableManager>.Instance.unit_role_typeList.GetRow(unitData.unit_role_type_id);
        labelTribe.text = roleData != null ? roleData.name_ja : string.Empty;

        int sub_grade = selectedUnitData.Unit.Data.sub_grade - 1;
        if (sub_grade < 0)
            sub_grade = 0;

        // 충성도
        labelFealty.text = SB.Add(selectedUnitData.Unit.Data.fealty).ToString();

        // Exp 표시
        master_unit_expRow nextLevelData = Singleton<TableManager>.Instance.unit_expList.GetRow(selectedUnitData.Unit.Data.level + 1);
        // Exp is shown relative to the current level's threshold. When no row exists for the next
        // level, the raw exp is shown with a full bar.
        if (nextLevelData != null)
        {
            labelExpValue.text = SB.FormatStr(SystemString.Get("label_next_exp_value"), selectedUnitData.Unit.Data.exp, nextLevelData.threshold_exp);

            long preExp = 0;
            master_unit_expRow preLevelData = Singleton<TableManager>.Instance.unit_expList.GetRow(selectedUnitData.Unit.Data.level);
            if (preLevelData != null)
            {
                preExp = preLevelData.threshold_exp;
            }
            long nextExp = nextLevelData.threshold_exp - preExp;
            long curExp = selectedUnitData.Unit.Data.exp - preExp;
            // For example, a level 5 threshold of 100, a level 6 threshold of 250 and an exp of
            // 160 give (160 − 100) / (250 − 100) = 0.4.
            float value = (float)curExp / (float)nextExp;

            sliderExp.value = value;
        }
        else
        {
            // Without a next-level row the unit is treated as capped, so only the raw exp is shown
            // and the bar is full.
            labelExpValue.text = SB.Str(selectedUnitData.Unit.Data.exp);
            sliderExp.value = 1;
        }

        string powerColor = string.Empty;
        int powerLevel = 0;
        int gradecolor = 0;

        // When the unit has no current power level row, powerColor stays empty and powerLevel
        // stays 0, which hides the level badge below.
        if (selectedUnitData.Unit.GetCurrentPowerLevel() != null)
        {
            GD.GetPowerColor_Level(selectedUnitData.Unit.GetCurrentPowerLevel().icon_color, ref powerColor, ref powerLevel);
        }

        // Maps the power color name to the background toggle state.
        gradecolor = GD.GetGradeColorIndex( powerColor );

        // A power level of 0 hides the level badge. Otherwise the toggle state is the level minus
        // one.
        if (powerLevel == 0)
        {
            toggleAbilityLevel.gameObject.SetActive(false);
        }
        else
        {
            toggleAbilityLevel.gameObject.SetActive(true);

            toggleAbilityLevel.SetToggleState(powerLevel - 1);
        }

        // Rarity and star color are reset to 0 first and then overwritten by the block that
        // follows.
        toggleAbilityBg.SetToggleState(gradecolor);
        toggleRarity.SetToggleState(0);
        toggleStarColor.SetToggleState(0);

        {
            // Rarity states are zero-based, so grade 1 maps to state 0. The star color comes from
            // GetSubGradeColor for the current grade and sub grade.
            toggleRarity.SetToggleState(selectedUnitData.Unit.Data.grade - 1);
            toggleStarColor.SetToggleState(MonoSingletonDontDestroyed<GD>.Instance.GetSubGradeColor(selectedUnitData.Unit.Data.grade, selectedUnitData.Unit.Data.sub_grade));
        }

        List<master_gradeRow> cGradeList = null;
        // A grade with N rows gets N − 1 sub-grade icons. All icons are hidden first, so icons
        // left over from a unit with more sub grades do not stay visible.
        if (Singleton<TableManager>.Instance.gradeDictionary.TryGetValue(selectedUnitData.Unit.Data.grade, out cGradeList))
        {
            if (cGradeList.Count > 0)
            {
                for (int i = 0; i < toggleSubGradeIcon.Length; ++i)
                    toggleSubGradeIcon[i].SetActive(false);

                // Icon i is enabled and colored when sub_grade − 1 > i. For example, with 4 grade
                // rows three icons are shown, and sub_grade 3 lights icons 0 and 1 while icon 2
                // stays dim.
                for (int i = 0; i < cGradeList.Count - 1; ++i)
                {
                    toggleSubGradeIcon[i].SetActive(true);

                    if (selectedUnitData.Unit.Data.sub_grade - 1 > i)
                    {
                        toggleSubGradeIcon[i].enabled = true;
                        toggleSubGradeIcon[i].SetToggleState(MonoSingletonDontDestroyed<GD>.Instance.GetSubGradeColor(selectedUnitData.Unit.Data.grade, selectedUnitData.Unit.Data.sub_grade));
                    }
                    else
                    {
                        toggleSubGradeIcon[i].enabled = false;
                    }
                }
            }
        }
    }
    #endregion
    #region EXP ITEM
    /// <summary>
    /// Tap handler for an owned exp item. It runs one use step (_bIsLoop false) under the loading
    /// overlay.
    /// </summary>
    void UseExpItem(ItemBase item)
    {
        TransparentLoading.Process(true, coUseExpItem(item,false));
    }

    /// <summary>
    /// Hold handler for an owned exp item. It runs coUseExpItem in loop mode, so uses repeat until
    /// the press is released, the pointer leaves the icon, items run out or the level cap is hit.
    /// </summary>
    void UseRelayExpItem(ItemBase item)
    {
        TransparentLoading.Process(false, coUseExpItem(item,true));
    }

    /// <summary>
    /// Previews exp item use on the client. Each step adds EffectValue to a local exp copy, raises
    /// the level when a threshold is crossed, and updates the labels, bar and icon count. The
    /// server gets a single request with the total count at the end.
    /// </summary>
    IEnumerator coUseExpItem(ItemBase _cItem, bool _bIsLoop = true)
    {
        m_bIsUesExp = true;

        ItemIcon scrSelectIcon = null;

        // Finds the icon that shows this item so its count can go down with each use. It is
        // matched by ItemIndex.
        for (int i = 0; i < itemIcon.Length; ++i)
        {
            if (itemIcon[i].Item == null)
                continue;

            if (itemIcon[i].Item.ItemIndex == _cItem.ItemIndex)
            {
                scrSelectIcon = itemIcon[i];
                break;
            }
        }

        int nUseCount = 0;

        // 사용하려는 갯수 및 아이템 종류로 서버에 요청해서 사용하게 합니다.

        int nItemCount = _cItem.Count;

        // Level, exp and item count are local copies. The unit data and the inventory change only
        // after the server request made at the end.
        int level = selectedUnitData.Unit.Data.level;
        long exp = selectedUnitData.Unit.Data.exp;

        // Remembers what the pointer was over when the run started. Each step requires the same
        // hovered object, so dragging off the icon stops the run.
        var hoverObj = UICamera.hoveredObject;

        // Delay between uses: it starts at 0.3 s and drops by 0.015 s per use, down to a floor of
        // 0.02 s. For example, after 18 uses it is 0.03 s, and at the 19th it would be 0.015 s, so
        // it is clamped to 0.02 s.
        float fMinDelay = 0.02f;
        float fAccDelay = 0.015f;
        float fCurDelay = 0.3f;

        bool failed = false;

        bool isLvup = false;

        while (true)
        {
            // When the unit is already at or above the account level, a use that would reach the
            // next threshold is refused before anything is spent. For example, with an account
            // level of 20, a unit level of 20, exp 4900, a threshold of 5000 and an item worth
            // 200, the check blocks the use.
            if (MonoSingleton<AccountManager>.Instance.MyPageData.level <= level)
            {
                master_unit_expRow cNextExp = Singleton<TableManager>.Instance.unit_expList.GetRow(level + 1);

                if (exp + _cItem.EffectValue >= cNextExp.threshold_exp && nItemCount > 0)
                {
                    MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_unit_levelup_error"));
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("not_decide");
                    break;
                }
            }

            if (nItemCount <= 0)
                break;

            // If the pointer moved to another object, the else branch ends the loop without using
            // an item.
            if (hoverObj == UICamera.hoveredObject)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("get_exprience");

                master_unit_expRow cNextExp = Singleton<TableManager>.Instance.unit_expList.GetRow(level + 1);
                exp += _cItem.EffectValue;

                // Crossing the threshold raises the local level and plays the level-up effect. If
                // the new level passes the account level, the message is shown and m_bIsUesExp is
                // cleared, so the loop stops after this use.
                if (exp >= cNextExp.threshold_exp)
                {
                    ++level;

                    // The level is still raised and counted in this case. The server request at
                    // the end includes this use.
                    if (MonoSingleton<AccountManager>.Instance.MyPageData.level < level)
                    {
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_unit_levelup_error"));
                        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("not_decide");
                        m_bIsUesExp = false;
                    }

                    cNextExp = Singleton<TableManager>.Instance.unit_expList.GetRow(level + 1);

                    CharLvUp(level);
                    isLvup = true;

                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play("ui_level_up");
                }
                else if (exp + _cItem.EffectValue >= cNextExp.threshold_exp)
                {
                    // Warns one use in advance, when the next use would cross a threshold the
                    // account level does not allow, and stops the loop after this use.
                    if (MonoSingleton<AccountManager>.Instance.MyPageData.level < level + 1)
                    {
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_unit_levelup_error"));
                        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("not_decide");
                        m_bIsUesExp = false;
                    }
                }

                // Redraws the header from the local values, with the same relative bar formula
                // that SetDetailData uses.
                labelLv.text = level.ToString();
                labelExpValue.text = SB.FormatStr(SystemString.Get("label_next_exp_value"), exp, cNextExp.threshold_exp);

                master_unit_expRow cCurExp = Singleton<TableManager>.Instance.unit_expList.GetRow(level);
                long curLvExp = 0;
                if (cCurExp != null)
                {
                    curLvExp = cCurExp.threshold_exp;
                }
                // The bar is filled relative to the current level's threshold. When no row exists
                // for the current level, the base is 0.
                long nDummyExp = exp - curLvExp;
                long lDummyMaxExp = cNextExp.threshold_exp - curLvExp;
                sliderExp.value = (float)nDummyExp / (float)lDummyMaxExp;

                ++nUseCount;
                --nItemCount;

                scrSelectIcon.SetCount(nItemCount);
                scrSelectIcon.setEffectEnable(true);

                if (m_bIsUesExp == false)
                    break;

                // The wait comes after the use, so even a single tap (_bIsLoop false) waits 0.3 s
                // before the request is sent.
                yield return new WaitForSeconds(fCurDelay);

                fCurDelay -= fAccDelay;
                if (fCurDelay <= fMinDelay)
                    fCurDelay = fMinDelay;
            }
            else
                break;

            // In single-use mode the loop ends here, after one use and its wait.
            if (_bIsLoop == false)
                break;
        }

        // A level-up during the run plays a randomly chosen power-up voice line of the unit, if it
        // has one.
        if (isLvup)
        {
            unit_voiceRow cVoice = Singleton<TableManager>.Instance.unit_voiceList.GetRow(selectedUnitData.Unit.Data.unit_id);
            if (cVoice != null)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(cVoice.voice_powerup_001, cVoice.voice_powerup_002, cVoice.voice_powerup_003));
            }
        }

        m_bIsUesExp = false;

        // The "not enough item" popup appears only if more than one item was used and the stack
        // ran out.
        if(nUseCount > 1 && nItemCount == 0)
        {
            UIPopup_NotEnoughItem cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem);
            if (cPopup != null)
                cPopup.Set(_cItem);            

            MonoSingletonDontDestroyed<SoundManager>.Instance.Play("not_decide");
        }

        // Sends the batched use as one request, built from the item index and the total count used
        // by GD.ItemStr. If nothing was used, no request is sent.
        if(failed == false && nUseCount > 0)
            TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitUseExpItem(selectedUnitData.Unit.Data.id, GD.ItemStr(_cItem.ItemIndex, nUseCount), onLvUp));
    }

    /// <summary>
    /// Callback for the exp item request. It plays one of the unit's three power-up voice lines and
    /// ignores the level-up flag.
    /// </summary>
    void onLvUp(bool lvup)
    {
        unit_voiceRow cVoice = Singleton<TableManager>.Instance.unit_voiceList.GetRow(selectedUnitData.Unit.Data.unit_id);
        if (cVoice != null)
        {
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(cVoice.voice_powerup_001, cVoice.voice_powerup_002, cVoice.voice_powerup_003));
        }
    }

    /// <summary>
    /// Callback from the level-up popup. It plays the level-up effect and sound with the unit's
    /// stored level, then the voice line.
    /// </summary>
    void onLvUp2(bool _bIsUp)
    {
        CharLvUp();
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("ui_level_up");
        onLvUp(_bIsUp);
    }

    /// <summary>
    /// Press-up handler for held exp icons. Clearing the flag ends coUseExpItem after its current
    /// use.
    /// </summary>
    void UseExpItemPressUp()
    {
        m_bIsUesExp = false;
	}
    #endregion
    #region Buy
    /// <summary>
    /// Tap handler for exp items the player doesn't own. It opens the not-enough-item popup for
    /// that id.
    /// </summary>
    void BuyExpItem( int id )
    {
        Debug.Log( "BuyExpItem:" + id );

        UIPopup_NotEnoughItem cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem);
        if (cPopup != null)
            cPopup.Set(id);
    }

    #endregion

    /// <summary>
    /// Redraws the whole screen for the selected unit. It re-links list entries to fresh unit data,
    /// recomputes stats, header and badges, then rebuilds the open tab's pooled icons. It is run
    /// after every item fetch, tab change, unit change and growth action.
    /// </summary>
    public IEnumerator RefreshScreen()
    {
        // Replaces the UnitData references in sortedCharList with the current ones, so the reads
        // below see server updates.
        RefreshSortedList();

        // Computes stats and snapshots them in that order. After this the previous and current
        // snapshots match, and EndPowerUp's diff shows only what changed since this refresh.
        RefreshStatValue();
        SetPrevStatValue();

        SetDetailData();

        // Resets all menu lamps before setUnitBadgeCheck lights the ones that apply.
        setMenuBadgeInit();
        setUnitBadgeCheck();

        // Re-finds the selected entry by player unit id, so it points at the list entry holding
        // the refreshed data.
        if (selectedUnitData != null)
        {
            selectedUnitData = sortedCharList.Find(x => (x.Unit != null && x.Unit.Data.id == selectedUnitData.Unit.Data.id));
        }

        switch (menuState)
        {
            // Level tab: returns the old exp icons to the pool and draws six new ones.
            case MainMenu.levelup:
                // 아이템 초기화
                for (int i = 0; i < goExpItem.Length; ++i)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goExpItem[i]);
                    goExpItem[i] = null;
                }

                // Owned items get tap (single use), hold (repeated use) and press-up handlers and
                // full color. Items not owned are grayed, and a tap on them opens the shortage
                // popup. Ids with no item table row leave the icon unset.
                for (int i = 0; i < 6; ++i)
                {
                    goExpItem[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmExpItemRoot[i]);
                    itemIcon[i] = goExpItem[i].GetComponent<ItemIcon>();

                    master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(expItemIds[i]);
                    if (item != null)
                    {
                        ItemBase cItme = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expItemIds[i]);

                        // An item object with a count of 0 is treated like a missing item and gets
                        // the buy path.
                        if (cItme != null && cItme.Count > 0)
                        {
                            yield return itemIcon[i].SetAsync(cItme, UseExpItem, UseRelayExpItem);
                            itemIcon[i].setPressUpEvent(() => UseExpItemPressUp());
                            itemIcon[i].setGrayScale(false);
                        }
                        else
                        {
                            // The id-based SetAsync overload draws the icon with no inventory
                            // entry, and BuyExpItem is its tap handler.
                            yield return itemIcon[i].SetAsync(expItemIds[i], BuyExpItem);
                            itemIcon[i].setGrayScale(true);
                        }
                    }
                }

                if (charScrollview != null)
                    charScrollview.RefreshItems();

                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_level));
                break;
            // Skill tab: returns the six skill items and the two scroll icons to the pool and
            // rebuilds them.
            case MainMenu.skillup:
                for (int i = 0; i < goSkillItem.Length; ++i)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/SkillItem", goSkillItem[i]);
                }

                for (int i = 0; i < goSkillScrollItem.Length; ++i)
                {
                    if (goSkillScrollItem[i] != null)
                    {
                        MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goSkillScrollItem[i]);
                        goSkillScrollItem[i] = null;
                    }
                }

                int skill_id;
                int skill_lv;

                // Each skill slot reads its skill id and level from the unit's numbered fields.
                // Slot i shows skill_id_i and level_i and receives i + 1 as its position.
                for (int i = 0; i < MaxSkillItemCount; ++i)
                {
                    goSkillItem[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/SkillItem", tsmSkillRoot[i]);
                    skillItem[i] = goSkillItem[i].GetComponent<SkillItem>();

                    skill_id = 0;
                    skill_lv = 0;

                    switch (i)
                    {
                        case 0: skill_id = selectedUnitData.Unit.Data.skill_id_0; skill_lv = selectedUnitData.Unit.Data.level_0; break;
                        case 1: skill_id = selectedUnitData.Unit.Data.skill_id_1; skill_lv = selectedUnitData.Unit.Data.level_1; break;
                        case 2: skill_id = selectedUnitData.Unit.Data.skill_id_2; skill_lv = selectedUnitData.Unit.Data.level_2; break;
                        case 3: skill_id = selectedUnitData.Unit.Data.skill_id_3; skill_lv = selectedUnitData.Unit.Data.level_3; break;
                        case 4: skill_id = selectedUnitData.Unit.Data.skill_id_4; skill_lv = selectedUnitData.Unit.Data.level_4; break;
                        case 5: skill_id = selectedUnitData.Unit.Data.skill_id_5; skill_lv = selectedUnitData.Unit.Data.level_5; break;
                    }

                    skillItem[i].Set(selectedUnitData.Unit, skill_id, skill_lv, i + 1);
                }

                //Item1
                goSkillScrollItem[0] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmSkillScrollRoot[0]);
                // Both scroll icons are drawn from the item id with a count of 0 and no frame. The
                // owned amounts appear in labelSkillItem1 and labelSkillItem2 instead.
                skillScrollIcon[0] = goSkillScrollItem[0].GetComponent<ItemIcon>();

                master_itemRow itemRow = Singleton<TableManager>.Instance.itemList.GetRow(Singleton<TableManager>.Instance.RA_SkillScrollItemIndex);
                if (itemRow != null)
                {
                    yield return skillScrollIcon[0].SetAsync((int)itemRow.id, null);
                    skillScrollIcon[0].SetCount(0);
                    skillScrollIcon[0].SetActiveFrame(false);
                }

                // Item2
                goSkillScrollItem[1] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmSkillScrollRoot[1]);
                skillScrollIcon[1] = goSkillScrollItem[1].GetComponent<ItemIcon>();

                itemRow = Singleton<TableManager>.Instance.itemList.GetRow(Singleton<TableManager>.Instance.SkillScrollItemIndex);
                if (itemRow != null)
                {
                    yield return skillScrollIcon[1].SetAsync((int)itemRow.id, null);
                    skillScrollIcon[1].SetCount(0);
                    skillScrollIcon[1].SetActiveFrame(false);
                }

                // A missing inventory entry shows "0". Otherwise the owned count is shown.
                ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expSkillUserItemIds[0]);
                labelSkillItem1.text = (cItem == null) ? "0" : SB.Add(cItem.Count).ToString();

                cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expSkillUserItemIds[1]);
                labelSkillItem2.text = (cItem == null) ? "0" : SB.Add(cItem.Count).ToString();

                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_skill));
                break;
            // Grade tab: rebuilds the unit fragment icon and the three exchange item icons, and
            // recomputes the fragment counter and isAvailableGradeUp.
            case MainMenu.gradeup:

                if (charScrollview != null)
                    charScrollview.RefreshItems();

                if (goGradePieceItem != null)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goGradePieceItem);
                    goGradePieceItem = null;
                }
                for (int i = 0; i < goGradeItem.Length; ++i)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goGradeItem[i]);
                }

                master_itemRow row = null;
                List<master_itemRow> rowList = null;
                // 조각
                if (Singleton<TableManager>.Instance.itemEffectTypeList.TryGetValue(GD.ItemEffectType.toStr(Item_EffectType.all_around_fragment), out rowList))
                {
                    // When the all-around fragment list exists but is empty, slot 0 becomes 0. The
                    // item table then has no row for it, so its icon stays unset.
                    if (rowList.Count > 0)
                    {
                        expGradeItemIds[0] = (int)rowList[0].id;
                    }
                    else
                    {
                        expGradeItemIds[0] = 0;
                    }
                }

                // 성급
                if (Singleton<TableManager>.Instance.grade_fragmentList.TryGetValue(selectedUnitData.Unit.Data.grade, out row))
                {
                    // The grade and class slots change only when their lookup succeeds, so a
                    // failed lookup keeps the previous id.
                    expGradeItemIds[1] = (int)row.id;
                }
                // 클래스
                if (Singleton<TableManager>.Instance.class_fragmentList.TryGetValue(selectedUnitData.Unit.Data.class_id, out row))
                {
                    expGradeItemIds[2] = (int)row.id;
                }

                // 조각 아이템
                int nUnitFragmentItemId = 0;
                if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(selectedUnitData.Unit.Data.unit_id, out row))
                {
                    nUnitFragmentItemId = (int)row.id;
                }

                // Must run before the fragment icon is drawn, because it sets isAvailableGradeUp,
                // which decides below whether that icon is drawn empty.
                SetNeedFragmentCount(nUnitFragmentItemId);

                goGradePieceItem = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmGradePieceRoot);
                gradePieceItemIcon = goGradePieceItem.GetComponent<ItemIcon>();
                // Tapping the fragment icon opens the how-to-get popup only while the grade-up is
                // unavailable. A long tap always opens the item detail.
                yield return gradePieceItemIcon.SetAsync(nUnitFragmentItemId, onSelectedGradeUnitFragment);
                gradePieceItemIcon.SetActiveCount(false);
                gradePieceItemIcon.SetLongTabCallback(Singleton<GlobalUtils>.Instance.cbTabItemDetail);

                // An empty fragment icon shows that the requirement is not met.
                if (!isAvailableGradeUp)
                    gradePieceItemIcon.SetEmpty(true);

                // Every exchange icon uses ExchangeItem. Owned items go to the ItemBase overload
                // (exchange popup) and items not owned to the int overload (shortage popup).
                for (int i = 0; i < MaxGradeItemCount; ++i)
                {
                    goGradeItem[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmGradeRoot[i]);
                    gradeItemIcon[i] = goGradeItem[i].GetComponent<ItemIcon>();

                    master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(expGradeItemIds[i]);
                    if (item != null)
                    {
                        ItemBase cItme = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expGradeItemIds[i]);

                        // The count is written again with the extra flags, so the exchange slot
                        // shows how many are owned, including 0.
                        if (cItme != null && cItme.Count > 0)
                        {
                            yield return gradeItemIcon[i].SetAsync(cItme, ExchangeItem);
                            gradeItemIcon[i].SetCount(cItme.Count, false, true);
                        }
                        else
                        {
                            yield return gradeItemIcon[i].SetAsync(expGradeItemIds[i], ExchangeItem);
                            gradeItemIcon[i].SetCount(0, false, true);
                        }
                    }
                }

                // A lock level above 0 means the content is still locked. The button overlay then
                // shows the unlock level.
                int nLockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_grade));
                if (nLockLevel > 0)
                {
                    goGradeButtonLock.SetActive(true);
                    labelGradeButtonLock.text = SB.FormatStr(SystemString.Get("label_menu_unlock_oneline"), nLockLevel);
                }
                else
                {
                    goGradeButtonLock.SetActive(false);
                }

                if (charScrollview != null)
                    charScrollview.RefreshItems();
                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_grade));

                break;
            // Power tab: loads the current power_up row's five required items with their counts
            // and checks the inventory against them.
            case MainMenu.powerup:
                for (int i = 0; i < goPowerItem.Length; ++i)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goPowerItem[i]);
                }
                // 각성도 아이템 표시

                master_power_upRow powerRow = selectedUnitData.Unit.GetCurrentPowerLevel();
                // When the unit has no current power level row, no icons are drawn and
                // isAvailablePowerUp keeps its last value.
                if (powerRow != null)
                {
                    // The level-cap hint gets a color prefix: the first one while the account
                    // level is below level_cap, white once it is reached.
                    string prefixNeedLv = "[ff6868]";

                    if (MonoSingleton<AccountManager>.Instance.MyPageData.level >= powerRow.level_cap)
                    {
                        prefixNeedLv = "[ffffff]";
                    }

                    labelPowerUpText.text = SB.Str(prefixNeedLv, SB.FormatStr(Singleton<TableManager>.Instance.systemstringList.GetRow("powerup_text2").str_ja, powerRow.level_cap));

                    // The slot order (ether, power, technique, heart, intellect) matches
                    // tsmPowerRoot and the badge check in setUnitBadgeCheck.
                    expPowerItemIds[0] = powerRow.use_ether_item_id;
                    expPowerItemCounts[0] = powerRow.use_ether;

                    expPowerItemIds[1] = powerRow.use_power_item_id;
                    expPowerItemCounts[1] = powerRow.use_power_count;

                    expPowerItemIds[2] = powerRow.use_technique_item_id;
                    expPowerItemCounts[2] = powerRow.use_technique_count;

                    expPowerItemIds[3] = powerRow.use_heart_item_id;
                    expPowerItemCounts[3] = powerRow.use_heart_count;

                    expPowerItemIds[4] = powerRow.use_intellect_item_id;
                    expPowerItemCounts[4] = powerRow.use_intellect_count;

                    // Reset before the loop, so each refresh rebuilds availability and the
                    // shortage list from scratch.
                    isAvailablePowerUp = true;
                    m_listPowerUpLack.Clear();

                    for (int i = 0; i < MaxPowerItemCount; ++i)
                    {
                        goPowerItem[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmPowerRoot[i]);
                        powerItemIcon[i] = goPowerItem[i].GetComponent<ItemIcon>();
                        master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(expPowerItemIds[i]);
                        if (item != null)
                        {
                            Debug.Log(i + "," + expPowerItemCounts[i]);

                            powerItemIcon[i].SetNeedCount(expPowerItemCounts[i]);

                            ItemBase cItme = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expPowerItemIds[i]);
                            // Three cases: owned but too few (drawn with the owned count, tapping
                            // an empty slot shows its source, and it is added to the shortage
                            // list); owned enough (tap shows info, long tap shows detail); not
                            // owned (empty icon, added to the shortage list).
                            if (cItme != null && cItme.Count > 0)
                            {
                                // For example, owning 3 of an item when 5 are needed lands here,
                                // and the item id goes into m_listPowerUpLack.
                                if (cItme.Count < expPowerItemCounts[i])
                                {
                                    yield return powerItemIcon[i].SetAsync(cItme);
                                    powerItemIcon[i].cbEmptyItem = ViewItemInfo;
                                    m_listPowerUpLack.Add((int)item.id);
                                }   
                                else
                                {
                                    yield return powerItemIcon[i].SetAsync(cItme, ViewItemInfo);
                                    powerItemIcon[i].SetLongTabCallback(Singleton<GlobalUtils>.Instance.cbTabItemDetail);
                                }
                            }
                            else
                            {
                                // With no inventory entry the icon is drawn from the id, and
                                // tapping it opens the how-to-get popup.
                                yield return powerItemIcon[i].SetAsync(expPowerItemIds[i], ViewItemInfo);                                
                                powerItemIcon[i].SetEmpty(true);
                                m_listPowerUpLack.Add((int)item.id);
                            }

                            // Availability is read from the icon after SetNeedCount and SetAsync.
                            // One unavailable icon blocks the power-up.
                            if (!powerItemIcon[i].isAvailable())
                                isAvailablePowerUp = false;
                        }
                    }
                }

                // The lock overlay for the power button works the same way as the grade button
                // lock.
                int nPowerLockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_power));
                if (nPowerLockLevel > 0)
                {
                    goPowerButtonLock.SetActive(true);
                    labelPowerButtonLock.text = SB.FormatStr(SystemString.Get("label_menu_unlock_oneline"), nPowerLockLevel);
                }
                else
                {
                    goPowerButtonLock.SetActive(false);
                }

                if (charScrollview != null)
                    charScrollview.RefreshItems();

                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_power));

                break;
            // Equipment tab: sets the lock overlay and starts the equipment list fetch. The icons
            // are built later by coSetEquipmentList, not inside this refresh.
            case MainMenu.equipment:  //장비정보 갱신
                int nEquipLockLevel = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_equipment));
                if (nEquipLockLevel > 0)
                {
                    goEquipButtonLock.SetActive(true);
                    labelEquipButtonLock.text = SB.FormatStr(SystemString.Get("label_menu_unlock_oneline"), nEquipLockLevel);
                }
                else
                {
                    goEquipButtonLock.SetActive(false);
                }
                // Starts a separate coroutine, so RefreshScreen finishes before the equipment
                // icons exist.
                TransparentLoading.Process(true, coSetEquipmentList());
                MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(GD.ContentType.toStr(ContentType.unit_equipment));

                if (charScrollview != null)
                    charScrollview.RefreshItems();

                break;
        }
    }

    /// <summary>
    /// Tap handler for the unit fragment icon. It opens the how-to-get popup only while there are
    /// not enough fragments for a grade-up.
    /// </summary>
    private void onSelectedGradeUnitFragment(int itemindex)
    {
        if (!isAvailableGradeUp)
        {
            UIPopup_ItemHowToGet cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemHowToGet>(PopupType.ItemHowToGet);
            if (cPopup != null)
                cPopup.SetItem(itemindex);
        }
    }

    /// <summary>
    /// Fetches the unit's equipment from the server, then rebuilds the six equipment icons. Each
    /// slot shows the item or an empty frame, and is playable or locked depending on its required
    /// account level.
    /// </summary>
    IEnumerator coSetEquipmentList()
    {
        // The fetch must finish first, because the icons read selectedUnitData.Unit.EquipmentList.
        yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitEquipList(SB.Str(selectedUnitData.Unit.Data.id), 1);
        #region 장비창 아이템들 초기화
        for (int i = 0; i < goEquipItem.Length; ++i)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EquipIcon", goEquipItem[i]);
        }
        #endregion

        // 여기서 장비창 아이템들 존재여부등 확인해서 보여주기. .
        for (int i = 0; i < MaxEquipCount; ++i)
        {
            // Slot i uses EquipmentList[i], so the list needs at least MaxEquipCount entries.
            goEquipItem[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EquipIcon", tsmEquipRoot[i]);
            equipIcon2[i] = goEquipItem[i].GetComponent<EquipItemIcon>();

            // Empty slots are still set up with EventAcceInven before being marked empty, so
            // tapping one still opens the equipment screen.
            equipIcon2[i].Set(selectedUnitData.Unit.EquipmentList[i], EventAcceInven);

            if (selectedUnitData.Unit.EquipmentList[i] == null)
            {
                equipIcon2[i].setEmpty();
            }
            // A slot unlocks when the account level reaches GetEquipmentLimitedLevel(i). For
            // example, with a required level of 30, an account at level 29 sees the slot locked
            // with 30 shown.
            int level = MonoSingleton<ContentsDataProcess>.Instance.GetEquipmentLimitedLevel(i);

            if (MonoSingleton<AccountManager>.Instance.MyPageData.level >= level)
            {
                equipIcon2[i].setPlay(EquipItemIcon.ShowType.EquipInven);
            }
            else
            {
                equipIcon2[i].setLock(level);
            }
        }
    }

    /// <summary>
    /// Opens the equipment screen for the tapped slot. The unit id and the slot's equipment are
    /// passed through ScreenManager.objSend.
    /// </summary>
    void EventAcceInven(EquipItemIcon _cItem)
    {
        //UI상세보기 창 띄우기
        EquipmentScreen.S_Data cData = new EquipmentScreen.S_Data(selectedUnitData.Unit.Data.id, _cItem.m_cUnitEquip);
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objSend = cData;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.AccEquip);
    }

    void DetachEquipment(int value)
    {
    }

    /// <summary>
    /// Decides between three outcomes with a code: 0 opens the level-up popup, 1 reports missing
    /// items and 2 reports that the account level is too low. The level check runs last, so it wins
    /// over the item check.
    /// </summary>
    public void EventCharLvUp(GameObject go)
    {
        int nItemCount = 1;

        // Starts at 1 (no items) and drops to 0 as soon as any exp icon holds an item.
        for (int i = 0; i < itemIcon.Length; ++i)
        {
            if (itemIcon[i].Item != null)
            {
                nItemCount = 0;
                break;
            }
        }

        // For example, a unit at level 30 with the account at level 30 gets code 2, even if exp
        // items are owned.
        if (selectedUnitData.Unit.Data.level >= MonoSingleton<AccountManager>.Instance.MyPageData.level)
            nItemCount = 2;

        // On success, the popup's callback onLvUp2 plays the level-up effects.
        if (nItemCount == 0)
        {
            var cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_CharLvUp>(PopupType.CharLvUp);
            cPopup.Set(selectedUnitData.Unit, onLvUp2);
        }
        else if (nItemCount == 1)
        {
            // 아이템이 모자라다는 팝업창 띄워줌.
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("word_not_enough_item"));
        }
        else if (nItemCount == 2)
        {
            // 레벨이 모자라다는 팝업창 띄워줌.
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_unit_levelup_error"));
        }
    }

    /// <summary>
    /// Sends the grade-up request when enough fragments are owned. Otherwise it opens the shortage
    /// popup for the unit fragment stored by SetNeedFragmentCount.
    /// </summary>
    public void EventGradeUp(GameObject go)
    {
        if (isAvailableGradeUp)
        {
            TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitGradeUp(selectedUnitData.Unit.Data.id, onGradeUpReturn));
        }
        else    // 진행도 부족
        {
            UIPopup_NotEnoughItem cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem);
            if (cPopup != null)
                cPopup.Set(m_nCurGradeUpItemId);
        }
    }

    /// <summary>
    /// Passes the result to GD as 1 for success and 0 for failure, then switches to the grade-up
    /// progress screen, which leaves this screen through OnExit.
    /// </summary>
    private void onGradeUpReturn(bool GradeUp)
    {
        MonoSingletonDontDestroyed<GD>.Instance.SetGradeUpScreenString(selectedUnitData.Unit.Data.id, GradeUp == false ? 0 : 1);

        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.GradeUpProgress);
    }

    private string MakeItemStrForGradeUp(string itemStr, int itemindex, ref int totalCount, ref int remainCount)
    {
        if (remainCount <= 0)
            return itemStr;

        int count = 0;

        ItemBase item = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(itemindex);
        if (item != null)
        {
            count = item.Count;
            count = Mathf.Clamp(count, 0, remainCount);
            totalCount += count;
            remainCount -= count;

            itemStr += SB.Str(item.ItemIndex, ":");
            itemStr += SB.Str(count, ",");
        }

        return itemStr;
    }

    /// <summary>
    /// Switches tabs when a menu toggle is clicked. Clicking the open tab does nothing.
    /// </summary>
    void EventMenu(GameObject go)
    {
        for (int i = 0; i < toggleMenu.Length; ++i)
        {
            if (toggleMenu[i].gameObject == go)
            {
                // This early return also skips the equipment unlock check below, so that check
                // runs only on entering the equipment tab.
                if ((int)menuState == i)
                    return;

                SetMenu(i);

                break;
            }
        }
		// Checks the equipment slot unlock popups each time the equipment tab is entered.
		if (menuState == MainMenu.equipment) 
		{
			StartCoroutine (coUnlockEquipmentEventProcess ());
		}

        Debug.Log(menuState);
    }

    /// <summary>
    /// Records the tab, shows only its panel and starts the item fetch, which then runs
    /// RefreshScreen.
    /// </summary>
    void SetMenu(int menuIndex)
    {
        menuState = (MainMenu)menuIndex;

        for (int i = 0; i < toggleMenu.Length; ++i)
        {
            // 한 화면에 여러 UI를 붙이고 메뉴에 따라 각 화면을 활성화 / 비활성화
            if (menuIndex == i)
            {
                goDetailInfo[menuIndex].SetActive(true);

                // 스킬 메뉴의 경우 3D 캐릭터와 Commoninfo 비활성화
                if (menuState == MainMenu.skillup)
                {
                    // The skill tab hides the model and the shared header. Every other tab shows
                    // both.
                    goCommonInfo.SetActive(false);
                    goCharUI3D.SetActive(false);
                }
                else
                {
                    goCharUI3D.SetActive(true);
                    goCommonInfo.SetActive(true);
                }
            }
            else
            {
                goDetailInfo[i].SetActive(false);
            }
        }
        // Every tab switch fetches fresh items from the server before the panel is redrawn.
        TransparentLoading.Process(true, coGetItemData(menuState));
    }

    /// <summary>
    /// Shows the pending equipment slot unlock popups, one at a time. Each one marks its slot for
    /// 1.5 s, then shows the unlock description for 3.5 s. Afterwards the shown keys are removed,
    /// the slot markers are hidden and the last help article is opened.
    /// </summary>
    private IEnumerator coUnlockEquipmentEventProcess()
    {
        int nHelpPostId = 0;
        var cUnLockEvent = MonoSingleton<ContentsDataProcess>.Instance.UnLockContent;
        // This list is local, separate from the deleteList field, so OnExit does not remove these
        // keys.
        List<string> deleteList = null;

        foreach (var cPair in cUnLockEvent.GCFreeIterator())
        {
            {
                var eEventType = GD.ContentType.toEnum(cPair.Key);
                // Only the unit_equipment_limit type is handled here.
                if (eEventType != ContentType.unit_equipment_limit)
                    continue;

				// Only scene names for slots 02 to 06 are handled. Any other name is skipped and
				// stays in UnLockContent.
				switch (cPair.Value.scene_name)
				{
				case "unit.equipment06":
				case "unit.equipment05":
				case "unit.equipment04":
				case "unit.equipment03":
				case "unit.equipment02":

					{
						var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContentRelease>(PopupType.ContentRelease);
						if (popup != null)
							popup.Set();

						// Scene suffix n lights goUnlockEquip[n − 1]. For example,
						// "unit.equipment03" lights index 2.
						switch (cPair.Value.scene_name)
						{	
						case "unit.equipment02":
							{
								goUnlockEquip[1].SetActive(true);
							}break;
						case "unit.equipment03":
							{
								goUnlockEquip[2].SetActive(true);
							}break;
						case "unit.equipment04":
							{
								goUnlockEquip[3].SetActive(true);
							}break;
						case "unit.equipment05":
							{
								goUnlockEquip[4].SetActive(true);
							}break;
						case "unit.equipment06":
							{
								goUnlockEquip[5].SetActive(true);
							}break;
						}

						// The first popup has no text and is closed after 1.5 s. A second popup
						// then shows the unlock description.
						yield return new WaitForSeconds(1.5f);		
						popup.ClosePopup ();

						// If either ShowPopup returns null, the Set call is skipped. ClosePopup is
						// still called on it after the wait.
						popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContentRelease>(PopupType.ContentRelease);
						if (popup != null)
							popup.Set(cPair.Value.content_unlock_desc);

						nHelpPostId = cPair.Value.help_post_id;

						if (deleteList == null)
							deleteList = new List<string>();

						deleteList.Add(cPair.Key);

						yield return new WaitForSeconds(3.5f);

						popup.ClosePopup();
					}
                    break;
                }
            }
        }

        // The shown keys are removed after the walk, and every slot marker is hidden again.
        if (deleteList != null)
        {
            for (int i = 0; i < deleteList.Count; ++i)
                cUnLockEvent.Remove(deleteList[i]);

            // Hides every slot marker, including any not lit during this run.
            for (int i = 0; i < goUnlockEquip.Length; ++i)
            {
                goUnlockEquip[i].SetActive(false);    	
            }
        }

		if (nHelpPostId > 0)
		{
			GLink.sharedInstance().executeArticle(nHelpPostId);
		}

    }

    Color GetSubGradeColor(string sub_grade)
    {
        switch (sub_grade)
        {
            case "white": return Color.white;
            case "yellow": return Color.yellow;
            case "green": return Color.green;
            case "blue": return Color.blue;
            case "purple": return Color.magenta;
            case "orange": return new Color(253f / 255f, 106f / 255f, 2f / 255f);
            case "red": return Color.red;
            case "black": return Color.black;
        }

        return Color.white;
    }

    /// <summary>
    /// Counts the owned unit fragments and compares them with the next grade's requirement. It sets
    /// isAvailableGradeUp, the counter text and color, the bar, and m_nCurGradeUpItemId.
    /// </summary>
    private void SetNeedFragmentCount(int item_id)
    {
        m_nCurGradeUpItemId = item_id;
        int nNeedCount = 0;

        // Only the unit's own fragment item is counted here. The grade and class fragments shown
        // in the exchange slots are not added.
        ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(item_id);
        if (cItem != null)
        {
            nNeedCount += cItem.Count;
        }

        // When no next grade exists, the unit is shown as MAX and counts as available.
        bool isCallGradeUp = Singleton<GlobalUtils>.Instance.isNextGradeUpCheck(selectedUnitData.Unit.BaseGrade.id + 1);

        if (isCallGradeUp)
        {
            // For example, 30 owned against a requirement of 50 gives "30/50" in the shortage
            // color, a bar of 0.6 and isAvailableGradeUp false.
            isAvailableGradeUp = (nNeedCount >= selectedUnitData.Unit.BaseGrade.next_fragment_count);
            labelGradePieceCount.color = (isAvailableGradeUp == true) ? availableColor : disableColor;
            labelGradePieceCount.text = nNeedCount.ToString() + "/" + selectedUnitData.Unit.BaseGrade.next_fragment_count.ToString();
            gradeSlider.value = (float)(nNeedCount) / (float)(selectedUnitData.Unit.BaseGrade.next_fragment_count);
        }
        else
        {
            // At the top grade the counter shows MAX in cyan with a full bar. isAvailableGradeUp
            // is true, so a tap on the grade button sends the request.
            isAvailableGradeUp = true;
            labelGradePieceCount.color = Color.cyan;
            labelGradePieceCount.text = "MAX";
            gradeSlider.value = 1;
        }
    }

    /// <summary>
    /// Public entry point to fetch the open tab's items and redraw the screen, under the loading
    /// overlay.
    /// </summary>
    public void GetItemData()
    {
        TransparentLoading.Process(true, coGetItemData(menuState));
    }

    /// <summary>
    /// Fetches the item category the tab needs, then redraws with RefreshScreen. The level tab asks
    /// only for exp items, the equipment tab asks for equipment, and the grade and power tabs also
    /// load unit quests once, while the quest list is empty.
    /// </summary>
    IEnumerator coGetItemData(MainMenu menu)
    {
        switch (menu)
        {
            case MainMenu.levelup: yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item), GD.ItemEffectType.toStr(Item_EffectType.unit_exp_increase)); break;
            case MainMenu.skillup: yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item), string.Empty); break;
            case MainMenu.gradeup:
                yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment), string.Empty);
                // Unit quests are requested only when none are cached, so going back to the tab
                // does not fetch them again.
                if (MonoSingleton<QuestDataProcess>.Instance.UnitQuestList.Count == 0)
                    yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.unit));
                break;
            case MainMenu.powerup:
                yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.unit_enhancement), string.Empty);
                if (MonoSingleton<QuestDataProcess>.Instance.UnitQuestList.Count == 0)
                    yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.unit));
                break;
            case MainMenu.equipment: yield return MonoSingleton<APIRequest>.Instance.coPlayerGetEquipmentList();break;
        }

        // The redraw always follows the fetch, so the panel reflects the server's data.
        yield return RefreshScreen();
    }

    #region PowerUp
    /// <summary>
    /// Checks item availability and then the unit level cap before sending the power-up request. A
    /// shortage shows the first missing item.
    /// </summary>
    public void EventPowerUp(GameObject go)
    {
        if (isAvailablePowerUp)
        {            
            master_power_upRow nextLevelData = selectedUnitData.Unit.GetCurrentPowerLevel();

            if (nextLevelData != null)
            {
                // The unit's own level must reach level_cap. For example, level_cap 40 with a unit
                // at level 39 shows the unit level message instead.
                if (nextLevelData.level_cap > selectedUnitData.Unit.Data.level)
                {
                    MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_not_enough_unit_level"));
                    return;
                }

                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitPowerUp(selectedUnitData.Unit.Data.id, EndPowerUp));
            }    
        }
        else
        {
            // Reads the first shortage entry. The list is filled whenever isAvailablePowerUp is
            // false after a refresh with a power row.
            UIPopup_NotEnoughItem cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem);
            if (cPopup != null)
                cPopup.Set(m_listPowerUpLack[0]);
        }
    }

	/// <summary>
	/// Power-up success callback. It recomputes stats, floats a "+N" text for each increase, flies
	/// the five item icons to the center, replays the effect, redraws the screen and plays sound
	/// and voice.
	/// </summary>
	void EndPowerUp(int flag)
	{
        RefreshStatValue();

        // Diffs the new stats against the snapshot taken in the last RefreshScreen. Stats that did
        // not rise get no text.
        for (int i = 0; i < arrStatValue_Cur.Length; ++i)
        {
            if (labelStatValue[i] == null || labelStatName[i] == null)
                continue;

            int nOffsetValue = arrStatValue_Cur[i] - arrStatValue_Prev[i];

            if (0 < nOffsetValue)
            {
                // Texts are staggered by stat index. Stat i starts after i × 0.25 s, so for
                // example HP (index 1) starts at 0.25 s and physical attack at 0.5 s.
                FlyText.Create(FlyText.Type.AbilityUp, selectedActor.gameObject,
                    labelStatName[i].text + "+" + nOffsetValue,
                    transform, cameraCharUI3D,
                    (float)i * 0.25f, (float)i * 0.125f);
            }
        }

        // Icon start times follow the formula in the loop. Icons 0, 3, 1, 4 and 2 start at 0, 0.1,
        // 0.2, 0.3 and 0.4 s; for example, icon 4 gets ((4/3) + (4%3)·2) × 0.1 = (1 + 2) × 0.1 =
        // 0.3.
        float fMoveTime = 0.1f;
        for (int i = 0; i < powerItemIcon.Length; ++i)
        {
            float fGoteTime;

            if (i % 3 == 0)
            {
                fGoteTime = ((i / 3) * fMoveTime);
            }
            else
            {
                fGoteTime = (((i / 3) + (i % 3) * 2) * fMoveTime);
            }

            UIMoveIcon.Create(UIMoveIcon.Type.AbilityUp, powerItemIcon[i], goCenter, fGoteTime);
        }

        // Turning the effect off before on restarts it, even if it is still active from a previous
        // power-up.
        goPowerUpEffect.SetActive(false);
        goPowerUpEffect.SetActive(true);
        
		// The redraw runs after the stat diff. It snapshots the new values as the next previous
		// values.
		StartCoroutine(RefreshScreen());

        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("ability_open");
        unit_voiceRow cVoice = Singleton<TableManager>.Instance.unit_voiceList.GetRow(selectedUnitData.Unit.Data.unit_id);
        if (cVoice != null)
        {
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(cVoice.voice_powerup_001, cVoice.voice_powerup_002, cVoice.voice_powerup_003));            
        }
	}

    /// <summary>
    /// Plays the level-up effect and writes the level onto the selected list icon. An argument of 0
    /// means the unit's stored level is used.
    /// </summary>
    public void CharLvUp(int _nLv = 0)
    {
        // Turning the effect off then on restarts it, even during rapid exp item use.
        goLvUpEffect.SetActive(false);
        goLvUpEffect.SetActive(true);
        if (_nLv == 0)
            _nLv = selectedUnitData.Unit.Data.level;

        if (selectedCharIcon != null)
        {
            selectedCharIcon.SetLevel(_nLv);
        }
    }
#endregion

    #region Button Function

    /// <summary>
    /// Opens the how-to-get popup for an item id.
    /// </summary>
    public void ViewItemInfo(int id)
    {
        UIPopup_ItemHowToGet cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemHowToGet>(PopupType.ItemHowToGet);
        if (cPopup != null)
            cPopup.SetItem(id);
    }
    /// <summary>
    /// Items with a count of 0 open the how-to-get popup. Other items open the shared item detail
    /// view.
    /// </summary>
    public void ViewItemInfo(ItemBase item)
    {
        if(item.Count == 0)
        {
            UIPopup_ItemHowToGet cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemHowToGet>(PopupType.ItemHowToGet);
            if (cPopup != null)
                cPopup.SetItem(item.ItemIndex);
        }            
        else
        {
            Singleton<GlobalUtils>.Instance.cbTabItemDetail(item.ItemIndex);
        }            
    }

    /// <summary>
    /// Tap handler for exchange slots with no owned items. It opens the shortage popup and plays
    /// the refusal sound.
    /// </summary>
    public void ExchangeItem(int id)
    {
        UIPopup_NotEnoughItem cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem);
        if (cPopup != null)
            cPopup.Set(id);

        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("not_decide");
    }

    /// <summary>
    /// Tap handler for owned exchange items. It opens the grade-up exchange popup for that item and
    /// the selected unit. A null item shows the not-enough message.
    /// </summary>
    public void ExchangeItem(ItemBase item)
    {
        if (item == null)
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("word_not_enough_item"));
        else
        {
			UIPopup_GradeUpExchange cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_GradeUpExchange>(PopupType.GradeUpExchange);
            if(cPopup != null)
                cPopup.Set(item, selectedUnitData.Unit);
        }
    }
    #endregion

    /// <summary>
    /// Turns every menu lamp off. setUnitBadgeCheck lights the ones that apply afterwards.
    /// </summary>
    private void setMenuBadgeInit()
    {
        for (int i = 0; i < toggleMenuBadgeLamp.Length; ++i)
        {
            toggleMenuBadgeLamp[i].SetToggleState(0);
        }
    }

    /// <summary>
    /// Checks every owned unit in the list for four growth chances: level-up items, grade
    /// fragments, power items and equipment. It marks the unit's list position for a list badge,
    /// and if the unit is the selected one also marks the matching menu lamp.
    /// </summary>
    private void setUnitBadgeCheck()
    {
        List<int> listCharData = new List<int>();
        List<int> listUnitBadgeLamp = new List<int>();  // 성장 뱃지

        // The equipment hint starts off and is turned on only for the selected unit.
        toggleEquipPossible.SetToggleState(0);

        for(int i = 0; i < sortedCharList.Count; i++)
        {
            // Placeholder entries (no unit, or id 0 and below) get no badges.
            if (sortedCharList[i].Unit == null || sortedCharList[i].Unit.Data.id <= 0)
                continue;
            
            // A unit below the account level gets the level badge when any exp item is owned.
            // Repeated calls for the same unit are removed by setLampUnit.
            if(sortedCharList[i].Unit.Data.level < MonoSingleton<AccountManager>.Instance.MyPageData.level)
            {
                for (int j = 0; j < MaxExpItemCount; ++j)
                {
                    ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expItemIds[j]);

                    if (cItem != null && cItem.Count > 0)
                    {
                        setLampUnit(i, ref listUnitBadgeLamp);

                        if (sortedCharList[i].Unit.Data.id == selectedUnitData.Unit.Data.id)
                            setLampMenu(MainMenu.levelup, ref listCharData);
                    }
                }
            }

            master_itemRow row = null;
            int gradeFragmentCount = 0;

            // 성급률업
            bool isCallGradeUp = Singleton<GlobalUtils>.Instance.isNextGradeUpCheck(sortedCharList[i].Unit.BaseGrade.id + 1);
            // Adds the owned unit, grade and class fragments and compares the sum with
            // next_fragment_count. For example, 20 + 10 + 5 = 35 against 30 lights the badge. This
            // sum is wider than the single count in SetNeedFragmentCount.
            if (isCallGradeUp)
            {
                if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(sortedCharList[i].Unit.Data.unit_id, out row))
                {
                    ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)row.id);

                    if (cItem != null)
                        gradeFragmentCount = cItem.Count;
                }
                if (Singleton<TableManager>.Instance.grade_fragmentList.TryGetValue(sortedCharList[i].Unit.Data.grade, out row))
                {
                    ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)row.id);
                    if (cItem != null)
                        gradeFragmentCount += cItem.Count;
                }
                if (Singleton<TableManager>.Instance.class_fragmentList.TryGetValue(sortedCharList[i].Unit.Data.class_id, out row))
                {
                    ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex((int)row.id);
                    if (cItem != null)
                        gradeFragmentCount += cItem.Count;
                }
                // Units at the top grade skip this block, because isCallGradeUp is false for them.
                if (gradeFragmentCount >= sortedCharList[i].Unit.BaseGrade.next_fragment_count)
                {
                    setLampUnit(i, ref listUnitBadgeLamp);
                    if (sortedCharList[i].Unit.Data.id == selectedUnitData.Unit.Data.id)
                        setLampMenu(MainMenu.gradeup, ref listCharData);
                }
            }

            // 각성도
            master_power_upRow powerRow = sortedCharList[i].Unit.GetCurrentPowerLevel();
            // Overwrites the shared power item arrays for this unit. RefreshScreen's powerup case
            // reloads them for the selected unit afterwards.
            if (powerRow != null)
            {
                #region 아이템정보
                expPowerItemIds[0] = powerRow.use_ether_item_id;
                expPowerItemCounts[0] = powerRow.use_ether;

                expPowerItemIds[1] = powerRow.use_power_item_id;
                expPowerItemCounts[1] = powerRow.use_power_count;

                expPowerItemIds[2] = powerRow.use_technique_item_id;
                expPowerItemCounts[2] = powerRow.use_technique_count;

                expPowerItemIds[3] = powerRow.use_heart_item_id;
                expPowerItemCounts[3] = powerRow.use_heart_count;

                expPowerItemIds[4] = powerRow.use_intellect_item_id;
                expPowerItemCounts[4] = powerRow.use_intellect_count;
                #endregion

                // Every one of the five items must be owned in at least the required count. The
                // first item not owned at all ends the check early.
                bool isAvailablePowerUpCheck = true;

                for (int j = 0; j < MaxPowerItemCount; ++j)
                {
                    ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(expPowerItemIds[j]);
                    if (cItem != null && cItem.Count > 0)
                    {
                        // Too few owned blocks the badge without ending the loop. The result is
                        // the same as breaking here.
                        if (cItem.Count < expPowerItemCounts[j])
                        {
                            isAvailablePowerUpCheck = false;
                        }
                    }
                    else
                    {
                        isAvailablePowerUpCheck = false;
                        break;
                    }
                }

                if (isAvailablePowerUpCheck == true)
                {
                    setLampUnit(i, ref listUnitBadgeLamp);
                    if (sortedCharList[i].Unit.Data.id == selectedUnitData.Unit.Data.id)
                        setLampMenu(MainMenu.powerup, ref listCharData);
                }
            }

            // 장비
            int equipCnt = GlobalUtils.IsBadge_Equipment(sortedCharList[i].Unit);
            // Any non-zero result from IsBadge_Equipment lights the badge, and for the selected
            // unit it also turns on the equipment hint.
            if (equipCnt != 0)
            {
                setLampUnit(i, ref listUnitBadgeLamp);
                if (sortedCharList[i].Unit.Data.id == selectedUnitData.Unit.Data.id)
                {
                    setLampMenu(MainMenu.equipment, ref listCharData);
                    toggleEquipPossible.SetToggleState(1);
                }
            }

        }

        // Menu lamps are stored as menu value + 1, so the index is shifted back by one. For
        // example, the power tab (value 3) is stored as 4 and lights toggleMenuBadgeLamp[3].
        for (int i = 0; i < listCharData.Count; ++i)
        {
            toggleMenuBadgeLamp[listCharData[i] -1].SetToggleState(1);
        }

        // The public list is refilled in place, so EventListUpdate reads the new badges on its
        // next refresh.
        listCharBadgeLamp.Clear();

        for (int i = 0; i < listUnitBadgeLamp.Count; ++i)
        {
            listCharBadgeLamp.Add(listUnitBadgeLamp[i]);
        }
    }


    /// <summary>
    /// Adds menu value + 1 to the list unless it is already there. Because of the + 1, a Find
    /// result of 0 can only mean "not found".
    /// </summary>
    private void setLampMenu(MainMenu _eMenu, ref List<int> _listMenu)
    {
        if (_listMenu.Count == 0)
        {
            _listMenu.Add( (int)_eMenu + 1 );
        }
        else
        {
            // List<int>.Find returns 0 when no element matches. No stored value is 0, so 0 signals
            // absence.
            int nIndex = _listMenu.Find(x => (x == (int)_eMenu + 1));
            if (nIndex == 0)
                _listMenu.Add((int)_eMenu + 1);
        }
    }
    /// <summary>
    /// Adds list position + 1, once per unit. For example, the unit at position 2 is stored as 3,
    /// however many of the four checks light it.
    /// </summary>
    private void setLampUnit(int _nIndex, ref List<int> _listUnit)
    {
        if (_listUnit.Count == 0)
        {
            _listUnit.Add(_nIndex + 1);
        }
        else
        {
            int nIndex = _listUnit.Find(x => (x == _nIndex + 1));
            if (nIndex == 0)
                _listUnit.Add(_nIndex + 1);
        }
    }

    #region CharScrollView
    /// <summary>
    /// Scrolls the list so the selected unit's row is in view. The row is found by matching the
    /// master unit id.
    /// </summary>
    private void SetCharScrollViewStartPosition()
    {
        int nNormalUnitCount = 0;
        int nSelectedIndex = 0;
        for (int i = 0; i < sortedCharList.Count; i++)
        {
            if (sortedCharList[i].type == 0)
                nNormalUnitCount++;

            if (selectedUnitData != null && selectedUnitData.Unit.Base.id == sortedCharList[i].Unit.Base.id)
                nSelectedIndex = i;
        }

        // MoveByItem receives the position plus one together with the cell height. When no row
        // matches, position 0 is used, so the list scrolls to the top.
        charScrollview.MoveByItem(nSelectedIndex + 1, charScrollview.grid.cellHeight);
    }

    /// <summary>
    /// Recycle view callback that fills a reused icon for list index `index`: its unit, selection
    /// state, badge, grayscale for placeholders and the unlock mark when enough fragments are
    /// owned.
    /// </summary>
    private void EventListUpdate(GameObject go, int index)
    {
        CharIcon scrProf = go.GetComponent<CharIcon>();

        if (scrProf != null)
        {
            scrProf.Set(sortedCharList[index].Unit, onSelectedUnit, onSelectIcon);
            scrProf.SetSize(0.85f);
            scrProf.setBadgeBGEnable(true);
            if (selectedUnitData != null && selectedUnitData.Unit.Base.id == sortedCharList[index].Unit.Base.id)
            {
                scrProf.SetSelect(true);                
                selectedCharIcon = scrProf;
            }
            else
            {
                scrProf.SetSelect(false);
                // A reused icon no longer shows the selected unit, so a level-up isn't drawn on it.
                if (selectedCharIcon == scrProf)
                    selectedCharIcon = null;
            }

            // Badge keys are index + 1. A Find result of 0 means no badge.
            var idx = listCharBadgeLamp.Find(x => x == index + 1);
            if (idx != 0)
                scrProf.setBadgeEnable(true);
            else
                scrProf.setBadgeEnable(false);
            

            // Placeholder units (player_id 0) are grayed.
            scrProf.SetGrayScale(sortedCharList[index].Unit.Data.player_id == 0);

            // A placeholder gets the unlock mark when its fragment count reaches the total for its
            // initial grade, the same rule SortCharList uses for type 0 entries.
            if(sortedCharList[index].Unit.Data.player_id == 0)
            {
                int nUnitFragmentItemId = 0;
                master_itemRow row = null;
                if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(sortedCharList[index].Unit.Data.unit_id, out row))
                {
                    nUnitFragmentItemId = (int)row.id;
                }

                ItemBase cItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(nUnitFragmentItemId);
                if (cItem != null)
                {
                    master_gradeRow cItemGrade = Singleton<TableManager>.Instance.gradeList.GetRow(sortedCharList[index].Unit.Base.initial_grade);
                    if(cItemGrade != null)
                    {
                        // For example, 80 owned fragments against a total_fragment_count of 80
                        // marks the unit as unlockable.
                        if(cItem.Count >= cItemGrade.total_fragment_count)
                        {
                            scrProf.SetUnlock(true);
                        }
                    }
                }
                
            }                
        }
    }

    /// <summary>
    /// Records the tapped icon as the selected one, so CharLvUp updates it.
    /// </summary>
    void onSelectIcon(CharIcon _scrIcon)
    {
        selectedCharIcon = _scrIcon;
    }

    /// <summary>
    /// List tap handler. It switches the displayed unit, redraws or opens the profile, and loads
    /// the new model.
    /// </summary>
    void onSelectedUnit(UnitData data)
    {
        // Placeholders can't be picked on the skill tab.
        if (menuState == MainMenu.skillup && data.Data.player_id == 0)
            return;

        // Tapping the unit already shown does nothing. The match is by master unit_id.
        if (selectedUnitData.Unit.Data.unit_id == data.Data.unit_id)
            return;

        // Finds the list entry holding the tapped UnitData, matched by reference.
        selectedUnitData = sortedCharList.Find(x => x.Unit == data);

        bool isProfile = false;

        // An owned unit closes a playing profile (OnEventProfileExit then redraws) or is redrawn
        // directly. A placeholder opens the profile view instead, except on the skill tab.
        if (data.Data.player_id != 0)
        {
            if (m_scrProfile.isPlay == true)
            {
                m_scrProfile.setStop();

                OnEventProfileExit();
            }
            else
                TransparentLoading.Process(true, RefreshScreen());
        }
        else
        {
            // Marks the profile path, so coLoadChar sets up the profile again with the model it
            // builds.
            if(menuState != MainMenu.skillup)
            {
                SetProfileUI(true);
                isProfile = true;
            }
        }
        if (charScrollview != null)
            charScrollview.RefreshItems();

        // The model is reloaded in both paths. coLoadChar finishes the profile setup when
        // isProfile is true.
        TransparentLoading.Process(true, coLoadChar(selectedUnitData, isProfile));
    }

    void EventProfile(GameObject _go)
    {
        SetProfileUI(true);
    }

    /// <summary>
    /// Profile callback that shows or hides the unit list, the back button and the static header
    /// together.
    /// </summary>
    void OnEventProfileUiEnable(bool _bEnable)
    {
        goChaListRoot.SetActive(_bEnable);
        BackButton.gameObject.SetActive(_bEnable);
        MonoStaticUI<UIStaticHeader>.Instance.gameObject.SetActive(_bEnable);
    }

    void OnEventProfileExit()
    {
        SetProfileUI(false);
    }

    /// <summary>
    /// Switches between the profile view and the normal menus. Opening it hides the menu roots and
    /// starts the profile with onEndProfileCallback. Closing it shows the menus again and redraws
    /// the screen.
    /// </summary>
    void SetProfileUI(bool value)
    {
        if(value)
        {
            goChaMenuRoot.SetActive(false);
            goCommInfoRoot.SetActive(false);
            goCommonInfo.SetActive(false);
            goSubMenuRoot.SetActive(false);            
            goFrameBG.SetActive(false);
            m_scrProfile.setPlay(onEndProfileCallback);

            // The end_scenario tutorial phase uses the profile's tutorial setup. Other phases use
            // the normal setup.
            if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.end_scenario)
            {
                m_scrProfile.setUp(selectedUnitData, selectedActor.gameObject, goCharUI3D);
            }
            else
            {
                m_scrProfile.TutorialSetUp(selectedUnitData, selectedActor.gameObject, goCharUI3D);
            }            
        }
        else
        {
            // Hiding and showing the same set of roots keeps the two layouts from overlapping.
            goChaMenuRoot.SetActive(true);
            goCommInfoRoot.SetActive(true);
            goCommonInfo.SetActive(true);
            goSubMenuRoot.SetActive(true);            
            goFrameBG.SetActive(true);

            // A redraw runs each time the profile closes, because the shown unit may have changed.
            TransparentLoading.Process(true, RefreshScreen());
        }
    }

    /// <summary>
    /// Opens the detailed status popup for the selected unit.
    /// </summary>
    void EventDetailState(GameObject _go)
    {
        UIPopup_ChaDetailStatus cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ChaDetailStatus>(PopupType.CharaDetailStatus);
        if (cPopup != null)
            cPopup.Set(selectedUnitData.Unit);
    }

    /// <summary>
    /// Starts auto-equip for the displayed model's character data under the loading overlay.
    /// </summary>
    void EventAcceEquip(GameObject _go)
    {
        TransparentLoading.Process(true, MonoSingleton<EquipmentDataProcess>.Instance.AutoEquipToUnit(selectedActor.CharData));
    }

    void EventSkin(GameObject _go)
    {
    }

    /// <summary>
    /// Opens the unit detail popup by master unit id, in its character-info state.
    /// </summary>
    void EventUnitDetail(GameObject _go)
    {
        UIPopup_UnitDetail cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitDetail>(PopupType.UnitDetail);
        if (cPopup != null)
            cPopup.Set(selectedUnitData.Unit.Base.id, UIPopup_UnitDetail.eDefine_State.CHAR_INFO);
    }
    

    /// <summary>
    /// Runs when the profile finishes. It sends the unlock request with the placeholder's fragment
    /// item id, and the server's reply goes to onRefreshCharList.
    /// </summary>
    void onEndProfileCallback(int value)
    {
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitOpen(selectedUnitData.ItemID, onRefreshCharList));
    }

    /// <summary>
    /// Receives the unlocked unit's id. It rebuilds the list, selects the first owned entry with
    /// that unit_id, passes it to GD and switches to the unlock progress screen.
    /// </summary>
    void onRefreshCharList(int value)
    {
        SortCharList();

        // Only owned entries match. If none matches, the previously selected entry stays selected.
        for (int i = 0; i < sortedCharList.Count; ++i)
        {
            if (sortedCharList[i].Unit.Data.player_id != 0 && (sortedCharList[i].Unit.Data.unit_id == value))
            {                
                selectedUnitData = sortedCharList[i];
                break;
            }
        }
        // Stores the selection in GD before the screen change, so the progress screen can find it.
        MonoSingletonDontDestroyed<GD>.Instance.SetUnitUnlockScreenString(selectedUnitData.Unit.Data.id);

        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.UnitUnlockProgress);

        // The scroll view is rebuilt here, because SortCharList may have changed the entry count.
        charScrollview.Init("UI/Prefab/Ico_CharaIcon", sortedCharList.Count, EventListUpdate, isRecycle: true);
        charScrollview.InitPosition();
    }

    /// <summary>
    /// One row of the unit list. It is either an owned unit or a placeholder built from fragments.
    /// </summary>
    public class ListCharData
    {
        public UnitData Unit = null;
        /// <summary>
        /// Fragment item index for placeholders, sent to the unlock request. It stays 0 for owned
        /// units.
        /// </summary>
        public int ItemID = 0;
        public int UnitID = 0;
        public int ItemCount = 0;
        /// <summary>
        /// 0 is a placeholder with enough fragments to unlock, 1 is an owned unit and 2 is a
        /// placeholder still short of fragments.
        /// </summary>
        public int type = 0;
    }

    /// <summary>
    /// Points each entry at the current UnitData from CharacterDataProcess, matched by player unit
    /// id. No entries are added or removed.
    /// </summary>
    private void RefreshSortedList()
    {
        foreach (var unitData in MonoSingleton<CharacterDataProcess>.Instance.CharList.GCFreeIterator())
        {
            // Each unit in CharList must already have an entry. A new unit needs SortCharList to
            // run first.
            ListCharData data = sortedCharList.Find(x => x.Unit.Data.id == unitData.Value.Data.id);
            data.Unit = unitData.Value;
        }
    }

    #endregion

    /// <summary>
    /// Rebuilds sortedCharList in three groups: placeholders with enough fragments to unlock (type
    /// 0), owned units by descending level (type 1), then placeholders with some but too few
    /// fragments (type 2).
    /// </summary>
    private void SortCharList()
    {
        if (sortedCharList == null)
            sortedCharList = new List<ListCharData>();

        sortedCharList.Clear();

        // 베이스 정렬
        List<UnitData> base_list = new List<UnitData>(MonoSingleton<CharacterDataProcess>.Instance.CharList.Values);
        // Owned units are ordered by descending level, so higher levels come first. The order
        // among equal levels comes from the order of CharList values.
        base_list = base_list.OrderByDescending(x => x.Data.level).ToList();

        // Fragment items are the source for placeholder units. Each item's EffectValue holds the
        // master unit_id it belongs to.
        var fragmentItemList = MonoSingleton<ItemDataProcess>.Instance.GetItemListFromEffectType(Item_EffectType.unit_fragment);

        if (fragmentItemList != null)
        {
            // 조각정보가 없는 유닛을 넣어준다.
            for (int i = 0; i < fragmentItemList.Count; ++i)
            {
                // Units that are already owned get no placeholder.
                var data = base_list.Find(x => x.Data.unit_id == fragmentItemList[i].EffectValue);
                if (data != null)
                    continue;

                master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow(fragmentItemList[i].EffectValue);
                if (unit != null)
                {
                    master_gradeRow grade = Singleton<TableManager>.Instance.gradeList.GetRow(unit.initial_grade);
                    if(grade != null)
                    {
                        // A fragment stack at or above the initial grade's total becomes a type 0
                        // entry. For example, 50 fragments against a total of 50 qualifies.
                        if (fragmentItemList[i].Count >= grade.total_fragment_count)
                        {
                            ListCharData sort = new ListCharData();
                            sort.UnitID = fragmentItemList[i].EffectValue;
                            sort.ItemID = (int)fragmentItemList[i].ItemIndex;
                            sort.ItemCount = fragmentItemList[i].Count;

                            // 가상의 유닛데이터 생성
                            PlayerUnit data_key = new PlayerUnit();
                            // The placeholder's UnitData gets the initial grade, sub grade 1 and
                            // player_id 0. Other methods treat player_id 0 as "not owned".
                            data_key.unit_id = sort.UnitID;
                            data_key.grade = grade.grade_number;
                            data_key.sub_grade = 1;
                            data_key.player_id = 0;
                            UnitData data_value = new UnitData(data_key);
                            sort.Unit = data_value;
                            sort.type = 0;
                            sortedCharList.Add(sort);
                        }
                    }                    
                }
            }
        }

        // Owned units are added after the type 0 placeholders, so unlockable units appear first in
        // the list.
        for (int i = 0; i < base_list.Count; ++i)
        {
            ListCharData sort = new ListCharData();
            sort.Unit = base_list[i];
            sort.UnitID = (int)base_list[i].Base.id;
            sort.type = 1;
            sortedCharList.Add(sort);
        }

        if (fragmentItemList != null)
        {
            // 성급 도달이 불가능한 것을 넣어준다.
            for (int i = 0; i < fragmentItemList.Count; ++i)
            {
                // Skips units already in the list, whether owned or added as type 0.
                var data = sortedCharList.Find(x => x.Unit.Data.unit_id == fragmentItemList[i].EffectValue);
                if (data != null)
                    continue;

                if (fragmentItemList[i].Count > 0)
                {
                    master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow(fragmentItemList[i].EffectValue);
                    master_gradeRow grade = Singleton<TableManager>.Instance.gradeList.GetRow(unit.initial_grade);
                    // Stacks that reach the total were already handled as type 0, so only partial
                    // stacks continue to a type 2 entry.
                    if (fragmentItemList[i].Count >= grade.total_fragment_count)
                        continue;

                    ListCharData sort = new ListCharData();
                    sort.UnitID = fragmentItemList[i].EffectValue;
                    sort.ItemID = (int)fragmentItemList[i].ItemIndex;
                    sort.ItemCount = fragmentItemList[i].Count;

                    // 가상의 유닛데이터 생성
                    PlayerUnit data_key = new PlayerUnit();
                    data_key.unit_id = sort.UnitID;
                    data_key.grade = grade.grade_number;
                    data_key.sub_grade = 1;
                    data_key.player_id = 0;
                    UnitData data_value = new UnitData(data_key);
                    sort.Unit = data_value;
                    sort.type = 2;
                    sortedCharList.Add(sort);
                }
            }
        }
    }
}
