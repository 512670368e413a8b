/*
 * Detail popup for a single item or piece of equipment, looked up by table index. Set fills the
 * name, the description and the owned count, then takes an icon from the pool whose prefab depends
 * on the type. Ordinary items show their name and description, while equipment shows an effect
 * range built by getEquipEffect. The type is remembered so that OnExit returns the icon under the
 * matching pool key.
 */
using System.Text;
using UnityEngine;

public class UIPopup_ItemDetail : UIPopup
{
    public enum ItemType : byte
    {
        Item,
        Equip,
    }

    #region SERIALIZED_VALUE
    [SerializeField]
    UILabel     m_labelName         = null;
    [SerializeField]
    UILabel     m_labelOwnCount     = null;
    [SerializeField]
    GameObject  m_goIconRoot        = null;
    [SerializeField]
    UILabel     m_labelDesc         = null;
    [SerializeField]
    UIButton    m_btnClose          = null;
    #endregion

    #region PRIVATE_VALUE
    GameObject      m_goIcon    = null;
    /// <summary>
    /// Records which prefab Set took from the pool; OnExit must return m_goIcon under the key that
    /// matches this type.
    /// </summary>
    ItemType        m_eType     = ItemType.Item;
    #endregion

    #region UNITY_FUNCTIONS
    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
    }
    #endregion

    #region INHERITED_FUNCTIONS
    public override void OnExit()
    {
        switch (m_eType)
        {
            case ItemType.Item:
                if (m_goIcon != null)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", m_goIcon);
                    m_goIcon = null;
                }
                break;
            case ItemType.Equip:
                if (m_goIcon != null)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EquipIcon", m_goIcon);
                    m_goIcon = null;
                }
                break;
        }
    }
    #endregion

    public void Set(ItemType _eType, int _nItemIndex)
    {
        // Stored before the row lookup, so an unknown index still records the type, while no icon
        // is created and the labels keep their previous text.
        m_eType = _eType;

        switch (m_eType)
        {
            case ItemType.Item:
                {
                    master_itemRow _cItem = Singleton<TableManager>.Instance.itemList.GetRow(_nItemIndex);
                    if (_cItem == null)
                        return;

                    m_labelName.text = _cItem.name;
                    m_labelDesc.text = _cItem.description;

                    long nOwnCount = 0;
                    // Currency items read their balance from the account, platform_coin from
                    // Cash_All and game_coin from Gold. Any other item uses its inventory stack
                    // count, or 0 when none is held.
                    if (GD.ItemEffectType.toEnum(_cItem.effect_type) == Item_EffectType.platform_coin)
                    {
                        nOwnCount = MonoSingleton<AccountManager>.Instance.Cash_All;
                    }
                    else if (GD.ItemEffectType.toEnum(_cItem.effect_type) == Item_EffectType.game_coin)
                    {
                        nOwnCount = MonoSingleton<AccountManager>.Instance.Gold;
                    }
                    else
                    {
                        ItemBase _scrItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(_nItemIndex);
                        if (_scrItem != null)
                        {
                            nOwnCount = _scrItem.Count;
                        }
                    }
                    m_labelOwnCount.text = SB.NumberStr(nOwnCount);

                    m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", m_goIconRoot);
                    ItemIcon _scrIcon = m_goIcon.GetComponent<ItemIcon>();
                    // The icon is built from the table index, so it appears even when the player
                    // owns none of the item.
                    _scrIcon.SetDisplay(_nItemIndex, null);
                }
                break;
            case ItemType.Equip:
                {
                    master_equipmentRow _cItem = Singleton<TableManager>.Instance.equipmentList.GetRow(_nItemIndex);
                    if (_cItem == null)
                        return;

                    m_labelName.text = _cItem.name;
                    m_labelDesc.text = getEquipEffect(_cItem);

                    // The owned amount is the item_count of the equipment entry matched by table
                    // id; with no entry the label shows 0.
                    EquipmentBase _scrEquipBase = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipmentTableID(_cItem.id);
                    if (_scrEquipBase != null)
                    {
                        m_labelOwnCount.text = SB.Str(_scrEquipBase.Data.item_count);
                    }
                    else
                    {
                        m_labelOwnCount.text = "0";
                    }

                    // Equipment uses its own prefab key, which is why OnExit switches on m_eType.
                    m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EquipIcon", m_goIconRoot);
                    EquipItemIcon _scrIcon = m_goIcon.GetComponent<EquipItemIcon>();
                    _scrIcon.Set(_cItem);
                    _scrIcon.setPlay(EquipItemIcon.ShowType.Reward);
                }
                break;
        }
    }

    string getEquipEffect(master_equipmentRow _cItem)
    {
        // Builds the effect text followed by its value range, e.g. a min of 5 and a max of 12 give
        // "<effect> : 5 ~ 12".
        StringBuilder builder = new StringBuilder();
        builder.Append(_cItem.effect_type_ja);
        builder.Append(" : ");
        builder.Append(_cItem.effect_value_min);
        builder.Append(" ~ ");
        builder.Append(_cItem.effect_value_max);
        return builder.ToString();
    }

    /// <summary>
    /// 닫기 이벤트
    /// </summary>
    /// <param name="_go"></param>
    void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
