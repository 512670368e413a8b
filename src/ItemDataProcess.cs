//------------------
// Custom Source
//------------------

using System.Collections.Generic;


/// <summary>
/// Caches the player's items grouped by effect type and answers lookups against that cache.
/// ResetItemList rebuilds the buckets named in a server list, the lookup methods map an item id to
/// its bucket through the item master table, and ConsumeItem and UseItemCount change counts on the
/// cached entries in place. The getters hand out the cached lists themselves, so changes callers
/// make to them show up here.
/// </summary>
public class ItemDataProcess : MonoSingleton<ItemDataProcess>
{
	private Dictionary<Item_EffectType, List<ItemBase>>	itemList = new Dictionary<Item_EffectType, List<ItemBase>>();

	public Dictionary<Item_EffectType, List<ItemBase>> getItemList()
	{
		return itemList;
	}

	public List<ItemBase> getItemList(Item_EffectType _eType)
	{
		// Returns null rather than an empty list for a type never loaded, so callers must check
		// for null.
		if(!this.itemList.ContainsKey(_eType))
		{
			return null;
		}
		return this.itemList[_eType];
	}

	public void ResetItemList(List<PlayerItem> list)
	{
		if(null == list){
			return ;
		}
		// The first pass empties only the buckets whose types appear in the incoming list; buckets
		// for other types keep their old items. Clearing before any adds lets the second pass
		// append several items of one type without one wiping another: two items of the same type
		// end as a bucket of two.
		for(int i = 0; i < list.Count; ++i)
		{
			var itemEType = GD.ItemEffectType.toEnum(list[i].item_effect_type);
			var item = default(List<ItemBase>);
			if(this.itemList.TryGetValue(itemEType, out item))
			{
				item.Clear();
			}
		}
		for(int i = 0; i < list.Count; ++i)
		{
			var itemEType = GD.ItemEffectType.toEnum(list[i].item_effect_type);
			var itemList = default(List<ItemBase>);
			// A type seen for the first time gets a new bucket; otherwise the item is appended to
			// the bucket cleared in the first pass.
			if(!this.itemList.TryGetValue(itemEType, out itemList))
			{
				itemList = new List<ItemBase>();

				ItemBase itemBase = new ItemBase(list[i]);
				itemList.Add(itemBase);

				this.itemList.Add(itemEType, itemList);
			}
			else
			{
				ItemBase itemBase = new ItemBase(list[i]);
				itemList.Add(itemBase);
			}
		}
	}

	public ItemBase GetItemByItemIndex(int itemIndex)
	{
		// The bucket is found through the master row's effect type, so an id missing from the
		// master table returns null even if the player owns it.
		var row = Singleton<TableManager>.Instance.itemList.GetRow(itemIndex);
		if(row != null)
		{
			var itemList = default(List<ItemBase>);

			if(this.itemList.TryGetValue(GD.ItemEffectType.toEnum(row.effect_type), out itemList))
			{
				for(int ii = 0; ii < itemList.Count; ++ii)
				{
					if(itemList[ii].PlayerItem.item_id == itemIndex)
					{
						return itemList[ii];
					}
				}
			}
		}
		return null;
	}

	public List<ItemBase> GetSortedItemList()
	{
		List<ItemBase> retList = new List<ItemBase>();
		// Concatenates every bucket in dictionary enumeration order; no sort is applied here.
		var e = itemList.GetEnumerator();
		while (e.MoveNext()) {
			for (int i = 0; i < e.Current.Value.Count; ++i) {
				retList.Add (e.Current.Value [i]);
			}
		}
		return retList;
	}

	public void ConsumeItem(string consumeStr)
	{
		// Input is comma-separated "id:count" pairs: "12:3,40:1" reduces item 12 by 3 and item 40
		// by 1. Empty segments and segments without a colon are skipped; a non-numeric id or count
		// makes Convert.ToInt32 throw.
		var itemList = consumeStr.Split(',');
		var itemData = default(string[]);
		var itemID = 0;
		var itemCount = 0;
		master_itemRow row = null;
		for(int i=0; i<itemList.Length; ++i){
			if(itemList[i].Length == 0){
				continue;
			}
			itemData = itemList[i].Split(':');
			if(itemData.Length < 2){
				continue;
			}
			itemID = System.Convert.ToInt32(itemData[0]);
			itemCount = System.Convert.ToInt32(itemData[1]);
			
			row = Singleton<TableManager>.Instance.itemList.GetRow(itemID);
			if(row != null)
			{
				var target = default(List<ItemBase>);
				if(this.itemList.TryGetValue(GD.ItemEffectType.toEnum(row.effect_type), out target)){
					for(var ii = 0; ii < target.Count; ++ii)
					{
						// Every entry with this index is reduced, not only the first one found.
						if(target[ii].ItemIndex == itemID)
						{
							target[ii].ReduceCount(itemCount);
						}
					}
				}
			}		
		}
	}
	
	public string GetItemEffectType(int id){
		master_itemRow itemrow = Singleton<TableManager>.Instance.itemList.GetRow(id);
		if (itemrow != null)
		{
			return itemrow.effect_type;
		}
		return string.Empty;
	}
	
	public void AddItem(AddItem addItem){
	}
		
	public List<ItemBase> GetItemListFromEffectType(Item_EffectType effectType)
	{
		List<ItemBase> _list = null;
		if(itemList.TryGetValue(effectType, out _list)){
			return _list;
		}
		return null;
	}
	
	public void UseItemCount(UseItem data){
		List<ItemBase> _list = null;
		if(itemList.TryGetValue(GD.ItemEffectType.toEnum(data.item_effect_type), out _list)){
			for(int ii = 0; ii < _list.Count; ++ii)
			{
				// Sets an absolute count on the first entry with a matching Id and stops; an
				// unknown type or id changes nothing.
				if(_list[ii].Id == data.id)
				{
					_list[ii].SetCount(data.item_count);
					break;
				}
			}
		}
	}

	public void Cheat_GetItem(int id, int count)
	{
		var mig = Singleton<TableManager>.Instance.itemList.GetRow(id);

		// Unknown ids are ignored; otherwise the grant coroutine built from the row's category and
		// effect type is handed to TransparentLoading.Process.
		if(mig!=null) {
			TransparentLoading.Process(true, 
				APIRequest.Instance.coDebugItemGrant(mig.category, mig.effect_type, id, count));
		}
	}
}
