/*
 * Draws one row of the alchemy level-reward list: the magic stone amount, the player level needed
 * and a receive button whose state comes from the mission status. Set first returns any earlier
 * pooled reward icon, then looks up the mission and its reward and decides the lock and complete
 * overlays. It then takes a fresh icon from UIPool, which OnReleaseUIResources returns. EventGet
 * uses an active m_goLock as its only gate and passes the mission id to the stored action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScr_AlchemyLevelItem : UIRecycleScrollItem
{
    [SerializeField] private UILabel m_labelGetStone;
    [SerializeField] private UILabel m_labelStone;
    [SerializeField] private UILabel m_labelLvCondition;
    [SerializeField] private UILabel m_labelLvConditionMsg;

    [SerializeField] private UIButton m_btnGet;
    [SerializeField] private UILabel m_labelGet;
    [SerializeField] private UISprite m_sprBG;
    [SerializeField] private GameObject m_goLock;
    [SerializeField] private GameObject m_goLockLv;
    [SerializeField] private GameObject m_goComplete;
    [SerializeField] private UILabel m_labelPlayerLv;

    [SerializeField] private GameObject m_goIconRoot;
    /// <summary>
    /// Pooled icon owned by this row; setRelease returns it and clears the field, so a second
    /// release does nothing.
    /// </summary>
    private GameObject m_goIcon;

    private Action<List<int>> m_Action;
    private PlayerMissionData m_cData;

    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnGet, EventGet);
        GlobalUtils.SetUISound(gameObject);
    }

    public override void OnReleaseUIResources()
    {
        setRelease();
    }

    void setRelease()
    {
        if (m_goIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", m_goIcon);
            m_goIcon = null;
        }
    }

    public void Set(int _nIndex, PlayerMissionData _cData, Action<List<int>> _Action)
    {
        setRelease();

        m_cData = _cData;
        m_Action = _Action;
        // Odd rows hide the background, even rows show it, whichever index the row showed before.
        m_sprBG.alpha = (_nIndex % 2 == 1) ? 0 : 1;

        m_goComplete.SetActive(false);
        m_labelGet.text = string.Empty;
        master_missionRow mission = Singleton<TableManager>.Instance.missionList.GetRow(_cData.mission_id);
        List<master_mission_rewardRow> listRow = new List<master_mission_rewardRow>(Singleton<TableManager>.Instance.mission_rewardList.Data.Values);
        // Scans every reward row and takes the first one whose mission_id matches.
        master_mission_rewardRow reward = listRow.Find(x => x.mission_id == m_cData.mission_id);

        MSFundLevelBounsTop level = MonoSingleton<AlchemyDataProcess>.Instance.getFundData();
        // With no fund level bonus, every row stays locked whatever its status.
        if (level.magic_stone_fund_level_bonus == 0)
        {
            m_goLock.SetActive(true);
            m_goLockLv.SetActive(true);
        }
        else
        {
            // Status 0 locks the row. Status 1 unlocks only when the player level reaches
            // threshold_number: level 30 against 30 unlocks, 29 does not. Status 2 marks the
            // reward as received and keeps m_goLock on, so EventGet ignores it. Any other status
            // leaves both lock objects as the reused row last had them.
            if (m_cData.status == 0)
            {
                m_goLock.SetActive(true);
                m_goLockLv.SetActive(true);
            }
            else if (m_cData.status == 1)
            {
                if (MonoSingleton<AccountManager>.Instance.MyPageData.level >= mission.threshold_number)
                {
                    m_goLock.SetActive(false);
                    m_goLockLv.SetActive(false);
                    m_labelGet.text = SystemString.Get("word_receive");
                }
                else
                {
                    m_goLock.SetActive(true);
                    m_goLockLv.SetActive(true);
                    m_labelGet.text = string.Empty; 
                }
            }
            else if (m_cData.status == 2)
            {
                m_goComplete.SetActive(true);
                m_goLock.SetActive(true);
                m_goLockLv.SetActive(false);
                m_labelGet.text = SystemString.Get("word_receipt_complete");
            }
        }
        
        m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", m_goIconRoot.transform);
        RewardIcon _cIcon = m_goIcon.GetComponent<RewardIcon>();
        _cIcon.SetItem(1, 0, null, false);
        _cIcon.SetSize(0.74f);
        int nMagic_stone = reward.amount;
        m_labelGetStone.text = SB.Str(nMagic_stone);
        m_labelLvCondition.text = SB.Str(mission.threshold_number);
        m_labelLvConditionMsg.text = SystemString.Get("msg_condition_receive");
        // Shows the current level inside an NGUI color tag, then the threshold: level 25 with
        // threshold 30 gives a colored 25 followed by "/30".
        m_labelPlayerLv.text = SB.Str("[5debf0]", MonoSingleton<AccountManager>.Instance.MyPageData.level, "[-]", "/", mission.threshold_number);
    }

    private void EventGet(GameObject _go)
    {
        if (m_goLock.activeSelf)
            return;

        if (m_Action != null)
        {
            // The single mission id is wrapped in a list to match the action's signature.
            List<int> listMission = new List<int>();
            listMission.Add(m_cData.mission_id);
            m_Action(listMission);
        }
    }    
}
