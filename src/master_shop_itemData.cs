/*
 * Holds one shop item record in private Unity-serialized fields behind get/set properties that do
 * no validation.
 */
using UnityEngine;

[System.Serializable]
public class master_shop_itemData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string item_group;


		[SerializeField]
		private int item_id;


		[SerializeField]
		private int item_count;


		[SerializeField]
		private int ratio;


		/// <summary>
		/// The price is an item id plus a count, like the item being sold. Both are plain ints with
		/// no check against each other.
		/// </summary>
		[SerializeField]
		private int selling_token_item_id;


		[SerializeField]
		private int selling_token_count;


		[SerializeField]
		private int order_num;


		/// <summary>
		/// Min and max level are independent ints. The class does not check that min is at most
		/// max, so a reversed pair such as 10 and 5 loads as given.
		/// </summary>
		[SerializeField]
		private int min_level;


		[SerializeField]
		private int max_level;


		public int Id { get { return id; } set { id = value; } }

		public string ItemGroup { get { return item_group; } set { item_group = value; } }

		public int ItemId { get { return item_id; } set { item_id = value; } }

		public int ItemCount { get { return item_count; } set { item_count = value; } }

		public int Ratio { get { return ratio; } set { ratio = value; } }

		public int SellingTokenItemId { get { return selling_token_item_id; } set { selling_token_item_id = value; } }

		public int SellingTokenCount { get { return selling_token_count; } set { selling_token_count = value; } }

		public int OrderNum { get { return order_num; } set { order_num = value; } }

		public int MinLevel { get { return min_level; } set { min_level = value; } }

		public int MaxLevel { get { return max_level; } set { max_level = value; } }

}
