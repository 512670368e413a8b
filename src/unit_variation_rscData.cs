/*
 * Holds one variation entry linking an id to an enemy_id and a unit_id, plus material and texture
 * names. The fields are private but serialized by Unity through SerializeField, and the properties
 * read and write them directly with no checks or defaults.
 */
using System;
using UnityEngine;

[Serializable]
public class unit_variation_rscData
{
	[SerializeField]
	private int	id;
	[SerializeField]
	private int	enemy_id;
	[SerializeField]
	private int	unit_id;
	[SerializeField]
	private string	material;
	[SerializeField]
	private string	texture;

	public int Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public int EnemyId {
		get {
			return this.enemy_id;
		}
		set {
			this.enemy_id = value;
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
	public string Material {
		get {
			return this.material;
		}
		set {
			this.material = value;
		}
	}
	public string Texture {
		get {
			return this.texture;
		}
		set {
			this.texture = value;
		}
	}

}
