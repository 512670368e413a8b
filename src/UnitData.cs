/*
 * Combines one unit's player record with master table rows and derives its battle stats on demand.
 * Each constructor builds or receives a PlayerUnit and passes it to SetData, which resolves the
 * unit, grade, class, role and growth rows and the skill level map; Initialize then creates the
 * six equipment slots. Base stats are recomputed on every read from table values, level, sub grade
 * growth, the current power level row and class bonuses. Equipment lists fill the slots and
 * rebuild two buff maps: normal equipment summed per buff type, and master equipment keeping the
 * highest value per type. GetUnitPower adds facility, equipment and master buffs into one combat
 * power number and reports changes to CharacterDataProcess.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UnitData
{
    /// <summary>
    /// Number of slots created for EquipmentList.
    /// </summary>
    private const int MaxEquipSlot = 6;

    /// <summary>
    /// 유닛의 플레이어 데이터.
    /// </summary>
    private PlayerUnit playerData = null;
    /// <summary>
    /// 유닛의 현재 기본 데이터.
    /// </summary>
    public master_unitRow Base = null;
    /// <summary>
    /// 유닛의 클래스 기본 데이터.
    /// </summary>
    public class_upRow BaseClass = null;
    /// <summary>
    /// 유닛의 등급 기본 데이터.
    /// </summary>
    public master_gradeRow BaseGrade = null;
    /// <summary>
    /// 유닛의 역할 기본 데이터.
    /// </summary>
    public master_unit_role_typeRow BaseRoleType = null;
    /// <summary>
    /// 유닛의 성급단위별 성장률 데이터.
    /// </summary>
    public UnitGradeGrowthData BaseGrowthData = null;

    /// <summary>
    /// 보스 유닛 여부
    /// </summary>
    public bool IsBoss = false;

    /// <summary>
    /// 시뮬레이션 과정에 사용하는 속도 계수를 계산하기 위한 프레임 수.
    /// 30 프레임일 때 90으로 계산하여 1초에 3번 행동을 한다는 의미.
    /// </summary>
    const int simulateFramePerSecond = 30;
    /// <summary>
    /// 시뮬레이션 과정에서 사용하는 최대 속도.
    /// 캐릭터 프리뷰 상황을 고려한 숫자.
    /// </summary>
    const int speedMaxFrame = 90;

    /// <summary>
    /// 크리티컬 계산에 사용하는 델타 값.
    /// </summary>
    const float criticalDelta = 33;
    /// <summary>
    /// 유닛이 장착하고 있는 장비 리스트
    /// </summary>
    public List<PlayerUnitEquipment> EquippedList = new List<PlayerUnitEquipment>();
    /// <summary>
    /// 유닛이 실제로 장착하고 있는 장비 리스트
    /// </summary>
    public PlayerUnitEquipment[] EquipmentList = null;
    /// <summary>
    /// 유닛이 장착한 렐릭 붙은 장비들의 증가량 리스트
    /// </summary>
    private Dictionary<Equipment_Buff_Stat, float> equipmentBuffList = new Dictionary<Equipment_Buff_Stat, float>();
    /// <summary>
    /// Holds the strongest master equipment per buff type. SetMasterEffectBuffStat builds it from
    /// EquippedList, and GetAllMasterBuffStat reads effect_value from it.
    /// </summary>
    private Dictionary<Equipment_Buff_Stat, PlayerEquipment> masterBuffList = new Dictionary<Equipment_Buff_Stat, PlayerEquipment>();
    /// <summary>
    /// 유닛의 스킬id 목록별 레벨
    /// </summary>
    private Dictionary<int, int> skillLevels = new Dictionary<int, int>();
    /// <summary>
    /// 유닛의 3D 모델 Scale 값.
    /// </summary>
    public float ModelScale = 1f;

    /// <summary>
    /// 캐릭터의 마지막 충성도 증가 시간
    /// </summary>
    private DateTime lastFealtyUpTime;

    /// <summary>
    /// Builds an enemy's stats from its master row. id is set to 0, npc_id keeps the enemy row id,
    /// and only unit id, level and grade are copied; every other PlayerUnit field keeps the value a
    /// new PlayerUnit holds.
    /// </summary>
    public UnitData(master_enemyRow enemyRow)
    {
        PlayerUnit tempData = new PlayerUnit();

        tempData.id = 0;
        tempData.unit_id = enemyRow.unit_id;
        tempData.level = enemyRow.level;
        tempData.grade = enemyRow.grade;
        tempData.npc_id = enemyRow.id;

        SetData(tempData);

        // Any nonzero is_boss counts as a boss.
        IsBoss = enemyRow.is_boss != 0 ? true : false;
        ModelScale = enemyRow.model_magnification;

        // Runs after SetData so the table rows are resolved; on a new instance it creates six
        // empty slots.
        Initialize();
    }

    public UnitData(PlayerUnit data)
    {
        SetData(data);

        Initialize();           // 유닛 정보에 장착한 장비정보가 포함되기 때문에 마지막에 Initialize() 호출한다
    }

    /// <summary>
    /// Builds a unit from the tables alone at level _nLv (150 by default), with its initial grade,
    /// power level 1 and every skill at level 1.
    /// </summary>
    public UnitData(int _nUnitID, int _nLv = 150)
    {
        master_unitRow cUnitRow = Singleton<TableManager>.Instance.unitList.GetRow(_nUnitID);

        List<int> listSkill = new List<int>();
        listSkill.Add(cUnitRow.mystery_skill_id);               // 오의 스킬
        // The mystique dictionary must contain this unit id, or a KeyNotFoundException is thrown.
        // Together with the mystery skill it must also supply at least six skill ids, or the
        // listSkill indexing below throws.
        listSkill.AddRange(Singleton<TableManager>.Instance.unit_mystiqueDictionary[cUnitRow.id].Select(x => x.skill_id));       //오의 스킬 1번~5번

        PlayerUnit tempData = new PlayerUnit();
        tempData.unit_id = cUnitRow.id;
        tempData.class_id = cUnitRow.class_id;
        // The grade row is looked up by initial_grade, and its grade_number, not the row key,
        // becomes the unit's grade.
        master_gradeRow cGradeRow = Singleton<TableManager>.Instance.gradeList.GetRow(cUnitRow.initial_grade);
        tempData.grade = cGradeRow.grade_number;
        tempData.power_level = 1;
        tempData.exp = 0;
        tempData.level = _nLv;

        tempData.level_0 = 1;       //기본 공격
        tempData.level_1 = 1;       //순서대로 1~5까지
        tempData.level_2 = 1;
        tempData.level_3 = 1;
        tempData.level_4 = 1;
        tempData.level_5 = 1;

        tempData.skill_id_0 = listSkill[0];     //오의 무기
        tempData.skill_id_1 = listSkill[1];     //1번 스킬
        tempData.skill_id_2 = listSkill[2];     //2번 스킬
        tempData.skill_id_3 = listSkill[3];     //3번 스킬
        tempData.skill_id_4 = listSkill[4];     //4번 스킬
        tempData.skill_id_5 = listSkill[5];     //5번 스킬

        SetData(tempData);

        Initialize();
    }

    /// <summary>
    /// 유닛의 플레이어 데이터.
    /// </summary>
    public PlayerUnit Data { get { return playerData; } }

    /// <summary>
    /// 캐릭터의 마지막 충성도 증가 시간
    /// </summary>
    public DateTime LastFealtyUpTime { get { return lastFealtyUpTime; } }

    /// <summary>
    /// 장비 장착 안한 것이 있는 확인
    /// </summary>
    public bool isEmptyEquip
    {
        // True when at least one slot unlocked at the account's level is empty; slots whose limit
        // level is above the account level are ignored. For example, at account level 20 an empty
        // slot with limit 30 does not count.
        get
        {
            int nCount = 0;
            for (int i = 0; i < EquipmentList.Length; ++i)
            {
                int nLimit = MonoSingleton<ContentsDataProcess>.Instance.GetEquipmentLimitedLevel(i);
                if (MonoSingleton<AccountManager>.Instance.MyPageData.level < nLimit)
                    continue;

                if (EquipmentList[i] == null)
                    ++nCount;
            }
            return nCount > 0 ? true : false;
        }
    }

    /// <summary>
    /// Creates slots only on the first call; calling it again keeps the equipped items.
    /// </summary>
    void Initialize()
    {
        if (EquipmentList == null)
        {
            EquipmentList = new PlayerUnitEquipment[MaxEquipSlot];
            ResetEquipSlot();
        }
    }

    /// <summary>
    /// Empties every slot and rebuilds the normal buff map, which leaves equipmentBuffList empty;
    /// masterBuffList is not touched.
    /// </summary>
    public void ResetEquipSlot()
    {
        for (int i = 0; i < EquipmentList.Length; i++)
        {
            EquipmentList[i] = null;
        }
        SetAllEquipmentBuffStat();
    }

    public int Strength
    {
        get
        {
            // Example: base_strength 100, level 10, growth rate 1.2, status_up_factor 0.3 and
            // class bonus 1.1 give 100 + 100/10 × 10 × 1.5 = 250, then × 1.1 = 275.
            // GetCurrentPowerLevel must return a row, or reading status_up_factor throws.
            return Mathf.RoundToInt((((Base.base_strength + (Base.base_strength / 10f * Data.level * (StrengthGrowthRate + GetCurrentPowerLevel().status_up_factor))))) * BaseClass.growth_strength_bonus);
        }
    }

    public float StrengthGrowthRate
    {
        get
        {
            // The growth rate rises linearly with sub grade; a rate of 1.0 with a minimum of 0.05
            // gives 1.15 at sub grade 3.
            return BaseGrowthData.strengthGrowthRate + BaseGrowthData.strengthMinimumGrowthRate * Data.sub_grade;
        }
    }

    public int Intelligence
    {
        get
        {
            return Mathf.RoundToInt((((Base.base_intelligence + (Base.base_intelligence / 10f * Data.level * (IntelligenceGrowthRate + GetCurrentPowerLevel().status_up_factor))))) * BaseClass.growth_intelligence_bonus);
        }
    }

    public float IntelligenceGrowthRate
    {
        get
        {
            return BaseGrowthData.intelligenceGrowthRate + BaseGrowthData.intelligenceMinimumGrowthRate * Data.sub_grade;
        }
    }

    public int Health
    {
        get
        {
            return Mathf.RoundToInt((((Base.base_health + (Base.base_health / 10f * Data.level * (HealthGrowthRate + GetCurrentPowerLevel().status_up_factor))))) * BaseClass.growth_health_bonus);
        }
    }

    public float HealthGrowthRate
    {
        get
        {
            return BaseGrowthData.healthGrowthRate + BaseGrowthData.healthMinimumGrowthRate * Data.sub_grade;
        }
    }

    public int Agility
    {
        get
        {
            // Agility uses a different shape: one tenth of the base times ((growth + factor) × 10
            // + level). Base 100, growth 1.2, factor 0.3, level 10 and bonus 1 give 10 × (15 + 10)
            // = 250.
            return Mathf.RoundToInt((Base.base_agility * 0.1f) * (((AgilityGrowthRate + GetCurrentPowerLevel().status_up_factor) * 10) + Data.level) * BaseClass.growth_agility_bonus);
        }
    }

    public float AgilityGrowthRate
    {
        get
        {
            return BaseGrowthData.agilityGrowthRate + BaseGrowthData.agilityMinimumGrowthRate * Data.sub_grade;
        }
    }

    public int PhysicalAttack
    {
        get
        {
            // Attack and defence getters all derive from the final Strength or Intelligence, so
            // they inherit its level and growth terms.
            return GetCalcPhysicalAttack(Strength);
        }
    }

    public int PhysicalDefense
    {
        get
        {
            return GetCalcPhysicalDefense(Strength);
        }
    }

    public int MagicalAttack
    {
        get
        {
            return GetCalcMagicalAttack(Intelligence);
        }
    }

    public int MagicalDefense
    {
        get
        {
            return GetCalcMagicalDefense(Intelligence);
        }
    }

    /// <summary>
    /// 크리티컬 발동 확률.
    /// </summary>
    public float CriticalHitRate
    {
        get
        {
            // As level rises, (level + 33) / (level + 35) approaches 1, so the penalty shrinks and
            // the rate approaches upper limit / 100. At level 67: 100 / 102 ≈ 0.980, so the
            // penalty is ≈ 0.0196 × base, and an upper limit of 50 gives 0.5 − 0.0196 × base. Only
            // the upper limit is scaled by 0.01.
            return (Base.upper_limit_critical_hit_rate * 0.01f) - (1f - ((Data.level + criticalDelta) / (Data.level + criticalDelta + 2))) * (Base.base_critical_hit_rate);
        }
    }
    /// <summary>
    /// 크리티컬 데미지.
    /// </summary>
    public float CriticalDamageRate
    {
        get
        {
            // Same level curve as the hit rate, applied to the critical damage limits.
            return (Base.upper_limit_critical_damage_rate * 0.01f) - (1f - ((Data.level + criticalDelta) / (Data.level + criticalDelta + 2))) * (Base.base_critical_damage_rate);
        }
    }
    /// <summary>
    /// 크리사냥 확률.
    /// </summary>
    public float CriticalHitReduceRate
    {
        get
        {
            // Same level curve, applied to the critical hit reduction limits.
            return (Base.upper_limit_critical_hit_reduction_rate * 0.01f) - (1f - ((Data.level + criticalDelta) / (Data.level + criticalDelta + 2))) * (Base.base_critical_hit_reduction_rate);
        }
    }
    /// <summary>
    /// 크리 내성 확률.
    /// </summary>
    public float CriticalDamageReduceRate
    {
        get
        {
            // Same level curve, applied to the critical damage reduction limits.
            return (Base.upper_limit_critical_damage_reduction_rate * 0.01f) - (1f - ((Data.level + criticalDelta) / (Data.level + criticalDelta + 2))) * (Base.base_critical_damage_reduction_rate);
        }
    }

    public float TurnSpeed
    {
        get
        {
            return GetCalcTurnSpeed(Agility);
        }
    }

    public int Hit
    {
        get
        {
            return Base.base_hit;
        }
    }

    public int Evade
    {
        get
        {
            return Base.base_evade;
        }
    }

    public int MaxHP
    {
        get
        {
            return GetCalcMaxHP(Strength, Intelligence, Health);
        }
    }

    public int GetCalcPhysicalAttack(int str)
    {
        // Example: str 276 with base_physical_attack 20 gives 276/5 = 55.2, × 2 = 110.4, rounded
        // up to 111. The other three formulas work the same way.
        return Mathf.CeilToInt(str / 5f * (Base.base_physical_attack / 10f));
    }

    public int GetCalcPhysicalDefense(int str)
    {
        return Mathf.CeilToInt(str / 5f * (Base.base_physical_defence / 10f));
    }

    public int GetCalcMagicalAttack(int intel)
    {
        return Mathf.CeilToInt(intel / 5f * (Base.base_magical_attack / 10f));
    }

    public int GetCalcMagicalDefense(int intel)
    {
        return Mathf.CeilToInt(intel / 5f * (Base.base_magical_defence / 10f));
    }

    public float GetCalcTurnSpeed(int agil)
    {
        // Example: agility 1000 gives 1000 × 0.005 × 0.01 = 0.05, then 90 − 4.5 = 85.5, then / 30
        // = 2.85. Agility 0 gives 3. The value falls as agility rises and reaches 0 at agility
        // 20000.
        return (speedMaxFrame - speedMaxFrame * ((agil * 0.005f) * 0.01f)) / (float)simulateFramePerSecond;
    }

    public int GetCalcMaxHP(int str, int intel, int health)
    {
        // Health counts five times; str 100, intel 50 and health 40 give 350.
        return str + intel + health * 5;
    }

    /// <summary>
    /// Picks the row for this unit's role type whose power_level matches. If power_level is 0 and
    /// nothing matches, it falls back to the first row. It returns null when the role type has no
    /// rows, or when nothing matches at any other level.
    /// </summary>
    public master_power_upRow GetCurrentPowerLevel()
    {
        List<master_power_upRow> powerUpUpDatas = null;
        if (Singleton<TableManager>.Instance.powerDictionary.TryGetValue(BaseRoleType.type, out powerUpUpDatas))
        {
            for (int i = 0; i < powerUpUpDatas.Count; i++)
            {
                if (powerUpUpDatas[i].power_level == Data.power_level)
                {
                    return powerUpUpDatas[i];
                }
            }

            // 데이터가 제대로 내려오지 않아서 뽑지 못했을 경우
            if (Data.power_level == 0 && powerUpUpDatas.Count > 0)
                return powerUpUpDatas[0];
        }

        return null;
    }

    /// <summary>
    /// Same lookup for any given level, without the level 0 fallback.
    /// </summary>
    public master_power_upRow GetPowerLevel(int _nLv)
    {
        List<master_power_upRow> powerUpUpDatas = null;
        if (Singleton<TableManager>.Instance.powerDictionary.TryGetValue(BaseRoleType.type, out powerUpUpDatas))
        {
            for (int i = 0; i < powerUpUpDatas.Count; i++)
            {
                if (powerUpUpDatas[i].power_level == _nLv)
                {
                    return powerUpUpDatas[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 유닛의 배치 위치 데이터 반환.
    /// </summary>
    public BattleActor.PositionType PositionType
    {
        get
        {
            // Any other position string falls back to Avant.
            switch (Base.position)
            {
                case "avant":
                    return BattleActor.PositionType.Avant;
                case "halfback":
                    return BattleActor.PositionType.HalfBack;
                case "rear":
                    return BattleActor.PositionType.Rear;
            }
            return BattleActor.PositionType.Avant;
        }
    }

    /// <summary>
    /// Fills slots in list order with entries owned by this unit, ignoring is_equip, and drops
    /// entries past the sixth. EquippedList is not changed here, so master buffs are rebuilt from
    /// whatever EquippedList already holds.
    /// </summary>
    public void SetCurrentEquipList(List<PlayerUnitEquipment> list)
    {
        ResetEquipSlot();
        int position = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].player_unit_id != Data.id)
                continue;
            if (EquipmentList.Length > position)
            {
                EquipmentList[position] = list[i];
                ++position;
            }
        }
        SetAllEquipmentBuffStat();
        SetMasterEffectBuffStat();
    }

    /// <summary>
    /// EquippedList keeps every entry owned by this unit, including unequipped ones, and only
    /// is_equip 1 entries take slots. It is filled before the buff rebuild below so that
    /// IsMasterEquipment sees the new list.
    /// </summary>
    public void SetEquippedList(List<PlayerUnitEquipment> list)
    {
        EquippedList.Clear();
        ResetEquipSlot();
        int position = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].player_unit_id != Data.id)
                continue;
            EquippedList.Add(list[i]);
            if (list[i].is_equip == 1 && EquipmentList.Length > position)
            {
                EquipmentList[position] = list[i];
                ++position;
            }
        }
        SetAllEquipmentBuffStat();
        SetMasterEffectBuffStat();
    }

    #region Buff Setting

    public void SetData(PlayerUnit data)
    {
        // Must run before any stat getter, because every row below is resolved from Data.unit_id
        // and Data.grade.
        playerData = data;

        Base = Singleton<TableManager>.Instance.unitList.GetRow(Data.unit_id);

        List<master_gradeRow> gradeDatas = null;
        // BaseGrade ends as the last row whose sub grade matches. With no match it keeps its
        // previous value, which is null on a new instance.
        if (Singleton<TableManager>.Instance.gradeDictionary.TryGetValue(Data.grade, out gradeDatas))
        {
            for (int gIndex = 0; gIndex < gradeDatas.Count; gIndex++)
            {
                if (gradeDatas[gIndex].sub_grade_number == Data.sub_grade)
                {
                    BaseGrade = gradeDatas[gIndex];
                }
            }
        }

        // The class and role rows are reached through the unit row, so Base must have been found.
        BaseClass = Singleton<TableManager>.Instance.class_upList.GetRow(Base.class_id);
        BaseRoleType = Singleton<TableManager>.Instance.unit_role_typeList.GetRow(Base.unit_role_type_id);

        BaseGrowthData = Singleton<TableManager>.Instance.GetUnitGradeGrowthRateData(Data.unit_id, Data.grade);

        // Keyed by skill id: two slots sharing an id keep the later level, and entries left from
        // an earlier SetData call remain.
        skillLevels[data.skill_id_0] = data.level_0;
        skillLevels[data.skill_id_1] = data.level_1;
        skillLevels[data.skill_id_2] = data.level_2;
        skillLevels[data.skill_id_3] = data.level_3;
        skillLevels[data.skill_id_4] = data.level_4;
        skillLevels[data.skill_id_5] = data.level_5;
    }
    /// <summary>
    /// 캐릭터의 전투력 최신화  (응답 데이터를 그대로 써야해서 func로 처리하지 않는다. (차후에도 동일한 로직은 Func사용하지 않기로 정책 세움)
    /// </summary>
    public void SetUnitPower(int unit_power)
    {
        // Does nothing when no player data is set.
        if (playerData == null)
            return;
        playerData.total_power = unit_power;
    }

    /// <summary>
    /// 충성도를 즉시 최신화 하기 위한 함수
    /// </summary>
    public void RefreshFealty(int value)
    {
        playerData.fealty = value;
    }

    /// <summary>
    /// 유닛에 장비를 추가
    /// </summary>
    public void SetEquipment(PlayerUnitEquipment data)
    {
        // Puts the item into the first empty slot. If all slots are full, it logs and starts a
        // server reload of this unit's equipment list through TransparentLoading. Master buffs are
        // not rebuilt on either path.
        bool bSuccess = false;
        for (int i = 0; i < EquipmentList.Length; i++)
        {
            if ( EquipmentList[ i ] == null )
            {
                EquipmentList[ i ] = data;
                bSuccess = true;
                break;
            }
        }

        if ( !bSuccess )
        {
            Debug.LogError( "Something wrong : SetEquipment" );
            TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitEquipList( SB.Str( playerData.id ), 1, null ) );
        }
        else {
            SetAllEquipmentBuffStat();
        }
    }
    /// <summary>
    /// 유닛에 장비를 제외
    /// </summary>
    public void DetachEquipment(PlayerUnitEquipment data)
    {
        // Clears the first slot holding an item with the same id that belongs to this unit; a miss
        // logs and triggers the same server reload as SetEquipment.
        bool bSuccess = false;
        for (int i = 0; i < EquipmentList.Length; i++)
        {
            if ( EquipmentList[ i ] != null
                && EquipmentList[ i ].player_unit_id == playerData.id
                && EquipmentList[ i ].id == data.id )
            {
                EquipmentList[ i ] = null;
                bSuccess = true;
                break;
            }
        }

        if ( !bSuccess )
        {
            Debug.LogError( "Something wrong : SetEquipment" );
            TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitEquipList( SB.Str( playerData.id ), 1, null ) );
        }
        else
        {
            SetAllEquipmentBuffStat();
        }
    }

    /// <summary>
    /// Skills missing from the map report level 1.
    /// </summary>
    public int GetSkillLevel(int id)
    {
        int level;
        if (skillLevels.TryGetValue(id, out level))
        {
            return level;
        }
        return 1;
    }

    /// <summary>
    /// 장비들의 버프에 의한 스탯 증가분을 반환.
    /// </summary>
    public float GetAllEquipmentBuffStat(Equipment_Buff_Stat buffType)
    {
        // TryGetValue leaves buffValue at 0 when the type is absent, so types with no buff return
        // 0.
        float buffValue = 0;

        if (equipmentBuffList.TryGetValue(buffType, out buffValue))
        {
            return buffValue;
        }

        return buffValue;
    }

    public float GetAllMasterBuffStat(Equipment_Buff_Stat buffType)
    {
        PlayerEquipment buffRow = null;
        if (masterBuffList.TryGetValue(buffType, out buffRow))
        {
            return buffRow.effect_value;
        }
        return 0;
    }

    /// <summary>
    /// 장착한 장비들의 버프에 의한 증가분을 구해 리스트에 할당.
    /// </summary>
    /// <returns>렐릭 레벨이 증가된 총합</returns>
    public float SetAllEquipmentBuffStat()
    {
        // Rebuilt from scratch each time, so removed items stop counting.
        equipmentBuffList.Clear();

        float upLevel = 0;

        for (int i = 0; i < EquipmentList.Length; i++)
        {
            if (EquipmentList[i] == null)
                continue;

            EquipmentBase equip = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(EquipmentList[i].player_equipment_id);
            // Master items are left out here and count through masterBuffList instead, so the same
            // item does not count in both maps.
            if (equip != null && IsMasterEquipment(EquipmentList[i].player_equipment_id) == false)
            {
                Equipment_Buff_Stat type = GD.Equipment_Buff_Stat.toEnum(equip.Base.effect_type_en);
                float value = 0;
                // 버프 타입별로 리스트에 없으면 추가.
                if (!equipmentBuffList.TryGetValue(type, out value))
                {
                    // Values of the same type add up; two slotted strength items with 4 and 6 give
                    // 10.
                    equipmentBuffList.Add(type, equip.Data.effect_value);
                }
                else //있으면 합산.
                {
                    equipmentBuffList[type] += equip.Data.effect_value;
                }
            }
        }

        return upLevel;
    }

    /// <summary>
    /// 장착한 장비가 마스터 장비인지 확인
    /// </summary>
    private bool IsMasterEquipment(int equipment_id)
    {
        // An item counts as master only if it appears in EquippedList flagged YES; items missing
        // from EquippedList are treated as normal.
        for (int i = 0; i < EquippedList.Count; ++i)
        {
            if ( EquippedList[ i ].is_master != TableCode.YesNo.YES )
                continue;
            
            if (equipment_id == EquippedList[i].player_equipment_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 장착한 마스터 장비 효과 저장
    /// 동일한 효과를 적용하는 장비가 2개 이상일 경우 수치가 높은 것만 하나만 적용한다.
    /// </summary>
    public void SetMasterEffectBuffStat()
    {
        // Example: master items with strength effects 5 and 8 keep only 8. Entries are read from
        // EquippedList rather than the slots, so is_equip is not checked.
        masterBuffList.Clear();

        for (int i = 0; i < EquippedList.Count; i++)
        {
            if ( EquippedList[ i ].is_master != TableCode.YesNo.YES )
                continue;
            EquipmentBase equip = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(EquippedList[i].player_equipment_id);
            if (equip != null)
            {
                PlayerEquipment tempRow = null;
                if (!masterBuffList.TryGetValue(GD.Equipment_Buff_Stat.toEnum(equip.Base.effect_type_en), out tempRow))
                {
                    masterBuffList.Add(GD.Equipment_Buff_Stat.toEnum(equip.Base.effect_type_en), equip.Data);
                }
                else
                {
                    if (tempRow.effect_value < equip.Data.effect_value)
                    {
                        masterBuffList[GD.Equipment_Buff_Stat.toEnum(equip.Base.effect_type_en)] = equip.Data;
                    }
                }
            }
        }
    }

    public float GetAllBuffStatRate(int Stat, Buff_Status_Type buff_status_type, Equipment_Buff_Stat equip_buff_stat)
    {
        // Turns percent buffs into a stat gain. Strength 275 with facility 10, equipment 4 and
        // master 6 gives 275 × 0.20 = 55. Only the gain is returned, and callers add the base stat
        // themselves.
        return Stat * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(buff_status_type) * 0.01f) +
                               Stat * (GetAllEquipmentBuffStat(equip_buff_stat) * 0.01f) + Stat * (GetAllMasterBuffStat(equip_buff_stat) * 0.01f);
    }

    /// <summary>
    /// Float version of the same formula, used for the critical rates.
    /// </summary>
    public float GetAllBuffStatRate(float fStat, Buff_Status_Type buff_status_type, Equipment_Buff_Stat equip_buff_stat)
    {
        return fStat * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(buff_status_type) * 0.01f) +
                               fStat * (GetAllEquipmentBuffStat(equip_buff_stat) * 0.01f) + fStat * (GetAllMasterBuffStat(equip_buff_stat) * 0.01f);
    }

    public float GetAllBuffStat(Buff_Status_Type buff_status_type, Equipment_Buff_Stat equip_buff_stat)
    {
        // Returns the raw percent total, not multiplied by any stat.
        return MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(buff_status_type) + GetAllEquipmentBuffStat(equip_buff_stat) + GetAllMasterBuffStat(equip_buff_stat);
    }

    /// <summary>
    /// Returns 0 without player data. Otherwise it builds final stats from base values plus buff
    /// gains, derives combat values from them and combines everything into one power number.
    /// </summary>
    public int GetUnitPower()
    {
        if (Data == null)
            return 0;
        // 기본 능력치 계산
        int str = (int)System.Math.Round(Strength + GetAllBuffStatRate(Strength, Buff_Status_Type.strength, Equipment_Buff_Stat.strength));
        // System.Math.Round rounds halves to even, so a buffed value of 272.5 becomes 272.
        int intel = (int)System.Math.Round(Intelligence + GetAllBuffStatRate(Intelligence, Buff_Status_Type.intelligence, Equipment_Buff_Stat.intelligence));
        int hp = (int)System.Math.Round(Health + GetAllBuffStatRate(Health, Buff_Status_Type.health, Equipment_Buff_Stat.health));
        int spd = (int)System.Math.Round(Agility + GetAllBuffStatRate(Agility, Buff_Status_Type.agility, Equipment_Buff_Stat.agility));

        // 최대 체력
        int maxHp = GetCalcMaxHP(str, intel, hp);
        // 물리 공격력
        int pAtk = GetCalcPhysicalAttack(str) + (int)System.Math.Round(GetCalcPhysicalAttack(str) *(MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.pysical_offence) * 0.01f));
        // 마법 공격력
        int mAtk = GetCalcMagicalAttack(intel) + (int)System.Math.Round(GetCalcMagicalAttack(intel) *(MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.magical_offence) * 0.01f));
        // 물리 방어력
        int pDef = GetCalcPhysicalDefense(str) + (int)System.Math.Round(GetCalcPhysicalDefense(str) *(MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.pysical_defence) * 0.01f));
        // 마법 방어력
        int mDef = GetCalcMagicalDefense(intel) + (int)System.Math.Round(GetCalcMagicalDefense(intel) *(MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.magical_defence) * 0.01f));

        // 치명 타격, 치명 타격 내성, 치명 타격 회피 최대치 계산
        float cri = CriticalHitRate + GetAllBuffStatRate(CriticalHitRate, Buff_Status_Type.critical_hit_rate, Equipment_Buff_Stat.critical_hit_rate);
        float cPow = CriticalDamageRate + GetAllBuffStatRate(CriticalDamageRate, Buff_Status_Type.critical_damage_rate, Equipment_Buff_Stat.critical_damage_rate);
        float ap = CriticalHitReduceRate + GetAllBuffStatRate(CriticalHitReduceRate, Buff_Status_Type.critical_brock_rate, Equipment_Buff_Stat.critical_hit_reduction_rate);
        float resi = CriticalDamageReduceRate + GetAllBuffStatRate(CriticalDamageReduceRate, Buff_Status_Type.critical_resist_rate, Equipment_Buff_Stat.critical_damage_reduction_rate);
        // Attack and defence start from the buffed strength or intelligence and then add only the
        // facility's offence or defence percent. The critical sum is weighted by 50 + level × 30;
        // at level 10 that is 350, so a sum of 0.4 adds 140. A max HP of 350 adds 350 / 7 = 50,
        // using integer division.
        int nUnitPower = pAtk + pDef + mAtk + mDef + spd + (maxHp / 7) + (int)((cri + cPow + ap + resi) * (50 + Data.level * 30));

        // Only a changed value queues this unit in CharacterDataProcess's refresh list. Storing it
        // in total_power afterwards stops the same value from being queued again on the next call.
        if (Data.total_power != nUnitPower)
        {
            MonoSingleton<CharacterDataProcess>.Instance.AddUnitPowerRefreshList(this, nUnitPower );
            Data.total_power = nUnitPower;
        }
        return nUnitPower;
    }

    #endregion Buff Setting
}
