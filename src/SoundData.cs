/*
 * Holds one sound entry, with id, type, loop and filename in private fields that Unity serializes
 * through SerializeField; each is exposed by a property that reads or writes it with no checks.
 */
using System;
using UnityEngine;

[Serializable]
public class soundData
{
	[SerializeField]
	private string	id;
	[SerializeField]
	private int	type;
	[SerializeField]
	private int	loop;
	[SerializeField]
	private string	filename;

	public string Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public int Type {
		get {
			return this.type;
		}
		set {
			this.type = value;
		}
	}
	public int Loop {
		get {
			return this.loop;
		}
		set {
			this.loop = value;
		}
	}
	public string Filename {
		get {
			return this.filename;
		}
		set {
			this.filename = value;
		}
	}

}
