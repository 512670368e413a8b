/*
 * Holds one unit's voice set: an id, name_ja, a voice title and key, and eighteen voice strings
 * grouped as join, battle start, attack, damege, ra100, down, win, powerup and gradeup. Every
 * field is private and marked SerializeField so that Unity stores it with the object, and each
 * public property simply reads or writes its field. No member converts, validates or looks up
 * these strings, so resolving them to audio is left to callers.
 */
using System;
using UnityEngine;

[Serializable]
public class unit_voiceData
{
	[SerializeField]
	private int	id;
	[SerializeField]
	private string	name_ja;
	[SerializeField]
	private string	voice_title;
	[SerializeField]
	private string	voice_key;
	[SerializeField]
	private string	voice_join;
	/// <summary>
	/// The numbered suffixes 001 to 003 are separate fields, not an array, so choosing among them
	/// is done by callers.
	/// </summary>
	[SerializeField]
	private string	voice_battle_start_001;
	[SerializeField]
	private string	voice_battle_start_002;
	[SerializeField]
	private string	voice_battle_start_003;
	[SerializeField]
	private string	voice_attack_001;
	[SerializeField]
	private string	voice_attack_002;
	[SerializeField]
	private string	voice_attack_003;
	/// <summary>
	/// The spelling damege runs through the fields and the VoiceDamege properties; renaming a
	/// serialized field changes the name Unity matches stored data against, so existing values
	/// would stop loading.
	/// </summary>
	[SerializeField]
	private string	voice_damege_001;
	[SerializeField]
	private string	voice_damege_002;
	[SerializeField]
	private string	voice_damege_003;
	[SerializeField]
	private string	voice_ra100;
	[SerializeField]
	private string	voice_down;
	/// <summary>
	/// Only two win slots exist, against three each for battle start, attack, damege and powerup.
	/// </summary>
	[SerializeField]
	private string	voice_win_001;
	[SerializeField]
	private string	voice_win_002;
	[SerializeField]
	private string	voice_powerup_001;
	[SerializeField]
	private string	voice_powerup_002;
	[SerializeField]
	private string	voice_powerup_003;
	/// <summary>
	/// voice_gradeup is a single slot with no numbered variants.
	/// </summary>
	[SerializeField]
	private string	voice_gradeup;

	/// <summary>
	/// The Id setter changes only this object; nothing here indexes voice entries by id.
	/// </summary>
	public int Id {
		get {
			return this.id;
		}
		set {
			this.id = value;
		}
	}
	public string NameJa {
		get {
			return this.name_ja;
		}
		set {
			this.name_ja = value;
		}
	}
	public string VoiceTitle {
		get {
			return this.voice_title;
		}
		set {
			this.voice_title = value;
		}
	}
	public string VoiceKey {
		get {
			return this.voice_key;
		}
		set {
			this.voice_key = value;
		}
	}
	public string VoiceJoin {
		get {
			return this.voice_join;
		}
		set {
			this.voice_join = value;
		}
	}
	public string VoiceBattleStart001 {
		get {
			return this.voice_battle_start_001;
		}
		set {
			this.voice_battle_start_001 = value;
		}
	}
	public string VoiceBattleStart002 {
		get {
			return this.voice_battle_start_002;
		}
		set {
			this.voice_battle_start_002 = value;
		}
	}
	public string VoiceBattleStart003 {
		get {
			return this.voice_battle_start_003;
		}
		set {
			this.voice_battle_start_003 = value;
		}
	}
	public string VoiceAttack001 {
		get {
			return this.voice_attack_001;
		}
		set {
			this.voice_attack_001 = value;
		}
	}
	public string VoiceAttack002 {
		get {
			return this.voice_attack_002;
		}
		set {
			this.voice_attack_002 = value;
		}
	}
	public string VoiceAttack003 {
		get {
			return this.voice_attack_003;
		}
		set {
			this.voice_attack_003 = value;
		}
	}
	public string VoiceDamege001 {
		get {
			return this.voice_damege_001;
		}
		set {
			this.voice_damege_001 = value;
		}
	}
	public string VoiceDamege002 {
		get {
			return this.voice_damege_002;
		}
		set {
			this.voice_damege_002 = value;
		}
	}
	public string VoiceDamege003 {
		get {
			return this.voice_damege_003;
		}
		set {
			this.voice_damege_003 = value;
		}
	}
	public string VoiceRa100 {
		get {
			return this.voice_ra100;
		}
		set {
			this.voice_ra100 = value;
		}
	}
	public string VoiceDown {
		get {
			return this.voice_down;
		}
		set {
			this.voice_down = value;
		}
	}
	public string VoiceWin001 {
		get {
			return this.voice_win_001;
		}
		set {
			this.voice_win_001 = value;
		}
	}
	public string VoiceWin002 {
		get {
			return this.voice_win_002;
		}
		set {
			this.voice_win_002 = value;
		}
	}
	public string VoicePowerup001 {
		get {
			return this.voice_powerup_001;
		}
		set {
			this.voice_powerup_001 = value;
		}
	}
	public string VoicePowerup002 {
		get {
			return this.voice_powerup_002;
		}
		set {
			this.voice_powerup_002 = value;
		}
	}
	public string VoicePowerup003 {
		get {
			return this.voice_powerup_003;
		}
		set {
			this.voice_powerup_003 = value;
		}
	}
	public string VoiceGradeup {
		get {
			return this.voice_gradeup;
		}
		set {
			this.voice_gradeup = value;
		}
	}

}
