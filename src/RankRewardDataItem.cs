/*
 * Plain data holder with two int bounds, four flags and two item id and amount pairs.
 */
using UnityEngine;


public class RankRewardDataItem
{
	public int lower;
	public int upper;
	public bool isFirst;
	public bool bgType;
	public bool myRank;
	public bool isComplete;
	public int item_id1;
	public int amount1;
	public int item_id2;
	public int amount2;
}
