using System;

/// <summary>The two sides of a colosseo replay.</summary>
[Serializable]
public class ColosseoReplay
{
	public string player_name = string.Empty;
	public int player_rank;
	public int player_recommend_unit_id;
	public string target_player_name = string.Empty;
	public int target_player_rank;
	public int target_recommend_unit_id;
	/// <summary>The battle's seed and the two decks as they fought, which a replay fights again.</summary>
	public int seed;
	public PlayerDeck player_deck;
	public PlayerDeck target_deck;
}
