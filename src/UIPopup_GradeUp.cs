/*
 * Shows the result of raising a unit's grade or sub-grade. Set takes the unit and an eventType.
 * With 1 it shows the grade-up view and starts coGradeUpEvent to switch from the old grade to the
 * new one; from grade 3 up it also shows the skill the new grade unlocks, with a pooled skill
 * icon. With 0 it shows the sub-grade view, hides the skill panels and activates the star set for
 * the unit's grade and sub-grade. currentSkillData is shared between Set and EventSkillDetail,
 * which opens the skill info popup for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_GradeUp : UIPopup {
    public UISprite                 spriteSkillBG;

    public GameObject               goSkillInfo;                //정보가 있다.
    public GameObject               goSkillRelease;              //새로운 스킬개방
    public GameObject               goSkillBG;

    public UIPopup_SkillContent SkillInfo;                  //스킬정보

    public Transform                tsmSkillIcon;             //각성시 생기는 스킬의 아이콘이 들어갈 부모 Object 입니다.
    /// <summary>
    /// Pooled icon kept so that the next grade-up Set can return it to UIPool before taking a new
    /// one.
    /// </summary>
    private GameObject goSkillIcon;                        //실제 스킬 아이콘 오브젝트
    private SkillIcon skillIcon;
    public UIButton btnSkillDetail;     //해당 스킬을 돋보기로 보는 버튼
    /// <summary>
    /// Set by a grade-up Set whose skill id is above 0; EventSkillDetail passes it on to the skill
    /// popup.
    /// </summary>
    private master_skillRow currentSkillData;         // 현재 스킬의 정보

    //등급별 UI 오브젝트
    public GameObject goGradeUp;//등급업
    public GameObject goSubGradeUp;//스탭업

    public GameObject[] goGradeUp_Grade;        //기존 등급
    public GameObject[] goGradeUp_NextGrade;    //다음 등급

    /// <summary>
    /// Indexed by the zero-based grade. Each of the eight sub arrays below belongs to one of its
    /// entries and is indexed by the zero-based sub-grade.
    /// </summary>
    public GameObject[] goSubGradeUp_Grade;     //현재 등급
    public GameObject[] goSubGradeUp_Grade1_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade2_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade3_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade4_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade5_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade6_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade7_Sub;     //현재 등급
    public GameObject[] goSubGradeUp_Grade8_Sub;     //현재 등급

    /// <summary>
    /// Indexed by the zero-based grade in coGradeUpEvent.
    /// </summary>
    public GameObject[] goSubGradeUp_GradeEvent;     //각성시

    public UIStateToggle toggleBeforeGrade;         //기존 등급
    public UIStateToggle toggleAfterGrade;          //다음 등급(마름모 없는거)
    public UIStateToggle toggleAfterLightGrade;          //다음 등급(라이트)
    public UIStateToggle toggleSubGrade;            //하단의 별

    public UILabel labelGradeUpRarity;
    public UILabel labelSubGradeUpRarity;

    void Start()
    {
        spriteSkillBG.SetEventOnClick(EventSkillBG);
        btnSkillDetail.SetEventOnClick(EventSkillDetail);
    }

    public void Set(UnitData data, int eventType) //eventType - 1:등급업, 0:스탭업
    {
        goGradeUp.SetActive(eventType == 1);
        goSubGradeUp.SetActive(eventType == 0);

        // Zero-based grade and sub-grade used as array indexes, with 0 mapped to 0 instead of -1.
        // Example: grade 4 and sub_grade 2 give 3 and 1.
        int grade = (data.Data.grade != 0) ? (data.Data.grade - 1) : (0);
        int subgrade = (data.Data.sub_grade != 0) ? (data.Data.sub_grade - 1) : (0);

        // eventType 1 = 등급, 0 = 서브..
        if (eventType == 1)
        {
            // The label first shows the previous grade; after three seconds coGradeUpEvent sets
            // grade + 1, which is the new grade. Example: a unit now at grade 4 shows 3 and then
            // 4.
            labelGradeUpRarity.text = SB.Str(data.Data.grade - 1);
            StartCoroutine( coGradeUpEvent(grade, subgrade));

            // The skill panels appear only from grade 3 up, which matches the grades the switch
            // below maps to a skill.
            goSkillInfo.SetActive(data.Data.grade > 2);
            goSkillRelease.SetActive(data.Data.grade > 2);
            goSkillBG.SetActive(data.Data.grade > 2);

            // 변경된 등급에서 가지는 스킬
            int skill_id = 0;
            // Grades 3 to 6 select skill_id_2 to skill_id_5. Any other grade leaves skill_id at 0,
            // and no icon is made.
            switch (data.Data.grade)
            {
                case 3:
                    skill_id = data.Data.skill_id_2;
                    break;
                case 4:
                    skill_id = data.Data.skill_id_3;
                    break;
                case 5:
                    skill_id = data.Data.skill_id_4;
                    break;
                case 6:
                    skill_id = data.Data.skill_id_5;
                    break;
            }
            if (skill_id > 0)
            {
                currentSkillData = Singleton<TableManager>.Instance.skillList.GetRow(skill_id);

                if (currentSkillData != null)
                {
                    this.SkillInfo.Set(currentSkillData, 1, UIPopup_SkillInfo.MenuState.CurLv);
                }

                // Returns the icon from an earlier call before taking a new one, so repeated Set
                // calls hold at most one pooled icon.
                if(goSkillIcon != null)
                {
                    MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_SkillIcon", goSkillIcon, false);
                    goSkillIcon = null;
                }
                goSkillIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_SkillIcon", tsmSkillIcon);
                skillIcon = goSkillIcon.GetComponent<SkillIcon>();
                skillIcon.Set(currentSkillData, 1);
            }
        }
        else
        {            
            // Hides all three skill panels, the same as tapping the skill background.
            EventSkillBG(gameObject);    // 서브 등급일땐 스킬 정보 탭 다 닫음

                        // 애니메이션이 없으니 일단 잠시 텍스트 변경은 여기서..
            labelSubGradeUpRarity.text = SB.Str(data.Data.grade);

            // Toggle states take the grade minus one, as in the ChangeSubGradeColor calls below.
            toggleSubGrade.SetToggleState(data.Data.grade - 1);             // 해당 등급에 맞게 표시
            // 서브등급 없이 다 꺼주고, 해당 유닛 등급 활성화
            for (int i = 0; i < goSubGradeUp_Grade.Length; i++)
            {
                goSubGradeUp_Grade[i].SetActive(false);
            }
            // Only the star set for the current grade stays active.
            goSubGradeUp_Grade[grade].SetActive(true);

            // Each case hides one grade's sub-grade objects, shows the one at subgrade and sets
            // the state of its toggles. Example: grade 3 with sub_grade 2 gives grade 2, so
            // goSubGradeUp_Grade3_Sub[1] is shown with state 2.
            switch (grade)
            {
                // GameObject 생성할 때 필요한 필드에 추가 해 주고 , goSubGradeUp_Grade 배열 인덱스를 변경해 준다.
                case 0:
                    for (int i = 0; i < goSubGradeUp_Grade1_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade1_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade1_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade1_Sub[subgrade] ,data.Data.grade -1);
                    break;
                case 1:
                    for (int i = 0; i < goSubGradeUp_Grade2_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade2_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade2_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade2_Sub[subgrade], data.Data.grade - 1);
                    break;
                case 2:
                    for (int i = 0; i < goSubGradeUp_Grade3_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade3_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade3_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade3_Sub[subgrade], data.Data.grade - 1);
                    break;
                case 3:
                    for (int i = 0; i < goSubGradeUp_Grade4_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade4_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade4_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade4_Sub[subgrade], data.Data.grade - 1);
                    break;
                case 4:
                    for (int i = 0; i < goSubGradeUp_Grade5_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade5_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade5_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade5_Sub[subgrade], data.Data.grade - 1);
                    break;
                case 5:
                    for (int i = 0; i < goSubGradeUp_Grade6_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade6_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade6_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade6_Sub[subgrade], data.Data.grade - 1);
                    break;
                case 6:
                    for (int i = 0; i < goSubGradeUp_Grade7_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade7_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade7_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade7_Sub[subgrade], data.Data.grade - 1);
                    break;
                case 7:
                    for (int i = 0; i < goSubGradeUp_Grade8_Sub.Length; i++)
                    {
                        goSubGradeUp_Grade8_Sub[i].SetActive(false);
                    }
                    goSubGradeUp_Grade8_Sub[subgrade].SetActive(true);
                    ChangeSubGradeColor(goSubGradeUp_Grade8_Sub[subgrade], data.Data.grade - 1);
                    break;

            }
        }
    }

    /// <summary>
    /// Sets the same state on every UIStateToggle that GetComponentsInChildren returns under go.
    /// </summary>
    void ChangeSubGradeColor(GameObject go, int grade)
    {
        var toggle = go.GetComponentsInChildren<UIStateToggle>();
        foreach(var t in toggle)
        {
            t.SetToggleState(grade);
        }
    }

    #region Events

    void EventSkillBG(GameObject go)
    {
        goSkillInfo.SetActive(false);
        goSkillRelease.SetActive(false);
        goSkillBG.SetActive(false);
    }

    /// <summary>
    /// Closes the skill panels first, then shows the skill info popup for currentSkillData when the
    /// manager returns one.
    /// </summary>
    void EventSkillDetail(GameObject go)
    {
        EventSkillBG(go);
        var obj = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_SkillInfo>(PopupType.CharaSkillInfo, true, false);
        if( obj != null )
        {
            obj.Set(this.currentSkillData, 1);
        }

    }

    /// <summary>
    /// Hides all old-grade and new-grade objects, then shows the old one at grade - 1 and the new
    /// one at grade; the before and after toggles use the same indexes. The rarity label changes
    /// only after a three-second wait, which is why this runs as a coroutine started from Set.
    /// </summary>
    System.Collections.IEnumerator coGradeUpEvent(int grade, int subgrade)
    {
        for( int i = 0 ; i < goGradeUp_Grade.Length; i++ )
        {
            goGradeUp_Grade[i].SetActive(false);
        }
        for (int i = 0; i < goGradeUp_NextGrade.Length; i++)
        {
            goGradeUp_NextGrade[i].SetActive(false);
        }

        goGradeUp_Grade[grade-1].SetActive(true);
        goGradeUp_NextGrade[grade].SetActive(true);

        toggleBeforeGrade.SetToggleState(grade-1);
        toggleAfterGrade.SetToggleState(grade);
        toggleAfterLightGrade.SetToggleState(grade);


        for (int i = 0; i < goSubGradeUp_GradeEvent.Length; i++)
        {
            goSubGradeUp_GradeEvent[i].SetActive(false);
        }
        goSubGradeUp_GradeEvent[grade].SetActive(true);

        ChangeSubGradeColor(goSubGradeUp_GradeEvent[grade], grade - 1);

        yield return new WaitForSeconds(3);
        labelGradeUpRarity.text = SB.Str(grade+1);
    }

    #endregion
}
