
/// <summary>State of an equipment slot's proficiency lamp (a UIStateToggle state).</summary>
public enum EQUIPMENT_EXP_TYPE
{
	INVALID = 0,	// no equipment in the slot
	VALID,			// equipment gaining proficiency
	MASTER,			// proficiency mastered
}

/// <summary>Sort choices of the present box, in the order of PresentScreen.SortType.</summary>
public enum eSortPresent
{
	DateDesc = 0,
	DateAsc,
	RareDesc,
	RareAsc,
	DisappearDesc,
	DisappearAsc,
}

/// <summary>Sort choices of the item list, in the order of ItemListScreen.SortType.</summary>
public enum eSortAcquire
{
	Basic = 0,
	DateDesc,
	DateAsc,
}

/// <summary>Sort choices of the equipment box, in the order of EquipmentScreen.SortType.</summary>
public enum eSortEquip
{
	Basic = 0,
	Equipment,
	ProficiencyDesc,
	ProficiencyAsc,
	DateDesc,
	DateAsc,
}

/// <summary>Master facility ids of the facilities that always show their top-level model.</summary>
public enum eFacilityType
{
	Market = 1,
	The_Forge = 2,
	Headquarters = 3,
}

/// <summary>Master mission group ids, by the mission filter they belong to (group 16 is the limited event).</summary>
public enum MissionGroupType
{
	User = 1,
	Deck,
	Deckcost,
	Largesize,
	UnitElement,
	Accumulate_Deck_Level,
	LeagueColosseo,
	TeamColosseo,
	UnionLeague,
	UnionRaid,
}

/// <summary>PlayerMissionData.status: 0 in progress, 1 reward ready, 2 reward received.</summary>
public enum MissionStatus
{
	Accomplish = 1,
	Achieved = 2,
}

/// <summary>What the batch inspection reports to its callback: the sweep began or ended.</summary>
public enum InspecationType
{
	Start = 0,
	End,
}

/// <summary>Quest clear results (stars): GreenA is the best, needed to sweep a quest.</summary>
public static class ResultType
{
	public const int GreenA = 3;
}

/// <summary>Community article ids opened by the banners.</summary>
public enum PostCode
{
	Mission = 1,
}
