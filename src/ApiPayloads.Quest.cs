using System;

/// <summary>
/// Quest_RecoveryLimitCount's data: the quest's progress after a paid refill of its daily attempts,
/// and the player with the coins spent on it.
/// </summary>
[Serializable]
public class QuestRecoveryLimitCountData
{
    public PlayerQuest playerQuest;
    public PlayerData playerData;
}

/// <summary>
/// Pvp_Rematch's data: the opponent of a past record, reserved again, and the deck it fights with.
/// </summary>
[Serializable]
public class PvpRematchData
{
    public TargetPlayer targetPlayer;
    public PlayerDeck targetDeck;
}
