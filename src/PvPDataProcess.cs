using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// PvP 정보 등을 가지고 있는 Data 클래스
/// </summary>
public class PvPDataProcess : MonoSingleton<PvPDataProcess>
{
    /// <summary>
    /// 배틀에 사용할 덱 정보
    /// </summary>
    public PlayerDeck PlayerDeck;
    /// <summary>
    /// 대전 상대 정보
    /// </summary>
    public TargetPlayer TargetPlayerData;
    /// <summary>
    /// 대전 상대 덱
    /// </summary>
    public PlayerDeck TargetPlayerDeck;
    /// <summary>
    /// 현재 랭킹 정보
    /// </summary>
    public List<ColosseoRanking> RankerInfo;
    /// <summary>
    /// 내 정보(management)
    /// </summary>
    public ColosseoMyData MyDataInfo;
    /// <summary>
    /// 대전 상대 리스트
    /// </summary>
    public List<TargetPlayer> EnemyList;
    /// <summary>
    /// 대전 상대 덱 리스트
    /// </summary>
    public List<PlayerDeck> EnemyDeckList;
    /// <summary>
    /// PvP 메인에서 사용하는 정보
    /// </summary>
    public PvpTopData MainData;

    /// <summary>
    /// PvP 결과를 가지고 있는 변수
    /// </summary>
    public ColosseoResult CurrentResult;

    /// <summary>
    /// PvP 리플레이를 가지고 있는 변수
    /// </summary>
    public ColosseoReplay CurrentReplay;

    /// <summary>
    /// 배틀 포스
    /// </summary>
    public int BattleForce;
    /// <summary>
    /// 배틀 시드 번호
    /// </summary>
    public int BattleSeed;
    /// <summary>
    /// 리플레이 모드 인지 표시
    /// </summary>
    public bool IsReplay;

    /// <summary>
    /// 상대 리스트를 세팅
    /// </summary>
    /// <param name="list">상대 리스트</param>
    public void SetPlayers(List<TargetPlayer> list)
    {
        // Sorts the caller's list in place by colosseo_rank, ascending, so the caller's list
        // changes order too, and EnemyList shares that same instance.
        list.Sort((x, y) =>
        {
            return x.colosseo_rank.CompareTo(y.colosseo_rank);
        });
        EnemyList = list;
    }

    /// <summary>
    /// 상대 덱 세팅
    /// </summary>
    /// <param name="list">덱 리스트</param>
    public void SetDecks(List<PlayerDeck> list)
    {
        // Stores the reference as given, with no copy and no null check; GetEnemyDeck will throw
        // on a null list.
        EnemyDeckList = list;
    }

    /// <summary>
    /// 랭킹 정보 세팅
    /// </summary>
    /// <param name="rankerInfo">랭킹 정보 리스트</param>
    public void SetRankerInfo(List<ColosseoRanking> rankerInfo)
    {
        RankerInfo = rankerInfo;
        // OrderBy returns a new list, so RankerInfo no longer shares the caller's instance; the
        // sort is stable and keeps equal ranks in their incoming order.
        RankerInfo = RankerInfo.OrderBy(x => x.rank).ToList();
    }

    /// <summary>
    /// 내 정보 세팅
    /// </summary>
    /// <param name="myDataInfo">내 정보</param>
    public void SetMyDataInfo(ColosseoMyData myDataInfo)
    {
        MyDataInfo = myDataInfo;
    }

    /// <summary>
    /// PvP 메인 정보 받은 후 다른 곳에서 쓰는 곳으로 세팅
    /// </summary>
    /// <param name="data">PvP 메인에서 받은 정보</param>
    public void PvPMainData(PvpTopData data)
    {
        // Each setter runs before MainData is assigned; a null targetPlayers throws inside
        // SetPlayers and leaves MainData at its previous value.
        SetPlayers(data.targetPlayers);
        SetDecks(data.targetDeck);
        SetRankerInfo(data.topRank);
        SetMyDataInfo(data.myData);

        // MainData keeps the original object, whose targetPlayers list SetPlayers has just
        // reordered by rank.
        MainData = data;
    }

    /// <summary>
    /// id로 상대 덱을 찾아줌
    /// </summary>
    /// <param name="id">상대 덱 id</param>
    /// <returns>상대 덱 </returns>
    public PlayerDeck GetEnemyDeck(int id)
    {
        // Linear search by player_id that returns the first match; duplicates after it are never
        // reached. Throws if SetDecks has not run.
        for (int i = 0; i < EnemyDeckList.Count; i++)
        {
            if (id == EnemyDeckList[i].player_id)
            {
                return EnemyDeckList[i];
            }
        }
        // Null means no deck with this player_id, so callers must check before use.
        return null;
    }

    /// <summary>
    /// id로 상대 데이터 찾아줌
    /// </summary>
    /// <param name="id">상대 id</param>
    /// <returns>상대 데이터</returns>
    public TargetPlayer GetEnemyPlayer(int id)
    {
        // Matches on id, not on colosseo_rank; returns the first TargetPlayer with that id.
        for (int i = 0; i < EnemyList.Count; i++)
        {
            if (id == EnemyList[i].id)
            {
                return EnemyList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// PvP 시작 동기화 및 배틀을 위한 초기화
    /// </summary>
    /// <param name="isReplay">리플레이 시작</param>
    public IEnumerator BattleProcess(bool isReplay)
    {
        // Both branches below need the opponent deck, so the coroutine stops before changing
        // BattleMode or any BattleManager state.
        if (TargetPlayerDeck == null)
        {
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("Not Found PlayerDeck.");
            yield break;
        }

        BattleManager.BattleMode = BattleManager.BattleModeType.PvP;

        if (isReplay == false)
        {
            // Random.Range with ints excludes the upper bound, so the seed lies from 1 to 1000.
            BattleSeed = Random.Range(1, 1001);

            // Only a live battle takes the current account deck; a replay reuses whatever
            // PlayerDeck already holds.
            PlayerDeck = AccountManager.Instance.CurrentDeck;

            // Select is deferred, so GetUnitData runs when PlayerUnitDatas is enumerated, not
            // here.
            BattleManager.PlayerUnitDatas = PlayerDeck.player_unit.ToArray().Select(x => MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(x.id));

            // The coroutine waits for the start validation to finish before it marks the mode and
            // builds the enemy wave.
            yield return MonoSingleton<APIRequest>.Instance.coPvpStartValidate(BattleForce);

            IsReplay = false;
        }
        else
        {
            // A replay builds units straight from the stored deck entries instead of looking them
            // up through CharacterDataProcess.
            BattleManager.PlayerUnitDatas = PlayerDeck.player_unit.ToArray().Select(x => new UnitData(x));

            IsReplay = true;
        }

        // The opponent is always one wave in scene "104".
        BattleManager.EnemyWaveDatas = new List<BattleManager.WaveData>()
        {
            new BattleManager.WaveData()
            {
                SceneName = "104",
                UnitDatas = TargetPlayerDeck.player_unit.ToArray().Select(x => new UnitData(x))
            }
        };

        // The limit is set after the waves and before the screen change starts, so the game screen
        // sees it.
        BattleManager.LimitTime = 180;
        ProgressLoading.Process(ScreenManager.Instance.SetAsync(ScreenState.Game));
    }

    /// <summary>
    /// 리플레이 확인
    /// </summary>
    /// <returns>리플레이 상태 리턴</returns>
    public bool IsPvPReplay()
    {
        // Both conditions must hold, because IsReplay can still be true from an earlier PvP
        // session after the mode changes.
        if (BattleManager.BattleMode == BattleManager.BattleModeType.PvP && IsReplay == true)
        {
            return true;
        }
        return false;
    }
}
