/*
 * Holds one skill record, an int id and eight strings, in private Unity-serialized fields behind
 * plain get/set properties.
 */
using UnityEngine;

[System.Serializable]
public class master_skillData {

		[SerializeField]
		private int id;


		[SerializeField]
		private string type;


		[SerializeField]
		private string name_ja;


		[SerializeField]
		private string description;


		/// <summary>
		/// Resource, icon and voice values are stored as text only; this class does not resolve
		/// them.
		/// </summary>
		[SerializeField]
		private string skill_resource;


		[SerializeField]
		private string action_type;


		[SerializeField]
		private string icon;


		/// <summary>
		/// The two voice fields are separate strings, not a list, so adding a third means adding a
		/// new field and property.
		/// </summary>
		[SerializeField]
		private string voice_01;


		[SerializeField]
		private string voice_02;


		public int Id { get { return id; } set { id = value; } }

		public string Type { get { return type; } set { type = value; } }

		public string NameJa { get { return name_ja; } set { name_ja = value; } }

		public string Description { get { return description; } set { description = value; } }

		public string SkillResource { get { return skill_resource; } set { skill_resource = value; } }

		public string ActionType { get { return action_type; } set { action_type = value; } }

		public string Icon { get { return icon; } set { icon = value; } }

		public string Voice01 { get { return voice_01; } set { voice_01 = value; } }

		public string Voice02 { get { return voice_02; } set { voice_02 = value; } }

}
