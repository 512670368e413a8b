public enum Buff_Status_Type {
	/// <summary>
	/// Values are implicit from HP = 0, so inserting a member shifts every later number.
	/// </summary>
	HP,//HP
	health,//体力
	strength,//力
	intelligence,//知力
	agility,//敏捷性
	critical_hit_rate,//クリティカル
	critical_damage_rate,//クリティカルダメージ
	critical_brock_rate,//クリティカルブロック
	critical_resist_rate,//クリティカル抵抗

	hit,//命中力
	evade,//回避力
	pysical_defence,//物理防御
	magical_defence,//魔法防御
	pysical_offence,//物理攻撃
	magical_offence,//魔法攻撃
}
