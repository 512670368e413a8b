/*
 * Serializable shapes for a shop purchase result. BuyShopItem carries the granted AddItem, two
 * lists of shop item ids and a next coin cost. AddItem can nest facility entries and a smaller
 * AddItem_Simple.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AddItem_Simple
{
    public string item_category;
    public string item_effect_type;
    public int item_id;
    public int item_count;
}

[Serializable]
public class AddItem
{
    public string item_category;
    public string item_effect_type;
    public int item_id;
    public int item_count;
    /// <summary>
    /// Left without an initializer, so it stays null until assigned.
    /// </summary>
    public List<PlayerFacility> magic_stone_fund_mining;
    public AddItem_Simple dark_matter;
}

[Serializable]
public class BuyShopItem
{
    public AddItem get_item;
    public List<int> master_shop_item_list;
    public List<int> buy_master_shop_item_list;
    public int nextUsePfCoin;
}
