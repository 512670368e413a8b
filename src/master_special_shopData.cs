/*
 * Holds one special shop record in private Unity-serialized fields behind plain get/set
 * properties.
 */
using UnityEngine;

[System.Serializable]
public class master_special_shopData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string name;


		/// <summary>
		/// The times are unparsed strings and shop_type is free text, so any check of opening hours
		/// or type is done by code that reads them.
		/// </summary>
		[SerializeField]
		private string started_at;


		[SerializeField]
		private string finished_at;


		[SerializeField]
		private int order_num;


		[SerializeField]
		private string shop_type;


		public int Id { get { return id; } set { id = value; } }

		public string Name { get { return name; } set { name = value; } }

		public string StartedAt { get { return started_at; } set { started_at = value; } }

		public string FinishedAt { get { return finished_at; } set { finished_at = value; } }

		public int OrderNum { get { return order_num; } set { order_num = value; } }

		public string ShopType { get { return shop_type; } set { shop_type = value; } }

}
