/*
 * Holds one unit's id with its atlas and icon names in Unity-serialized private fields, each
 * exposed by a get/set property that performs no validation.
 */
using System;
using UnityEngine;

[Serializable]
public class unit_iconData
{
	[SerializeField]
	private int	id;
	[SerializeField]
	private string	atlas_name;
	[SerializeField]
	private string	icon_name;

	public int Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public string AtlasName {
		get {
			return this.atlas_name;
		}
		set {
			this.atlas_name = value;
		}
	}
	public string IconName {
		get {
			return this.icon_name;
		}
		set {
			this.icon_name = value;
		}
	}

}
