/*
 * Holds one item entry of a special shop pack in private Unity-serialized fields behind plain
 * get/set properties.
 */
using UnityEngine;

[System.Serializable]
public class master_special_shop_itemData {

		[SerializeField]
		private int id;


		/// <summary>
		/// Names its pack by id as an int, the same type as master_special_shop_item_packData.Id.
		/// No link between them is checked here.
		/// </summary>
		[SerializeField]
		private int special_shop_item_pack_id;


		[SerializeField]
		private int item_id;


		[SerializeField]
		private int item_count;


		[SerializeField]
		private int order_num;


		public int Id { get { return id; } set { id = value; } }

		public int SpecialShopItemPackId { get { return special_shop_item_pack_id; } set { special_shop_item_pack_id = value; } }

		public int ItemId { get { return item_id; } set { item_id = value; } }

		public int ItemCount { get { return item_count; } set { item_count = value; } }

		public int OrderNum { get { return order_num; } set { order_num = value; } }

}
