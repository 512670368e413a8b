/*
 * Fills one skill-detail panel from a skill row and level. It writes the name, type and level
 * labels, then joins each effect into one description line and shows one icon per effect. The menu
 * state decides two things: the level shown, and whether effect values appear as plain numbers or
 * as colored "value + increment" pairs from GetNextLvText. The icons come from a separate lookup
 * of skill_effectDictionary by skill id.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_SkillContent : MonoBehaviour
{
    // 레이블
    [SerializeField]
    private UILabel m_labelName = null; // 스킬명
    [SerializeField]
    private UILabel m_labelType = null; // 스킬타입
    [SerializeField]
    private UILabel m_labelLv = null; // 스킬레벨
    [SerializeField]
    private UILabel m_labelContent = null; // 스킬설명
    [SerializeField]
    private UISprite[] sprEffIcon = null;

    /// <summary>
    /// 세팅
    /// </summary>
    public void Set(master_skillRow _cSkill, int _nLv, UIPopup_SkillInfo.MenuState _eMenuState)
    {
        UIPopup_SkillInfo.cSkillUIData data = new UIPopup_SkillInfo.cSkillUIData(_cSkill, _nLv);

        m_labelName.text = data.m_strName;
        m_labelType.text = data.m_strType;
        if (m_labelLv != null)
        {
            // The enum value is added to the level, so CurLv shows the level itself and NextLv
            // shows one more: level 3 becomes 4.
            m_labelLv.text = SB.Str(data.m_nLv + (byte)_eMenuState);
        }

        string strEffect = string.Empty;
        int i;
        float fRate, fTime;
        for (i = 0; data != null && data.m_effectList != null && i < data.m_effectList.Count; ++i)
        {
            // Values grow linearly from level 1. A rate of 10 with lvup_rate 2 at level 3 gives 10
            // + 2*2 = 14, and the same rule gives fTime.
            fRate = data.m_effectList[i].rate + (_nLv - 1) * data.m_effectList[i].lvup_rate;
            fTime = data.m_effectList[i].effect_time + (_nLv - 1) * data.m_effectList[i].lvup_effect_time;
            if (_eMenuState == UIPopup_SkillInfo.MenuState.CurLv)
            {
                strEffect = SB.Str(strEffect, SB.FormatStr(data.m_effectList[i].name_ja, fRate, fTime));
            }
            else
            {
                // For the next level, the current-level value is shown beside its per-level
                // increment, for example "14 + 2", instead of being added up.
                strEffect = SB.Str(strEffect,
                    SB.FormatStr(data.m_effectList[i].name_ja,
                    GetNextLvText(fRate, data.m_effectList[i].lvup_rate),
                    GetNextLvText(fTime, data.m_effectList[i].lvup_effect_time)));
            }

            // A separator goes only between effects, not after the last one; an empty or null
            // effect list leaves the text empty.
            if(data.m_effectList.Count - 1 > i)
                strEffect = SB.Str(strEffect, ", ");
        }

        if (m_labelContent != null)
        {
            m_labelContent.text = strEffect;
        }
      
        
        List<skill_effectRow> list = null;
        if(Singleton<TableManager>.Instance.skill_effectDictionary.TryGetValue(data.m_nID, out list))
        {
            // Icon slots beyond the effect count are hidden; if the skill has no entry, all slots
            // are hidden.
            for(int j = 0; j < sprEffIcon.Length; ++j)
            {
                if (j < list.Count)
                {
                    sprEffIcon[j].enabled = true;
                    sprEffIcon[j].spriteName = list[j].icon;
                }
                else
                {
                    sprEffIcon[j].enabled = false;
                }
            }
        }
        else
        {
            for(int j = 0; j < sprEffIcon.Length; ++j)
                sprEffIcon[j].enabled = false;
        }
    }

    /// <summary>
    /// 다음레벨 텍스트 가져오기
    /// </summary>
    private string GetNextLvText(float fRate, float fRateUp)
    {
        // Wraps the text in NGUI color-tag markup so the label tints this part.
        return SB.Str("[61E9EFFF]", fRate, " + ", fRateUp,  "[-]");
    }
}
