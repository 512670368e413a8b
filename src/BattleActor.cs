/*
 * Runs one combatant in an automatic battle. Initialize loads the model, stats, attack order,
 * skills, voices and extensions; after that, CustomUpdate ticks buffs each frame, walks toward the
 * first foe that GetTargetActorsByEffect returns and, once in range, picks a skill and calls
 * ChangeState(Attack). Entering Attack builds one HitData per skill effect, which rolls hits,
 * criticals and amounts at once. The skill Timeline's hit actions then call HitData.Process with
 * their share of TotalFactor to apply damage, heals and buffs. Stat properties are recomputed from
 * the shared Buffs list on every read, and the mystery skill needs SP at MaxSP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleActor : MonoBehaviour
{
    /// <summary>
    /// Sides for IsSameTeam; a Charmed or Confusion buff on the asking actor inverts that check, so
    /// its "foe" and "ally" scopes swap.
    /// </summary>
    public enum TeamType
    {
        Player,
        Enemy
    }

    /// <summary>
    /// The declared order matters: the "default" and "position" target sorts order by this value,
    /// so Avant actors are picked first, and Range maps the three values to 3.5, 7 and 10.5.
    /// </summary>
    public enum PositionType
    {
        Avant,
        HalfBack,
        Rear
    }

    /// <summary>
    /// Only Attack and Move count as active (IsActiveState). Damage, heals and new buffs are
    /// ignored in other states, and CustomUpdate has no per-frame work for Ready, Dead or
    /// TutorialDown.
    /// </summary>
    public enum StateType
    {
        Ready,
        Move,
        Attack,
        Dead,
        Resurrect,
        Next,
        TutorialDisappear,
        TutorialDown
    }

    /// <summary>
    /// Kind of entry in the attack order: Basic plays basicSkill, and Mystique plays the SkillData
    /// that Initialize loaded for that entry.
    /// </summary>
    private enum AttackSkillType
    {
        Basic,
        Mystique
    }

    /// <summary>
    /// Stat properties, buff ticking and the Cancellation and BuffExtension branches all match on
    /// these values. The "freeze" effect adds PostFreeze, which CustomUpdate turns into Freeze
    /// after 3 seconds of EffectedTime.
    /// </summary>
    public enum BuffType
    {
        Sleep,
        Palalysis,
        PostFreeze,
        Freeze,
        Petrifaction,
        Silence,
        Slowness,
        Pressure,
        Darkness,
        PhysicalOffenseDown,
        MagicalOffenseDown,
        PhysicalDefenseDown,
        MagicalDefenseDown,
        Poison,
        Burn,
        Charmed,
        Confusion,
        Depression,
        Curse,
        Enhancement,
        Outclass,
        Concentration,
        PhysicalOffenseUp,
        MagicalOffenseUp,
        PhysicalDefenseUp,
        MagicalDefenseUp,
        Revive,
        Swiftness,
        CriticalHitRateUp,
        CriticalDamageRateUp,
        CriticalHitReduceRateUp,
        CriticalDamageReduceRateUp,
        CriticalHitRateDown,
        CriticalDamageRateDown,
        CriticalHitReduceRateDown,
        CriticalDamageReduceRateDown,
        Hot,
        Provocation,
        HPUp,
        ENUM_MAX
    }

    /// <summary>
    /// Outcome per target, set when a HitData is built. Process sets each target to None once it
    /// has been fully applied, so later Process calls for the same HitData skip it.
    /// </summary>
    public enum HitType
    {
        None,
        Evaded,
        PhysicalAttack,
        PhysicalCriticalAttack,
        MagicalAttack,
        MagicalCriticalAttack,
        Heal,
        Buff,
        RandomBadStatus,
        Cancellation,
        Resuscitation,
        BuffExtension
    }

    /// <summary>
    /// Chooses which gauge prefab CreateFloatingGauge instantiates.
    /// </summary>
    public enum GaugeType
    {
        Ally,
        Enemy,
        EnemyPvP,
        Boss
    }

    /// <summary>
    /// Base for per-unit hooks; every default does nothing. BattleActor.Initialize keeps an
    /// extension only when its Initialize returns true, and it awaits OnLoading before adding it to
    /// Extensions.
    /// </summary>
    public class Extension
    {
        /// <summary>
        /// Receives the whole comma-split parameter line, with the extension name at index 0.
        /// </summary>
        public virtual bool Initialize(BattleActor caster, string[] arguments)
        {
            return false;
        }

        public virtual IEnumerator OnLoading(BattleActor caster)
        {
            yield break;
        }

        public virtual void OnUpdate(BattleActor caster)
        {
        }

        /// <summary>
        /// Returning true means nextSkill was replaced, and the caller then asks no further
        /// extensions.
        /// </summary>
        public virtual bool OnGetNextSkill(BattleActor caster, bool isMysterySkill, ref SkillData nextSkill)
        {
            return false;
        }
    }

    /// <summary>
    /// Holds the result of one skill effect. The constructor picks targets and rolls every outcome
    /// up front, and Process then applies that outcome in slices as the timeline's hit actions
    /// fire. TotalFactor is the sum of those actions' DamageFactor, and each Process call spends
    /// part of it.
    /// </summary>
    public class HitData
    {
        /// <summary>
        /// Values that effect.attribute is compared with; an attribute matching neither leaves
        /// attack and heal targets with no value set.
        /// </summary>
        private readonly string PhysicalAttribute;

        private readonly string MagicalAttribute;

        public BattleActor Caster;

        public List<TargetHitData> Targets;

        /// <summary>
        /// Set by ChangeState(Attack) from the hit actions of the matching group; each Process call
        /// subtracts its factor, so it reaches zero after the last hit.
        /// </summary>
        public float TotalFactor;

        /// <summary>
        /// Gets only buffs that actually landed; a buff that OnBuffAdding rejects is not added
        /// here.
        /// </summary>
        public List<BuffData> AddedBuffDatas;

        public bool IsPassive;

        /// <summary>
        /// For attacks and heals, Value is the amount still owed and shrinks with each Process
        /// call. For Hot it is the heal per tick and is copied into the buff.
        /// </summary>
        public class TargetHitData
        {
            public BattleActor Actor;

            public HitType Type;

            public int Value;

            public int EffectID;

            public BuffType? BuffType;

            public float BuffRate;

            /// <summary>
            /// Null means the buff has no expiry, which happens when the effect has no positive
            /// effect_time.
            /// </summary>
            public float? BuffTime;

            public TargetHitData(BattleActor actor, int effectId)
            {
                Actor = actor;
                EffectID = effectId;
            }
        }

        /// <summary>
        /// Targets come from the caster's GetTargetActorsByEffect, driven by the effect row's sort,
        /// scope, order, dead filter and count range. The order of targets is kept, and Process
        /// walks them backwards.
        /// </summary>
        public HitData(BattleActor caster, skill_effectRow effect, int skillLevel)
        {
            PhysicalAttribute = "phisical";
            MagicalAttribute = "magic";
            Targets = new List<TargetHitData>();
            AddedBuffDatas = new List<BuffData>();
            Caster = caster;
            BattleActor[] actors = caster.GetTargetActorsByEffect(effect.sort, effect.scope, effect.order_by == "desc", effect.dead_status == "dead_only", effect.count_min, effect.count_max);
            for (int i = 0; i < actors.Length; i++)
            {
                Targets.Add(new TargetHitData(actors[i], effect.id));
            }
            BuffType? buffType = null;
            // Percent to fraction with a per-level bonus; for example rate 150, lvup_rate 10 and
            // skill level 3 give (150 + 20) * 0.01 = 1.7.
            float rate = (effect.rate + effect.lvup_rate * (skillLevel - 1)) * 0.01f;
            switch (effect.type)
            {
                case "attack":
                    if (effect.attribute == PhysicalAttribute)
                    {
                        foreach (TargetHitData target in Targets)
                        {
                            // Physical hit check: the roll is scaled by 100 and compared with 100
                            // + Hit - Evade. With Hit 100 and Evade 120 the threshold is 80, so a
                            // scaled roll of 85 misses.
                            if (BattleManager.RandomFloat() * 100f < 100f + Caster.Hit - target.Actor.Evade)
                            {
                                // Crit chance is the caster's CriticalHitRate minus the target's
                                // CriticalHitReduceRate, compared directly with the random roll.
                                bool isCritical = BattleManager.RandomFloat() < Caster.CriticalHitRate - target.Actor.CriticalHitReduceRate;
                                // Attack squared over attack plus twice defence, times rate:
                                // attack 100 and defence 50 give 10000 / 200 = 50, and rate 1.7
                                // makes that 85.
                                float damage = Mathf.Pow(Caster.PhysicalAttack, 2f) / (Caster.PhysicalAttack + target.Actor.PhysicalDefense * 2f) * rate;
                                if (isCritical)
                                {
                                    // The crit multiplier is one plus the clamped difference, so a
                                    // difference of 0.5 turns 85 into 127.5, and a negative
                                    // difference gives no bonus.
                                    damage *= 1f + Mathf.Clamp(Caster.CriticalDamageRate - target.Actor.CriticalDamageReduceRate, 0f, 1000f);
                                }
                                // Keeps damage non-negative and bounded before the float is
                                // rounded to an int.
                                damage = Mathf.Clamp(damage, 0f, 1E+09f);
                                // Adds ±1% variance, so 100 becomes somewhere between 99 and 101.
                                target.Value = Mathf.RoundToInt(damage * BattleManager.RandomFloat(0.99f, 1.01f));
                                target.Type = (isCritical ? HitType.PhysicalCriticalAttack : HitType.PhysicalAttack);
                            }
                            else
                            {
                                target.Type = HitType.Evaded;
                            }
                        }
                    }
                    else if (effect.attribute == MagicalAttribute)
                    {
                        // Magical attacks skip the Hit/Evade roll, so they are never Evaded, but
                        // they can still crit.
                        foreach (TargetHitData target2 in Targets)
                        {
                            bool isCritical = BattleManager.RandomFloat() < Caster.CriticalHitRate - target2.Actor.CriticalHitReduceRate;
                            float damage = Mathf.Pow(Caster.MagicalAttack, 2f) / (Caster.MagicalAttack + target2.Actor.MagicalDefense * 2) * rate;
                            if (isCritical)
                            {
                                damage *= 1f + Mathf.Clamp(Caster.CriticalDamageRate - target2.Actor.CriticalDamageReduceRate, 0f, 1000f);
                            }
                            damage = Mathf.Clamp(damage, 0f, 1E+09f);
                            target2.Value = Mathf.RoundToInt(damage * BattleManager.RandomFloat(0.99f, 1.01f));
                            target2.Type = (isCritical ? HitType.MagicalCriticalAttack : HitType.MagicalAttack);
                        }
                    }
                    break;
                case "heal":
                    // Heals scale only with the caster's attack times rate, with no random spread;
                    // 200 attack at rate 0.5 gives 100 per target.
                    foreach (TargetHitData target3 in Targets)
                    {
                        if (effect.attribute == PhysicalAttribute)
                        {
                            target3.Value = Mathf.RoundToInt(Caster.PhysicalAttack * rate);
                        }
                        else if (effect.attribute == MagicalAttribute)
                        {
                            target3.Value = Mathf.RoundToInt(Caster.MagicalAttack * rate);
                        }
                        target3.Type = HitType.Heal;
                    }
                    break;
                // Status cases only pick a BuffType here; the shared block after the switch turns
                // every target into a Buff hit.
                case "sleep":
                    buffType = BuffType.Sleep;
                    break;
                case "palalysis":
                    buffType = BuffType.Palalysis;
                    break;
                case "freeze":
                    // "freeze" starts as PostFreeze, which slows movement through MoveSpeed and
                    // becomes Freeze after 3 seconds in CustomUpdate.
                    buffType = BuffType.PostFreeze;
                    break;
                case "petrifaction":
                    buffType = BuffType.Petrifaction;
                    break;
                case "silence":
                    buffType = BuffType.Silence;
                    break;
                case "slowness":
                    buffType = BuffType.Slowness;
                    break;
                case "pressure":
                    buffType = BuffType.Pressure;
                    break;
                case "darkness":
                    buffType = BuffType.Darkness;
                    break;
                case "offence_down":
                    if (effect.attribute == PhysicalAttribute)
                    {
                        buffType = BuffType.PhysicalOffenseDown;
                    }
                    else if (effect.attribute == MagicalAttribute)
                    {
                        buffType = BuffType.MagicalOffenseDown;
                    }
                    break;
                case "defence_down":
                    if (effect.attribute == PhysicalAttribute)
                    {
                        buffType = BuffType.PhysicalDefenseDown;
                    }
                    else if (effect.attribute == MagicalAttribute)
                    {
                        buffType = BuffType.MagicalDefenseDown;
                    }
                    break;
                case "poison":
                    buffType = BuffType.Poison;
                    break;
                case "burn":
                    buffType = BuffType.Burn;
                    break;
                case "charmed":
                    buffType = BuffType.Charmed;
                    break;
                case "confusion":
                    buffType = BuffType.Confusion;
                    break;
                case "depression":
                    buffType = BuffType.Depression;
                    break;
                case "curse":
                    buffType = BuffType.Curse;
                    break;
                case "enhancement":
                    buffType = BuffType.Enhancement;
                    break;
                case "outclass":
                    buffType = BuffType.Outclass;
                    break;
                case "concentration":
                    buffType = BuffType.Concentration;
                    break;
                case "offence_up":
                    if (effect.attribute == PhysicalAttribute)
                    {
                        buffType = BuffType.PhysicalOffenseUp;
                    }
                    else if (effect.attribute == MagicalAttribute)
                    {
                        buffType = BuffType.MagicalOffenseUp;
                    }
                    break;
                case "defence_up":
                    if (effect.attribute == PhysicalAttribute)
                    {
                        buffType = BuffType.PhysicalDefenseUp;
                    }
                    else if (effect.attribute == MagicalAttribute)
                    {
                        buffType = BuffType.MagicalDefenseUp;
                    }
                    break;
                // Removes one bad status per target when processed; see the Cancellation branch of
                // Process.
                case "cancellation":
                    foreach (TargetHitData target4 in Targets)
                    {
                        target4.Type = HitType.Cancellation;
                    }
                    break;
                // BuffRate carries the HP fraction given back on resurrection; it takes effect
                // only if the target is Dead when processed.
                case "resuscitation":
                    foreach (TargetHitData target5 in Targets)
                    {
                        target5.Type = HitType.Resuscitation;
                        target5.BuffRate = rate;
                    }
                    break;
                case "revive":
                    buffType = BuffType.Revive;
                    break;
                case "swiftness":
                    buffType = BuffType.Swiftness;
                    break;
                case "critical_hit_rate_up":
                    buffType = BuffType.CriticalHitRateUp;
                    break;
                case "critical_damage_rate_up":
                    buffType = BuffType.CriticalDamageRateUp;
                    break;
                case "critical_resist_hit_rate_up":
                    buffType = BuffType.CriticalHitReduceRateUp;
                    break;
                case "critical_resist_damage_rate_up":
                    buffType = BuffType.CriticalDamageReduceRateUp;
                    break;
                case "critical_hit_rate_down":
                    buffType = BuffType.CriticalHitRateDown;
                    break;
                case "critical_damage_rate_down":
                    buffType = BuffType.CriticalDamageRateDown;
                    break;
                case "critical_resist_hit_rate_down":
                    buffType = BuffType.CriticalHitReduceRateDown;
                    break;
                case "critical_resist_damage_rate_down":
                    buffType = BuffType.CriticalDamageReduceRateDown;
                    break;
                // Stores the heal per tick in Value; the Buff block below keeps Value, and Process
                // copies it into the BuffData that CustomUpdate heals with every 3 seconds.
                case "hot":
                    buffType = BuffType.Hot;
                    foreach (TargetHitData target6 in Targets)
                    {
                        if (effect.attribute == PhysicalAttribute)
                        {
                            target6.Value = Mathf.RoundToInt((float)Caster.PhysicalAttack * rate);
                        }
                        else if (effect.attribute == MagicalAttribute)
                        {
                            target6.Value = Mathf.RoundToInt((float)Caster.MagicalAttack * rate);
                        }
                    }
                    break;
                case "provocation":
                    buffType = BuffType.Provocation;
                    break;
                // One status is drawn once for the whole effect, so every target gets the same
                // one. Freeze is added directly here, skipping the PostFreeze slow-down stage.
                case "random_bad_status":
                    buffType = LinqExtensions.Random(new BuffType[11]
                    {
                        BuffType.Sleep,
                        BuffType.Palalysis,
                        BuffType.Freeze,
                        BuffType.Petrifaction,
                        BuffType.Silence,
                        BuffType.Poison,
                        BuffType.Burn,
                        BuffType.Charmed,
                        BuffType.Confusion,
                        BuffType.Depression,
                        BuffType.Curse
                    }).First();
                    break;
                // BuffRate is used as a multiplier on the remaining Time of positive buffs.
                case "buff_extension":
                    {
                        foreach (TargetHitData target7 in Targets)
                        {
                            target7.Type = HitType.BuffExtension;
                            target7.BuffRate = rate;
                        }
                        break;
                    }
                case "hp_up":
                    {
                        buffType = BuffType.HPUp;
                        break;
                    }
            }
            // Effect types not handled above leave buffType null and every target at HitType.None,
            // so Process does nothing for them.
            if (buffType.HasValue)
            {
                foreach (TargetHitData target8 in Targets)
                {
                    target8.Type = HitType.Buff;
                    target8.BuffType = buffType;
                    target8.BuffRate = rate;
                    // With no positive effect_time the buff lasts until it is removed or cleared.
                    if (effect.effect_time > 0f)
                    {
                        // Duration grows per level; for example effect_time 10, lvup_effect_time 1
                        // and level 3 give 12 seconds.
                        target8.BuffTime = effect.effect_time + effect.lvup_effect_time * (skillLevel - 1);
                    }
                    else
                    {
                        target8.BuffTime = null;
                    }
                }
            }
        }

        /// <summary>
        /// factor is one hit action's DamageFactor. Clamping it to what is left means the final
        /// call takes factor / TotalFactor = 1 and applies the whole rest.
        /// </summary>
        public void Process(float factor)
        {
            // When TotalFactor is 0, as with passive skills, factor becomes 0 and damage and heals
            // are skipped, while Buff, Cancellation and similar one-shot types still apply.
            if (factor >= TotalFactor)
            {
                factor = TotalFactor;
            }
            int totalDamage = 0;
            // Walks backwards; targets are never removed from the list, only marked None.
            for (int index = Targets.Count - 1; index >= 0; index--)
            {
                switch (Targets[index].Type)
                {
                    case BattleActor.HitType.PhysicalAttack:
                    case BattleActor.HitType.MagicalAttack:
                        {
                            if (factor > 0f && TotalFactor > 0f)
                            {
                                // Proportional slice of what is left: Value 300 with TotalFactor 3
                                // and factor 1 gives 100. Value then drops to 200 and TotalFactor
                                // to 2, so the next factor-1 hit again gives 100.
                                int baseDamage = Mathf.RoundToInt((float)Targets[index].Value * (factor / TotalFactor));
                                // The combo bonus applies only to the dealt amount; with
                                // ComboCurrent 25 the slice is scaled by 1.5, while Value is
                                // reduced by the unscaled baseDamage.
                                int damage = Mathf.RoundToInt((float)baseDamage * (1f + (float)MonoSingleton<BattleManager>.Instance.ComboCurrent / 50f));
                                // A sleeping target takes damage scaled by the first Sleep buff's
                                // Rate, and that hit wakes it; RemoveBuff also calls
                                // OnBuffRemoved, which interrupts the target's skill.
                                for (int i = 0; i < Targets[index].Actor.Buffs.Count; i++)
                                {
                                    if (Targets[index].Actor.Buffs[i].Type == BuffType.Sleep)
                                    {
                                        damage = Mathf.RoundToInt((float)damage * Targets[index].Actor.Buffs[i].Rate);
                                        Targets[index].Actor.RemoveBuff(BuffType.Sleep);
                                        break;
                                    }
                                }
                                // isCritical here only selects the popup style in OnDamaged; the
                                // crit bonus was already added in the constructor.
                                Targets[index].Actor.OnDamaged(Caster, damage, isCritical: false);
                                Targets[index].Value -= baseDamage;
                                totalDamage += damage;
                            }
                            // Once the owed amount is used up, later hits leave this target alone;
                            // a rounding remainder is taken by the final call.
                            if (Targets[index].Value <= 0)
                            {
                                Targets[index].Type = BattleActor.HitType.None;
                            }
                            break;
                        }
                    case BattleActor.HitType.PhysicalCriticalAttack:
                    case BattleActor.HitType.MagicalCriticalAttack:
                        {
                            if (factor > 0f && TotalFactor > 0f)
                            {
                                int baseDamage = Mathf.RoundToInt((float)Targets[index].Value * (factor / TotalFactor));
                                int damage = Mathf.RoundToInt((float)baseDamage * (1f + (float)MonoSingleton<BattleManager>.Instance.ComboCurrent / 50f));
                                for (int j = 0; j < Targets[index].Actor.Buffs.Count; j++)
                                {
                                    if (Targets[index].Actor.Buffs[j].Type == BuffType.Sleep)
                                    {
                                        damage = Mathf.RoundToInt((float)damage * Targets[index].Actor.Buffs[j].Rate);
                                        Targets[index].Actor.RemoveBuff(BuffType.Sleep);
                                        break;
                                    }
                                }
                                Targets[index].Actor.OnDamaged(Caster, damage, isCritical: true);
                                Targets[index].Value -= baseDamage;
                                totalDamage += damage;
                            }
                            if (Targets[index].Value <= 0)
                            {
                                Targets[index].Type = BattleActor.HitType.None;
                            }
                            break;
                        }
                    // The miss popup shows on the first Process call only, because the type is
                    // then cleared.
                    case BattleActor.HitType.Evaded:
                        Targets[index].Actor.OnEvaded(Caster);
                        Targets[index].Type = BattleActor.HitType.None;
                        break;
                    // Heals are split across hits the same way as damage, but without the combo or
                    // Sleep changes.
                    case BattleActor.HitType.Heal:
                        if (factor > 0f && TotalFactor > 0f)
                        {
                            int heal = Mathf.RoundToInt((float)Targets[index].Value * (factor / TotalFactor));
                            // A cursed target takes the heal amount as damage instead.
                            if (Targets[index].Actor.Buffs.Any((BuffData x) => x.Type == BuffType.Curse))
                            {
                                Targets[index].Actor.OnDamaged(Caster, heal, isCritical: false);
                            }
                            else
                            {
                                Targets[index].Actor.OnRecovered(Caster, heal);
                            }
                            Targets[index].Value -= heal;
                        }
                        if (Targets[index].Value <= 0)
                        {
                            Targets[index].Type = BattleActor.HitType.None;
                            // Clamped so a rounding overshoot does not leave a negative Value.
                            Targets[index].Value = 0;
                        }
                        break;
                    // Buffs apply in full on the first Process call for this HitData, whatever the
                    // factor.
                    case BattleActor.HitType.Buff:
                        {
                            if (Targets[index].BuffType.HasValue)
                            {
                                BuffType buffType = Targets[index].BuffType.Value;
                                // Cleared before OnBuffAdding, so a rejected buff is not tried
                                // again on later hits.
                                Targets[index].Type = BattleActor.HitType.None;
                                Targets[index].BuffType = null;
                                // OnBuffAdding rejects the buff when the target is not in Move or
                                // Attack, or when Burn melted an existing freeze.
                                if (Targets[index].Actor.OnBuffAdding(buffType))
                                {
                                    BuffData buffData = new BuffData
                                    {
                                        EffectID = Targets[index].EffectID,
                                        Target = Targets[index].Actor,
                                        Caster = Caster,
                                        Type = buffType,
                                        Time = Targets[index].BuffTime,
                                        Rate = Targets[index].BuffRate,
                                        Value = Targets[index].Value,
                                        IsPassive = IsPassive
                                    };
                                    // A buff from the same effect id replaces the earlier one
                                    // instead of stacking; only the first match is removed.
                                    BuffData previousBuff = null;
                                    foreach (BuffData buff in Targets[index].Actor.Buffs)
                                    {
                                        if (buff.EffectID == buffData.EffectID)
                                        {
                                            previousBuff = buff;
                                            Targets[index].Actor.Buffs.Remove(buff.Cleanup());
                                            break;
                                        }
                                    }
                                    if (previousBuff != null)
                                    {
                                        // Reapplying "freeze" to a frozen target keeps it frozen
                                        // instead of restarting the slow PostFreeze stage.
                                        if (previousBuff.Type == BuffType.Freeze && buffData.Type == BuffType.PostFreeze)
                                        {
                                            buffData.Type = BuffType.Freeze;
                                        }
                                        // The longer of the old and new remaining times is kept: 2
                                        // seconds left plus a new 5-second buff gives 5.
                                        if (buffData.Time.HasValue)
                                        {
                                            buffData.Time = Mathf.Max(previousBuff.Time.Value, buffData.Time.Value);
                                        }
                                        // EffectedTime carries over, so poison, burn, Hot and the
                                        // PostFreeze timer continue rather than restart.
                                        buffData.EffectedTime += previousBuff.EffectedTime;
                                    }
                                    // Passive HPUp keeps the HP fraction: 500 of 1000 HP with a
                                    // 0.2 HPUp gives MaxHP 1200 and HP 600.
                                    if (IsPassive && buffData.Type == BuffType.HPUp)
                                    {
                                        float hpRate = (float)Targets[index].Actor.HP / (float)Targets[index].Actor.MaxHP;
                                        Targets[index].Actor.Buffs.Add(buffData);
                                        Targets[index].Actor.HP = Mathf.RoundToInt((float)Targets[index].Actor.MaxHP * hpRate);
                                    }
                                    else
                                    {
                                        Targets[index].Actor.Buffs.Add(buffData);
                                    }
                                    // Records only buffs that were actually added to the target.
                                    AddedBuffDatas.Add(buffData);
                                }
                            }
                            break;
                        }
                    // Removes at most one bad status: the first non-passive one in list order.
                    case BattleActor.HitType.Cancellation:
                        {
                            BuffData removedBuff = null;
                            for (int k = 0; k < Targets[index].Actor.Buffs.Count; k++)
                            {
                                // Passive buffs are never cancelled here.
                                if (Targets[index].Actor.Buffs[k].IsPassive)
                                {
                                    continue;
                                }
                                switch (Targets[index].Actor.Buffs[k].Type)
                                {
                                    case BuffType.Sleep:
                                    case BuffType.Palalysis:
                                    case BuffType.Freeze:
                                    case BuffType.Petrifaction:
                                    case BuffType.Silence:
                                    case BuffType.Poison:
                                    case BuffType.Burn:
                                    case BuffType.Charmed:
                                    case BuffType.Confusion:
                                    case BuffType.Depression:
                                    case BuffType.Curse:
                                        removedBuff = Targets[index].Actor.Buffs[k];
                                        break;
                                }
                                if (removedBuff != null)
                                {
                                    break;
                                }
                            }
                            // OnBuffRemoved runs after the removal, so for control statuses the
                            // target drops its current skill and returns to Move.
                            if (removedBuff != null)
                            {
                                Targets[index].Actor.Buffs.Remove(removedBuff.Cleanup());
                                Targets[index].Actor.OnBuffRemoved(removedBuff.Type);
                            }
                            Targets[index].Type = BattleActor.HitType.None;
                            break;
                        }
                    // Resurrects only targets that are already Dead when the hit lands; the target
                    // type is cleared either way.
                    case BattleActor.HitType.Resuscitation:
                        if (Targets[index].Actor.State == BattleActor.StateType.Dead)
                        {
                            Targets[index].Actor.OnResurrected(Targets[index].BuffRate);
                        }
                        Targets[index].Type = BattleActor.HitType.None;
                        break;
                    // Scales the remaining Time of every non-passive positive buff on the target.
                    case BattleActor.HitType.BuffExtension:
                        {
                            for (int l = 0; l < Targets[index].Actor.Buffs.Count; l++)
                            {
                                if (Targets[index].Actor.Buffs[l].IsPassive)
                                {
                                    continue;
                                }
                                switch (Targets[index].Actor.Buffs[l].Type)
                                {
                                    case BuffType.Enhancement:
                                    case BuffType.Outclass:
                                    case BuffType.Concentration:
                                    case BuffType.PhysicalOffenseUp:
                                    case BuffType.MagicalOffenseUp:
                                    case BuffType.PhysicalDefenseUp:
                                    case BuffType.MagicalDefenseUp:
                                    case BuffType.Swiftness:
                                    case BuffType.CriticalHitRateUp:
                                    case BuffType.CriticalDamageRateUp:
                                    case BuffType.CriticalHitReduceRateUp:
                                    case BuffType.CriticalDamageReduceRateUp:
                                    case BuffType.Hot:
                                    case BuffType.HPUp:
                                        // Remaining time is multiplied: 4 seconds left at rate 1.5
                                        // become 6, and a null Time stays null.
                                        Targets[index].Actor.Buffs[l].Time *= Targets[index].BuffRate;
                                        break;
                                }
                            }
                            Targets[index].Type = BattleActor.HitType.None;
                            break;
                        }
                }
            }
            // Reduces the factor left for the remaining hit actions of this effect.
            TotalFactor -= factor;
            // Called on every Process call; the caster grants its once-per-skill SP only on the
            // first one.
            Caster.OnHitDataProcessed(this, totalDamage);
        }

        /// <summary>
        /// Has no body, so whatever Value is still owed on targets when the skill ends through
        /// ProcessRemainHitDatas is never applied.
        /// </summary>
        public void ProcessRemain()
        {
        }
    }

    /// <summary>
    /// A skill loaded with loadPrefab false, or with a missing prefab, has a null Timeline;
    /// ChangeState(Attack) then ends the attack at once.
    /// </summary>
    public class SkillData
    {
        public Timeline Timeline;

        public List<skill_effectRow> Effects;

        public int Level;

        public string Name;

        public string Voice1;

        public string Voice2;
    }

    /// <summary>
    /// One applied buff on Target. Time counts down in CustomUpdate and null means no expiry;
    /// EffectedTime counts up and drives the periodic ticks.
    /// </summary>
    public class BuffData
    {
        public int EffectID;

        public BattleActor Target;

        public BattleActor Caster;

        public BuffType Type;

        /// <summary>
        /// Remaining seconds; CustomUpdate removes the buff once this reaches 0 or below.
        /// </summary>
        public float? Time;

        public float Rate;

        public int Value;

        /// <summary>
        /// Seconds the buff has been active; poison, burn and Hot subtract 3 per tick, and
        /// Depression and Enhancement subtract 1.
        /// </summary>
        public float EffectedTime;

        public GameObject EffectObject;

        public bool IsPassive;

        /// <summary>
        /// Returns this, so removal and effect return fit into one Buffs.Remove(buff.Cleanup())
        /// call.
        /// </summary>
        public BuffData Cleanup()
        {
            if (EffectObject != null)
            {
                EffectManager.Instance.Return(EffectObject);
                EffectObject = null;
            }
            return this;
        }
    }

    /// <summary>
    /// One step of the unit's attack order from the table, filled in by Initialize.
    /// </summary>
    private class AttackOrderData
    {
        public bool IsRepeat;

        public AttackSkillType SkillType;

        public SkillData SkillData;

        /// <summary>
        /// Cleared the first time the entry is used; an entry that is no longer first and not
        /// repeatable is then skipped.
        /// </summary>
        public bool IsFirst = true;
    }

    /// <summary>
    /// Once HP first falls to half or less, the next normal attack is replaced by the intro skill,
    /// and from then on the mystery skill is replaced by the alternative skill. This lasts until HP
    /// climbs back above half.
    /// </summary>
    public class AkechiExtension : Extension
    {
        private bool lastState;

        private bool shouldUseSkill;

        private bool isAlternativeEnabled;

        private int introSkillIndex;

        private int alternativeSkillIndex;

        private SkillData introSkillData;

        private SkillData alternativeSkillData;

        public override bool Initialize(BattleActor caster, string[] arguments)
        {
            // Needs exactly three fields: the name, checked by BattleActor.Initialize, then two
            // skill ids; int.Parse throws on a non-numeric id.
            if (arguments.Length != 3)
            {
                throw new ArgumentException();
            }
            introSkillIndex = int.Parse(arguments[1]);
            alternativeSkillIndex = int.Parse(arguments[2]);
            return true;
        }

        /// <summary>
        /// Both skills are loaded with their prefabs through the owner's cached LoadSkill before
        /// the extension is added to Extensions.
        /// </summary>
        public override IEnumerator OnLoading(BattleActor caster)
        {
            yield return caster.LoadSkill(introSkillIndex, delegate (SkillData x)
            {
                introSkillData = x;
            });
            yield return caster.LoadSkill(alternativeSkillIndex, delegate (SkillData x)
            {
                alternativeSkillData = x;
            });
        }

        public override void OnUpdate(BattleActor caster)
        {
            // Integer halving: MaxHP 1001 gives a threshold of 500.
            bool isHalfHP = caster.HP <= caster.MaxHP / 2;
            // Acts only on a crossing; lastState starts false, so being at half HP or lower on the
            // first update also counts as a crossing.
            if (lastState != isHalfHP)
            {
                if (isHalfHP)
                {
                    shouldUseSkill = true;
                }
                else
                {
                    isAlternativeEnabled = false;
                }
                lastState = isHalfHP;
            }
        }

        /// <summary>
        /// The intro skill is used once per crossing, and only on a normal attack. The alternative
        /// skill then replaces every mystery skill while isAlternativeEnabled stays set.
        /// </summary>
        public override bool OnGetNextSkill(BattleActor caster, bool isMysterySkill, ref SkillData nextSkill)
        {
            if (!isMysterySkill && shouldUseSkill)
            {
                nextSkill = introSkillData;
                shouldUseSkill = false;
                isAlternativeEnabled = true;
                return true;
            }
            // The caller ignores the returned SkillData when it is not a mystery skill, and vice
            // versa, so the two cases do not mix.
            if (isMysterySkill && isAlternativeEnabled)
            {
                nextSkill = alternativeSkillData;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// SP is capped here, and OnSkillButtonClick needs SP at this value to use the mystery skill.
    /// </summary>
    public const int MaxSP = 1000;

    [SerializeField]
    public UnitData UnitData;

    [SerializeField]
    public TeamType Team;

    [NonSerialized]
    public PositionType Position;

    private const float baseRotateSpeed = 72f;

    private const float baseMoveSpeed = 10f;

    [NonSerialized]
    public int HP;

    [NonSerialized]
    public int SP;

    /// <summary>
    /// When false, RecoverySP adds nothing; Depression and mystery-skill use can still lower SP.
    /// </summary>
    [NonSerialized]
    public bool SPRecoverable = true;

    [NonSerialized]
    public int BaseStrength = 1;

    [NonSerialized]
    public int BaseIntelligence = 1;

    [NonSerialized]
    public int BaseAgility = 1;

    [NonSerialized]
    public int BaseHealth = 1;

    [NonSerialized]
    public int BaseMaxHP = 1;

    [NonSerialized]
    public int BasePhysicalAttack = 1;

    [NonSerialized]
    public int BasePhysicalDefense = 1;

    [NonSerialized]
    public int BaseMagicalAttack = 1;

    [NonSerialized]
    public int BaseMagicalDefense = 1;

    /// <summary>
    /// Defaults used until SetUnitState overwrites them from UnitData.
    /// </summary>
    [NonSerialized]
    public float BaseCriticalHitRate = 10f;

    [NonSerialized]
    public float BaseCriticalHitReduceRate;

    [NonSerialized]
    public float BaseCriticalDamageRate = 100f;

    [NonSerialized]
    public float BaseCriticalDamageReduceRate;

    [NonSerialized]
    public float BaseTurnDelay = 4f;

    [NonSerialized]
    public float BaseHit = 100f;

    [NonSerialized]
    public float BaseEvade = 100f;

    /// <summary>
    /// Changed only through ChangeState, which also runs the entry logic for each state.
    /// </summary>
    private StateType state;

    /// <summary>
    /// Counts down once per CustomUpdate call while resurrecting: 120 by default, or 200 when a
    /// Revive buff triggered it.
    /// </summary>
    private int resurrectFrame;

    private float resurrectHPRate;

    /// <summary>
    /// Frames to wait in range before the first attack, set to (90 - base agility) * 2; agility 40
    /// gives 100 frames, and the count then stops at -1.
    /// </summary>
    private int waitForAttack;

    [NonSerialized]
    public int TotalDealt;

    [NonSerialized]
    public int TotalTaken;

    [NonSerialized]
    public int TotalHeal;

    /// <summary>
    /// Index into attackOrderList; it wraps around to 0 when it reaches the end.
    /// </summary>
    private int attackOrderIndex;

    /// <summary>
    /// When set, every active frame tries OnSkillButtonClick, so the mystery skill fires as soon as
    /// SP is full.
    /// </summary>
    [NonSerialized]
    public bool UseMysterySkillAsAuto;

    [NonSerialized]
    public Vector3 disappearPos = Vector3.zero;

    /// <summary>
    /// Instances borrowed from InstanceManager (gauges and skill prefabs); Release returns every
    /// one.
    /// </summary>
    private List<GameObject> loadedInstances = new List<GameObject>();

    /// <summary>
    /// Text before the first '@' of the unit's resource name, put in place of "{pr}" in skill
    /// resource paths.
    /// </summary>
    private string unitHeaderSplitter;

    /// <summary>
    /// Cache keyed by skill id, so a skill shared by several sources is loaded once and its
    /// SkillData object is shared.
    /// </summary>
    private Dictionary<int, SkillData> loadedSkills = new Dictionary<int, SkillData>();

    private SkillData basicSkill;

    private SkillData mysterySkill;

    private SkillData[] passiveSkills;

    private SkillData currentSkill;

    private CameraWork currentSkillCamera;

    private bool isMysterySkill;

    /// <summary>
    /// Seconds until the next attack may start. It is set to TurnDelay when an attack begins and
    /// counts down in both Attack and Move.
    /// </summary>
    private float nextSkillDelay;

    /// <summary>
    /// Same order as currentSkill.Effects, so index i belongs to effect i and to its hit-action
    /// group.
    /// </summary>
    private HitData[] currentHitDatas;

    /// <summary>
    /// Set when a non-mystery attack starts; the first processed hit grants 150 SP and clears it.
    /// </summary>
    private bool shouldRecoverySp;

    public List<Extension> Extensions = new List<Extension>();

    /// <summary>
    /// Read by every stat property on each access, so adding or removing a BuffData changes stats
    /// at once.
    /// </summary>
    public List<BuffData> Buffs = new List<BuffData>();

    private BattleActor targetActor;

    private bool lastMovingState;

    private List<AttackOrderData> attackOrderList = new List<AttackOrderData>();

    public Actor Actor { get; private set; }

    public Vector3 HeadOffset { get; private set; }

    public int Strength => BaseStrength;

    public int Intelligence => BaseIntelligence;

    public int Agility => BaseAgility;

    public int Health => BaseHealth;

    /// <summary>
    /// HPUp rates add up: base 1000 with two 0.1 buffs gives 1000 * 1.2 = 1200, rounded up.
    /// </summary>
    public int MaxHP
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                if (buff.Type == BuffType.HPUp)
                {
                    rate += buff.Rate;
                }
            }
            return Mathf.CeilToInt((float)BaseMaxHP * rate);
        }
    }

    /// <summary>
    /// Up and Down rates add to one multiplier: base 200 with Up 0.3 and Down 0.1 gives 200 * 1.2 =
    /// 240, rounded up.
    /// </summary>
    public int PhysicalAttack
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.PhysicalOffenseUp:
                        rate += buff.Rate;
                        break;
                    case BuffType.PhysicalOffenseDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return Mathf.CeilToInt((float)BasePhysicalAttack * rate);
        }
    }

    /// <summary>
    /// Petrifaction raises defence by its Rate, like a defence-up buff.
    /// </summary>
    public int PhysicalDefense
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.PhysicalDefenseUp:
                    case BuffType.Petrifaction:
                        rate += buff.Rate;
                        break;
                    case BuffType.PhysicalDefenseDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return Mathf.CeilToInt((float)BasePhysicalDefense * rate);
        }
    }

    public int MagicalAttack
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.MagicalOffenseUp:
                        rate += buff.Rate;
                        break;
                    case BuffType.MagicalOffenseDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return Mathf.CeilToInt((float)BaseMagicalAttack * rate);
        }
    }

    public int MagicalDefense
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.MagicalDefenseUp:
                    case BuffType.Petrifaction:
                        rate += buff.Rate;
                        break;
                    case BuffType.MagicalDefenseDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return Mathf.CeilToInt((float)BaseMagicalDefense * rate);
        }
    }

    /// <summary>
    /// Adds and subtracts buff rates directly on the base value instead of scaling it.
    /// </summary>
    public float CriticalHitRate
    {
        get
        {
            float rate = BaseCriticalHitRate;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.CriticalHitRateUp:
                        rate += buff.Rate;
                        break;
                    case BuffType.CriticalHitRateDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return rate;
        }
    }

    public float CriticalHitReduceRate
    {
        get
        {
            float rate = BaseCriticalHitReduceRate;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.CriticalHitReduceRateUp:
                        rate += buff.Rate;
                        break;
                    case BuffType.CriticalHitReduceRateDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return rate;
        }
    }

    public float CriticalDamageRate
    {
        get
        {
            float rate = BaseCriticalDamageRate;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.CriticalDamageRateUp:
                        rate += buff.Rate;
                        break;
                    case BuffType.CriticalDamageRateDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return rate;
        }
    }

    public float CriticalDamageReduceRate
    {
        get
        {
            float rate = BaseCriticalDamageReduceRate;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.CriticalDamageReduceRateUp:
                        rate += buff.Rate;
                        break;
                    case BuffType.CriticalDamageReduceRateDown:
                        rate -= buff.Rate;
                        break;
                }
            }
            return rate;
        }
    }

    /// <summary>
    /// Multiplies rather than adds: base 4 with Swiftness 0.25 gives 4 / 1.25 = 3.2 seconds, and
    /// Slowness 0.25 would give 5.
    /// </summary>
    public float TurnDelay
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.Swiftness:
                        rate /= 1f + buff.Rate;
                        break;
                    case BuffType.Slowness:
                        rate *= 1f + buff.Rate;
                        break;
                }
            }
            return BaseTurnDelay * rate;
        }
    }

    /// <summary>
    /// Concentration 0.2 turns base 100 into 120, and Darkness 0.5 halves it; several buffs
    /// multiply together.
    /// </summary>
    public float Hit
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.Concentration:
                        rate *= 1f + buff.Rate;
                        break;
                    case BuffType.Darkness:
                        rate *= 1f - buff.Rate;
                        break;
                }
            }
            return BaseHit * rate;
        }
    }

    /// <summary>
    /// Outclass raises and Pressure lowers evade, and the physical hit check in HitData subtracts
    /// this from 100 + Hit.
    /// </summary>
    public float Evade
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                switch (buff.Type)
                {
                    case BuffType.Outclass:
                        rate *= 1f + buff.Rate;
                        break;
                    case BuffType.Pressure:
                        rate *= 1f - buff.Rate;
                        break;
                }
            }
            return BaseEvade * rate;
        }
    }

    /// <summary>
    /// CustomUpdate stops approaching once the move point is within this distance.
    /// </summary>
    public float Range
    {
        get
        {
            switch (Position)
            {
                case PositionType.Avant:
                    return 3.5f;
                case PositionType.HalfBack:
                    return 7f;
                default:
                    return 10.5f;
            }
        }
    }

    /// <summary>
    /// Only PostFreeze slows: 0.9 at first, falling linearly to 0.2 at 3 seconds; at 1.5 seconds it
    /// is 0.9 - 0.5 * 0.7 = 0.55.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            float rate = 1f;
            foreach (BuffData buff in Buffs)
            {
                if (buff.Type == BuffType.PostFreeze)
                {
                    rate *= 0.9f - Mathf.InverseLerp(0f, 3f, buff.EffectedTime) * 0.7f;
                }
            }
            return rate;
        }
    }

    /// <summary>
    /// Degrees per frame for RotateTowards: FrameSecond * 720, scaled by MoveSpeed.
    /// </summary>
    public float RotateSpeed => CustomUpdateManager.FrameSecond * baseRotateSpeed * 10f * MoveSpeed;

    public StateType State => state;

    /// <summary>
    /// The gate for taking damage, heals and buffs and for using the mystery skill.
    /// </summary>
    public bool IsActiveState => state == StateType.Attack || state == StateType.Move;

    /// <summary>
    /// Setting this pauses the running skill Timeline too; CustomUpdate does nothing while Actor is
    /// paused.
    /// </summary>
    public bool Pause
    {
        get
        { 
            return Actor.Pause;
        }
        set
        {
            if (currentSkill != null && currentSkill.Timeline != null)
            {
                currentSkill.Timeline.Pause = value;
            }
            Actor.Pause = value;
        }
    }

    public bool IsMysterySkillRunning => isMysterySkill;

    public BattleActor TargetActor => targetActor;

    public unit_voiceRow VoiceRow { get; private set; }

    /// <summary>
    /// Registers CustomUpdate with the shared update manager while the component is enabled;
    /// OnDisable removes it.
    /// </summary>
    private void OnEnable()
    {
        MonoSingleton<CustomUpdateManager>.Instance.Add(this, CustomUpdate);
    }

    private void OnDisable()
    {
        MonoSingleton<CustomUpdateManager>.Instance.Remove(this);
    }

    /// <summary>
    /// Coroutine that must finish before the actor fights. Stats are set before the model loads,
    /// then the attack order, passives, basic and mystery skills, voices and extensions are loaded
    /// in that order, and SP starts at 0.
    /// </summary>
    public IEnumerator Initialize(int npc_id)
    {
        var unitResource = Singleton<TableManager>.Instance.unit_rscList.GetRow(UnitData.Base.id);
        // Must be set before any LoadSkill call, since ConvertSkillPath uses it.
        unitHeaderSplitter = unitResource.resource.Split('@')[0];
        Position = UnitData.PositionType;
        SetUnitState();
        // Uses the raw base agility from the table, not the buffed BaseAgility.
        waitForAttack = (90 - UnitData.Base.base_agility) * 2;
        Actor = base.gameObject.AddComponent<Actor>();
        yield return Actor.LoadAsync(unitResource, npc_id, 0.001f);
        // The head bone gives the offset used to place damage numbers, buff names and skill names;
        // without it they appear at the feet.
        GameObject headObject = Actor.gameObject.FindByNameRecursively("Bip01 Head");
        if (headObject == null)
        {
            HeadOffset = Vector3.zero;
        }
        else
        {
            HeadOffset = headObject.transform.position - Actor.gameObject.transform.position;
        }
        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<Texture>(UnitData.Base.character_img);
        // A null list leaves attackOrderList empty, and CustomUpdate then always uses the basic
        // skill.
        List<master_unit_attack_orderRow> orderList = Singleton<TableManager>.Instance.GetUnitAttackOrderList(UnitData.Base.id, UnitData.Data.grade);
        if (orderList != null)
        {
            for (int i = 0; i < orderList.Count; i++)
            {
                AttackOrderData orderData = new AttackOrderData();
                orderData.IsRepeat = orderList[i].is_repeatable != 0;
                // Both spellings are accepted, ignoring case; any other skill_type becomes a Basic
                // entry.
                if (orderList[i].skill_type.Equals("mystique", StringComparison.InvariantCultureIgnoreCase) || orderList[i].skill_type.Equals("mistique", StringComparison.InvariantCultureIgnoreCase))
                {
                    master_unit_mystiqueRow mystiqueData = Singleton<TableManager>.Instance.unit_mystiqueList.GetRow(orderList[i].unit_mystique_id);
                    yield return LoadSkill(mystiqueData.skill_id, delegate (SkillData x)
                    {
                        orderData.SkillData = x;
                    });
                    orderData.SkillType = AttackSkillType.Mystique;
                }
                else
                {
                    orderData.SkillType = AttackSkillType.Basic;
                }
                attackOrderList.Add(orderData);
            }
        }
        List<SkillData> passiveSkills_dic = new List<SkillData>();
        List<master_unit_mystiqueRow> mystiques = Singleton<TableManager>.Instance.unit_mystiqueDictionary[UnitData.Base.id];
        master_skillRow skill;
        foreach (master_unit_mystiqueRow mystique in mystiques)
        {
            // A mystique is unlocked when its number is below the grade: grade 3 unlocks numbers 1
            // and 2, and only passive ones are loaded here.
            if (mystique.number < UnitData.Data.grade)
            {
                skill = Singleton<TableManager>.Instance.skillList.GetRow(mystique.skill_id);
                if (skill.action_type.Equals("passive", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Passive skills are loaded without a prefab, so their Timeline is null;
                    // ActivatePassiveSkills applies them directly.
                    yield return LoadSkill(mystique.skill_id, delegate (SkillData x)
                    {
                        passiveSkills_dic.Add(x);
                    }, false);
                }
            }
        }
        // ActivatePassiveSkills reads this array.
        passiveSkills = passiveSkills_dic.ToArray();
        yield return LoadSkill(UnitData.Base.normal_attack_skill_id, delegate (SkillData x)
        {
            basicSkill = x;
        });
        // A mystery_skill_id of 0 or less leaves mysterySkill null, and IsMysterySkillEnabled then
        // always returns false.
        if (UnitData.Base.mystery_skill_id > 0)
        {
            yield return LoadSkill(UnitData.Base.mystery_skill_id, delegate (SkillData x)
            {
                mysterySkill = x;
            });
        }
        VoiceRow = Singleton<TableManager>.Instance.unit_voiceList.GetRow(UnitData.Base.id);
        // Empty keys are skipped; the rest are loaded ahead so later Play calls find the clips.
        string[] preloadSoundKeys = new string[]
        {
            VoiceRow.voice_attack_001,
            VoiceRow.voice_attack_002,
            VoiceRow.voice_attack_003,
            VoiceRow.voice_battle_start_001,
            VoiceRow.voice_battle_start_002,
            VoiceRow.voice_battle_start_003,
            VoiceRow.voice_damege_001,
            VoiceRow.voice_damege_002,
            VoiceRow.voice_damege_003,
            VoiceRow.voice_down,
            VoiceRow.voice_ra100,
            VoiceRow.voice_win_001,
            VoiceRow.voice_win_002
        };
        foreach (string soundKey in preloadSoundKeys)
        {
            if (!string.IsNullOrEmpty(soundKey))
            {
                yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<AudioClip>(GlobalUtils.GetBundleSoundPath(soundKey));
            }
        }
        // Each non-blank line is one extension, with fields split by commas and the name first.
        // Only "akechi" is recognised; any other name is skipped.
        foreach (string extensionRow in from x in UnitData.Base.extension_parameters.Split('\r', '\n')
                                        select x.Trim() into x
                                        where x.Length >= 1
                                        select x)
        {
            string[] parameters = extensionRow.Split(',');
            Extension extension = null;
            string extensionName = parameters[0];
            if (extensionName == "akechi")
            {
                extension = new AkechiExtension();
            }
            if (extension != null && extension.Initialize(this, parameters))
            {
                yield return extension.OnLoading(this);
                Extensions.Add(extension);
            }
        }
        // Reset last, so nothing during loading leaves SP above zero.
        SP = 0;
    }

    /// <summary>
    /// Player units add buff and equipment bonuses and facility percentages to their stats; other
    /// teams use the raw UnitData values. Both paths reset HP to MaxHP, which already counts any
    /// HPUp buffs.
    /// </summary>
    public void SetUnitState()
    {
        if (Team == TeamType.Player)
        {
            BaseStrength = (int)Math.Round(UnitData.Strength + UnitData.GetAllBuffStatRate(UnitData.Strength, Buff_Status_Type.strength, Equipment_Buff_Stat.strength));
            BaseIntelligence = (int)Math.Round(UnitData.Intelligence + UnitData.GetAllBuffStatRate(UnitData.Intelligence, Buff_Status_Type.intelligence, Equipment_Buff_Stat.intelligence));
            BaseHealth = (int)Math.Round(UnitData.Health + UnitData.GetAllBuffStatRate(UnitData.Health, Buff_Status_Type.health, Equipment_Buff_Stat.health));
            BaseAgility = (int)Math.Round(UnitData.Agility + UnitData.GetAllBuffStatRate(UnitData.Agility, Buff_Status_Type.agility, Equipment_Buff_Stat.agility));
            // The facility bonus is a percentage of the computed attack: 200 with a 5 bonus gives
            // 200 + round(200 * 0.05) = 210.
            BasePhysicalAttack = UnitData.GetCalcPhysicalAttack(BaseStrength) + (int)Math.Round(UnitData.GetCalcPhysicalAttack(BaseStrength) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.pysical_offence) * 0.01f));
            BasePhysicalDefense = UnitData.GetCalcPhysicalDefense(BaseStrength) + (int)Math.Round(UnitData.GetCalcPhysicalDefense(BaseStrength) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.pysical_defence) * 0.01f));
            BaseMagicalAttack = UnitData.GetCalcMagicalAttack(BaseIntelligence) + (int)Math.Round(UnitData.GetCalcMagicalAttack(BaseIntelligence) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.magical_offence) * 0.01f));
            BaseMagicalDefense = UnitData.GetCalcMagicalDefense(BaseIntelligence) + (int)Math.Round(UnitData.GetCalcMagicalDefense(BaseIntelligence) * (MonoSingleton<MyPageDataProcess>.Instance.GetFacilityBuffStat(Buff_Status_Type.magical_defence) * 0.01f));
            BaseCriticalHitRate = UnitData.CriticalHitRate + UnitData.GetAllBuffStatRate(UnitData.CriticalHitRate, Buff_Status_Type.critical_hit_rate, Equipment_Buff_Stat.critical_hit_rate);
            BaseCriticalDamageRate = UnitData.CriticalDamageRate + UnitData.GetAllBuffStatRate(UnitData.CriticalDamageRate, Buff_Status_Type.critical_damage_rate, Equipment_Buff_Stat.critical_damage_rate);
            BaseCriticalHitReduceRate = UnitData.CriticalHitReduceRate + UnitData.GetAllBuffStatRate(UnitData.CriticalHitReduceRate, Buff_Status_Type.critical_brock_rate, Equipment_Buff_Stat.critical_hit_reduction_rate);
            BaseCriticalDamageReduceRate = UnitData.CriticalDamageReduceRate + UnitData.GetAllBuffStatRate(UnitData.CriticalDamageReduceRate, Buff_Status_Type.critical_resist_rate, Equipment_Buff_Stat.critical_damage_reduction_rate);
            BaseTurnDelay = UnitData.GetCalcTurnSpeed(BaseAgility);
            BaseMaxHP = UnitData.GetCalcMaxHP(BaseStrength, BaseIntelligence, BaseHealth);
            BaseHit = UnitData.Hit + Mathf.Round(UnitData.Hit * UnitData.GetAllBuffStat(Buff_Status_Type.hit, Equipment_Buff_Stat.hit) * 0.01f);
            BaseEvade = UnitData.Evade + Mathf.Round(UnitData.Evade * UnitData.GetAllBuffStat(Buff_Status_Type.evade, Equipment_Buff_Stat.evade) * 0.01f);
            // Refills HP to the new MaxHP each time this is called.
            HP = MaxHP;
        }
        else
        {
            // Enemy stats have no bonuses applied.
            BaseStrength = UnitData.Strength;
            BaseIntelligence = UnitData.Intelligence;
            BaseHealth = UnitData.Health;
            BaseAgility = UnitData.Agility;
            BasePhysicalAttack = UnitData.GetCalcPhysicalAttack(BaseStrength);
            BasePhysicalDefense = UnitData.GetCalcPhysicalDefense(BaseStrength);
            BaseMagicalAttack = UnitData.GetCalcMagicalAttack(BaseIntelligence);
            BaseMagicalDefense = UnitData.GetCalcMagicalDefense(BaseIntelligence);
            BaseCriticalHitRate = UnitData.CriticalHitRate;
            BaseCriticalDamageRate = UnitData.CriticalDamageRate;
            BaseCriticalHitReduceRate = UnitData.CriticalHitReduceRate;
            BaseCriticalDamageReduceRate = UnitData.CriticalDamageReduceRate;
            BaseTurnDelay = UnitData.GetCalcTurnSpeed(BaseAgility);
            BaseMaxHP = UnitData.GetCalcMaxHP(BaseStrength, BaseIntelligence, BaseHealth);
            BaseHit = UnitData.Hit;
            BaseEvade = UnitData.Evade;
            HP = MaxHP;
        }
    }

    /// <summary>
    /// Returns null for an unmapped type or a prefab without FloatingGauge.
    /// </summary>
    public FloatingGauge CreateFloatingGauge(GaugeType gaugeType, GameObject floatRoot)
    {
        GameObject gaugeObject = null;
        switch (gaugeType)
        {
            case GaugeType.Ally:
                gaugeObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/GaugeAlly");
                break;
            case GaugeType.Enemy:
                gaugeObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/GaugeEnemy");
                break;
            case GaugeType.EnemyPvP:
                gaugeObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/GaugeEnemyPvP");
                break;
            case GaugeType.Boss:
                gaugeObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/GaugeBoss");
                break;
        }
        if (gaugeObject != null)
        {
            FloatingGauge gauge = gaugeObject.GetComponent<FloatingGauge>();
            // Kept in loadedInstances even when it has no FloatingGauge, so Release still returns
            // it.
            loadedInstances.Add(gaugeObject);
            gaugeObject.transform.SetParent(floatRoot.transform, worldPositionStays: false);
            if (gauge != null)
            {
                gauge.SetActor(this);
                gauge.SetAssistVisible(visible: false);
                return gauge;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads a skill once per id and passes the cached SkillData to callback, which is also called
    /// on cache hits. An id with no skill row yields a SkillData holding only Level.
    /// </summary>
    private IEnumerator LoadSkill(int id, Action<SkillData> callback, bool loadPrefab = true)
    {
        SkillData userData;
        // The entry is stored before any yield, so requests after this point get the same object
        // even while its assets are still loading.
        if (!loadedSkills.TryGetValue(id, out userData))
        {
            master_skillRow skillRow = Singleton<TableManager>.Instance.skillList.GetRow(id);
            userData = (loadedSkills[id] = new SkillData());
            userData.Level = UnitData.GetSkillLevel(id);
            // A missing row leaves Effects null.
            if (skillRow != null)
            {
                if (loadPrefab)
                {
                    GameObject skillObject = null;
                    yield return MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync(ConvertSkillPath(skillRow.skill_resource, unitHeaderSplitter) + ".prefab", delegate (GameObject x)
                    {
                        skillObject = x;
                    });
                    // With no prefab the skill has no Timeline, and ChangeState(Attack) then ends
                    // the attack at once.
                    if (skillObject != null)
                    {
                        userData.Timeline = skillObject.GetComponent<Timeline>();
                        userData.Timeline.Caster = GetComponent<BattleActor>();
                        userData.Timeline.transform.SetParent(base.transform, worldPositionStays: false);
                        userData.Timeline.Speed = 1f;
                        loadedInstances.Add(skillObject);
                    }
                }
                userData.Effects = Singleton<TableManager>.Instance.GetSkillEffectList(id);
                userData.Name = skillRow.name_ja;
                userData.Voice1 = skillRow.voice_01;
                userData.Voice2 = skillRow.voice_02;
                if (!string.IsNullOrEmpty(skillRow.voice_01))
                {
                    yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<AudioClip>(GlobalUtils.GetBundleSoundPath(skillRow.voice_01));
                }
                if (!string.IsNullOrEmpty(skillRow.voice_02))
                {
                    yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<AudioClip>(GlobalUtils.GetBundleSoundPath(skillRow.voice_02));
                }
            }
        }
        // The callback receives the cached SkillData even when this call did no loading.
        if (callback != null)
        {
            callback(userData);
        }
    }

    /// <summary>
    /// Stops the current skill, clears every buff including passive ones, returns every borrowed
    /// instance and releases the model, in that order.
    /// </summary>
    public void Release()
    {
        TerminateCurrentSkill();
        ClearBuffs();
        // Returns each instance and removes it from the list in one pass.
        loadedInstances.RemoveAll(delegate (GameObject x)
        {
            MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(x);
            return true;
        });
        if (Actor != null)
        {
            Actor.Release();
            Actor = null;
        }
    }

    /// <summary>
    /// Per-frame step, skipped while the model is missing or paused. Resurrect counts frames, Next
    /// and TutorialDisappear move the actor, and Attack and Move tick buffs, run extensions,
    /// approach the target and choose the next skill.
    /// </summary>
    private void CustomUpdate()
    {
        // Nothing happens before Initialize has created Actor or after Release has cleared it.
        if (!(Actor == null) && !Actor.Pause)
        {
            switch (state)
            {
                case StateType.Resurrect:
                    {
                        // The revival effect spawns when 36 frames remain; at 0 HP is restored and
                        // the actor returns to Move.
                        resurrectFrame--;
                        if (resurrectFrame <= 0)
                        {
                            nextSkillDelay = 0f;
                            // Buffs were cleared on death, so MaxHP is the base value: 1000 at
                            // rate 0.5 comes back with 500.
                            HP = Mathf.RoundToInt((float)MaxHP * resurrectHPRate);
                            ChangeState(StateType.Move);
                        }
                        else if (resurrectFrame == 36)
                        {
                            GameObject fromAssetBundle = EffectManager.Instance.GetFromAssetBundle("Effect/Public_Buff_Debuff/ef_buff_revival_00.prefab");
                            fromAssetBundle.transform.SetParent(base.transform, worldPositionStays: false);
                            fromAssetBundle.transform.localPosition = Vector3.zero;
                            fromAssetBundle.transform.localScale = Vector3.one;
                            fromAssetBundle.gameObject.SetLayerRecursively(base.gameObject.layer);
                        }
                        break;
                    }
                // Turns toward yaw -90 and runs along negative x at 80% speed.
                case StateType.Next:
                    base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.Euler(0f, -90f, 0f), RotateSpeed);
                    base.transform.position += new Vector3(-1f * CustomUpdateManager.FrameSecond * baseMoveSpeed * MoveSpeed * 0.8f, 0f, 0f);
                    break;
                case StateType.TutorialDisappear:
                    {
                        // Moves until within 6 units of disappearPos, facing away from it while
                        // the walk animation plays reversed, then becomes Ready.
                        Vector3 destination = disappearPos;
                        if ((destination - base.transform.position).magnitude > 6f)
                        {
                            base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.LookRotation((base.transform.position - destination).normalized), RotateSpeed);
                            base.transform.position = Vector3.MoveTowards(base.transform.position, destination, CustomUpdateManager.FrameSecond * baseMoveSpeed * MoveSpeed * 0.2f);
                        }
                        else
                        {
                            ChangeState(StateType.Ready);
                        }
                        break;
                    }
                case StateType.Attack:
                case StateType.Move:
                    {
                        // Counts down even during Attack, so TurnDelay, measured from the start of
                        // the attack, includes the attack's own play time.
                        nextSkillDelay -= CustomUpdateManager.FrameSecond;
                        // While this actor's own mystery skill plays, its buffs don't tick and it
                        // doesn't move or pick skills.
                        if (IsMysterySkillRunning)
                            break;

                        // Iterates over a copy because ticks can change Buffs (damage may kill and
                        // clear them); Contains skips buffs already removed earlier in this pass.
                        foreach (BuffData buffData in Buffs.ToArray())
                        {
                            if (!Buffs.Contains(buffData))
                                continue;

                            if (buffData.Time.HasValue)
                                buffData.Time = buffData.Time - CustomUpdateManager.FrameSecond;
                            buffData.EffectedTime += CustomUpdateManager.FrameSecond;

                            if (buffData.Type == BuffType.PostFreeze)
                            {
                                // EffectedTime is not reset, so the PostFreeze slowdown stays at
                                // its lowest value; OnBuffAdding interrupts the skill if the actor
                                // was not already frozen.
                                if (buffData.EffectedTime >= 3f)
                                {
                                    OnBuffRemoved(BuffType.PostFreeze);
                                    OnBuffAdding(BuffType.Freeze);
                                    buffData.Type = BuffType.Freeze;
                                }
                            }
                            else if (buffData.Type == BuffType.Poison || buffData.Type == BuffType.Burn)
                            {
                                if (buffData.EffectedTime >= 3f)
                                {
                                    buffData.EffectedTime -= 3f;
                                    // Every 3 seconds deals the Rate share of MaxHP, credited to
                                    // the buff's caster: 1000 MaxHP at 0.05 is 50.
                                    OnDamaged(buffData.Caster, Mathf.CeilToInt((float)MaxHP * buffData.Rate), isCritical: false);
                                }
                            }
                            else if (buffData.Type == BuffType.Depression)
                            {
                                if (buffData.EffectedTime >= 1f)
                                {
                                    buffData.EffectedTime -= 1f;
                                    // Drains Rate of the full 1000 SP every second: 0.1 removes
                                    // 100 per second, never going below 0.
                                    SP -= Mathf.RoundToInt(1000f * buffData.Rate);
                                    if (SP < 0)
                                    {
                                        SP = 0;
                                    }
                                }
                            }
                            else if (buffData.Type == BuffType.Hot)
                            {
                                if (buffData.EffectedTime >= 3f)
                                {
                                    buffData.EffectedTime -= 3f;
                                    OnRecovered(buffData.Caster, buffData.Value);
                                }
                            }
                            else if (buffData.Type == BuffType.Enhancement && buffData.EffectedTime >= 1f)
                            {
                                buffData.EffectedTime -= 1f;
                                // Grants Rate * 100 SP every second: 0.5 gives 50.
                                RecoverySP(Mathf.RoundToInt(buffData.Rate * 100f));
                            }
                            // Expiry is checked after the tick, so a periodic buff can tick on its
                            // final frame.
                            if (buffData.Time.HasValue && buffData.Time.Value <= 0f)
                            {
                                OnBuffRemoved(buffData.Type);
                                Buffs.Remove(buffData.Cleanup());
                            }
                        }
                        // Extensions update before the skill choice below, so a crossing seen this
                        // frame can change the next skill.
                        for (int i = 0; i < Extensions.Count; i++)
                        {
                            Extensions[i].OnUpdate(this);
                        }
                        // Freeze and Petrifaction stop the animation; otherwise its speed follows
                        // MoveSpeed.
                        if (IsBuffExists(BuffType.Freeze, BuffType.Petrifaction))
                        {
                            Actor.Speed = 0f;
                        }
                        else
                        {
                            Actor.Speed = MoveSpeed;
                        }
                        // Sleep, paralysis, freeze and petrifaction skip moving, skill choice,
                        // facing and auto skill use for this frame.
                        if (IsBuffExists(BuffType.Sleep, BuffType.Palalysis, BuffType.Freeze, BuffType.Petrifaction))
                            break;
                        if (state == StateType.Move)
                        {
                            bool isMoving = false;
                            // The target is chosen again every frame, so it follows deaths, taunts
                            // and position order.
                            targetActor = GetTargetEnemyActor();
                            if (!(targetActor == null))
                            {
                                Vector3 position = base.transform.position;
                                Vector3 movePoint;
                                // When the target is more than 5 units away on x, the actor first
                                // closes along x keeping its own z; after that it heads straight
                                // for the target. The point's y is fixed at 0.2.
                                if (Mathf.Abs(position.x - targetActor.transform.position.x) > 5f)
                                {
                                    movePoint = new Vector3(targetActor.transform.position.x, 0.2f, base.transform.position.z);
                                }
                                else
                                {
                                    movePoint = new Vector3(targetActor.transform.position.x, 0.2f, targetActor.transform.position.z);
                                }
                                // Moves at baseMoveSpeed scaled by MoveSpeed until the move point
                                // is within Range.
                                if (Vector3.Distance(movePoint, base.transform.position) > Range)
                                {
                                    base.transform.position = Vector3.MoveTowards(base.transform.position, movePoint, CustomUpdateManager.FrameSecond * baseMoveSpeed * MoveSpeed);
                                    isMoving = true;
                                }
                                else
                                {
                                    // The initial wait must run out before the turn delay is even
                                    // checked.
                                    if (waitForAttack >= 0)
                                    {
                                        waitForAttack--;
                                    }
                                    else if (nextSkillDelay <= 0f)
                                    {
                                        // Stops a timeline still playing from an earlier skill.
                                        if (currentSkill != null && currentSkill.Timeline != null && currentSkill.Timeline.IsPlaying)
                                        {
                                            currentSkill.Timeline.Stop();
                                        }
                                        // An extension that returns true has already written
                                        // currentSkill, and the attack order is then left as it
                                        // is.
                                        bool useAttackOrder = true;
                                        for (int j = 0; j < Extensions.Count; j++)
                                        {
                                            if (Extensions[j].OnGetNextSkill(this, isMysterySkill: false, ref currentSkill))
                                            {
                                                useAttackOrder = false;
                                                break;
                                            }
                                        }
                                        // Uses the basic skill when there is no attack order or
                                        // the current entry is spent (used once and not
                                        // repeatable).
                                        if (useAttackOrder && (attackOrderList.Count == 0 || (!attackOrderList[attackOrderIndex].IsFirst && !attackOrderList[attackOrderIndex].IsRepeat)))
                                        {
                                            SetCurrentSkill(basicSkill, value: false);
                                        }
                                        else if (useAttackOrder)
                                        {
                                            AttackOrderData attackOrderData = attackOrderList[attackOrderIndex];
                                            // While silenced, charmed or confused, skips forward
                                            // to the next Basic entry in the order.
                                            if (IsBuffExists(BuffType.Silence, BuffType.Charmed, BuffType.Confusion))
                                            {
                                                while (attackOrderData.SkillType != AttackSkillType.Basic)
                                                {
                                                    if (++attackOrderIndex >= attackOrderList.Count)
                                                    {
                                                        attackOrderIndex = 0;
                                                    }
                                                    attackOrderData = attackOrderList[attackOrderIndex];
                                                }
                                            }
                                            // Marks the entry as used, so a non-repeatable one is
                                            // skipped from now on.
                                            attackOrderData.IsFirst = false;
                                            if (attackOrderData.SkillType == AttackSkillType.Basic)
                                            {
                                                SetCurrentSkill(basicSkill, value: false);
                                            }
                                            else if (attackOrderData.SkillType == AttackSkillType.Mystique)
                                            {
                                                SetCurrentSkill(attackOrderData.SkillData, value: false);
                                                if (CameraWork.IsInterfaceShowable(Actor.gameObject))
                                                {
                                                    SkillNameObject.Create(base.transform.position + HeadOffset * 0.5f, attackOrderData.SkillData.Name);
                                                }
                                            }
                                            if (currentSkill.Timeline != null)
                                            {
                                                // Agility speeds up playback slightly: agility 100
                                                // gives 1.01 times speed.
                                                currentSkill.Timeline.Speed = 1f + (float)Agility * 0.0001f;
                                            }
                                            // Advances past used one-time entries. This stops after
                                            // one full pass if every entry is one-time and already used;
                                            // from then on the basic skill is used.
                                            int searchCount = 0;
                                            do
                                            {
                                                if (++attackOrderIndex >= attackOrderList.Count)
                                                {
                                                    attackOrderIndex = 0;
                                                }
                                            }
                                            while (++searchCount < attackOrderList.Count && !attackOrderList[attackOrderIndex].IsFirst && !attackOrderList[attackOrderIndex].IsRepeat);
                                        }
                                        // The attack starts only if some skill was chosen; an
                                        // extension could have set null.
                                        if (currentSkill != null)
                                        {
                                            ChangeState(StateType.Attack);
                                        }
                                    }
                                }
                            }
                            // The animation changes only when moving starts or stops, so it does
                            // not restart every frame.
                            if (lastMovingState != isMoving)
                            {
                                if (isMoving)
                                {
                                    Actor.Play(Actor.AnimationType.Run);
                                }
                                else
                                {
                                    Actor.Play(Actor.AnimationType.BattleIdle);
                                }
                                lastMovingState = isMoving;
                            }
                        }
                        // Turns toward the target even in Attack state, at RotateSpeed degrees per
                        // frame.
                        if (targetActor != null)
                        {
                            Vector3 direction = targetActor.transform.position - base.transform.position;
                            if (direction != Vector3.zero)
                            {
                                base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.LookRotation(direction.normalized), RotateSpeed);
                            }
                        }
                        // Runs after the skill choice, so a mystery skill can take over an attack
                        // chosen in this same frame.
                        if (UseMysterySkillAsAuto)
                        {
                            OnSkillButtonClick();
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Leaving Attack always clears the current skill, which stops its timeline and ends mystery
    /// mode. That is why UseMysterySkill goes through Move before setting its skill and entering
    /// Attack.
    /// </summary>
    public void ChangeState(StateType state)
    {
        // Checked before state changes, so Attack to Attack would also drop the skill; callers
        // always enter Attack from Move.
        if (this.state == StateType.Attack)
        {
            SetCurrentSkill(null, value: false);
        }
        this.state = state;
        switch (this.state)
        {
            case StateType.Move:
                lastMovingState = false;
                Actor.Play(Actor.AnimationType.BattleIdle);
                break;
            case StateType.Attack:
                {
                    // Delay before the next attack starts now, at the start of this one.
                    nextSkillDelay = TurnDelay;
                    // Targets and outcomes are rolled at the start of the attack, before any
                    // animation plays.
                    CreateCurrentHitDatas();
                    string voice = string.Empty;
                    // The basic attack speaks only half the time, using one of three lines; other
                    // skills always pick Voice1 or Voice2.
                    if (currentSkill == basicSkill)
                    {
                        if (Random.value < 0.5f)
                        {
                            voice = GlobalUtils.Choose(VoiceRow.voice_attack_001, new string[]
                            {
                                VoiceRow.voice_attack_002,
                                VoiceRow.voice_attack_003
                            });
                        }
                    }
                    else
                    {
                        voice = GlobalUtils.Choose(currentSkill.Voice1, new string[]
                        {
                            currentSkill.Voice2
                        });
                    }
                    if (voice.Length >= 1)
                    {
                        MonoSingletonDontDestroyed<SoundManager>.Instance.Play(voice, 0f);
                    }
                    // Without a timeline, nothing is processed and the actor goes straight back to
                    // Move.
                    if (currentSkill.Timeline != null)
                    {
                        // Registers each effect's targets under its group index so that group's
                        // timeline actions hit them.
                        currentSkill.Timeline.Targets.Clear();
                        for (int i = 0; i < currentSkill.Effects.Count; i++)
                        {
                            foreach (HitData.TargetHitData target in currentHitDatas[i].Targets)
                            {
                                currentSkill.Timeline.Targets.Add(target.Actor, currentSkill.Effects[i].group_index);
                            }
                        }
                        // A mystery skill switches off camera animation and shake on every
                        // timeline running at this moment and shows the skill cutscene.
                        if (IsMysterySkillRunning)
                        {
                            for (int index = Timeline.RunningTimeline.Count - 1; index >= 0; index--)
                            {
                                Timeline timeline = Timeline.RunningTimeline[index];
                                if (timeline != null)
                                {
                                    foreach (CameraAnimationAction cameraAnimationAction in timeline.GetComponents<CameraAnimationAction>())
                                    {
                                        cameraAnimationAction.ShouldPlayAction = false;
                                    }
                                    foreach (CameraShakeAction cameraShakeAction in timeline.GetComponents<CameraShakeAction>())
                                    {
                                        cameraShakeAction.ShouldPlayAction = false;
                                    }
                                }
                            }
                            MonoSingleton<BattleManager>.Instance.GetGameScreen().ShowSkillCutscene(this, currentSkill.Name);
                        }
                        else
                        {
                            // Only non-mystery skills grant the once-per-attack SP on their first
                            // processed hit.
                            shouldRecoverySp = true;
                        }
                        HitBaseAction[] hitActions = currentSkill.Timeline.GetComponents<HitBaseAction>();
                        // Hit actions with positive DamageFactor are grouped by effect
                        // group_index, and all share that effect's HitData. With factors 1, 1 and
                        // 2, TotalFactor is 4 and the first hit applies a quarter.
                        for (int k = 0; k < currentSkill.Effects.Count; k++)
                        {
                            List<HitBaseAction> groupActions = new List<HitBaseAction>();
                            for (int l = 0; l < hitActions.Length; l++)
                            {
                                if (hitActions[l].GroupIndex == currentSkill.Effects[k].group_index && hitActions[l].DamageFactor > 0f)
                                {
                                    groupActions.Add(hitActions[l]);
                                }
                            }
                            // An effect with no matching hit actions has its HitData built but
                            // never processed.
                            if (groupActions.Count > 0)
                            {
                                float totalFactor = groupActions.Sum((HitBaseAction x) => x.DamageFactor);
                                for (int m = 0; m < groupActions.Count; m++)
                                {
                                    groupActions[m].HitData = currentHitDatas[k];
                                    groupActions[m].HitData.TotalFactor = totalFactor;
                                }
                            }
                        }
                        // OnTimelineFinished ends the attack and returns to Move.
                        currentSkill.Timeline.Play(OnTimelineFinished);
                    }
                    else
                    {
                        // ProcessRemain has no body, so with no timeline the rolled hits are never
                        // applied.
                        ProcessRemainHitDatas();
                        ChangeState(StateType.Move);
                    }
                    break;
                }
            case StateType.Dead:
            case StateType.TutorialDown:
                {
                    // Reads the highest Revive rate before ClearBuffs wipes the list.
                    bool hasRevive = false;
                    float reviveRate = 0f;
                    for (int j = 0; j < Buffs.Count; j++)
                    {
                        if (Buffs[j].Type == BuffType.Revive)
                        {
                            hasRevive = true;
                            reviveRate = Mathf.Max(reviveRate, Buffs[j].Rate);
                        }
                    }
                    HP = 0;
                    SP = 0;
                    Actor.Play(Actor.AnimationType.Dead);
                    Actor.Speed = 1f;
                    targetActor = null;
                    MonoSingletonDontDestroyed<SoundManager>.Instance.Play(VoiceRow.voice_down, 0f);
                    // Clears passive buffs too, so MaxHP falls back to the base value.
                    ClearBuffs(true);
                    if (hasRevive)
                    {
                        // Resurrect sets 120 frames and 80 more are added, giving 200; the rate is
                        // set after the state change.
                        ChangeState(StateType.Resurrect);
                        resurrectHPRate = reviveRate;
                        resurrectFrame += 80;
                    }
                    else
                    {
                        // Only deaths without a Revive buff are reported to the manager.
                        MonoSingleton<BattleManager>.Instance.OnActorDead(this);
                    }
                    break;
                }
            // Ready and Next both clear every buff, including passive ones.
            case StateType.Ready:
                Actor.Play(Actor.AnimationType.BattleIdle);
                ClearBuffs(true);
                break;
            case StateType.Next:
                Actor.Play(Actor.AnimationType.Run);
                ClearBuffs(true);
                break;
            case StateType.Resurrect:
                resurrectFrame = 120;
                break;
            case StateType.TutorialDisappear:
                Actor.PlayReversed(Actor.AnimationType.Walk);
                break;
        }
    }

    /// <summary>
    /// The caster's mystery hit is reported even when this target is not active, before the
    /// active-state check.
    /// </summary>
    private void OnDamaged(BattleActor caster, int damage, bool isCritical)
    {
        if (caster.IsMysterySkillRunning)
        {
            MonoSingleton<BattleManager>.Instance.MysterySkillHit(caster, damage);
        }
        // Dead, resurrecting or idle actors ignore the damage itself.
        if (!IsActiveState)
        {
            return;
        }
        int taken = damage;
        // Zero damage shows a miss popup instead of a number.
        if (damage == 0)
        {
            if (Team == TeamType.Player)
            {
                DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, DamageCountObject.Type.Miss);
            }
            else
            {
                DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, DamageCountObject.Type.EnemyMiss);
            }
        }
        else
        {
            // A hit of 30% of MaxHP or more always plays the heavy voice: 300 against 1000 MaxHP
            // does; smaller hits voice half the time.
            if ((float)damage >= (float)MaxHP * 0.3f)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play(VoiceRow.voice_damege_003, 0f);
            }
            else if (Random.value < 0.5f)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(VoiceRow.voice_damege_001, new string[] { VoiceRow.voice_damege_002 }), 0f);
            }
            if (Team == TeamType.Player)
            {
                DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, isCritical ? DamageCountObject.Type.Critical : DamageCountObject.Type.Normal, damage);
            }
            else
            {
                DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, isCritical ? DamageCountObject.Type.EnemyCritical : DamageCountObject.Type.EnemyNormal, damage);
            }
        }
        // HP may go below zero here; the surplus is removed from the taken total below.
        HP -= damage;
        if (HP <= 0)
        {
            // Overkill is removed from taken: HP 100 hit for 250 ends at -150, so taken is 100.
            taken += HP;
            // A killing blow gives the attacker 150 SP, and the victim gets none.
            caster.RecoverySP(150);
            ChangeState(StateType.Dead);
        }
        else
        {
            // The victim gains SP in proportion to damage: 100 damage against 1000 MaxHP gives 70.
            RecoverySP(Mathf.RoundToInt(700f * (float)damage / (float)MaxHP));
        }
        if (Actor != null)
        {
            Actor.FlashColor(0.1f, Color.white);
        }
        OnAnanysisAdded(0, taken, 0);
        // The attacker's dealt total counts the full damage, overkill included.
        caster.OnAnanysisAdded(damage, 0, 0);
    }

    private void OnEvaded(BattleActor caster)
    {
        if (IsActiveState)
        {
            if (Team == TeamType.Player)
            {
                DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, DamageCountObject.Type.Miss);
            }
            else
            {
                DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, DamageCountObject.Type.EnemyMiss);
            }
        }
    }

    /// <summary>
    /// Heals only active actors; the amount credited to the caster leaves out overheal.
    /// </summary>
    private void OnRecovered(BattleActor caster, int heal)
    {
        if (!IsActiveState)
        {
            return;
        }
        int healed = heal;
        DamageCountObject.Create(base.transform.position + HeadOffset * 0.5f, DamageCountObject.Type.Heal, heal);
        HP += heal;
        // HP 950 of 1000 healed for 100 credits 50.
        if (HP >= MaxHP)
        {
            healed -= HP - MaxHP;
            HP = MaxHP;
        }
        caster.OnAnanysisAdded(0, 0, healed);
    }

    /// <summary>
    /// HitData calls this only for targets already in Dead state.
    /// </summary>
    private void OnResurrected(float targetHpRate)
    {
        resurrectHPRate = targetHpRate;
        ChangeState(StateType.Resurrect);
    }

    /// <summary>
    /// Called after every Process call; only the first call of a non-mystery attack grants 150 SP.
    /// </summary>
    private void OnHitDataProcessed(HitData hitData, int totalDamage)
    {
        if (shouldRecoverySp)
        {
            RecoverySP(150);
            shouldRecoverySp = false;
        }
    }

    /// <summary>
    /// Returns whether the buff may be added. Inactive actors refuse all buffs, and a new control
    /// status interrupts the current skill unless the same status is already present.
    /// </summary>
    private bool OnBuffAdding(BuffType type)
    {
        if (!IsActiveState)
        {
            return false;
        }
        // Burn melts an existing Freeze or PostFreeze and is itself dropped when it does so.
        switch (type)
        {
            case BuffType.Sleep:
            case BuffType.Palalysis:
            case BuffType.Freeze:
            case BuffType.Petrifaction:
            case BuffType.Charmed:
            case BuffType.Confusion:
                if (!IsBuffExists(type))
                {
                    TerminateCurrentSkill();
                    ChangeState(StateType.Move);
                }
                break;
            // RemoveBuff calls OnBuffRemoved for a removed Freeze, which interrupts the skill
            // again.
            case BuffType.Burn:
                if (RemoveBuff(BuffType.Freeze, BuffType.PostFreeze))
                {
                    return false;
                }
                break;
        }
        // Every added buff shows its name popup except Freeze, which is also reached by the
        // PostFreeze transition.
        if (type != BuffType.Freeze && CameraWork.IsInterfaceShowable(Actor.gameObject))
        {
            BuffNameObject.Create(base.transform.position + HeadOffset * 0.5f, type);
        }
        return true;
    }

    /// <summary>
    /// Removing a control status interrupts the current skill and returns the actor to Move, so it
    /// picks a new attack.
    /// </summary>
    private void OnBuffRemoved(BuffType type)
    {
        switch (type)
        {
            case BuffType.Sleep:
            case BuffType.Palalysis:
            case BuffType.Freeze:
            case BuffType.Petrifaction:
            case BuffType.Charmed:
            case BuffType.Confusion:
                TerminateCurrentSkill();
                ChangeState(StateType.Move);
                break;
        }
    }

    /// <summary>
    /// Running totals for the battle result: damage dealt, damage taken and healing given.
    /// </summary>
    private void OnAnanysisAdded(int dealt, int taken, int heal)
    {
        TotalDealt += dealt;
        TotalTaken += taken;
        TotalHeal += heal;
    }

    /// <summary>
    /// Clears the skill first, which stops the timeline and ends mystery mode; the return to Move
    /// happens only if nothing changed the state while the timeline played.
    /// </summary>
    private void OnTimelineFinished()
    {
        SetCurrentSkill(null, value: false);
        if (State == StateType.Attack)
        {
            ProcessRemainHitDatas();
            ChangeState(StateType.Move);
        }
    }

    /// <summary>
    /// SP is capped at MaxSP, and the full-SP voice plays only on the call that fills it: 900 plus
    /// 150 stops at 1000 and plays it, and a later call does not.
    /// </summary>
    private void RecoverySP(int sp)
    {
        if (SPRecoverable)
        {
            bool wasFull = SP >= MaxSP;
            SP += sp;
            if (SP >= MaxSP)
            {
                SP = MaxSP;
            }
            // wasFull stops the voice from playing again while SP is already full.
            if (SP >= MaxSP && !wasFull)
            {
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play(VoiceRow.voice_ra100, 0f);
            }
        }
    }

    /// <summary>
    /// Puts the unit's resource prefix in place of the "{pr}" marker in a skill resource path.
    /// </summary>
    private string ConvertSkillPath(string source, string header)
    {
        string path = source;
        return path.Replace("{pr}", header);
    }

    /// <summary>
    /// Picks one living foe in position order, front first; null when there is none.
    /// </summary>
    private BattleActor GetTargetEnemyActor()
    {
        BattleActor[] targetActorsByEffect = GetTargetActorsByEffect("default", "foe", descending: false, deadOnly: false, 1, 1);
        if (targetActorsByEffect.Length >= 1)
        {
            return targetActorsByEffect[0];
        }
        return null;
    }

    /// <summary>
    /// While the actor is charmed or confused, the team check flips, so it also counts itself as
    /// not on its own team and can appear in "foe" results.
    /// </summary>
    private bool IsSameTeam(BattleActor target)
    {
        if (IsBuffExists(BuffType.Charmed, BuffType.Confusion))
        {
            return Team != target.Team;
        }
        return Team == target.Team;
    }

    /// <summary>
    /// Filters by dead state, sorts ascending with ties broken by manager list order, moves a
    /// taunting caster to the front, reverses if descending, filters by scope, then takes a random
    /// count between min and max.
    /// </summary>
    public BattleActor[] GetTargetActorsByEffect(string sortType, string scopeType, bool descending, bool deadOnly, int minCount, int maxCount)
    {
        // Starts from every actor the manager knows, on both teams.
        IEnumerable<BattleActor> candidates = MonoSingleton<BattleManager>.Instance.Actors;
        if (deadOnly)
        {
            candidates = candidates.Where((BattleActor x) => x.State == StateType.Dead);
        }
        else
        {
            candidates = candidates.Where((BattleActor x) => x.State != StateType.Dead);
        }

        IEnumerable<BattleActor> actors = candidates;
        // A sort name not listed here leaves the manager's order as it is.
        switch (sortType)
        {
            case "default":
            case "position":
                actors = actors.OrderBy((BattleActor x) => x.Position);
                break;
            case "rand":
                actors = LinqExtensions.Random(actors);
                break;
            case "max_hp":
                actors = actors.OrderBy((BattleActor x) => x.MaxHP);
                break;
            case "rest_hp":
                // Sorts by the fraction of HP left; a MaxHP of 0 counts as 0.
                actors = actors.OrderBy((BattleActor x) => (x.MaxHP != 0) ? ((float)x.HP / (float)x.MaxHP) : 0f);
                break;
            case "offence":
                actors = actors.OrderBy((BattleActor x) => x.PhysicalAttack + x.MagicalAttack);
                break;
            case "defence":
                actors = actors.OrderBy((BattleActor x) => x.PhysicalDefense + x.MagicalDefense);
                break;
            case "evade":
                actors = actors.OrderBy((BattleActor x) => x.Evade);
                break;
            case "critical":
                actors = actors.OrderBy((BattleActor x) => x.CriticalHitRate);
                break;
            case "hit":
                actors = actors.OrderBy((BattleActor x) => x.Hit);
                break;
            case "special":
                actors = actors.OrderBy((BattleActor x) => x.SP);
                break;
            case "range":
                actors = actors.OrderBy((BattleActor x) => x.Range);
                break;
            case "buff":
                actors = actors.OrderBy((BattleActor x) => x.Buffs.Count);
                break;
        }
        // Ties go to the actor earlier in the manager's list, because ordering by descending
        // negative index is the same as ordering by ascending index.
        if (actors is IOrderedEnumerable<BattleActor>)
        {
            actors = ((IOrderedEnumerable<BattleActor>)actors).ThenByDescending((BattleActor x) => -MonoSingleton<BattleManager>.Instance.Actors.IndexOf(x));
        }
        // Only the first Provocation buff with an active caster counts; Reverse runs afterwards,
        // so a descending query puts the taunter last.
        for (int i = 0; i < Buffs.Count; i++)
        {
            if (Buffs[i].Type == BuffType.Provocation && Buffs[i].Caster.IsActiveState)
            {
                actors = (from x in actors
                          where x == Buffs[i].Caster
                          select x).Concat(from x in actors
                                           where x != Buffs[i].Caster
                                           select x);
                break;
            }
        }
        // Reverse flips the whole order after the taunt reordering.
        if (descending)
        {
            actors = actors.Reverse();
        }
        // Any other scope string, such as "all", keeps every candidate.
        if (scopeType == "foe")
        {
            actors = actors.Where((BattleActor x) => !IsSameTeam(x));
        }
        else if (scopeType == "ally")
        {
            actors = actors.Where((BattleActor x) => IsSameTeam(x));
        }
        else if (scopeType == "self")
        {
            actors = actors.Where((BattleActor x) => x == this);
        }
        // Returns fewer actors than the drawn count when not enough candidates remain.
        actors = actors.Take(BattleManager.RandomInteger(minCount, maxCount));
        return actors.ToArray();
    }

    /// <summary>
    /// Builds a new HitData for every effect of currentSkill, each rolling its own targets; returns
    /// true when at least one effect found a target.
    /// </summary>
    private bool CreateCurrentHitDatas()
    {
        bool result = false;
        currentHitDatas = new HitData[currentSkill.Effects.Count];
        for (int i = 0; i < currentSkill.Effects.Count; i++)
        {
            currentHitDatas[i] = new HitData(this, currentSkill.Effects[i], currentSkill.Level);
            if (currentHitDatas[i].Targets.Count >= 1)
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Runs ProcessRemain on each HitData, then drops the array so a later attack starts clean.
    /// </summary>
    private void ProcessRemainHitDatas()
    {
        if (currentHitDatas != null)
        {
            for (int i = 0; i < currentHitDatas.Length; i++)
            {
                currentHitDatas[i].ProcessRemain();
            }
            currentHitDatas = null;
        }
    }

    /// <summary>
    /// Always stops the old skill's playing timeline. When the mystery flag changes, it tells the
    /// manager that a mystery skill began or ended and takes or returns the highlight camera.
    /// </summary>
    private void SetCurrentSkill(SkillData skill, bool value)
    {
        // The old timeline is stopped before the reference is replaced; otherwise it would keep
        // playing with nothing left pointing at it.
        if (currentSkill != null && currentSkill.Timeline != null && currentSkill.Timeline.IsPlaying)
        {
            currentSkill.Timeline.Stop();
        }
        currentSkill = skill;
        // Nothing happens to mystery mode when the flag is unchanged, so clearing a normal skill
        // does not touch the camera.
        if (isMysterySkill != value)
        {
            isMysterySkill = value;
            if (isMysterySkill)
            {
                MonoSingleton<BattleManager>.Instance.MysterySkillBegin(this);
                currentSkillCamera = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("CameraWorks/CameraWork").GetComponent<CameraWork>();
                currentSkillCamera.SyncWith(MonoSingleton<BattleManager>.Instance.CameraWorker);
                // Highlights this actor plus the Timeline's Targets as they stand at this call,
                // before ChangeState(Attack) fills them anew.
                GameObject[] highlights = new GameObject[currentSkill.Timeline.Targets.Count + 1];
                highlights[0] = base.gameObject;
                for (int i = 0; i < currentSkill.Timeline.Targets.Count; i++)
                {
                    highlights[i + 1] = currentSkill.Timeline.Targets[i].gameObject;
                }
                currentSkillCamera.HighlightObjects = highlights;
                currentSkillCamera.HighlightIsExclusive = false;
            }
            else
            {
                MonoSingleton<BattleManager>.Instance.MysterySkillEnd(this);
                MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(currentSkillCamera.gameObject);
                currentSkillCamera = null;
            }
            CameraWork.RefreshHighlights();
        }
    }

    /// <summary>
    /// Also resets the turn delay, so the interrupted actor may attack again as soon as it is back
    /// in range.
    /// </summary>
    public void TerminateCurrentSkill()
    {
        nextSkillDelay = 0f;
        SetCurrentSkill(null, value: false);
    }

    /// <summary>
    /// Returns whether a mystery skill may start now: this unit has one, no opposing team's mystery
    /// skill is running, and no control or silencing status, nor Depression, is on it.
    /// </summary>
    public bool IsMysterySkillEnabled()
    {
        if (mysterySkill == null)
        {
            return false;
        }
        // A running mystery skill from the same team does not block this one.
        if (MonoSingleton<BattleManager>.Instance.IsMysterySkillRunning && MonoSingleton<BattleManager>.Instance.MysterySkillTeam != Team)
        {
            return false;
        }
        if (Buffs.Any((BuffData x) => x.Type == BuffType.Sleep || x.Type == BuffType.Palalysis || x.Type == BuffType.Freeze || x.Type == BuffType.Petrifaction))
        {
            return false;
        }
        if (Buffs.Any((BuffData x) => x.Type == BuffType.Silence || x.Type == BuffType.Charmed || x.Type == BuffType.Confusion || x.Type == BuffType.Depression))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Used both by the UI button and by UseMysterySkillAsAuto; it needs full SP, an active state
    /// and no mystery skill of its own already running.
    /// </summary>
    public void OnSkillButtonClick()
    {
        if (MonoSingleton<BattleManager>.Instance.IsPlayingBattle)
        {
            bool canUse = SP >= MaxSP && !IsMysterySkillRunning && IsActiveState && IsMysterySkillEnabled();
            if (canUse)
            {
                UseMysterySkill();
            }
        }
    }

    /// <summary>
    /// Unpauses, spends all SP, cancels the current attack, passes through Move, sets the mystery
    /// skill with the flag on, lets extensions swap it, then starts the attack.
    /// </summary>
    private void UseMysterySkill()
    {
        Actor.Pause = false;
        SP = 0;
        TerminateCurrentSkill();
        ChangeState(StateType.Move);
        SetCurrentSkill(mysterySkill, value: true);
        for (int i = 0; i < Extensions.Count; i++)
        {
            if (Extensions[i].OnGetNextSkill(this, isMysterySkill: true, ref currentSkill))
            {
                break;
            }
        }
        ChangeState(StateType.Attack);
    }

    /// <summary>
    /// Applies passive skills directly, with no timeline. Buffs from them land only on targets in
    /// Move or Attack, so this must run once actors are active.
    /// </summary>
    public void ActivatePassiveSkills()
    {
        SkillData[] skills = passiveSkills;
        foreach (SkillData skillData in skills)
        {
            for (int j = 0; j < skillData.Effects.Count; j++)
            {
                HitData hitData = new HitData(this, skillData.Effects[j], skillData.Level);
                hitData.IsPassive = true;
                // TotalFactor is 0 here, so factor 1 is clamped to 0; damage and heals are
                // skipped, while buffs still apply and are marked passive.
                hitData.Process(1f);
            }
        }
    }

    /// <summary>
    /// True when any buff matches any of the given types.
    /// </summary>
    private bool IsBuffExists(params BuffType[] type)
    {
        for (int i = 0; i < Buffs.Count; i++)
        {
            for (int j = 0; j < type.Length; j++)
            {
                if (Buffs[i].Type == type[j])
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes every non-passive buff of the given types, calling OnBuffRemoved for each; returns
    /// true if any was removed.
    /// </summary>
    private bool RemoveBuff(params BuffType[] type)
    {
        bool result = false;
        for (int index = Buffs.Count - 1; index >= 0; index--)
        {
            for (int i = 0; i < type.Length; i++)
            {
                if (!Buffs[index].IsPassive && Buffs[index].Type == type[i])
                {
                    OnBuffRemoved(Buffs[index].Type);
                    Buffs.Remove(Buffs[index].Cleanup());
                    result = true;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Removes buffs without calling OnBuffRemoved; with includePassive false, passive buffs are
    /// kept.
    /// </summary>
    public void ClearBuffs(bool includePassive = true)
    {
        Buffs.RemoveAll(delegate (BuffData x)
        {
            if (includePassive || !x.IsPassive)
            {
                x.Cleanup();
                return true;
            }
            return false;
        });
    }
}
