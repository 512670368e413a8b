/*
 * Fills one ranking row with name, points and rank, and highlights the row that belongs to the
 * current user.
 */
using UnityEngine;

public class UIScr_GachaRankItem : UIRecycleScrollItem
{
	public GameObject goSelect;
	public UIStateToggle toggleRank;
	public UILabel		labelPlayerName;
	public UILabel		labelPt;
	public UILabel		labelRank;

	void Awake()
	{
	}

	public void ReleaseItem()
	{
	}

	public void Set(RankData data)
	{
		labelPlayerName.text = data.name;

		labelPt.text = SB.Str(data.total_power, " Pt");

		if (data.player_id == MonoSingleton<AccountManager>.Instance.UserID)
		{
			goSelect.SetActive(true);
		}
		else
		{
			goSelect.SetActive(false);
		}

		// Ranks up to 5 pick toggle state rank minus 1, so rank 1 shows state 0 and rank 5 state
		// 4; higher ranks hide the toggle and show the number as text.
		if(data.rank <= 5)
		{
			toggleRank.gameObject.SetActive(true);
			toggleRank.SetToggleState(data.rank-1);
			labelRank.text = string.Empty;
		}
		else
		{
			toggleRank.gameObject.SetActive(false);
			labelRank.text = SB.Str(data.rank);
		}
	}

	public override void OnReleaseUIResources()
	{
	}

	private void OnTextureLoadFinish(string url)
	{

	}
}
