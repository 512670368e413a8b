using System;

/// <summary>
/// A facility the player owns, as the server sends it. Times are date strings; create and update
/// say whether the last purchase built the facility or raised it.
/// </summary>
[Serializable]
public class PlayerFacility
{
	public int id;
	public int facility_id;
	public int facility_level;
	public int hex_id;
	public int production_volume;
	public string last_visit_time = string.Empty;
	public string valid_term = string.Empty;
	public bool create;
	public bool update;
}

/// <summary>What one facility's collection gave: the facility and the item got.</summary>
[Serializable]
public class GotFacilityProductions
{
	public PlayerFacility player_facility;
	public string item_category = string.Empty;
	public string item_effect_type = string.Empty;
	public int item_count;
}

/// <summary>A facility kind's output in a player profile.</summary>
[Serializable]
public class FacilityInfo
{
	public int type;
	public float amount_per_minute;
	public int storage;
}

/// <summary>The elixir part of a player profile.</summary>
[Serializable]
public class ElixirInfo
{
	public int elixir;
	public float elixir_amount_per_minute;
	public int total_elixir;
}

/// <summary>A facility's state after a unit's proposal was carried out.</summary>
[Serializable]
public class ProposalData
{
	public int facility_id;
	public int facility_level;
	public int production_volume;
}
