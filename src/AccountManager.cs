/*
 * Keeps the signed-in player's state in one singleton: login and server data, the player page
 * data, decks keyed by deck type, and sound volumes and a first-purchase flag mirrored in
 * PlayerPrefs. Initialize reloads saved settings and writes the current field values for any key
 * that is absent. The local user id is stored under a key built from the "debug_server_url"
 * preference, so an id saved under one URL is not found under another. SetAllMyPageData applies
 * fresh page data, sets the tutorial phases, then calls SaveLocalUserData, which merges a
 * per-server summary into the cached record, writes it as JSON and reloads it. Deck methods read
 * and update PlayerDeckList, and UpdateDeck edits stored decks in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class AccountManager : MonoSingleton<AccountManager>
{
    /// <summary>
    /// Null until SetAllMyPageData or SetMyPageDataOnly runs; the currency getters below read it
    /// directly, and only UserName falls back to "undefined" when it is null.
    /// </summary>
    public PlayerData MyPageData;
    /// <summary>
    /// Set by SetCurrentDeck to the object stored in PlayerDeckList, so UpdateDeck's in-place edits
    /// show through it.
    /// </summary>
    public PlayerDeck CurrentDeck;

    /// <summary>
    /// Mirrored in PlayerPrefs under "Buy_First_Stone" as the text "true" or "false".
    /// </summary>
    public bool bIsBuyFirstStoneCheck;

    /// <summary>
    /// The record last parsed from the "local_user_data" string by LoadLocalUserData; stays null
    /// until such data has been stored.
    /// </summary>
    public LocalUserData CachedUserData;


    public List<ServerManage> ServerData = new List<ServerManage>();
    public PlayerManage LoginData = new PlayerManage();

    /// <summary>
    /// Keyed by deck_type; GetDeck, SetCurrentDeck and UpdateDeck all look decks up by that value.
    /// </summary>
    public Dictionary<int, PlayerDeck> PlayerDeckList = new Dictionary<int, PlayerDeck>();

    /// <summary>
    /// Overwritten from the "debug_server_url" preference whenever RefreshLocalId or GetLocalIdKey
    /// runs; PlayerPrefs.GetString yields an empty string when that key is absent.
    /// </summary>
    public string ServerUrl = string.Empty; 
    /// <summary>
    /// Each volume starts at 1 and is saved as text formatted with "N2".
    /// </summary>
    public float fBGM_Volume = 1f;
    public float fEff_Volume = 1f;
    public float fTalk_Volume = 1f;

    public string PatchVersion = string.Empty;


    /// <summary>
    /// Sum of paid and free platform coins, e.g. 120 paid plus 30 free gives 150.
    /// </summary>
    public long Cash_All { get { return MyPageData.paid_pf_coin_1 + MyPageData.pf_coin_1; } }
    public long Cash_Free { get { return MyPageData.pf_coin_1; } }
    public long Cash_Paid { get { return MyPageData.paid_pf_coin_1; } }
    public long Cash_TotalPaid { get { return MyPageData.total_pf_coin_1; } }
    public long Gold { get { return MyPageData.game_coin_1; } }

    public long Colosseo_Coin { get { return MyPageData.colosseo_coin; } }

    public int UserID { get { return LoginData.id; } }
    public string UserName { get { return MyPageData == null ? "undefined" : MyPageData.name; } }
    public int ServerIndex { get { return LoginData.player_server_id; } }


    /// <summary>
    /// RefreshLocalId runs first so LoginData.id is restored before anything else. For each
    /// setting, an absent key is written from the field's current value, otherwise the field is
    /// parsed from the stored text.
    /// </summary>
    public void Initialize()
    {
        RefreshLocalId();

        if (PlayerPrefs.HasKey("BGM_Volume") == false)
        {
            setBGM_Volume(fBGM_Volume);
        }
        else
        {
            fBGM_Volume = float.Parse(PlayerPrefs.GetString("BGM_Volume"));
        }
        if (PlayerPrefs.HasKey("Eff_Volume") == false)
        {
            setEff_Volume(fEff_Volume);
        }
        else
        {
            fEff_Volume = float.Parse(PlayerPrefs.GetString("Eff_Volume"));
        }

        if (PlayerPrefs.HasKey("Talk_Volume") == false)
        {
            setTalk_Volume(fTalk_Volume);
        }
        else
        {
            fTalk_Volume = float.Parse(PlayerPrefs.GetString("Talk_Volume"));
        }

        if (PlayerPrefs.HasKey("Buy_First_Stone") == false)
        {
            setBuyFirstStone(false);
        }
        else
        {
            // bool.Parse reads back the "true" or "false" text written by setBuyFirstStone.
            bIsBuyFirstStoneCheck = bool.Parse(PlayerPrefs.GetString("Buy_First_Stone"));
        }

        PatchVersion = string.Empty;
    }

    public void setBuyFirstStone(bool _bIsFirst)
    {
        bIsBuyFirstStoneCheck = _bIsFirst;
        if (_bIsFirst)
            PlayerPrefs.SetString("Buy_First_Stone", "true");
        else
            PlayerPrefs.SetString("Buy_First_Stone", "false");
    }


    public void setAlchemyFirst(bool _bIsFirst)
    {
    }



    #region == LocalId ==

    /// <summary>
    /// Restores LoginData.id from the URL-scoped key: an empty or missing value gives 0, and a
    /// non-numeric value makes Convert.ToInt32 throw.
    /// </summary>
    public void RefreshLocalId()
    {
        this.ServerUrl = PlayerPrefs.GetString("debug_server_url");
        var savedLocalUserId = PlayerPrefs.GetString(GetLocalIdKey());

        if (savedLocalUserId != null && savedLocalUserId.Length > 0)
        {
            LoginData.id = Convert.ToInt32(savedLocalUserId);
        }
        else
        {
            LoginData.id = 0;
        }
    }

    /// <summary>
    /// The "N2" format rounds to two decimals, e.g. 0.756 is stored as "0.76" while the field keeps
    /// 0.756 until Initialize parses the stored text again.
    /// </summary>
    public void setBGM_Volume(float _fVolume)
    {
        PlayerPrefs.SetString("BGM_Volume", _fVolume.ToString("N2"));
        fBGM_Volume = _fVolume;
    }
    public void setEff_Volume(float _fVolume)
    {
        PlayerPrefs.SetString("Eff_Volume", _fVolume.ToString("N2"));
        fEff_Volume = _fVolume;
    }
    public void setTalk_Volume(float _fVolume)
    {
        PlayerPrefs.SetString("Talk_Volume", _fVolume.ToString("N2"));
        fTalk_Volume = _fVolume;
    }
        /// <summary>
        /// Re-reads the URL on every call; with an empty URL the key is "_local_user_id".
        /// </summary>
        public string GetLocalIdKey()
    {
        this.ServerUrl = PlayerPrefs.GetString("debug_server_url");
        return this.ServerUrl + "_local_user_id";
    }

    /// <summary>
    /// Stores the id as decimal text under the same key that RefreshLocalId reads.
    /// </summary>
    public void SetLocalIdKey(int id)
    {
        PlayerPrefs.SetString(GetLocalIdKey(), Convert.ToString(id));
    }

    #endregion

    /// <summary>
    /// Replaces both references and saves the id, so a later RefreshLocalId under the same URL
    /// restores it.
    /// </summary>
    public void SetLoginData(PlayerManage pmData, List<ServerManage> smData)
    {
        LoginData = pmData;
        ServerData = smData;

        SetLocalIdKey(LoginData.id);
    }

    /// <summary>
    /// The key is the user id followed by "_deckno", e.g. "42_deckno" for user 42; returns -1 when
    /// nothing is saved.
    /// </summary>
    public int GetLocalDeckData()
    {
        var key = UserID + "_deckno";
        return PlayerPrefs.GetInt(key, -1);
    }

    /// <summary>
    /// Must run after login data exists because SaveLocalUserData at the end reads both LoginData
    /// and MyPageData. A tutorial_status of 0 marks both phases complete; any other value becomes
    /// the current phase with the next one set to that value plus 1.
    /// </summary>
    public void SetAllMyPageData(PlayerManage pmData, PlayerData pdData)
    {
        LoginData = pmData;
        MyPageData = pdData;

        if(MyPageData.tutorial_status != 0)
        {
            TutorialDataProcess.Instance.CUR_TutorialPhase = (TutorialDataProcess.Phase)(MyPageData.tutorial_status);
            TutorialDataProcess.Instance.NEXT_TutorialPhase = (TutorialDataProcess.Phase)((int)TutorialDataProcess.Instance.CUR_TutorialPhase + 1);

            // While the tutorial is unfinished, the server's action points are replaced with 30 of
            // 30 and a locally saved tutorial name, if non-empty, replaces the server name. When
            // NEXT is complete, the server values are kept.
            if(TutorialDataProcess.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            {
                MyPageData.action_point_now = MyPageData.action_point_max = 30;

                var saveTutorialName = GlobalUtils.GetLocalData(UserID + "_tutorial_name_");

                if (saveTutorialName.Length > 0)
                {
                    MyPageData.name = saveTutorialName;
                }
            }
        }
        else
        {
            TutorialDataProcess.Instance.CUR_TutorialPhase = TutorialDataProcess.Phase.complete;
            TutorialDataProcess.Instance.NEXT_TutorialPhase = TutorialDataProcess.Phase.complete;
        }
        CharacterDataProcess.Instance.SetCaptainChar(MyPageData.recommend_player_unit_id);

        ContentsDataProcess.Instance.SetRefreshContents();

        SaveLocalUserData();
    }

    /// <summary>
    /// Unlike SetAllMyPageData it leaves LoginData, the tutorial phases, the captain and the local
    /// record alone; the tutorial check uses whatever NEXT phase an earlier call set.
    /// </summary>
    public void SetMyPageDataOnly(PlayerData pdData)
    {
        MyPageData = pdData;

        if (TutorialDataProcess.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            MyPageData.action_point_now = MyPageData.action_point_max = 30;

            var saveTutorialName = GlobalUtils.GetLocalData(UserID + "_tutorial_name_");

            if (saveTutorialName.Length > 0)
            {
                MyPageData.name = saveTutorialName;
            }
        }
    }

    /// <summary>
    /// Changes only the in-memory value; SaveLocalUserData picks it up as the server to record.
    /// </summary>
    public void SetSelectServerId(int id)
    {
        LoginData.player_server_id = id;
    }

    /// <summary>
    /// Returns false and leaves CurrentDeck unchanged when no deck has that type.
    /// </summary>
    public bool SetCurrentDeck(int deck_type)
    {
        PlayerDeck currentDeck;
        if(PlayerDeckList.TryGetValue(deck_type, out currentDeck) == true)
        {
            CurrentDeck = currentDeck;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Index 0 to 4 maps to slots 1 to 5; a slot whose id is 0 yields null, as does any other
    /// index. The player_unit members hold unit objects despite their id-like names.
    /// </summary>
    public PlayerUnit GetCurrentDeckUnit(int index)
    {
        if (CurrentDeck == null)
            return null;

        switch (index)
        {
            case 0: return CurrentDeck.player_unit_id_1 == 0 ? null : CurrentDeck.player_unit.player_unit_id_1;
            case 1: return CurrentDeck.player_unit_id_2 == 0 ? null : CurrentDeck.player_unit.player_unit_id_2;
            case 2: return CurrentDeck.player_unit_id_3 == 0 ? null : CurrentDeck.player_unit.player_unit_id_3;
            case 3: return CurrentDeck.player_unit_id_4 == 0 ? null : CurrentDeck.player_unit.player_unit_id_4;
            case 4: return CurrentDeck.player_unit_id_5 == 0 ? null : CurrentDeck.player_unit.player_unit_id_5;
        }
        return null;
    }

    public PlayerDeck GetDeck(int deck_type)
    {
        PlayerDeck currentDeck;
        if (PlayerDeckList.TryGetValue(deck_type, out currentDeck) == false)
            return null;

        return currentDeck;
    }

    /// <summary>
    /// Same slot mapping as GetCurrentDeckUnit, applied to any deck.
    /// </summary>
    public PlayerUnit GetDeckUnit(PlayerDeck deck, int index)
    {
        if (deck == null)
            return null;

        switch (index)
        {
            case 0: return deck.player_unit_id_1 == 0 ? null : deck.player_unit.player_unit_id_1;
            case 1: return deck.player_unit_id_2 == 0 ? null : deck.player_unit.player_unit_id_2;
            case 2: return deck.player_unit_id_3 == 0 ? null : deck.player_unit.player_unit_id_3;
            case 3: return deck.player_unit_id_4 == 0 ? null : deck.player_unit.player_unit_id_4;
            case 4: return deck.player_unit_id_5 == 0 ? null : deck.player_unit.player_unit_id_5;
        }
        return null;
    }

    /// <summary>
    /// Counts slots with a positive id, e.g. ids 5, 0, 9, 0, 0 give 2; the deck must not be null.
    /// </summary>
    public int GetDeckUnitCount(PlayerDeck deck)
    {
        int count = 0;
        if (deck.player_unit_id_1 > 0) count++;
        if (deck.player_unit_id_2 > 0) count++;
        if (deck.player_unit_id_3 > 0) count++;
        if (deck.player_unit_id_4 > 0) count++;
        if (deck.player_unit_id_5 > 0) count++;
        return count;
    }
    /// <summary>
    /// For a known deck type, copies the incoming values into the stored object and resolves each
    /// positive slot id to unit data, clearing slots whose id is 0 or below. An unknown type stores
    /// the passed object itself.
    /// </summary>
    public void UpdateDeck(PlayerDeck deck)
    {
        PlayerDeck currentDeck = GetDeck(deck.deck_type);
        if (currentDeck != null)
        {
            currentDeck.is_open = deck.is_open;

            currentDeck.player_unit_id_1 = deck.player_unit_id_1;

            // GetUnitData's result is dereferenced directly, so every positive id must be known to
            // CharacterDataProcess.
            if (deck.player_unit_id_1 > 0) currentDeck.player_unit.player_unit_id_1 = CharacterDataProcess.Instance.GetUnitData(deck.player_unit_id_1).Data;
            else currentDeck.player_unit.player_unit_id_1 = null;

            currentDeck.player_unit_id_2 = deck.player_unit_id_2;
            if (deck.player_unit_id_2 > 0) currentDeck.player_unit.player_unit_id_2 = CharacterDataProcess.Instance.GetUnitData(deck.player_unit_id_2).Data;
            else currentDeck.player_unit.player_unit_id_2 = null;

            currentDeck.player_unit_id_3 = deck.player_unit_id_3;
            if (deck.player_unit_id_3 > 0) currentDeck.player_unit.player_unit_id_3 = CharacterDataProcess.Instance.GetUnitData(deck.player_unit_id_3).Data;
            else currentDeck.player_unit.player_unit_id_3 = null;

            currentDeck.player_unit_id_4 = deck.player_unit_id_4;
            if (deck.player_unit_id_4 > 0) currentDeck.player_unit.player_unit_id_4 = CharacterDataProcess.Instance.GetUnitData(deck.player_unit_id_4).Data;
            else currentDeck.player_unit.player_unit_id_4 = null;

            currentDeck.player_unit_id_5 = deck.player_unit_id_5;
            if (deck.player_unit_id_5 > 0) currentDeck.player_unit.player_unit_id_5 = CharacterDataProcess.Instance.GetUnitData(deck.player_unit_id_5).Data;
            else currentDeck.player_unit.player_unit_id_5 = null;

            // total_power is copied from the incoming deck, not recomputed from the units.
            currentDeck.total_power = deck.total_power;

            // Re-points CurrentDeck at the stored object when the updated deck is the selected
            // type.
            if(CurrentDeck != null && CurrentDeck.deck_type == currentDeck.deck_type)
            {
                SetCurrentDeck(currentDeck.deck_type);
            }
        }
        else
        {
            PlayerDeckList.Add(deck.deck_type, deck);
        }
    }

    /// <summary>
    /// Replaces the stored object outright rather than editing it, so a CurrentDeck of that type
    /// keeps pointing at the previous object.
    /// </summary>
    public void SetPlayerDeck(int deck_type, PlayerDeck updateDeck)
    {
        PlayerDeck currentDeck;
        if (PlayerDeckList.TryGetValue(deck_type, out currentDeck) == false)
        {
            PlayerDeckList.Add(deck_type, updateDeck);
        }
        else
        {
            PlayerDeckList[deck_type] = updateDeck;
        }
    }

    /// <summary>
    /// These adders change only the local copy; a negative count subtracts.
    /// </summary>
    public void AddGameCoin(int count)
    {
        MyPageData.game_coin_1 += count;
    }
    public void AddElixir(int count)
    {
        MyPageData.elixir += count;
    }
    public void AddPlatformCoin(int count)
    {
        MyPageData.pf_coin_1 += count;
    }
    public void AddActionPoint(int count)
    {
        MyPageData.action_point_now += count;
    }

    /// <summary>
    /// Returns the threshold of the level above the current one, or 0 when the table has no such
    /// row.
    /// </summary>
    public int getPlayerNextExp()
    {
        var nextLevel = Singleton<TableManager>.Instance.player_expList.GetRow(MyPageData.level + 1);
        if (nextLevel != null) return nextLevel.threshold_exp;
        return 0;
    }

    /// <summary>
    /// Progress within the current level: (exp minus this level's threshold) over (next threshold
    /// minus this one). E.g. thresholds 100 and 250 with exp 160 give 60 / 150 = 0.4; a missing
    /// current row uses 0 as the base.
    /// </summary>
    public float getPlayerExpSliderValue()
    {
        int maxExp = 0;
        var maxLevel = Singleton<TableManager>.Instance.player_expList.GetRow(MyPageData.level);
        if (maxLevel != null) maxExp = maxLevel.threshold_exp;

        // Checked before the next row is read, so at the top level no lookup beyond the table
        // happens and the bar shows 0.
        if (Singleton<TableManager>.Instance.MaxPlayerLevel <= MyPageData.level)
            return 0;

        var nextLevel = Singleton<TableManager>.Instance.player_expList.GetRow(MyPageData.level + 1);

        var dividend = MyPageData.exp - maxExp;
        var divisor = nextLevel.threshold_exp - maxExp;
        // Both operands are cast so the division is not integer division, which would give 0 for
        // every partial level.
        return (float)dividend / (float)divisor;
    }

    /// <summary>
    /// Builds a new record from the current ids. With a cache, the entry for the current server is
    /// updated, or appended when absent, and every cached entry is copied into the record; without
    /// a cache, the record holds only the current server's entry.
    /// </summary>
    public void SaveLocalUserData()
    {
        LocalUserData localUserData = new LocalUserData();
        localUserData.player_id = MyPageData.id;
        localUserData.public_id = LoginData.public_id;
        localUserData.player_server_id = LoginData.player_server_id;
        localUserData.player_server_id_list = LoginData.player_server_id_list;

        if(CachedUserData != null)
        {
            if(localUserData.player_server_dataList == null)
                localUserData.player_server_dataList = new List<LocalServerData>();

            if(CachedUserData.player_server_dataList != null)
            {
                bool exist = false;
                for (int i = 0; i < CachedUserData.player_server_dataList.Count; ++i)
                {
                    // There is no break, so every entry with a matching server_id is updated.
                    if (CachedUserData.player_server_dataList[i].server_id == LoginData.player_server_id)
                    {
                        CachedUserData.player_server_dataList[i].recommend_unit_id = MyPageData.recommend_unit_id;
                        CachedUserData.player_server_dataList[i].level = MyPageData.level;
                        exist = true;
                    }
                }

                if(exist == false)
                {
                    LocalServerData server = new LocalServerData();
                    server.level = MyPageData.level;
                    server.recommend_unit_id = MyPageData.recommend_unit_id;
                    server.server_id = LoginData.player_server_id;
                    CachedUserData.player_server_dataList.Add(server);
                }                
            }
            else
            {
                CachedUserData.player_server_dataList = new List<LocalServerData>();
                LocalServerData server = new LocalServerData();
                server.level = MyPageData.level;
                server.recommend_unit_id = MyPageData.recommend_unit_id;
                server.server_id = LoginData.player_server_id;
                CachedUserData.player_server_dataList.Add(server);
            }


            // New objects are created so the saved record does not share entries with
            // CachedUserData.
            for(int i = 0; i < CachedUserData.player_server_dataList.Count; ++i)
            {
                LocalServerData localServer = new LocalServerData();
                localServer.level = CachedUserData.player_server_dataList[i].level;
                localServer.recommend_unit_id = CachedUserData.player_server_dataList[i].recommend_unit_id;
                localServer.server_id = CachedUserData.player_server_dataList[i].server_id;
                localUserData.player_server_dataList.Add(localServer);
            }
        }
        else
        {
            localUserData.player_server_dataList = new List<LocalServerData>();
            LocalServerData server = new LocalServerData();
            server.level = MyPageData.level;
            server.recommend_unit_id = MyPageData.recommend_unit_id;
            server.server_id = LoginData.player_server_id;
            localUserData.player_server_dataList.Add(server);
        }

        string json = JsonUtility.ToJson(localUserData);
        GlobalUtils.SetLocalData("local_user_data", json);

        // Reloading replaces CachedUserData with the object parsed from the string just written.
        LoadLocalUserData();
    }

    /// <summary>
    /// An empty stored string leaves the previous CachedUserData in place.
    /// </summary>
    public void LoadLocalUserData()
    {
        var localData = GlobalUtils.GetLocalData("local_user_data");
        if (localData.Length > 0)
        {
            CachedUserData = JsonUtility.FromJson<LocalUserData>(localData);
        }
    }

    /// <summary>
    /// Returns the first entry for that server or null; the entry is the cached object itself, so
    /// editing it changes CachedUserData until the next reload.
    /// </summary>
    public LocalServerData GetLocalServerData(int server_id)
    {
        if(CachedUserData != null && CachedUserData.player_server_dataList != null)
        {
            for(int i = 0; i < CachedUserData.player_server_dataList.Count; ++i)
            {
                if(CachedUserData.player_server_dataList[i].server_id == server_id)
                {
                    return CachedUserData.player_server_dataList[i];
                }
            }
        }
        return null;
    }
}
