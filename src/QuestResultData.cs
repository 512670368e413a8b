/*
 * Serializable quest result: gained exp, unit exp, gold and equipment exp, plus updated player,
 * equipment links, quest and run state.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestResultData
{
    public int exp;
    public int unit_exp;
    public int gold;
    public int equipment_exp;
    public PlayerData playerData;
    public List<PlayerUnitEquipment> playerUnitEquipment;
    public PlayerQuest playerQuest;
    public PlayerQuestInfo playerQuestInfo;
}
