/*
 * Popup that converts a chosen number of one held item into fragments of a unit. Set records the
 * item and unit, finds the fragment row through the unit's base id in unit_fragmentList, and loads
 * two pooled icons: the source icon shows what would remain and the destination icon shows owned
 * fragments plus the chosen amount. The plus and minus buttons only move the slider, and
 * onSliderLevelChange turns the slider ratio back into CurrentCount and refreshes the label and
 * both icons. OK sends the conversion request with that count and closes, and OnExit returns both
 * icons to the pool.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Linq;

public class UIPopup_GradeUpExchange : UIPopup
{
    #region DECLEAR	
    public UIButton btnClose;		// 닫기 버튼
    public UIButton btnCancel;		// 닫기 버튼
    public UIButton btnOK;			// OK 버튼
    public UIPaddingSlider slider;
    public UIButton btnMinus;		// 수량 변경 버튼
    public UIButton btnPlus;		// 수량 변경 버튼

    public Transform tsmSrcItemIcon;		// 아이템 정보
    GameObject goSrcItemIcon;
    ItemIcon srcItemIcon;
    public Transform tsmDestItemIcon;		// 아이템 정보
    GameObject goDestItemIcon;
    ItemIcon destItemIcon;
    public UILabel labelExchangeDesc;		// 변환 정보
    public UILabel labelExchangeCount;		// 변환 갯수 표시
    #endregion

    #region Variable
    ItemBase baseItem = null;
    UnitData playerUnitData = null;
    /// <summary>
    /// Count chosen for conversion. The buttons keep it within 1..baseItem.Count, but the slider
    /// handler truncates Count × ratio, so a small positive ratio can yield 0, which EventOK
    /// ignores.
    /// </summary>
    int CurrentCount = 0;
    /// <summary>
    /// Fragments already owned before the exchange; the destination icon previews this plus
    /// CurrentCount.
    /// </summary>
    int destBaseCount = 0;
    #endregion

    #region UNITY_FUNCTIONS
    void Awake()
    {
        // 슬라이더 이벤트
        EventDelegate.Add(slider.onChange, onSliderLevelChange);
        NGUIExtensions.SetEventOnClick(btnClose, EventClose);
        NGUIExtensions.SetEventOnClick(btnCancel, EventClose);
        NGUIExtensions.SetEventOnClick(btnOK, EventOK);
        NGUIExtensions.SetEventOnClick(btnMinus, EventMinus);
        NGUIExtensions.SetEventOnClick(btnPlus, EventPlus);
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(btnClose);
        NGUIExtensions.SoundCancel(btnCancel);
    }
    #endregion

    public void Set(ItemBase item, UnitData unitData)
    {
        baseItem = item;
        playerUnitData = unitData;
        // Starts the selection at 1 and sets the slider to 1/Count before either icon exists; the
        // srcItemIcon and destItemIcon null checks in onSliderLevelChange cover any change event
        // raised at this point.
        SetSliderValue(1);

        goSrcItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmSrcItemIcon);
        srcItemIcon = goSrcItemIcon.GetComponent<ItemIcon>();
        StartCoroutine(srcItemIcon.SetAsync(item));

        int unitID = 0;
        master_itemRow _item = null;
        // When the unit has no fragment row, unitID stays 0 and _item stays null, so the
        // fragment name below is left empty.
        if (Singleton<TableManager>.Instance.unit_fragmentList.TryGetValue(unitData.Base.id, out _item))
            unitID = (int)_item.id;

        goDestItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmDestItemIcon);
        destItemIcon = goDestItemIcon.GetComponent<ItemIcon>();

        ItemBase destItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(unitID);
        // With no owned fragment stack the base falls back to 0, so the preview then shows only
        // the chosen count.
        destBaseCount = destItem != null ? destItem.Count : 0;
        if (destItem == null)
        {
            // Without an owned stack the icon is built from the index alone. In both branches the
            // completion callback reruns onSliderLevelChange, so the icon counts are applied only
            // after the icon has loaded.
            StartCoroutine(destItemIcon.SetAsync(unitID, null, false, () =>
            {
                onSliderLevelChange();
            }));
        }
        else
        {
            StartCoroutine(destItemIcon.SetAsync(destItem, null, null, () =>
            {
                onSliderLevelChange();
            }));
        }
        labelExchangeDesc.text = SB.FormatStr(SystemString.Get("label_exchange_fragment"), item.Name, _item != null ? _item.name : string.Empty);
        labelExchangeCount.text = SB.FormatStr(SystemString.Get("label_exchange_count"), CurrentCount, item.Count);
    }

    #region EVENT
    void EventClose(GameObject go)
    {		//닫기
        ClosePopup();
    }
    #endregion

    #region INHERITED FUNCTION
    public override void OnEnter()
    {

    }
    public override void OnExit()
    {
        // Both icons go back to the pool under the same prefab key they were taken with, and the
        // references are cleared so the next Set starts fresh.
        if (goDestItemIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goDestItemIcon);

            goDestItemIcon = null;
            destItemIcon = null;
        }

        if (goSrcItemIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goSrcItemIcon);

            goSrcItemIcon = null;
            srcItemIcon = null;
        }
    }
    #endregion

    /// <summary>
    /// 슬라이더 값을 직접 설정
    /// </summary>
    /// <param name="count"></param>
    void SetSliderValue(int count)
    {
        CurrentCount = count;

        // Example: a count of 1 with 5 items held gives a slider value of 0.2.
        float percent = (float)CurrentCount / (float)baseItem.Count;
        slider.value = percent;
    }

    // 슬라이더값 변경 체크
    void onSliderLevelChange()
    {
        // A slider at or below zero snaps back to one item, e.g. with 5 held it is reset to 0.2.
        if (slider.value <= 0)
        {
            CurrentCount = 1;
            float percent = (float)CurrentCount / (float)baseItem.Count;
            slider.value = percent;
        }

        float maxCount = baseItem.Count;
        // Example: 5 held and a slider of 0.5 give 2.5, truncated to 2; the source icon then shows
        // 3 and the destination shows destBaseCount + 2.
        float roomCount = Mathf.Clamp(maxCount * slider.value, 0, maxCount);

        CurrentCount = (int)roomCount;
        labelExchangeCount.text = SB.FormatStr(SystemString.Get("label_exchange_count"), CurrentCount, baseItem.Count);

        if(srcItemIcon != null)
        {
            int srcCount = baseItem.Count - CurrentCount;
            if (srcCount < 0)
                srcCount = 0;

            srcItemIcon.SetCount(srcCount, true, true);
        }

        if (destItemIcon != null)
        {
            int destCount = destBaseCount + CurrentCount;
            destItemIcon.SetCount(destCount, true, true);
        }
    }

    // 슬라이드 값 설정이 끝났을 때
    void onSliderDragFinished()
    {
    }

    // 수량 변경 (마이너스 버튼)
    void EventMinus(GameObject go)
    {
        // Only the slider is moved here; the label and icons refresh through onSliderLevelChange,
        // registered on the slider's change event, which recomputes CurrentCount from the new
        // ratio.
        CurrentCount--;

        if (CurrentCount < 1)
            CurrentCount = 1;

        float percent = (float)CurrentCount / (float)baseItem.Count;
        slider.value = percent;
    }

    // 수량 변경 (플러스 버튼)
    void EventPlus(GameObject go)
    {
        CurrentCount++;

        if (CurrentCount > baseItem.Count)
            CurrentCount = baseItem.Count;

        float percent = (float)CurrentCount / (float)baseItem.Count;
        slider.value = percent;
    }

    private void EventOK(GameObject go)
    {
        // A zero count sends nothing and leaves the popup open.
        if (CurrentCount == 0)
            return;

        // Sends the unit's data id, the source item's effect type as text and the count; the popup
        // closes at once while TransparentLoading runs the request.
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitConvertFragment(playerUnitData.Data.id, baseItem.EffectType.ToString(), CurrentCount));
        ClosePopup();
    }
}
