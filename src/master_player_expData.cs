/*
 * Holds one player experience record in private Unity-serialized fields. Each property reads or
 * writes its field directly with no checks, so any int, negative included, is stored as given.
 */
using UnityEngine;

[System.Serializable]
public class master_player_expData {

		[SerializeField]
		private int id;


		[SerializeField]
		private int threshold_exp;


		[SerializeField]
		private int ap_limit;


		[SerializeField]
		private int servant_limit;


		[SerializeField]
		private int castle_repair;


		public int Id { get { return id; } set { id = value; } }

		public int ThresholdExp { get { return threshold_exp; } set { threshold_exp = value; } }

		public int ApLimit { get { return ap_limit; } set { ap_limit = value; } }

		public int ServantLimit { get { return servant_limit; } set { servant_limit = value; } }

		public int CastleRepair { get { return castle_repair; } set { castle_repair = value; } }

}
