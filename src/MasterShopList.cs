/*
 * Serializable shop type id and name, plus a shop listing that holds available and bought item
 * ids, a next coin cost and reset_second.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class MasterShopType{
    public int id;
    public string type;
}

[Serializable]
public class MasterShopList {
    public List<int> master_shop_item_list;
    public List<int> buy_master_shop_item_list;
    public int nextUsePfCoin;
    public int reset_second;
}
