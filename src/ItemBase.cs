/// <summary>
/// Wraps an item's master row, and optionally the player's owned record, and derives category,
/// effect type and fragment or material flags from the row. Building from a master row leaves
/// PlayerItem null, so count and ids read 0 and ReduceCount or SetCount cannot be used; building
/// from a PlayerItem looks the row up by item_id. A null argument leaves every field at its
/// default.
/// </summary>
public class ItemBase
{
	public PlayerItem PlayerItem;

	private master_itemRow data = null;
	private Item_Category category;
	private Item_EffectType effectType;	// アイテム効果タイプ

	public ItemBase(master_itemRow itemData)
	{
		if (itemData == null)
		{
			return;
		}

		data = itemData;
		category = GD.ItemCategory.toEnum(data.category);
		effectType = GD.ItemEffectType.toEnum(data.effect_type);
	}
	
	public ItemBase(PlayerItem itemData)
	{
		if (itemData == null)
		{
			return;
		}

		this.PlayerItem = itemData;
		data = Singleton<TableManager>.Instance.itemList.GetRow(this.PlayerItem.item_id);
		category = GD.ItemCategory.toEnum(data.category);
		effectType = GD.ItemEffectType.toEnum(data.effect_type);
    }

	public master_itemRow Data
	{
		get
		{
			return data;
		}
	}

	/// <summary>アイテム数</summary>
	public int Count
	{
		get
		{
			return PlayerItem == null ? 0 : PlayerItem.item_count;
		}
	}

    public int Id
    {
        get
        {
            return PlayerItem == null ? 0 : PlayerItem.id;
        }
    }

	public int ItemIndex
	{
		get
		{
			return PlayerItem == null ? 0 : PlayerItem.item_id;
		}
	}

	/// <summary>名称</summary>
	public string Name
	{
		get
		{
			return data == null ? string.Empty : data.name;
			
		}
	}

	/// <summary>説明</summary>
	public string Desc
	{
		get
		{
			return data == null ? string.Empty : data.description;

		}
	}

	/// <summary>アイテムカテゴリetc</summary>
	public Item_Category Category
	{
		get
		{
			return category;
		}
	}
	
	/// <summary>アイテム効果タイプ</summary>
	public Item_EffectType EffectType
	{
		get
		{
			return effectType;
		}
	}

	/// <summary> かけら :: 汎用 </summary>
	public bool isFragmentItem
	{ 
		get 
		{
			// The plain | evaluates every comparison but gives the same result as ||.
			if (EffectType == Item_EffectType.all_around_fragment | EffectType == Item_EffectType.same_class_fragment | EffectType == Item_EffectType.same_grade_fragment)
			{
				return true;
			}
			return false;
		} 
	}

	/// <summary> かけら :: ユニット専用 </summary>
	public bool isUnitFragment
	{ 
		get 
		{
			if (EffectType == Item_EffectType.unit_fragment)
			{
				return true;
			}
			return false;
		} 
	}

	/// <summary> かけら :: 汎用含めて 全て </summary>
	public bool isAllFragment
	{ 
		get 
		{
			if (EffectType == Item_EffectType.unit_fragment | EffectType == Item_EffectType.all_around_fragment | EffectType == Item_EffectType.same_class_fragment | EffectType == Item_EffectType.same_grade_fragment)
			{
				return true;
			}
			return false;
		} 
	}

	/// <summary> アビリティリング素材 </summary>
	public bool isAbilityMaterial
	{ 
		get 
		{
			if (EffectType == Item_EffectType.ability_common_material | EffectType == Item_EffectType.ability_discrete_material)
			{
				return true;
			}
			return false;
		} 
	}

	/// <summary>
	/// Needs a master row, unlike Name and Desc, which fall back to an empty string.
	/// </summary>
	public int EffectValue
	{
		get
		{
			return data.effect_value ;
		}
	}

	public int RarityValue
	{
		get
		{
			return data.rarity;
		}
	}
	
	public void ReduceCount(int count)
	{
		PlayerItem.item_count -= count;

		// The count never goes below 0: 3 items reduced by 5 leave 0. SetCount stores its value
		// without this clamp.
		if (PlayerItem.item_count < 0) PlayerItem.item_count = 0;
	}

	public void SetCount(int count)
	{
		PlayerItem.item_count = count;
	}

}
