/*
 * Serializable quest run state with a wave, a status and a DropItem list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerQuestInfo
{
    public int id;
    public int player_id;
    public int quest_id;
    public int wave;
    public int status;
    public List<DropItem> drop;
}
