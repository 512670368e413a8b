/*
 * Holds one skill upgrade cost record: a coin amount and two item-id and count pairs. Each value
 * sits in a private Unity-serialized field behind a get/set property with no checks.
 */
using UnityEngine;

[System.Serializable]
public class master_skill_upData {

		[SerializeField]
		private int id;


		[SerializeField]
		private int use_game_coin;


		/// <summary>
		/// Each item id is paired with the count after it. The class stores both as given and does
		/// not link them.
		/// </summary>
		[SerializeField]
		private int mystery_use_item_id;


		[SerializeField]
		private int mystery_use_item_count;


		[SerializeField]
		private int skill_use_item_id;


		[SerializeField]
		private int skill_use_item_count;


		public int Id { get { return id; } set { id = value; } }

		public int UseGameCoin { get { return use_game_coin; } set { use_game_coin = value; } }

		public int MysteryUseItemId { get { return mystery_use_item_id; } set { mystery_use_item_id = value; } }

		public int MysteryUseItemCount { get { return mystery_use_item_count; } set { mystery_use_item_count = value; } }

		public int SkillUseItemId { get { return skill_use_item_id; } set { skill_use_item_id = value; } }

		public int SkillUseItemCount { get { return skill_use_item_count; } set { skill_use_item_count = value; } }

}
