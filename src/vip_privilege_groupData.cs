/*
 * Holds a VIP privilege group's id and name in Unity-serialized private fields, exposed through
 * plain get/set properties.
 */
using System;
using UnityEngine;

[Serializable]
public class vip_privilege_groupData
{
	[SerializeField]
	private int	id;
	[SerializeField]
	private string	name;

	public int Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public string Name {
		get {
			return this.name;
		}
		set {
			this.name = value;
		}
	}

}
