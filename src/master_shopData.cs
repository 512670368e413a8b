/*
 * Holds one shop record in private Unity-serialized fields, each behind a get/set property with no
 * checks.
 */
using UnityEngine;

[System.Serializable]
public class master_shopData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string name;


		[SerializeField]
		private string type;


		[SerializeField]
		private int use_item_id;


		/// <summary>
		/// This is a string key. Records in master_shop_itemData carry a field of the same name and
		/// type, and nothing here enforces that the two match.
		/// </summary>
		[SerializeField]
		private string item_group;


		[SerializeField]
		private string display_type;


		[SerializeField]
		private int display_count;


		/// <summary>
		/// Start and finish times stay as unparsed strings, so whether the shop is open must be
		/// worked out by code that parses them.
		/// </summary>
		[SerializeField]
		private string started_at;


		[SerializeField]
		private string finished_at;


		[SerializeField]
		private int order_num;


		public int Id { get { return id; } set { id = value; } }

		public string Name { get { return name; } set { name = value; } }

		public string Type { get { return type; } set { type = value; } }

		public int UseItemId { get { return use_item_id; } set { use_item_id = value; } }

		public string ItemGroup { get { return item_group; } set { item_group = value; } }

		public string DisplayType { get { return display_type; } set { display_type = value; } }

		public int DisplayCount { get { return display_count; } set { display_count = value; } }

		public string StartedAt { get { return started_at; } set { started_at = value; } }

		public string FinishedAt { get { return finished_at; } set { finished_at = value; } }

		public int OrderNum { get { return order_num; } set { order_num = value; } }

}
