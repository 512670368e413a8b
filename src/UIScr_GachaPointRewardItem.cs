/*
 * Fills one reward row for a point threshold: it stripes the background by row index and finds the
 * first mission reward row whose mission_id matches. It shows the threshold followed by Pt, then
 * takes a fresh reward icon from the pool after returning the old one. Only item rewards fill the
 * count, name and icon.
 */
using UnityEngine;

public class UIScr_GachaPointRewardItem : UIRecycleScrollItem
{
	[SerializeField]
	private UILabel m_labelPoint;
	[SerializeField]
	private GameObject m_goIconRoot;
	[SerializeField]
	private UILabel m_labelCount;
	[SerializeField]
	private UILabel m_labelItemName;
	[SerializeField]
	private GameObject m_goBG;

	private GameObject m_goIcon;

	public override void OnReleaseUIResources()
	{
		if (m_goIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return ("UI/Prefab/RewardIcon", m_goIcon);
		}
		m_goIcon = null;
	}

	public void Set(master_missionRow _cData, int _nIndex)
	{
		// Even indexes show the background, so rows 0, 2 and 4 get it and rows 1 and 3 do not.
		if (_nIndex % 2 == 0)
		{
			m_goBG.SetActive(true);
		}
		else
		{
			m_goBG.SetActive(false);
		}

		master_mission_rewardRow cReward = null;

		foreach (var v in Singleton<TableManager>.Instance.mission_rewardList.Data)
		{
			if (_cData.id == v.Value.mission_id)
			{
				cReward = v.Value;
				break;
			}
		}

		m_labelPoint.text = SB.Str(_cData.threshold_number, "Pt");

		OnReleaseUIResources();
		m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", m_goIconRoot);
		RewardIcon cIcon = m_goIcon.GetComponent<RewardIcon>();

		m_labelCount.text = string.Empty;
		m_labelItemName.text = string.Empty;
		switch(cReward.contents_type)
		{
		case "unit":
		case "support":
			break;
		case "item":
			master_itemRow cItem = Singleton<TableManager>.Instance.itemList.GetRow(cReward.contents_id);
			// A missing item row ends Set with the count and name labels left empty.
			if (cItem == null)
			{
				return;
			}
			m_labelCount.text = SB.Str(SystemString.word_x, cReward.amount);
			m_labelItemName.text = cItem.name;
			cIcon.SetItem(cReward.contents_id, 0, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
			break;
		case "equipment":
			break;
		case "player_exp":
			break;
		}
	}
}
