/*
 * Tracks tutorial progress as two Phase values and drives the screens, scripted battle data and
 * server calls for each step. BattleProcess reads CUR_TutorialPhase and either builds the opening
 * battle and switches to the game screen or goes to the my-page screen. NextPhase reads
 * NEXT_TutorialPhase to choose which APIRequest coroutine runs under TransparentLoading.
 * SetNextPhase sends the phase just passed as a tracking event and moves NEXT_TutorialPhase one
 * enum member forward, so the enum's declaration order is the tutorial order. TutorialDeckSetting
 * builds a local deck and quest-start record for the tutorial quests, using the unit stored
 * through SetTutorialGachaUnit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = System.Object;

// 튜토리얼 수행 상태 Process
public class TutorialDataProcess : MonoSingleton<TutorialDataProcess>
{
    // 튜토리얼 진행상태 관련 Phase Enum   ///// 하단에 Convert Stage Phase는 Enum 다음에 넣어주세요 에러 방지입니다///
    public Phase CUR_TutorialPhase;
    /// <summary>
    /// The phase to move to. NextPhase, TutorialDeckSetting and SetNextPhase all branch on it, and
    /// SetNextPhase is the only method here that changes it.
    /// </summary>
    public Phase NEXT_TutorialPhase;

    public List<GachaData> GachaDataList;

    // 튜토리얼 진행중 가챠에서 뽑은 참전 유닛
    private PlayerUnit tutorialGachaUnit;
    
    // 부대편성이 되었는지 체크하기 위한 동료 리스트
    public List<Unit_AcceptProposalData> tutorialCurrentProposalData;


    /// <summary>
    /// The members are consecutive from complete = 0, and SetNextPhase steps through them with +1
    /// and -1. Inserting or reordering members therefore changes which phase follows which and
    /// which event name is sent.
    /// </summary>
    public enum Phase
    {
        complete,
        opening,
        opening_point1,
        opening_point2,
        opening_point3,
        talk_start,
        download_phase,
        playername,
        inspection_scenario,
        inspection_fealtyup,
        facility_scenario,
        facility_create,
        quest_first_scenario,
        quest_first_victory,
        gacha_scenario,
        gacha_execute,
        quest_second_scenario,
        quest_second_arrange,
        quest_second_victory,
        fragment_scenario,
        fragment_detail,
        end_scenario,
        notice,
        tutorial_end
        
    }

    /// <summary>
    /// Read-only view. The unit is assigned through SetTutorialGachaUnit and placed into decks by
    /// TutorialDeckSetting.
    /// </summary>
    public PlayerUnit TutorialGachaUnit
    {
        get { return tutorialGachaUnit; }
    }

    public void SetTutorialGachaUnit(PlayerUnit unit)
    {
        tutorialGachaUnit = unit;
    }

    // Stage Phase Progress Method
    public IEnumerator BattleProcess()
    {
        Debug.Log("Tutorial Phase:" + CUR_TutorialPhase);
        // Waits until the end of the current frame before building battle data or changing screen.
        yield return new WaitForEndOfFrame();
        // complete and tutorial_end have no case, so for them the coroutine ends without changing
        // screen.
        switch (CUR_TutorialPhase)
        {
            case Phase.opening:
            case Phase.opening_point1:
            case Phase.opening_point2:
            case Phase.opening_point3:
            case Phase.talk_start:
            case Phase.download_phase:
                // All six opening phases share one scripted battle: a fixed three-unit player
                // party and three enemy waves are written into BattleManager's static data before
                // the switch to the game screen.
                BattleManager.BattleMode = BattleManager.BattleModeType.Tutorial_Opening;

                #region PC Unit Setting
                // PC 유닛 설정
                var playerDeck = new PlayerDeck();
                playerDeck.player_unit = new PlayerDeckUnitList();
                playerDeck.player_unit.player_unit_id_1 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_1.id = 1;
                playerDeck.player_unit.player_unit_id_1.unit_id = 6;
                playerDeck.player_unit.player_unit_id_1.level = 50;
                playerDeck.player_unit.player_unit_id_2 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_2.id = 2;
                playerDeck.player_unit.player_unit_id_2.unit_id = 8;
                playerDeck.player_unit.player_unit_id_2.level = 50;
                playerDeck.player_unit.player_unit_id_3 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_3.id = 3;
                playerDeck.player_unit.player_unit_id_3.unit_id = 7;
                playerDeck.player_unit.player_unit_id_3.level = 50;
                // Slots 4 and 5 are set to null, so the player party holds three units.
                playerDeck.player_unit.player_unit_id_4 = null;
                playerDeck.player_unit.player_unit_id_5 = null;


                // ToArray runs now, but Select is lazy, so the UnitData objects are created only
                // when PlayerUnitDatas is enumerated.
                BattleManager.PlayerUnitDatas = playerDeck.player_unit.ToArray().Select(x => new UnitData(x));
                #endregion

                #region Enemy Unit Setting
                // 튜토리얼 적 설정
                playerDeck = new PlayerDeck();
                // playerDeck is reassigned for each wave, but each wave keeps its own units: a new
                // PlayerDeck and PlayerDeckUnitList are made before filling, and ToArray has
                // already copied the previous slots into an array.
                playerDeck.player_unit = new PlayerDeckUnitList();
                playerDeck.player_unit.player_unit_id_1 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_1.id = 4;
                playerDeck.player_unit.player_unit_id_1.unit_id = 3;
                playerDeck.player_unit.player_unit_id_1.level = 50;
                playerDeck.player_unit.player_unit_id_2 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_2.id = 5;
                playerDeck.player_unit.player_unit_id_2.unit_id = 26;
                playerDeck.player_unit.player_unit_id_2.level = 30;
                playerDeck.player_unit.player_unit_id_3= new PlayerUnit();
                playerDeck.player_unit.player_unit_id_3.id = 6;
                playerDeck.player_unit.player_unit_id_3.unit_id = 26;
                playerDeck.player_unit.player_unit_id_3.level = 30;
                playerDeck.player_unit.player_unit_id_4 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_4.id = 7;
                playerDeck.player_unit.player_unit_id_4.unit_id = 26;
                playerDeck.player_unit.player_unit_id_4.level = 30;
                playerDeck.player_unit.player_unit_id_5 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_5.id = 8;
                playerDeck.player_unit.player_unit_id_5.unit_id = 26;
                playerDeck.player_unit.player_unit_id_5.level = 30;

                // A new list replaces any earlier waves, and the three waves are appended in the
                // order they are built here.
                BattleManager.EnemyWaveDatas = new List<BattleManager.WaveData>();
                BattleManager.EnemyWaveDatas.Add(new BattleManager.WaveData
                {
                    SceneName = "197",
                    UnitDatas = playerDeck.player_unit.ToArray().Select(x => new UnitData(x)),
                });
                
              
                playerDeck = new PlayerDeck();
                playerDeck.player_unit = new PlayerDeckUnitList();
                playerDeck.player_unit.player_unit_id_1 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_1.id = 5;
                playerDeck.player_unit.player_unit_id_1.unit_id = 4;
                playerDeck.player_unit.player_unit_id_1.level = 50;
                playerDeck.player_unit.player_unit_id_2 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_2.id = 5;
                playerDeck.player_unit.player_unit_id_2.unit_id = 25;
                playerDeck.player_unit.player_unit_id_2.level = 30;
                playerDeck.player_unit.player_unit_id_3 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_3.id = 6;
                playerDeck.player_unit.player_unit_id_3.unit_id = 25;
                playerDeck.player_unit.player_unit_id_3.level = 30;
                playerDeck.player_unit.player_unit_id_4 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_4.id = 7;
                playerDeck.player_unit.player_unit_id_4.unit_id = 25;
                playerDeck.player_unit.player_unit_id_4.level = 30;
                playerDeck.player_unit.player_unit_id_5 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_5.id = 8;
                playerDeck.player_unit.player_unit_id_5.unit_id = 25;
                playerDeck.player_unit.player_unit_id_5.level = 30;

                BattleManager.EnemyWaveDatas.Add(new BattleManager.WaveData
                {
                    SceneName = "197",
                    UnitDatas = playerDeck.player_unit.ToArray().Select(x => new UnitData(x)),
                });
                
                playerDeck = new PlayerDeck();
                playerDeck.player_unit = new PlayerDeckUnitList();
                playerDeck.player_unit.player_unit_id_1 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_1.id = 6;
                playerDeck.player_unit.player_unit_id_1.unit_id = 2;
                playerDeck.player_unit.player_unit_id_1.level = 50;
                playerDeck.player_unit.player_unit_id_2 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_2.id = 7;
                playerDeck.player_unit.player_unit_id_2.unit_id = 3;
                playerDeck.player_unit.player_unit_id_2.level = 50;
                playerDeck.player_unit.player_unit_id_3 = new PlayerUnit();
                playerDeck.player_unit.player_unit_id_3.id = 8;
                playerDeck.player_unit.player_unit_id_3.unit_id = 4;
                playerDeck.player_unit.player_unit_id_3.level = 50;
                playerDeck.player_unit.player_unit_id_4 = null;
                playerDeck.player_unit.player_unit_id_5 = null;

                BattleManager.EnemyWaveDatas.Add(new BattleManager.WaveData
                {
                    SceneName = "197",
                    UnitDatas = playerDeck.player_unit.ToArray().Select(x => new UnitData(x)),
                });
                #endregion
                // The screen change comes only after the player and enemy data are in place.
                ScreenManager.Instance.Set(ScreenState.Game);
                break;
            // Every phase from playername through notice returns to the my-page screen with no
            // battle setup.
            case Phase.playername:
            case Phase.inspection_scenario:
            case Phase.inspection_fealtyup:
            case Phase.facility_scenario:
            case Phase.facility_create:
            case Phase.quest_first_scenario:
            case Phase.quest_first_victory:
            case Phase.gacha_scenario:
            case Phase.gacha_execute:
            case Phase.quest_second_scenario:
            case Phase.quest_second_arrange:
            case Phase.quest_second_victory:
            case Phase.fragment_scenario:
            case Phase.fragment_detail:
            case Phase.end_scenario:
            case Phase.notice:
                // 임시로 기존 마이페이지로 이동 
                ScreenManager.Instance.Set(ScreenState.MyPage);
                break;
        }
    }

    // Next Phase Setting // 여기서 서버 호출로 저수 업데이트
    public void NextPhase(string value = "", WorldActor actor = null)
    {
        // Chooses the server call from NEXT_TutorialPhase. Scenario-style phases fetch tutorial
        // data, and three phases use their own fetch variants. inspection_fealtyup, the two
        // second-quest phases and tutorial_end send a set call with an empty string, playername
        // sends the caller's value, and facility_create passes the actor. Each call runs through
        // TransparentLoading.Process with true. complete, quest_first_victory and gacha_execute
        // have no case, so nothing is called for them.
        switch (NEXT_TutorialPhase)
        {
            case Phase.opening:
            case Phase.opening_point1:
            case Phase.opening_point2:
            case Phase.opening_point3:
            case Phase.talk_start:
            case Phase.download_phase:
            case Phase.inspection_scenario:
            case Phase.facility_scenario:
            case Phase.gacha_scenario:
            case Phase.fragment_scenario:
            case Phase.end_scenario:
            case Phase.notice:
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialGetData());
                break;

            case Phase.quest_second_scenario:
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialGetData_QuestSecondScenario());
                break;

            case Phase.quest_first_scenario:
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialGetData_QuestFirstScenario());
                break;

            case Phase.fragment_detail:
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialGetData_Fragment_detail());
                break;

            case Phase.inspection_fealtyup://deck insert process
            case Phase.quest_second_arrange:
            case Phase.quest_second_victory://전투 결과 끝난 이후
            case Phase.tutorial_end:
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialSetData(string.Empty));
                break;
            case Phase.playername:
                // value is only used in this branch. For example, calling NextPhase(name) while
                // NEXT_TutorialPhase is playername sends that name.
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialSetData(value));
                break;

            case Phase.facility_create:
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coTutorialSetData_FacilityCreate(actor));
                break;
        };
    }

    // Deck Setting // 롱타임퀘스트 OK -- 단기퀘스트 0
    public void TutorialDeckSetting(int deck_type)
    {
        // 2번째 퀘스트 부대 편성이 되어있을 경우
        var isShortTerm = (NEXT_TutorialPhase == Phase.quest_second_arrange ||
                           NEXT_TutorialPhase == Phase.quest_second_victory ||
                           NEXT_TutorialPhase == Phase.quest_second_scenario);
        
        #region 부대 설정 (가상 부대설정 후에 AccountManager에 해당 하는 부대 셋팅)
        // isShortTerm is true only for the three second-quest phases, and it decides below whether
        // the gacha unit is also registered as a character.
        var deckData = new PlayerDeck();
        deckData.deck_type = deck_type;
        deckData.id = 1;
        deckData.player_id = MonoSingleton<AccountManager>.Instance.UserID;
        deckData.player_unit_id_1 = 1;
        // Only at quest_second_victory does the deck get a second slot id. In every other phase,
        // slot 2 is left unset.
        if(NEXT_TutorialPhase == Phase.quest_second_victory)
            deckData.player_unit_id_2 = 2;

        deckData.player_unit = new PlayerDeckUnitList();
        deckData.player_unit.player_unit_id_1 = new PlayerUnit();
        deckData.player_unit.player_unit_id_1.id = 1;
        deckData.player_unit.player_unit_id_1.level = 1;
        deckData.player_unit.player_unit_id_1.unit_id = 2;

        // At quest_second_victory, slot 1 is raised to level 2 and slot 2 holds the stored gacha
        // unit itself, the same object and not a copy.
        if(NEXT_TutorialPhase == Phase.quest_second_victory)
        {
            deckData.player_unit.player_unit_id_1.level = 2;
            deckData.player_unit.player_unit_id_2 = tutorialGachaUnit;
        }

        // 현재 생성한 PlayerDeck bank 설정
        MonoSingleton<AccountManager>.Instance.SetPlayerDeck(deck_type, deckData);

        // Current Quest Progress
        var startData = new QuestStartData();
        // A fresh QuestStartData with an empty drop list replaces the current quest start, so
        // drops from an earlier quest are not carried into this one.
        startData.playerQuestInfo = new PlayerQuestInfo();
        startData.playerQuestInfo.drop = new List<DropItem>();
        MonoSingleton<QuestDataProcess>.Instance.CurrentQuestStart = startData;


        if (isShortTerm)
        {
            // For the second-quest phases, the gacha unit is added or refreshed before the slot-1
            // unit. In other phases, only the slot-1 unit is registered.
            MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(tutorialGachaUnit);
        }
        MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(deckData.player_unit.player_unit_id_1);
        #endregion

    }
    

    /// <summary>
    /// Does nothing when tutorial_status is 0. Otherwise it names the phase just before
    /// NEXT_TutorialPhase, sends that name as a tracking event, and advances NEXT_TutorialPhase.
    /// For example, with NEXT at playername, (Phase)(playername - 1) is download_phase, so
    /// ADJUST_TOKEN_DOWNLOAD_PHASE is sent and NEXT becomes inspection_scenario.
    /// </summary>
    public void SetNextPhase()
    {
        if (MonoSingleton<AccountManager>.Instance.MyPageData.tutorial_status == 0)
            return;

        string phase = string.Empty;
        // When NEXT is complete or opening, the previous value is -1 or complete, which match no
        // case, so phase stays empty and no event is sent.
        switch ((Phase)((int)NEXT_TutorialPhase - 1))
        {
            case Phase.opening:
                phase = "ADJUST_TOKEN_OPENING"; break;
            case Phase.opening_point1:
                phase = "ADJUST_TOKEN_OPENING_POINT1"; break;
            case Phase.opening_point2:
                phase = "ADJUST_TOKEN_OPENING_POINT2"; break;
            case Phase.opening_point3:
                phase = "ADJUST_TOKEN_OPENING_POINT3"; break;
            case Phase.talk_start:
                phase = "ADJUST_TOKEN_TALK_START"; break;
            case Phase.download_phase:
                phase = "ADJUST_TOKEN_DOWNLOAD_PHASE"; break;
            case Phase.playername:
                phase = "ADJUST_TOKEN_PLAYERNAME"; break;
            case Phase.inspection_scenario:
                phase = "ADJUST_TOKEN_INSPECTION_SCENARIO"; break;
            case Phase.inspection_fealtyup:
                phase = "ADJUST_TOKEN_INSPECTION_FEALTYUP"; break;
            case Phase.facility_scenario:
                phase = "ADJUST_TOKEN_FACILITY_SCENARIO"; break;
            case Phase.facility_create:
                phase = "ADJUST_TOKEN_FACILITY_CREATE"; break;
            case Phase.quest_first_scenario:
                phase = "ADJUST_TOKEN_QUEST_FIRST_SCENARIO"; break;
            case Phase.quest_first_victory:
                phase = "ADJUST_TOKEN_QUEST_FIRST_VICTORY"; break;
            case Phase.gacha_scenario:
                phase = "ADJUST_TOKEN_GACHA_SCENARIO"; break;
            case Phase.gacha_execute:
                phase = "ADJUST_TOKEN_GACHA_EXECUTE"; break;
            case Phase.quest_second_scenario:
                phase = "ADJUST_TOKEN_QUEST_SECOND_SCENARIO"; break;
            case Phase.quest_second_arrange:
                phase = "ADJUST_TOKEN_QUEST_SECOND_ARRANGE"; break;
            case Phase.quest_second_victory:
                phase = "ADJUST_TOKEN_QUEST_SECOND_VICTORY"; break;
            case Phase.fragment_scenario:
                phase = "ADJUST_TOKEN_FRAGMENT_SCENARIO"; break;
            case Phase.fragment_detail:
                phase = "ADJUST_TOKEN_FRAGMENT_DETAIL"; break;
            case Phase.end_scenario:
                phase = "ADJUST_TOKEN_END_SCENARIO"; break;
            case Phase.notice:
                phase = "ADJUST_TOKEN_NOTICE"; break;
            case Phase.tutorial_end:
                phase = "ADJUST_TOKEN_TUTORIAL_END"; break;
        }
        if (phase.Length > 0)
        {
            var adjustEvent = new com.adjust.sdk.AdjustEvent(phase);
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
        }
        // tutorial_end wraps to complete, and every other value moves one member forward, so
        // complete itself moves on to opening.
        if (NEXT_TutorialPhase != Phase.tutorial_end)
        {
            NEXT_TutorialPhase += 1;
        }
        else
        {
            NEXT_TutorialPhase = Phase.complete;
        }
    }

    // 튜토리얼 퀘스트 2로 받는 클래스
    public PlayerUnit GetFragmentUnit()
    {
        // Builds a new unit on each call from fixed values, and only player_id is taken from other
        // state.
        PlayerUnit playerUnit = new PlayerUnit();

        playerUnit.id = 1;
        playerUnit.player_id = MonoSingleton<AccountManager>.Instance.UserID;
        playerUnit.level = 1;
        playerUnit.unit_id = 34;
        playerUnit.class_id = 2;
        playerUnit.grade = 2;
        playerUnit.sub_grade = 1;

        return playerUnit;
    }
}
