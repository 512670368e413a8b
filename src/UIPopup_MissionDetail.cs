/*
 * Shows one mission's description and a single reward icon. Set looks up the mission and only the
 * first of its reward rows, returns any earlier icon to the UI pool, and builds a new icon for
 * item, unit or player experience rewards. OnExit returns the icon to the pool again.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_MissionDetail : UIPopup
{
	public Transform tsmRewardIcon;
	private GameObject goRewardIcon;
	private RewardIcon rewardIcon;

    public UIButton btnClose;
    public UILabel labelContents;

    /// <summary>
    /// Start
    /// </summary>
	void Start()
	{
        btnClose.SetEventOnClick(EventClose);

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
    }

    /// <summary>
    /// set mission data
    /// </summary>
    /// <param name="_nMissionId">ミッションID</param>
    public void Set(int _nMissionId)
    {
        // show reward is only one
        master_missionRow _missionRow = Singleton<TableManager>.Instance.missionList.GetRow(_nMissionId);
        master_mission_rewardRow masteMissionRewardRow = null;
        List<master_mission_rewardRow> masterRewardDicRow = null;
        if (Singleton<TableManager>.Instance.mission_rewardDictionary.TryGetValue(_nMissionId, out masterRewardDicRow))
        {
            // Only the first reward row is used; any further rows for the mission are ignored.
            masteMissionRewardRow = masterRewardDicRow[0];
        }

        // clean old reward
        if (goRewardIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon);
            goRewardIcon = null;
            rewardIcon = null;
        }

        // create reward
        if (masteMissionRewardRow != null)
        {
            // Without a reward row, no icon is built and the description label keeps its old text.
            // The label also keeps its old text when the contents type is not one of the three
            // handled here.
            goRewardIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmRewardIcon);
            rewardIcon = goRewardIcon.GetComponent<RewardIcon>();
            switch(GD.MissionContentsType.toEnum(masteMissionRewardRow.contents_type))
            {
                case MissionContentsType.item:
                    rewardIcon.SetItem(masteMissionRewardRow.contents_id, masteMissionRewardRow.amount);
                    labelContents.text = _missionRow.description;
                    break;
                case MissionContentsType.unit:
                    rewardIcon.SetUnit(masteMissionRewardRow.contents_id, masteMissionRewardRow.amount);
                    labelContents.text = _missionRow.description;
                    break;
                case MissionContentsType.player_exp:
                    // Player experience is shown as the fixed "item_000" entry with the reward
                    // amount.
                    rewardIcon.SetETCItem("item_000", masteMissionRewardRow.amount);
                    labelContents.text = _missionRow.description;
                    break;
            }
        }

        
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <param name="go"></param>
    private void EventClose(GameObject go)
    {
        ClosePopup();
    }

	public override void OnExit()
	{
		if (goRewardIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon);
			goRewardIcon = null;
			rewardIcon = null;
		}
	}
}
