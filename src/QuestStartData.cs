/*
 * Serializable quest start bundle of player quest, run info and quest definition.
 */
using System;

[Serializable]
public class QuestStartData
{
    public PlayerQuest playerQuest;
    public PlayerQuestInfo playerQuestInfo;
    public MasterQuestData masterQuestData;
}
