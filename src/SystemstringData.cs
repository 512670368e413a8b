/*
 * Holds one system string under a string id with three texts, str_ja, str_kr and str_en, in
 * Unity-serialized private fields; the properties pass values through unchanged, and choosing
 * among the texts is left to callers.
 */
using System;
using UnityEngine;

[Serializable]
public class systemstringData
{
	[SerializeField]
	private string	id;
	[SerializeField]
	private string	str_ja;
	[SerializeField]
	private string	str_kr;
	[SerializeField]
	private string	str_en;

	public string Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public string StrJa {
		get {
			return this.str_ja;
		}
		set {
			this.str_ja = value;
		}
	}
	public string StrKr {
		get {
			return this.str_kr;
		}
		set {
			this.str_kr = value;
		}
	}
	public string StrEn {
		get {
			return this.str_en;
		}
		set {
			this.str_en = value;
		}
	}

}
