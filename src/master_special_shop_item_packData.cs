/*
 * Holds one special shop pack record in private Unity-serialized fields behind plain get/set
 * properties that store any value given. It carries both an in-game price, as a token item id and
 * count, and two store product id strings. The class does not say which of these applies.
 */
using UnityEngine;

[System.Serializable]
public class master_special_shop_item_packData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string name;


		/// <summary>
		/// Refers to a master_special_shopData record by id as a plain int; the reference is not
		/// checked here.
		/// </summary>
		[SerializeField]
		private int special_shop_id;


		[SerializeField]
		private int buyable_vip_id;


		[SerializeField]
		private int buyable_number;


		/// <summary>
		/// Stored as an int, not a bool, so any integer is accepted. Callers decide how values
		/// other than 0 and 1 are read.
		/// </summary>
		[SerializeField]
		private int is_daily_reset;


		[SerializeField]
		private int selling_token_item_id;


		[SerializeField]
		private int selling_token_count;


		[SerializeField]
		private int order_num;


		[SerializeField]
		private string google_play_product_id;


		[SerializeField]
		private string apple_app_store_product_id;


		/// <summary>
		/// The bounds of the selling window are unparsed strings; no parsing or ordering check
		/// happens in this class.
		/// </summary>
		[SerializeField]
		private string selling_start_datetime;


		[SerializeField]
		private string selling_end_datetime;


		[SerializeField]
		private string descirption;


		public int Id { get { return id; } set { id = value; } }

		public string Name { get { return name; } set { name = value; } }

		public int SpecialShopId { get { return special_shop_id; } set { special_shop_id = value; } }

		public int BuyableVipId { get { return buyable_vip_id; } set { buyable_vip_id = value; } }

		public int BuyableNumber { get { return buyable_number; } set { buyable_number = value; } }

		public int IsDailyReset { get { return is_daily_reset; } set { is_daily_reset = value; } }

		public int SellingTokenItemId { get { return selling_token_item_id; } set { selling_token_item_id = value; } }

		public int SellingTokenCount { get { return selling_token_count; } set { selling_token_count = value; } }

		public int OrderNum { get { return order_num; } set { order_num = value; } }

		public string GooglePlayProductId { get { return google_play_product_id; } set { google_play_product_id = value; } }

		public string AppleAppStoreProductId { get { return apple_app_store_product_id; } set { apple_app_store_product_id = value; } }

		public string SellingStartDatetime { get { return selling_start_datetime; } set { selling_start_datetime = value; } }

		public string SellingEndDatetime { get { return selling_end_datetime; } set { selling_end_datetime = value; } }

		public string Descirption { get { return descirption; } set { descirption = value; } }

}
