/*
 * Holds one server record in private Unity-serialized fields behind plain get/set properties that
 * store whatever value they are given.
 */
using UnityEngine;

[System.Serializable]
public class master_serverData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string region;


		[SerializeField]
		private string name;


		[SerializeField]
		private string type;


		/// <summary>
		/// Points to another server by id as a plain int; the class does not resolve or check it.
		/// </summary>
		[SerializeField]
		private int parent_server_id;


		[SerializeField]
		private int congested_count;


		[SerializeField]
		private int full_count;


		/// <summary>
		/// Both flags are ints rather than bools, so any integer is accepted. Code that treats them
		/// as yes/no must decide how values other than 0 and 1 count.
		/// </summary>
		[SerializeField]
		private int is_recommended;


		[SerializeField]
		private int is_account_creating_lock;


		[SerializeField]
		private string started_at;


		public int Id { get { return id; } set { id = value; } }

		public string Region { get { return region; } set { region = value; } }

		public string Name { get { return name; } set { name = value; } }

		public string Type { get { return type; } set { type = value; } }

		public int ParentServerId { get { return parent_server_id; } set { parent_server_id = value; } }

		public int CongestedCount { get { return congested_count; } set { congested_count = value; } }

		public int FullCount { get { return full_count; } set { full_count = value; } }

		public int IsRecommended { get { return is_recommended; } set { is_recommended = value; } }

		public int IsAccountCreatingLock { get { return is_account_creating_lock; } set { is_account_creating_lock = value; } }

		public string StartedAt { get { return started_at; } set { started_at = value; } }

}
