/*
 * Holds one power-up record: an id and level, a type and level cap, five item-id and amount pairs,
 * and a float factor. Each value sits in a private Unity-serialized field behind a plain get/set
 * property. The properties apply no range checks, and the class does not link an item id to its
 * count, so callers must read each pair together.
 */
using UnityEngine;

[System.Serializable]
public class master_power_upData {

		[SerializeField]
		private int id;


		[SerializeField]
		private int power_level;


		[SerializeField]
		private int type;


		/// <summary>
		/// Kept as text and not parsed into a colour value here; whatever format it holds is left
		/// to the code that reads it.
		/// </summary>
		[SerializeField]
		private string icon_color;


		[SerializeField]
		private int level_cap;


		[SerializeField]
		private int use_ether_item_id;


		[SerializeField]
		private int use_ether;


		[SerializeField]
		private int use_power_item_id;


		[SerializeField]
		private int use_power_count;


		[SerializeField]
		private int use_technique_item_id;


		[SerializeField]
		private int use_technique_count;


		[SerializeField]
		private int use_heart_item_id;


		[SerializeField]
		private int use_heart_count;


		[SerializeField]
		private int use_intellect_item_id;


		[SerializeField]
		private int use_intellect_count;


		/// <summary>
		/// This is the only float in the record. A new instance built by its constructor starts at
		/// 0, so a product with it is 0 unless a value was loaded or set.
		/// </summary>
		[SerializeField]
		private float status_up_factor;


		public int Id { get { return id; } set { id = value; } }

		public int PowerLevel { get { return power_level; } set { power_level = value; } }

		public int Type { get { return type; } set { type = value; } }

		public string IconColor { get { return icon_color; } set { icon_color = value; } }

		public int LevelCap { get { return level_cap; } set { level_cap = value; } }

		public int UseEtherItemId { get { return use_ether_item_id; } set { use_ether_item_id = value; } }

		public int UseEther { get { return use_ether; } set { use_ether = value; } }

		public int UsePowerItemId { get { return use_power_item_id; } set { use_power_item_id = value; } }

		public int UsePowerCount { get { return use_power_count; } set { use_power_count = value; } }

		public int UseTechniqueItemId { get { return use_technique_item_id; } set { use_technique_item_id = value; } }

		public int UseTechniqueCount { get { return use_technique_count; } set { use_technique_count = value; } }

		public int UseHeartItemId { get { return use_heart_item_id; } set { use_heart_item_id = value; } }

		public int UseHeartCount { get { return use_heart_count; } set { use_heart_count = value; } }

		public int UseIntellectItemId { get { return use_intellect_item_id; } set { use_intellect_item_id = value; } }

		public int UseIntellectCount { get { return use_intellect_count; } set { use_intellect_count = value; } }

		public float StatusUpFactor { get { return status_up_factor; } set { status_up_factor = value; } }

}
