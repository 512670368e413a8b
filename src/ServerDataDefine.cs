/*
 * Serializable data holders for server payloads: a player profile, currencies, quest sweep state,
 * proposals, purchases, per-platform versions and a wrapper whose result travels as a string. The
 * classes carry only public fields and no logic. Nested types such as BasicInfo, CurrencyInfo and
 * PvpRank make up PlayerProfile, so a field-based serializer can fill the whole tree from one
 * payload. String fields start as string.Empty, so they are non-null even when a payload omits
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

//proposal(勧誘)
[System.Serializable]
public class Proposal
{
    public int player_unit_id;//勧誘を行うユニットの固有ID
    public int master_unit_proposal_id;//引き連れた先にいたユニットのマスタID（モザイク前）
}

[System.Serializable]
public class DarkMatterTop
{
    public int enable_get_dark_matter_count;
    public int got_dark_matter_count;
    /// <summary>
    /// Timestamps are kept as raw strings with no parsing here, so any code reading them must parse
    /// them itself and allow for the empty default.
    /// </summary>
    public string started_at = string.Empty;
    public string finished_at = string.Empty;
    /// <summary>
    /// Nested object: its own fields are filled from the same payload.
    /// </summary>
    public OpenRewardData open_reward_list;

}

[System.Serializable]
public class Unit_AcceptProposalData
{
    public int id;//ユニット固定ID
    public int player_unit_id;
    public ProposalData proposal;
    public string type = string.Empty;
}

[System.Serializable]
public class ServerUrl
{
    public string name = string.Empty;
    public string url = string.Empty;
}

/// <summary>
/// プレイヤー個人データ取得後
/// </summary>
[System.Serializable]
public class PlayerProfile
{
    /// <summary>基本情報 </summary>
    public BasicInfo basic_info;

    /// <summary>通過情報 </summary>
    public CurrencyInfo currency_info;
    public int[] elixir_old_info;

    public ElixirInfo elixir_info;

    /// <summary>施設情報</summary>
    public FacilityInfo[] facility_info;
}

[System.Serializable]
public class BasicInfo
{
    /// <summary>ID</summary>
    public int id;
    /// <summary>プレイヤー名</summary>
    public string name;
    /// <summary>一言コメント</summary>
    public string comment;
    /// <summary>レベル</summary>
    public int level;
    /// <summary>経験値</summary>
    public int exp;
    /// <summary>vipレベル</summary>
    public int vip;
    /// <summary>おすすめユニット固有ID</summary>
    public int recommend_unit_id;
    /// <summary>最終プレイ時間</summary>
    public string last_play_time;
    /// <summary>所持ユニット数</summary>
    public int unit_count;
    /// <summary>総合戦力値</summary>
    public int total_power;
    /// <summary>所持装備数</summary>
    public int equipment_count;

    public PvpRank pvp_rank;

    /// <summary>
    /// An int array kept alongside recommend_unit_id; nothing here relates the two.
    /// </summary>
    public int[] top_units;
}

[System.Serializable]
public class CurrencyInfo
{
    /// <summary>ゲーム内通貨１ </summary>
    public int game_coin_1;

    /// <summary>エリクサー </summary>
    public int elixir;

    /// <summary>PF通過1 </summary>
    public int pf_coin_1;
    /// <summary>有償コイン </summary>
    public int paid_pf_coin_1;

    /// <summary>コロッセオコイン </summary>
    public int colosseo_coin;

    /// <summary>ダークマター</summary>
    public int dark_matter;
}

[System.Serializable]
public class PvpRank
{
    public int rank;
    /// <summary>
    /// Both rank values sit side by side, and nothing here ties one to the other.
    /// </summary>
    public int best_rank;
}

[System.Serializable]
public class PlayerQuestSweep
{
    public int id;
    /// <summary> プレイヤーID </summary>
    public int player_id;
    /// <summary> クエストID </summary>
    public int quest_id;
    /// <summary> クエストの結果 </summary>
    public int clear_result;
    /// <summary> クリア済みの場所（０はまだクリアしていない、１以降はクリアした場所を指し示す） 未クリアの時は０ </summary>
    public int clear_count;
    /// <summary> その海域、クエストの上限値 </summary>
    public int total_count;
    /// <summary> スタミナ回復回数 </summary>
    public int recovery_count;
    public string type = string.Empty;
    public SweepList sweep_list;
}

[System.Serializable]
public class PurchaseList
{
    /// <summary>
    /// Uses List rather than an array, unlike the other collections in these classes.
    /// </summary>
    public List<AddItem> get_item;
}

//版情報
[System.Serializable]
public class judgeVersion
{
    /// <summary>
    /// One version string per platform, each empty until a payload supplies it.
    /// </summary>
    public string ios = string.Empty;
    public string android = string.Empty;
}

//暗号化用Data
[System.Serializable]
public class EncryptedData
{
    /// <summary>
    /// The flag is an int rather than a bool, so how its values are read is left to the code that
    /// uses this class.
    /// </summary>
    public int encrypted;
    public string result = string.Empty;
}
