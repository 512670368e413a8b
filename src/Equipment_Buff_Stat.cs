/// <summary>
/// 装備効果ステータスタイプ
/// </summary>
public enum Equipment_Buff_Stat {
	/// <summary>
	/// There is no HP member, so health is 0 here but 1 in Buff_Status_Type.
	/// </summary>
	health,							//体力
	strength,						//力
	intelligence,					//知力
	agility,						//敏捷性
	critical_hit_rate,				//クリティカル発生率
	critical_damage_rate,			//クリティカルダメージ倍率
	critical_hit_reduction_rate,	//クリティカル発生減少率
	critical_damage_reduction_rate, //クリティカルダメージ減少率
	hit,							//命中力
	evade,							//回避力
}
