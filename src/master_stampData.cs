/*
 * Holds one stamp record in private Unity-serialized fields behind plain get/set properties with
 * no checks.
 */
using UnityEngine;

[System.Serializable]
public class master_stampData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string name;


		[SerializeField]
		private int type;


		/// <summary>
		/// File and start time are kept as plain strings; this class neither loads the file nor
		/// parses the time.
		/// </summary>
		[SerializeField]
		private string file;


		[SerializeField]
		private string started_at;


		public int Id { get { return id; } set { id = value; } }

		public string Name { get { return name; } set { name = value; } }

		public int Type { get { return type; } set { type = value; } }

		public string File { get { return file; } set { file = value; } }

		public string StartedAt { get { return started_at; } set { started_at = value; } }

}
