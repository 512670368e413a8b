/*
 * Drives one item slot: it loads the item sprite, sets the rarity frame and count label, and turns
 * on one type panel (exp, grade fragment, unit fragment or ability material) picked from the
 * item's effect type. There are three ways to fill it. SetAsync works from an owned item or a
 * table row, as a coroutine that waits for the icon to load. SetDisplay shows a display-only icon.
 * SetReward shows a reward count. Each of them first runs InitValueBeforeIcon to clear callbacks
 * and reset visuals, then InitValueAfterIcon. Button events subscribed in OnEnable go to the
 * stored callbacks, and isEmpty decides which callback runs; needCount is shared state for ability
 * materials.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

//아이템 공용 아이콘
public class ItemIcon : MonoBehaviour {
    /// <summary>
    /// Indexed by the integer value of StatusType, so Selected (1) maps to goUseStatus[1]. An index
    /// past the array end, or a null entry, is ignored by setStatusEnable.
    /// </summary>
    public UnityEngine.GameObject[] goUseStatus;
    public enum IconType
    {
        expitem             = 0,
        fragmentitem,
        unit_fragment,
    }
    //상태 타입
    public enum StatusType
    {
        Normal                          = 0,
        Selected,
        Mounting,
        Unlimited,
        Clock,
        UseItem,
        Clear,
        Lock,
    }


    /// <summary>
    /// EventClick and EventPressDown read this flag. When true they report ItemIndex to
    /// cbEmptyItem; when false they pass Item to cbHasItem or cbPressDown, and pass the icon itself
    /// to cbIcon.
    /// </summary>
    public bool isEmpty {get; set;}
    public UISprite sprImg;
    public GameObject goUseRoot;
    public GameObject goNormalRoot;
    public GameObject goEmptyRoot;
    public GameObject goExpItemRoot;
    public GameObject goExpItemBuy;
    public UILabel labelExpDesc;
    public GameObject goGradeItemRoot;
    public UILabel labelGradeItemName;
    public GameObject goUnitFragmentRoot;
    public UILabel labelUnitFragmentName;
    public GameObject goPowerRoot;
    public GameObject goPowerCheck;
    public GameObject goPowerEmpty;
    public UILabel labelPowerItemCount;
    public UILabel labelCount;
    public UIButton_Custom btnClick;
    public ItemBase Item;
    public int ItemIndex;
    public GameObject goRoot;
    public GameObject goEffect;
    public GameObject goFrameRoot;
    public UIStateToggle toggleFrameFront;
    public UIStateToggle toggleFrameBack;

    /// <summary>
    /// Each += here has a matching -= in OnDisable, so turning the object off and on again keeps
    /// one handler of each kind on the button.
    /// </summary>
    void OnEnable() {
        if(btnClick != null) {
            btnClick.m_ActionClick += EventClick;
            btnClick.m_ActionPressDown += EventPressDown;
            btnClick.m_ActionPressUp += EventPressUp;
        }

        setEffectEnable(false);
    }
    void OnDisable() {
        if(btnClick != null) {
            btnClick.m_ActionClick -= EventClick;
            btnClick.m_ActionPressDown -= EventPressDown;
            btnClick.m_ActionPressUp -= EventPressUp;
        }
        
        // Only cbIcon is cleared here; InitValueBeforeIcon clears cbLongItem, cbHasItem and
        // cbPressDown on the next fill call.
        cbIcon = null;
    }
    void Start() {
        
    }

    /// <summary>
    /// Turns off every non-null status object, whatever its index.
    /// </summary>
    void setStatusRelease()
    {
        if (goUseStatus == null)
            return;

        for (int i = 0; i < goUseStatus.Length; ++i)
        {
            if (goUseStatus[i] == null)
                continue;

            goUseStatus[i].SetActive(false);
        }
    }

	/// <summary>
	/// The enum is cast to an array index, and the guards stop an enum value that has no matching
	/// slot from throwing.
	/// </summary>
	public void setStatusEnable(StatusType _eType, bool _bEnable)
    {
        if (goUseStatus == null)
            return;

        if ((int)_eType >= goUseStatus.Length)
            return;

        if (goUseStatus[(int)_eType] == null)
            return;

        goUseStatus[(int)_eType].SetActive(_bEnable);
    }

    /// <summary>
    /// Gets info by the actual item.
    /// </summary>
    /// <param name="item">Actual item.</param>
    /// <param name="cb">Set select callback.</param>
    public IEnumerator SetAsync(ItemBase item, Action<ItemBase> cb = null, Action<ItemBase> _cbPressDown = null, Action cbFinishItemIcon = null) {
        bool b = true;
        goUseRoot.SetActive(true);
        setStatusEnable(StatusType.Selected, false);

        InitValueBeforeIcon();

        Item = item;
        ItemIndex = Item.ItemIndex;
        yield return ItemIconManager.SetItemIconAsync(sprImg, Item.ItemIndex, false);

        InitValueAfterIcon();
        
        item_EffectType = item.EffectType;

        isEmpty = false;
        // These flags only show or hide the panel roots. The switch below fills the labels, and it
        // can fill exp labels whose root stays hidden.
        goExpItemRoot.SetActive(item.EffectType == Item_EffectType.unit_exp_increase);
        goGradeItemRoot.SetActive(item.isFragmentItem == b);
        goUnitFragmentRoot.SetActive(item.isUnitFragment == b);
        goPowerRoot.SetActive(item.isAbilityMaterial == b);
        setRarityBgIco( Item.Data );

        // Exp and unit-fragment effects are matched directly. Other effects are tested with the GD
        // helpers, fragment first and then ability, and anything unmatched falls back to the exp
        // layout.
        switch (item_EffectType) {
            case Item_EffectType.unit_exp_increase:                    SetExpItem(item); break;
            case Item_EffectType.unit_fragment:                        SetUnitFragment(item); break;
            default:
                if(GD.isFragmentItem(item_EffectType)) {        SetFragmentItem(item); break;
            } else if(GD.isAbilityMaterial(item_EffectType)) {  SetAbilityItem(item); break;
            } else {                                            SetExpItem(item); break; }
        }

        cbHasItem = cb;
        cbPressDown = _cbPressDown;

        if(cbFinishItemIcon != null)
            cbFinishItemIcon();
    }

    /// <summary>
    /// Gets info by the default infomation or no actual item.
    /// </summary>
    /// <param name="itemindex">Default item index.</param>
    /// <param name="cb">Set empty callback.</param>
    public IEnumerator SetAsync(int itemindex, Action<int> cb = null, bool bIsUnselected = true, Action cbFinishItemIcon = null) {
        bool b = true;
        goUseRoot.SetActive(true);

        InitValueBeforeIcon();

        Item = null;
        ItemIndex = itemindex;
        yield return ItemIconManager.SetItemIconAsync(sprImg, ItemIndex, false);

        InitValueAfterIcon();
        
        // defaultItem is kept so SetNeedCount can later redraw an ability material that has no
        // owned item.
        defaultItem = Singleton<TableManager>.Instance.itemList.GetRow(itemindex);
        item_EffectType = GD.ItemEffectType.toEnum(defaultItem.effect_type);
        isEmpty = true;
        goExpItemRoot.SetActive(item_EffectType == Item_EffectType.unit_exp_increase);
        goGradeItemRoot.SetActive(GD.isFragmentItem(item_EffectType));
        goUnitFragmentRoot.SetActive(GD.isUnitFragment(item_EffectType));
        goPowerRoot.SetActive(GD.isAbilityMaterial(item_EffectType) == b);
        setRarityBgIco(defaultItem);

        switch (item_EffectType) {
            case Item_EffectType.unit_exp_increase:                    SetExpItem(null, defaultItem); break;
            case Item_EffectType.unit_fragment:                        SetUnitFragment(null, defaultItem); break;
            default:
                if(GD.isFragmentItem(item_EffectType)) {        SetFragmentItem(null, defaultItem); break;
            } else if(GD.isAbilityMaterial(item_EffectType)) {  SetAbilityItem(null, defaultItem); break;
            } else {                                            SetExpItem(null, defaultItem); break; }
        }

        cbEmptyItem = cb;

        if(cbFinishItemIcon != null) {
            cbFinishItemIcon();
        }
    }

    /// <summary>
    /// Resets everything a previous fill may have changed. Stale callbacks are cleared so an
    /// earlier item's handler cannot fire, and scale, grayscale, collider and status return to
    /// defaults. The count label and frame are hidden until InitValueAfterIcon.
    /// </summary>
    void InitValueBeforeIcon() {
        cbLongItem = null;
        cbHasItem = null;
        cbPressDown = null;

        labelCount.SetActive(false);
        SetEmpty(false);
        goFrameRoot.SetActive(false);
        setStatusEnable(StatusType.Normal, true);
        setStatusEnable(StatusType.Selected, false);
            
        setGrayScale(false);
        SetColliderEnable(true);
        SetSize(1f);
    }

    /// <summary>
    /// In SetAsync this runs after the sprite has loaded. SetDisplay and SetReward only start the
    /// load, so this runs in the same frame.
    /// </summary>
    void InitValueAfterIcon() {
        labelCount.SetActive(true);
        goFrameRoot.SetActive(true);
    }

    //롱탭이벤트 등록
    public void SetLongTabCallback(System.Action<int> cb) {
        cbLongItem = cb;
    }

    /// <summary>
    /// Sets the display icon.
    /// </summary>
    /// <param name="item">Item actual value.</param>
    /// <param name="cb">Set select callback.</param>
    public void SetDisplay(ItemBase item, Action<ItemIcon> cb = null) {

        InitValueBeforeIcon();

        goUseRoot.SetActive(false);

        Item = item;

        item_EffectType = item.EffectType;
        isEmpty = false;
        StartCoroutine(ItemIconManager.SetItemIconAsync(sprImg, Item.ItemIndex, false));

        InitValueAfterIcon();

        setRarityBgIco( Item.Data );
        labelCount.text = string.Concat(SystemString.word_x, Item.Count);

        cbIcon = cb;
    }

    /// <summary>
    /// Sets the display icon.
    /// </summary>
    /// <param name="itemindex">Item index.</param>
    /// <param name="cb">Set select callback.</param>
    public void SetDisplay(int itemindex, Action<ItemIcon> cb = null) {
        SetColliderEnable(true);
        InitValueBeforeIcon();

        goUseRoot.SetActive(false);

        isEmpty = false;
        Item = null;
        this.ItemIndex = itemindex;
        defaultItem = Singleton<TableManager>.Instance.itemList.GetRow(itemindex);
        item_EffectType = GD.ItemEffectType.toEnum(defaultItem.effect_type);
        StartCoroutine(ItemIconManager.SetItemIconAsync(sprImg, itemindex, false));

        InitValueAfterIcon();

        // Passes a null row with the index so setRarityBgIco looks the row up again. This works
        // only when itemindex is above 0.
        setRarityBgIco( null, ItemIndex );
        labelCount.text = string.Empty;

        cbIcon = cb;
    }

    /// <summary>
    /// Sets the reward.
    /// </summary>
    /// <param name="itemindex">item index</param>
    /// <param name="count">Count.</param>
    /// <param name="cb">Cb.</param>
    public master_itemRow SetReward(int itemindex, int count, Action<int> cb = null) {

        bool b = true;

        goUseRoot.SetActive(true);

        InitValueBeforeIcon();

        Item = null;
        this.ItemIndex = itemindex;

        defaultItem = Singleton<TableManager>.Instance.itemList.GetRow(itemindex);
        item_EffectType = GD.ItemEffectType.toEnum(defaultItem.effect_type);

        goExpItemRoot.SetActive(item_EffectType == Item_EffectType.unit_exp_increase);
        goGradeItemRoot.SetActive(GD.isFragmentItem(item_EffectType));
        goUnitFragmentRoot.SetActive(GD.isUnitFragment(item_EffectType));
        goPowerRoot.SetActive(GD.isAbilityMaterial(item_EffectType) == b);

        StartCoroutine(ItemIconManager.SetItemIconAsync(sprImg, ItemIndex, false));

        InitValueAfterIcon();

        setRarityBgIco( defaultItem );

        switch (item_EffectType) {
            case Item_EffectType.unit_exp_increase:                    SetExpItemReward(defaultItem, count); break;
            case Item_EffectType.unit_fragment:                        SetUnitFragmentReward(defaultItem, count); break;
            default:
                if(GD.isFragmentItem(item_EffectType)) {        SetFragmentItemReward(defaultItem, count); break;
            } else if(GD.isAbilityMaterial(item_EffectType)) {  SetAbilityItemReward(defaultItem, count); break;
            } else {                                            SetExpItemReward(defaultItem, count); break; }
        }

        // Set after the switch, so it overrides the false written by the reward fill methods. A
        // tap on a reward therefore always sends ItemIndex to cbEmptyItem.
        this.isEmpty = true;
        this.cbEmptyItem = cb;

        return defaultItem;
    }

    /// <summary>
    /// Table rarity is one-based and the toggle states are zero-based, so rarity 3 selects state 2.
    /// The table is read again only when no row is given and the index is positive.
    /// </summary>
    private void setRarityBgIco(master_itemRow _cRow, int _nItemIndex = 0)
    {
        if (_cRow == null && _nItemIndex > 0)
        {
            _cRow = Singleton<TableManager>.Instance.itemList.GetRow(_nItemIndex);
        }

        toggleFrameFront.SetToggleState(_cRow.rarity - 1);
        toggleFrameBack.SetToggleState(_cRow.rarity - 1);
    }
    //경험치 아이템 정보 초기화
    private void SetExpItem(ItemBase item, master_itemRow defaultItem = null) {
        goExpItemBuy.SetActive(false);
        
        if (item == null) {
            labelCount.text = "×0";
            labelExpDesc.text = string.Concat("Exp+", defaultItem.effect_value);
            this.isEmpty = true;
        }
        else {
            labelCount.text = string.Concat(SystemString.word_x, item.Count);
            labelExpDesc.text = string.Concat("Exp+", item.EffectValue);
            this.isEmpty = false;
        }
    }

    //경험치 아이템 정보 초기화 보상 종류
    private void SetExpItemReward(master_itemRow defaultItem, int count) {
        goExpItemBuy.SetActive(false);

        if(count > 0) {
            labelCount.text = string.Concat(SystemString.word_x, count);
        }
        else {
            labelCount.text = string.Empty;
        }
        labelExpDesc.text = string.Empty;

        this.isEmpty = false;
    }

    //유닛 조각 아이템 정보 초기화
    private void SetUnitFragment(ItemBase item, master_itemRow defaultItem = null) {
        if (item == null)
        {
            labelUnitFragmentName.text = defaultItem.name;
            labelCount.text = "×0";
        }
        else
        {
            labelUnitFragmentName.text = item.Name;
            labelCount.text = string.Concat(SystemString.word_x, item.Count);
        }
    }

    //유닛 조각 아이템 정보 초기화 보상 종류
    private void SetUnitFragmentReward(master_itemRow defaultItem, int count) {
        labelUnitFragmentName.text = defaultItem.name;
        if(count > 0) {
            labelCount.text = string.Concat(SystemString.word_x, count);
        }
        else {
            labelCount.text = string.Empty;
        }
    }

    //등급 아이템 정보 초기화
    private void SetFragmentItem(ItemBase item, master_itemRow defaultItem = null) {
        if (item == null) {
            labelGradeItemName.text = defaultItem.name;
            labelCount.text         = "×0";
        } else {
            labelGradeItemName.text = item.Name;
            labelCount.text = string.Concat(SystemString.word_x, item.Count);
        }
    }

    //등급 아이템 정보 초기화 보상 종류
    private void SetFragmentItemReward(master_itemRow defaultItem, int count) {
        labelGradeItemName.text = defaultItem.name;
        if(count > 0) {
            labelCount.text = string.Concat(SystemString.word_x, count);
        }
        else {
            labelCount.text = string.Empty;
        }
    }

    //능력치 강화 아이템 초기화
    private void SetAbilityItem(ItemBase item, master_itemRow defaultItem = null) {
        if (item == null) {
            goPowerCheck.SetActive(false);
            goPowerEmpty.SetActive(true);
            labelCount.text = string.Empty;
            labelPowerItemCount.text = "0/" + needCount;
            labelPowerItemCount.color = disableColor;
        } else {
            bool isEnough = item.Count >= needCount;
            if(isEnough == false) {
                this.ItemIndex  = item.ItemIndex;
                this.isEmpty    = true;
                SetEmpty(true);
            } else {
                this.isEmpty    = false;
                SetEmpty(false);
            }
            goPowerCheck.SetActive(isEnough);
            goPowerEmpty.SetActive(isEnough == false);
            labelCount.text = string.Empty;
            labelPowerItemCount.text = item.Count + "/" + needCount;
            labelPowerItemCount.color = isEnough ? availableColor : disableColor;
        }
    }

    //능력치 강화 아이템 초기화 보상 종류
    private void SetAbilityItemReward(master_itemRow defaultItem, int count) {
        goPowerCheck.SetActive(false);
        goPowerEmpty.SetActive(false);
        labelCount.text = string.Concat(SystemString.word_x, count);
        labelPowerItemCount.text = string.Empty;
        labelPowerItemCount.color = disableColor;
    }

    //마스터에 새로고침 요청이 있었을때 새로운 쿼리값 세팅
    private int needCount;
    /// <summary>
    /// Stores the required amount, then redraws only ability materials. It uses Item when one is
    /// owned, and otherwise uses the table row kept by the last table-based fill. Other icon types
    /// only keep the value.
    /// </summary>
    public void SetNeedCount(int value) {
        this.needCount = value;

        if(this.Item != null) {
            if(this.Item.isAbilityMaterial) {
                SetAbilityItem(Item);
            }
        }
        else {
            if(GD.isAbilityMaterial(item_EffectType)) {
                SetAbilityItem(null, defaultItem);
            }
        }
    }

    /// <summary>
    /// Returns false for an empty slot or any non-ability item, whatever needCount is.
    /// </summary>
    public bool isAvailable() {
        if(this.Item != null && this.Item.isAbilityMaterial) {
            return this.Item.Count >= needCount;
        }

        return false;
    }

    //아이콘 클릭
    void EventClick() {
        if (isEmpty){
            if (cbEmptyItem != null)
                cbEmptyItem(ItemIndex);
        } else {
            if(cbHasItem != null) {      cbHasItem(Item); }
            if(cbIcon != null) {         cbIcon(this); }
        }

        if (Item != null)
            Debug.Log("아이콘 클릭 : " + Item.ItemIndex + ", " + Item.PlayerItem.created);
        if (ItemIndex != 0)
            Debug.Log("아이콘 클릭 : " + ItemIndex);
    }

    /// <summary>
    /// The priority order is cbLongItem first, which replaces all other handlers; then the
    /// empty-slot path; then cbPressDown, which replaces cbHasItem. cbIcon still runs alongside.
    /// </summary>
    private void EventPressDown() {
        if(cbLongItem != null) {
            cbLongItem(ItemIndex);
        }
        else if (isEmpty){
            if (cbEmptyItem != null)
                cbEmptyItem(ItemIndex);
        } else {
            if(cbPressDown != null) {       cbPressDown(Item); }
            else if(cbHasItem != null) {      cbHasItem(Item); }
            if(cbIcon != null) {         cbIcon(this); }
        }
    }

    private void EventPressUp() {
        if (cbPressUp != null)
            cbPressUp();
    }

    public void setPressUpEvent(System.Action _Action)
    {
        cbPressUp = _Action;
    }

    public void setGrayScale(bool _bGray)
    {
        sprImg.Grayscale = _bGray;
    }

    /// <summary>
    /// When staticValue is true, the count is shown but m_nCount is not updated. mustActive keeps
    /// the label visible even at 0; otherwise SetCount(0) hides the label.
    /// </summary>
    public void SetCount(int count, bool staticValue = false, bool mustActive = false) {
        if( staticValue == false ) {
            m_nCount = count;
        }

        if( mustActive ) {
            labelCount.SetActive( mustActive );
        } else {
            labelCount.SetActive( count == 0 ? false : true );
        }
        
        labelCount.text = string.Concat(SystemString.word_x, count);
    }

    int m_nCount = 0;
    /// <summary>
    /// When staticValue is true, it reads the owned item's Count, or 0 when there is no item.
    /// Otherwise it returns the last value SetCount stored.
    /// </summary>
    public int getCount( bool staticValue = false ) {
        if( staticValue == false ) {
            return m_nCount;   
        }else {
            return Item == null ? 0 : Item.Count;
        }
    }

    /// <summary>
    /// 버튼 클릭 가능 여부 설정
    /// </summary>
    public void SetColliderEnable(bool value) {
        // Only a BoxCollider on the button is switched. If there is none, taps stay as they were.
        BoxCollider btn_Box = this.btnClick.GetComponent<BoxCollider>();
        if(btn_Box != null) {
            btn_Box.enabled = value;
        }
    }

    /// <summary>
    /// 아이콘 사이즈
    /// </summary>
    public void SetSize(float scale) {
        // Scales goRoot evenly on all three axes. InitValueBeforeIcon resets the scale to 1.
        this.goRoot.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
    }

    /// <summary>
    /// 아이템 숫자 비표시
    /// </summary>
    public void SetActiveCount(bool flag) {
        labelCount.SetActive(flag);
    }

    public void setEffectEnable(bool _bEnable)
    {
        if (goEffect == null)
            return;

        goEffect.SetActive(_bEnable);
    }

    public void SetEmpty(bool value) {
        goEmptyRoot.SetActive(value);
    }

    public void SetActiveFrame(bool value) {
        goFrameRoot.SetActive(value);
    }

    master_itemRow defaultItem;

    Item_EffectType item_EffectType;

    System.Action<ItemIcon> cbIcon;
    System.Action<ItemBase> cbHasItem;
    public System.Action<int> cbEmptyItem;
    System.Action<int> cbLongItem;

    System.Action<ItemBase> cbPressDown;
    System.Action cbPressUp;

    /// <summary>
    /// Channels are written as 0–255 values divided by 255: (93, 235, 240) is the teal used when
    /// enough items are owned, and (255, 76, 76) is the red used when there are too few.
    /// </summary>
    Color availableColor = new Color(93F / 255, 235F / 255, 240F / 255F);
    Color disableColor = new Color(255F / 255, 76F / 255, 76F / 255F);
}
