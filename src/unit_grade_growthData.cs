/*
 * Holds one unit growth entry, with id, unit_id, grade_id and type as text, and two float rates,
 * in private fields Unity serializes through SerializeField. The properties pass values straight
 * through, so nothing keeps minimum_growth_rate at or below growth_rate.
 */
using System;
using UnityEngine;

[Serializable]
public class unit_grade_growthData
{
	[SerializeField]
	private int	id;
	[SerializeField]
	private int	unit_id;
	/// <summary>
	/// grade_id is a string, unlike the integer ids beside it, so it must be compared as text.
	/// </summary>
	[SerializeField]
	private string	grade_id;
	[SerializeField]
	private string	type;
	[SerializeField]
	private float	growth_rate;
	[SerializeField]
	private float	minimum_growth_rate;

	public int Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public int UnitId {
		get {
			return this.unit_id;
		}
		set {
			this.unit_id = value;
		}
	}
	public string GradeId {
		get {
			return this.grade_id;
		}
		set {
			this.grade_id = value;
		}
	}
	public string Type {
		get {
			return this.type;
		}
		set {
			this.type = value;
		}
	}
	public float GrowthRate {
		get {
			return this.growth_rate;
		}
		set {
			this.growth_rate = value;
		}
	}
	public float MinimumGrowthRate {
		get {
			return this.minimum_growth_rate;
		}
		set {
			this.minimum_growth_rate = value;
		}
	}

}
