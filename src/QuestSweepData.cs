using System;
using System.Collections.Generic;

/// <summary>The sweeps of a quest (PlayerQuestSweep.sweep_list).</summary>
[Serializable]
public class SweepList
{
}

/// <summary>One row of the sweep result list: a sweep's gains, or the totals with the deck used.</summary>
[Serializable]
public class QuestSweepResultData
{
	[Serializable]
	public class SweepData
	{
		public int sweep_num;
		public int exp;
		public int gold;
		public int unit_exp;
		public int equipment_exp;
		public List<DropItem> drop;
	}

	public SweepData Data;
	public int DeckType;
	public UIScr_QuestSweepResult.SweepResultType ResultType;
}
