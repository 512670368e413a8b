/*
 * Makes characters wander a NavMesh on the my-page world map and react to clicks, holds and
 * scripted loyalty scenes; also holds a clickable grid cell and an inspection record. A WorldActor
 * needs the Initialize coroutine to finish (model, click collider, floating icon, MyPage
 * callbacks) before Begin attaches the NavMeshAgent and enters Wait. ChangeState runs the old
 * state's exit, stores the new state and runs its enter, and Update runs the current state's
 * update each frame. Wait and Move alternate on random timers, while the loyalty states share
 * fowardDir and keyMotionStarted with the coSetDir coroutine.
 */
using System;
using UniRx;
using UniRx.Triggers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WorldActor : MonoBehaviour
{
    /// <summary>
    /// 표현할 대사
    /// </summary>
    private master_unit_proposalRow currentProposal;
    /// <summary>
    /// 표현할 대사 데이터
    /// </summary>
    private Unit_AcceptProposalData currentProposalData;
    /// <summary>
    /// 충성도 연출 진입 시간
    /// </summary>
    private float enterTime;

    /// <summary>
    /// Absolute deadline on the realtimeSinceStartup clock, set 3 to 6 seconds ahead by
    /// OnEnter_Idle.
    /// </summary>
    private float fNextActionTime;
    /// <summary>
    /// Seconds left in Move, counted down with the scaled Time.deltaTime.
    /// </summary>
    private float moveTime;
    /// <summary>
    /// Seconds left in Wait, counted down the same way; reaching zero or below picks a new
    /// destination.
    /// </summary>
    private float waitTime;
    /// <summary>
    /// Set by coSetDir only after it starts Key_Motion, so the CommandReady updates do not mistake
    /// the idle animation before it for the end of the motion.
    /// </summary>
    private bool keyMotionStarted;
    /// <summary>
    /// 캐릭터 오브젝트
    /// </summary>
    public GameObject CharObj;
    /// <summary>
    /// 캐릭터 정보
    /// </summary>
    public WorldCharData WorldCharData;

    /// <summary>
    /// Current AI state; only ChangeState writes it, and Update dispatches on it each frame.
    /// </summary>
    private WorldAIState state;
    /// <summary>
    /// Added and loaded in Initialize; ChangeState and the loyalty updates call Play on it, and
    /// IsPlaying turning false marks the end of Key_Motion.
    /// </summary>
    private Actor actor;
    /// <summary>
    /// Added or reused in Begin, so every state handler that stops or steers movement needs Begin
    /// to have run first.
    /// </summary>
    private NavMeshAgent navMeshAgent;

    /// <summary>
    /// 소환의뢰 콜백
    /// </summary>
    private System.Action<WorldActor> requestCB;

    /// <summary>
    /// Assigned to MyPage handlers in Initialize and called without a null check in OnActorPressed.
    /// </summary>
    private System.Action<WorldActor> infoCB;
    private System.Action<WorldActor> fealtyCB;

    /// <summary>
    /// Stay null until their setters run; OnActorPressed checks them for null before calling.
    /// </summary>
    private System.Action<WorldActor> tutorialFealtyCB;
    private System.Action<WorldActor> tutorialRequestCB;

    /// <summary>
    /// Set to InspectionControll's targeting handler in Initialize; OnInspection passes it an
    /// InspectionData for each fealty hold.
    /// </summary>
    private System.Action<InspectionData> inspectionCB;

    /// <summary>
    /// 캐릭터 말풍선 오브젝트
    /// </summary>
    private GameObject iconObject;
    /// <summary>
    /// 캐릭터 말풍선 컴포넌트
    /// </summary>
    private WorldFloatingIcon worldIcon;
    /// <summary>
    /// Capsule that receives clicks and holds; Update swaps its radius depending on whether
    /// inspection is playing.
    /// </summary>
    private CapsuleCollider collider;

    #region 충성도
    /// <summary>
    /// Horizontal unit vector from the character toward the camera, computed when entering Fealty,
    /// Request or a CommandReady state and used by their updates as the LookRotation target.
    /// </summary>
    private Vector3 fowardDir = Vector3.zero;   // 회전할 방향
    private Quaternion qtRot = Quaternion.identity; // 회전 계산용
    private Quaternion interpolate = Quaternion.identity;   // 회전 보간용
    #endregion

    /// <summary>
    /// Must be called before entering CommandReady, since OnEnter_CommandReady reads
    /// currentProposalData.id.
    /// </summary>
    public void SetUnitProposalData(Unit_AcceptProposalData data)
    {
        currentProposalData = data;
    }

    public void SetTutorialUnitProposalData(List<Unit_AcceptProposalData> data)
    {
        // Only the first entry drives this actor's loyalty scene, so an empty list throws
        // ArgumentOutOfRangeException here; the whole list goes to TutorialDataProcess.
        currentProposalData = data[0];

        MonoSingleton<TutorialDataProcess>.Instance.tutorialCurrentProposalData = data;
    }

    public Unit_AcceptProposalData GetUnitProposalData()
    {
        return currentProposalData;
    }

    #region 충성도 연출 관련
    /// <summary>
    /// 충성도 시작
    /// </summary>
    private void OnEnter_CommandReady()
    {
        // Entry to the loyalty scene: locks out all UI except this object's input, freezes the
        // agent, hides the icon and MyPage unit UI, shows the proposal line and starts coSetDir.
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("loyality_up", 0f);

        // Uses the unscaled realtime clock, so Time.timeScale does not affect the recorded entry
        // time.
        enterTime = Time.realtimeSinceStartup;

        // Blocking all UI while routing exclusive input to this object keeps other taps out of the
        // scene; OnUpdate_CommandReady lifts the block before the dialogue script opens and
        // EndScriptCallback sets it again.
        MonoSingletonDontDestroyed<GD>.Instance.SetBlockAllUI(true);
        MonoSingletonDontDestroyed<GD>.Instance.goExclusiveInputObject = this.gameObject;  // 자기 자신의 것만 인풋 받기

        // 초기 진입 시 멈춰있기, 방향 설정
        navMeshAgent.isStopped = true;
        worldIcon.VisibleIcon(false);

        var getScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
        if (getScreen != null)
        {
            getScreen.SetActiveMyUnitUI(false);
        }

        // 해당 캐릭터 더블 클릭
        currentProposal = Singleton<TableManager>.Instance.unit_proposalList.GetRow(currentProposalData.id);

        // When the proposal table has no row for the id, no line or voice plays and the update
        // later skips the dialogue script, but coSetDir still runs the turn and key motion.
        if (currentProposal != null)
        {
            // 대사 나오기
            worldIcon.SetTextBox(true, this.currentProposal.character_speak);
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play(currentProposal.character_speak_voice, 0f);
        }

        StartCoroutine(coSetDir());
    }

    /// <summary>
    /// 충성도 종료
    /// </summary>
    private void OnExit_CommandReady()
    {
        // Gives camera control back to WorldMapCameraProcess after coSetDir focused it on this
        // character.
        WorldMapCameraProcess.Instance.ReleaseFocusObject();
        worldIcon.SetTextBox(false, string.Empty);
    }

    /// <summary>
    /// 충성도 연출
    /// </summary>
    private void OnUpdate_CommandReady()
    {
        // Lerp하게 lookat 업데이트
        qtRot = Quaternion.LookRotation(fowardDir);
        // Slerp clamps t to 1, so with t = deltaTime * 20 the turn covers about a third of the
        // remaining angle per frame at 60 fps (0.0167 * 20 ≈ 0.33) and snaps fully when a frame
        // takes 0.05 seconds or more.
        interpolate = Quaternion.Slerp(this.transform.rotation, qtRot, Time.deltaTime * 20f);
        this.transform.rotation = interpolate;

        // The actor stops playing after the Key_Motion started by coSetDir finishes. This branch
        // then runs once for that Key_Motion.
        if (keyMotionStarted && this.actor.IsPlaying == false)
        {
            // Cleared first so the branch below starts the script only once per key motion.
            keyMotionStarted = false;
            this.actor.Play(Actor.AnimationType.BattleIdle);

            if (currentProposal != null)
            {
                worldIcon.SetTextBox(false, string.Empty);
                // 대사 나오기
                // 캐릭터의 대사를 출력합니다.
                if (!string.IsNullOrEmpty(currentProposal.character_introduction))
                {
                    // The UI block is lifted and inspection released so the dialogue popup can
                    // take input; EndScriptCallback restores the block when the script ends.
                    MonoSingletonDontDestroyed<GD>.Instance.SetBlockAllUI(false);
                    InspectionControll.Instance.setRelease();

                    // When character_introduction is empty no script starts and EndScriptCallback
                    // is not reached.
                    StartCoroutine(UIPopup_Textbox.LoadFromFileAsync(currentProposal.character_introduction, null, EndScriptCallback));
                }
            }
        }
    }

    /// <summary>
    /// 충성도 연출 시 카메라 자연스럽게 하기 위한 코루틴
    /// </summary>
    /// <returns></returns>
    private IEnumerator coSetDir()
    {
        // Reset so the update's check waits for this run's Key_Motion rather than a flag left from
        // an earlier run.
        keyMotionStarted = false;
        // The camera position is captured once, before the waits, and both direction calculations
        // below use it with heights flattened to zero so the character only turns about the
        // vertical axis.
        Vector3 camPos = WorldMapCameraProcess.Instance.MainCamera.transform.position;
        camPos.y = 0.0f;
        Vector3 charPos = this.transform.position;
        charPos.y = 0.0f;

        fowardDir = (camPos - charPos).normalized;

        this.gameObject.transform.rotation = Quaternion.Euler(fowardDir);

        yield return new WaitForEndOfFrame();     // 1프레임 동안 멈추기
        // 카메라 캐릭터에게로 가도록
        WorldMapCameraProcess.Instance.SetFocusObject(this.gameObject,
            WorldMapCameraProcess.FocusType.close,
            WorldMapCameraProcess.FocusActionType.lookat);

        // Half a second before the key motion; during it the update keeps turning the character
        // toward fowardDir.
        yield return new WaitForSeconds(0.5f);   // 연기가 자연스럽게 위해 잠시

        fowardDir = (camPos - charPos).normalized;
        this.gameObject.transform.rotation = Quaternion.Euler(fowardDir);

        // Setting the flag after Play hands the follow-up to whichever CommandReady update is
        // active.
        this.actor.Play(Actor.AnimationType.Key_Motion);
        keyMotionStarted = true;

    }

    /// <summary>
    /// 연출 후 팝업 초기화화
    /// </summary>
    private void EndScriptCallback()
    {
        // Runs when the dialogue script closes: re-blocks UI with exclusive input to this object,
        // opens the request flow if the icon shows a request, and restores the MyPage header and
        // BGM.
        MonoSingletonDontDestroyed<GD>.Instance.SetBlockAllUI(true);
        MonoSingletonDontDestroyed<GD>.Instance.goExclusiveInputObject = this.gameObject;  // 자기 자신의 것만 인풋 받기

        if (worldIcon.State == WorldActorIcon.request)
        {
            requestCB(this);
        }

        MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.MyPage);
        MonoSingletonDontDestroyed<ScreenManager>.Instance.PlayScreenBGM(ScreenState.MyPage);
    }
    #endregion

    #region 튜토리얼용 충성도 연출 관련
    /// <summary>
    /// 충성도 시작(튜토리얼)
    /// </summary>
    private void OnEnter_CommandReady_Tutorial()
    {
        // Tutorial version of the loyalty entry: it hides the tutorial talk bubble and the
        // header's tutorial background, and unlike OnEnter_CommandReady it does not block UI
        // input.
        SetTutorialTalk(false);
        MonoSingletonDontDestroyed<SoundManager>.Instance.Play("loyality_up", 0f);
        MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero, 300f, 300f);

        enterTime = Time.realtimeSinceStartup;

        // 초기 진입 시 멈춰있기, 방향 설정
        navMeshAgent.isStopped = true;
        worldIcon.VisibleIcon(false);

        var getScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
        if (getScreen != null)
        {
            getScreen.SetActiveMyUnitUI(false);
        }

        // 해당 캐릭터 더블 클릭
        currentProposal = Singleton<TableManager>.Instance.unit_proposalList.GetRow(currentProposalData.id);

        if (currentProposal != null)
        {
            // 대사 나오기
            worldIcon.SetTextBox(true, this.currentProposal.character_speak);
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play(currentProposal.character_speak_voice, 0f);
        }

        StartCoroutine(coSetDir());
    }

    /// <summary>
    /// 충성도 종료(튜토리얼)
    /// </summary>
    private void OnExit_CommandReady_Tutorial()
    {
        WorldMapCameraProcess.Instance.ReleaseFocusObject();
        worldIcon.SetTextBox(false, string.Empty);
    }

    /// <summary>
    /// 충성도 연출(튜토리얼)
    /// </summary>
    private void OnUpdate_CommandReady_Tutorial()
    {
        // Lerp하게 lookat 업데이트
        qtRot = Quaternion.LookRotation(fowardDir);
        interpolate = Quaternion.Slerp(this.transform.rotation, qtRot, Time.deltaTime * 20f);
        this.transform.rotation = interpolate;

        // Same key-motion end check as OnUpdate_CommandReady, but when a proposal row exists it
        // loads a fixed tutorial script whose end goes to
        // MyPageScreen.EndRequestTutorialScriptCallback, so MyPageScreen must be registered with
        // ScreenManager here.
        if (keyMotionStarted && this.actor.IsPlaying == false)
        {
            keyMotionStarted = false;
            this.actor.Play(Actor.AnimationType.BattleIdle);

            if (currentProposal != null)
            {
                worldIcon.SetTextBox(false, string.Empty);
                // 대사 나오기

                MyPageScreen myPage = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();

                StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_start_05", null, myPage.EndRequestTutorialScriptCallback));
            }
        }
    }
    #endregion

    #region ActorFealty
    void OnEnter_Fealty()
    {
        // Stops the agent, faces the camera and shows the empty fealty text box; ChangeState plays
        // Key_Motion, and OnUpdate_Fealty returns to Wait once the actor stops playing.
        navMeshAgent.isStopped = true;

        Vector3 camPos = WorldMapCameraProcess.Instance.MainCamera.transform.position;
        camPos.y = 0.0f;
        var charPos = this.transform.position;
        charPos.y = 0.0f;
        fowardDir = (camPos - charPos).normalized;
        SetIconState(WorldActorIcon.none);
        SetTextBox(true, string.Empty);
    }

    void OnExit_Fealty()
    {
        SetTextBox(false, string.Empty);
    }

    void OnUpdate_Fealty()
    {
        qtRot = Quaternion.LookRotation(fowardDir);
        interpolate = Quaternion.Slerp(this.transform.rotation, qtRot, Time.deltaTime * 20f);
        this.transform.rotation = interpolate;

        // Leaving for Wait also runs OnExit_Fealty, which hides the text box.
        if (this.actor.IsPlaying == false) ChangeState(WorldAIState.Wait);
    }
    #endregion

    #region ActorIdle
    enum IdleState
    {
        wait,
        move
    }

    public void OnEnter_Idle()
    {
        // Uses the unscaled realtime clock, unlike Wait and Move which count scaled deltaTime;
        // entering at 100 s gives a deadline between 103 and 106 s.
        fNextActionTime = Time.realtimeSinceStartup + UnityEngine.Random.Range(3.0f, 6.0f);
    }

    public void OnExit_Idle()
    {

    }

    public void OnUpdate_Idle()
    {
        if (fNextActionTime < Time.realtimeSinceStartup)
        {
        }
    }

    private void OnEnter_Move()
    {
        // Unity's float Random.Range includes both ends, so a move lasts 1.5 to 2.5 seconds at
        // most.
        moveTime = UnityEngine.Random.Range(1.5f, 2.5f);
    }

    private void OnExit_Move()
    {

    }

    private void OnUpdate_Move()
    {
        moveTime -= Time.deltaTime;

        // Move ends on timeout or on arrival within stoppingDistance (0.1 from Begin); the agent
        // is stopped before switching so Wait starts stationary.
        if (moveTime <= 0 || navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
        {
            navMeshAgent.isStopped = true;
            ChangeState(WorldAIState.Wait);
        }
    }
    #endregion

    #region Ready
    private void OnEnter_Ready()
    {
        // Hides the icon and warps the agent to a fixed x and z while keeping its current height;
        // Warp moves it without pathing.
        worldIcon.VisibleIcon(false);
        Vector3 temp = gameObject.transform.position;
        navMeshAgent.Warp(new Vector3(-10f, temp.y, 134f));
    }
    private void OnExit_Ready()
    {

    }

    private void OnUpdate_Ready()
    {

    }
    #endregion

    #region Request
    void OnEnter_Request()
    {
        // Turns the character toward the camera and clears the icon; ChangeState plays Key_Motion,
        // and OnUpdate_Request takes one slerp step and switches to Wait on its first frame.
        navMeshAgent.isStopped = true;

        Vector3 camPos = WorldMapCameraProcess.Instance.MainCamera.transform.position;
        camPos.y = 0.0f;
        var charPos = this.transform.position;
        charPos.y = 0.0f;
        fowardDir = (camPos - charPos).normalized;
        SetIconState(WorldActorIcon.none);
    }

    void OnExit_Request()
    {
    }
    void OnUpdate_Request()
    {
        qtRot = Quaternion.LookRotation(fowardDir);
        interpolate = Quaternion.Slerp(this.transform.rotation, qtRot, Time.deltaTime * 20f);
        this.transform.rotation = interpolate;

        ChangeState(WorldAIState.Wait);
    }
    #endregion

    #region ActorWait
    private void OnEnter_Wait()
    {
        // Picks a 4 to 8 second pause; Begin enters this state first.
        waitTime = UnityEngine.Random.Range(4.0f, 8.0f);
        navMeshAgent.isStopped = true;
    }

    private void OnExit_Wait()
    {

    }

    private void OnUpdate_Wait()
    {
        waitTime -= Time.deltaTime;

        if (waitTime <= 0)
        {
            // The destination comes from WorldCharManager's NavMeshRandom, and the agent resumes
            // before Move starts its timer.
            navMeshAgent.destination = MonoSingleton<WorldCharManager>.Instance.NavMeshRandom.GetPoint();
            navMeshAgent.isStopped = false;
            ChangeState(WorldAIState.Move);
        }
    }
    #endregion

    #region WorldActor

    public WorldAIState State
    {
        get { return state; }
    }
    #endregion

    #region WorldFloatingIcon
    public WorldFloatingIcon WorldFloatingIcon
    {
        get
        {
            return worldIcon;
        }
    }

    public WorldActorIcon IconState
    {
        get
        {
            // Reads from worldIcon, so it needs Initialize to have found the WorldFloatingIcon
            // component.
            return worldIcon.State;
        }
    }
    #endregion

    /// <summary>
    /// 초기화
    /// </summary>
    public IEnumerator Initialize(WorldCharData charData)
    {
        // The caller must run this coroutine to completion before Begin, because ChangeState plays
        // animations on actor and the handlers use worldIcon; the resource row is looked up by
        // WorldCharData.UnitIndex.
        WorldCharData = charData;

        var unitResource = Singleton<TableManager>.Instance.unit_rscList.GetRow(WorldCharData.UnitIndex);
        actor = gameObject.AddComponent<Actor>();
        // Waits for the model to load before scaling it and setting up input.
        yield return actor.LoadAsync(unitResource, 0, 0.001f);
        actor.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);

        #region 클릭 상호작용
        InitInteraction();
        #endregion

        #region 아이콘
        var myPage = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();

        // The icon comes from InstanceManager and goes back to it in ReleaseChar; if it or its
        // component is missing, worldIcon stays null.
        iconObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/WorldFloatingIcon");
        if (iconObject != null)
        {
            worldIcon = iconObject.GetComponent<WorldFloatingIcon>();

            GlobalUtils.SetParentUI(iconObject, myPage.goFloat);    // 부모 설정
            if (worldIcon != null)
            {
                worldIcon.SetActor(this);
            }
        }
        #endregion

        // These handlers overwrite any callback set earlier, so SetRequestCallback only sticks
        // when called after Initialize; myPage must exist here since its members are read without
        // a check.
        infoCB = myPage.OnActorInfo;
        fealtyCB = myPage.OnActorFealtyUp;
        requestCB = myPage.OnActorRequest;
        inspectionCB = InspectionControll.Instance.OnTargeting;

        SetTutorialTalk(false);
    }

    /// <summary>
    /// 초기화 후 실행
    /// </summary>
    public void Begin()
    {
        NavMeshHit hit;
        // Snaps the position onto the nearest NavMesh point within 500 units before the agent is
        // added, so it starts on the mesh; if none is found the position is kept.
        if (NavMesh.SamplePosition(this.transform.position, out hit, 500.0f, NavMesh.AllAreas))
        {
            this.transform.position = hit.position;
        }

        navMeshAgent = gameObject.GetOrAddComponent<NavMeshAgent>();
        navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        navMeshAgent.speed = 7.5f;
        navMeshAgent.angularSpeed = 360.0f;
        // Ten times the speed gives 75 units/s², so the agent reaches 7.5 units/s in about 0.1
        // seconds.
        navMeshAgent.acceleration = navMeshAgent.speed * 10.0f;
        navMeshAgent.stoppingDistance = 0.1f;

        // Wait's enter needs navMeshAgent, which is why the agent is set up above.
        ChangeState(WorldAIState.Wait);
    }

    /// <summary>
    /// 클릭 상호작용 초기화
    /// </summary>
    private void InitInteraction()
    {
        // Collider centered 1.5 up, 3 tall, radius 2; Update later swaps the radius between 2 and
        // 8.
        collider = gameObject.GetOrAddComponent<CapsuleCollider>();
        collider.center = new Vector3(0, 1.5f, 0);
        collider.height = 3;
        collider.radius = 2;

        // Each stream checks its condition every frame while the collider lives; the click stream
        // calls OnActorPressed, and the hold stream calls OnInspection on every frame that the
        // hold and the hover over this object both hold true.
        collider.UpdateAsObservable()
            .Where(x =>
            {
                return MonoSingletonDontDestroyed<InputManager>.Instance.IsClicked() && UICamera.hoveredObject == this.gameObject;
            })
            .Subscribe(x =>
            {
                OnActorPressed();
            });

        collider.UpdateAsObservable()
            .Where(x =>
            {
                return MonoSingletonDontDestroyed<InputManager>.Instance.IsHolded(0) && UICamera.hoveredObject == this.gameObject;
            })
            .Subscribe(x =>
            {
                OnInspection();
            });
    }

    /// <summary>
    /// 캐릭터 삭제
    /// </summary>
    public void ReleaseChar()
    {
        // Returns the icon to InstanceManager and releases the model; this component and its
        // collider remain.
        if (iconObject != null)
        {
            MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(iconObject);
        }

        if (actor != null)
        {
            actor.Release();
        }
    }

    /// <summary>
    /// 상태 전환
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(WorldAIState state)
    {
        // 이전 상태
        switch (this.state)
        {
            // The old state's exit handler runs first; re-entering the same state still runs exit
            // then enter, which restarts its timers.
            case WorldAIState.Idle:
                OnExit_Idle();
                break;
            case WorldAIState.Wait:
                OnExit_Wait();
                break;
            case WorldAIState.Move:
                OnExit_Move();
                break;
            case WorldAIState.Request:
                OnExit_Request();
                break;
            case WorldAIState.Fealty:
                OnExit_Fealty();
                break;
            case WorldAIState.CommandReady:
                OnExit_CommandReady();
                break;
            case WorldAIState.Ready:
                OnExit_Ready();
                break;

            case WorldAIState.CommandReady_Tutorial:
                OnExit_CommandReady_Tutorial();
                break;
        }

        // 변경할 상태
        this.state = state;

        // 다음 상태
        switch (this.state)
        {
            // Idle, Wait, Move, Request and Fealty get their animation here after the enter
            // handler; the CommandReady states start Key_Motion from coSetDir instead, and Ready
            // keeps the current animation.
            case WorldAIState.Idle:
                OnEnter_Idle();
                actor.Play(Actor.AnimationType.BattleIdle);
                break;
            case WorldAIState.Wait:
                OnEnter_Wait();
                actor.Play(Actor.AnimationType.BattleIdle);
                break;
            case WorldAIState.Move:
                OnEnter_Move();
                actor.Play(Actor.AnimationType.Walk);
                break;
            case WorldAIState.Request:
                OnEnter_Request();
                actor.Play(Actor.AnimationType.Key_Motion);
                break;
            case WorldAIState.Fealty:
                OnEnter_Fealty();
                actor.Play(Actor.AnimationType.Key_Motion);
                break;
            case WorldAIState.CommandReady:
                OnEnter_CommandReady();
                break;
            case WorldAIState.Ready:
                OnEnter_Ready();
                break;

            case WorldAIState.CommandReady_Tutorial:
                OnEnter_CommandReady_Tutorial();
                break;
        }
    }

    /// <summary>
    /// update
    /// </summary>
    void Update()
    {
        // Runs the current state's per-frame handler.
        switch (this.state)
        {
            case WorldAIState.Idle:
                OnUpdate_Idle();
                break;
            case WorldAIState.Move:
                OnUpdate_Move();
                break;
            case WorldAIState.Wait:
                OnUpdate_Wait();
                break;

            case WorldAIState.Request:
                OnUpdate_Request();
                break;
            case WorldAIState.Fealty:
                OnUpdate_Fealty();
                break;
            case WorldAIState.CommandReady:
                OnUpdate_CommandReady();
                break;
            case WorldAIState.Ready:
                OnUpdate_Ready();
                break;

            case WorldAIState.CommandReady_Tutorial:
                OnUpdate_CommandReady_Tutorial();
                break;
        }

        // 확대 콜라이더 조절
        if (InspectionControll.Instance != null && collider != null)
        {
            // During inspection the radius grows from 2 to 8, so the capsule widens from 4 to 16
            // units across and hovers for holds register over a larger area.
            if (InspectionControll.Instance.IsPlaying)
            {
                collider.radius = 8;
            }
            else
            {
                collider.radius = 2;
            }
        }
    }

    /// <summary>
    /// On world char clicked
    /// </summary>
    public void OnActorPressed(bool inspectionAll = false)
    {
        // Normal routing needs the tutorial finished: the icon state picks the info, fealty or
        // request handler, and inspectionAll suppresses only the request case; in the two tutorial
        // phases below only the matching tutorial callback runs, and any other phase does nothing.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
        {
            if (worldIcon.State == WorldActorIcon.adv)
            {
                infoCB(this);
            }
            else if (worldIcon.State == WorldActorIcon.fealty)
            {
                fealtyCB(this);
            }
            else if (worldIcon.State == WorldActorIcon.request && !inspectionAll)
            {
                requestCB(this);
            }
        }
        // 튜토리얼 조건 확인
        else if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.inspection_fealtyup)
        {
            if (tutorialFealtyCB != null)
            {
                tutorialFealtyCB(this);
            }
        }
        else if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.facility_create)
        {
            if (tutorialRequestCB != null)
            {
                tutorialRequestCB(this);
            }
        }
    }

    /// <summary>
    /// 핀치인 조사
    /// </summary>
    public void OnInspection()
    {
        // Acts only while inspection is playing, and only when the icon shows fealty.
        if (!InspectionControll.Instance.IsPlaying)
        {
            return;
        }

        // 아이콘 상태에 따른 동작
        if (worldIcon.State == WorldActorIcon.fealty)
        {
            InspectionData data = new InspectionData(InspectionType.unit, WorldCharData.CharData.Data.id, 0);
            inspectionCB(data);

            // 페이지에 즉시 업데이트
            var getScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
            if (getScreen != null)
            {
                // Passes the current fealty plus one, so 3 becomes 4, letting MyPage show the
                // raised value right away.
                getScreen.UnitFealtyUpEvent(WorldCharData.CharData.Data.id, WorldCharData.CharData.Data.fealty + 1);
            }
        }
    }

    private void OnRefreshHeart()
    {
    }

    /// <summary>
    /// Request(소환의뢰) 콜백 설정
    /// </summary>
    /// <param name="cb"></param>
    public void SetRequestCallback(System.Action<WorldActor> cb)
    {
        // Overrides the MyPage handler assigned in Initialize; OnActorPressed and
        // EndScriptCallback call whichever is current.
        requestCB = cb;
    }

    /// <summary>
    /// Icon 상태 변경
    /// </summary>
    /// <param name="state"></param>
    public void SetIconState(WorldActorIcon state)
    {
        // This and the other icon setters below forward to worldIcon and need Initialize to have
        // set it.
        worldIcon.SetState(state);
    }

    /// <summary>
    /// 충성도용 텍스트
    /// </summary>
    /// <param name="value"></param>
    /// <param name="text"></param>
    public void SetTextBox(bool value, string text)
    {
        worldIcon.SetFealtyUp(value, text);
    }

    /// <summary>
    /// ai 쪽 디버깅용
    /// </summary>
    /// <param name="text"></param>
    public void SetDebugText(string text)
    {
        worldIcon.SetDebugText(text);
    }

    public void SetTutorialFealtyCB(System.Action<WorldActor> cb)
    {
        tutorialFealtyCB = cb;
    }

    public void SetTutorialRequestCB(System.Action<WorldActor> cb)
    {
        tutorialRequestCB = cb;
    }

    public void SetTutorialTalk(bool value)
    {
        worldIcon.goTutorialTalk.SetActive(value);
    }
    
    /// <summary>
    /// 캐릭터 월드 아이콘 위치 리프레쉬
    /// </summary>
    public void RefreshWorldIcon()
    {
        // Turning the icon off and on re-runs its components' OnDisable and OnEnable, which is
        // used here to refresh its position.
        worldIcon.gameObject.SetActive(false);
        worldIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// 유닛 충성도에 따른 대사 스크립트
    /// </summary>
    /// <param name="withVoice">음성 포함 재생 여부</param>
    /// <returns></returns>
    public string GetCurrentFealtyUpText(bool withVoice = false)
    {
        // Walks the unit's rows in list order: a fealty of 0 takes the first row; otherwise it
        // keeps the last row whose threshold does not exceed the fealty and stops at the first
        // that does, so thresholds 0, 10, 20 with fealty 15 give the row with threshold 10.
        List<master_unit_proposalRow> unit_proposal_row_list = null;
        var finalRow = default(master_unit_proposalRow);

        if (Singleton<TableManager>.Instance.unit_proposalDictionary.TryGetValue(
            WorldCharData.CharData.Base.id, out unit_proposal_row_list))
        {
            for (int i = 0; i < unit_proposal_row_list.Count; i++)
            {
                if (WorldCharData.CharData.Data.fealty == 0)
                {
                    finalRow = unit_proposal_row_list[0];

                    break;
                }

                if (unit_proposal_row_list[i].fealty_point_threshold > WorldCharData.CharData.Data.fealty)
                {
                    break;
                }

                finalRow = unit_proposal_row_list[i];
            }
        }

        if (withVoice && finalRow != null)
        {
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play(finalRow.character_speak_voice, 0f);
        }

        // An unknown unit, an empty list, or a first threshold above the fealty leaves finalRow
        // null and yields an empty string.
        return finalRow == null? string.Empty : finalRow.character_speak;
    }

    public void RefreshFloatingIcon()
    {
        if (worldIcon != null)
        {
            // Re-binds the icon to this actor and skips a missing icon.
            worldIcon.SetActor(this);
        }
    }
}

/// <summary>
/// Pairs a unit's data with the icon state its world actor should show.
/// </summary>
public class WorldCharData
{
    /// <summary>
    /// 캐릭터 정보
    /// </summary>
    public UnitData CharData;

    /// <summary>
    /// 말풍선 종류 (Idle, Request, Fealty)
    /// </summary>
    public WorldActorIcon iconState;

    /// <summary>
    /// Returned by UnitIndex while CharData is null and no value has been set.
    /// </summary>
    private int unitIndex = -1;

    public WorldCharData(WorldActorIcon state, UnitData data)
    {
        iconState = state;
        CharData = data;
    }

    #region WorldCharData
    /// <summary>
    /// WorldCharData 필드에 바로 접근하는 대신 CharData 필드값에 대응하는 방식으로 동작
    /// CharData 필드에 설정될 경우, 반환 중인 필드, 설정 중인 필드를 CharData 필드에 넘긴다.
    /// 이를 통해 기존 설계와의 호환성이 유지
    /// </summary>
    public int UnitIndex
    {
        get
        {
            // With CharData present, the id comes from CharData.Data and setting throws
            // NotSupportedException; without it, the backing field is read and written.
            if (CharData != null)
            {
                return CharData.Data.unit_id;
            }

            return unitIndex;
        }
        set
        {
            if (CharData == null)
            {
                unitIndex = value;
            }
            else
            {
                throw new NotSupportedException("CharData가 set 된 경우 직접 설정할 수 없습니다.");
            }
        }
    }
    #endregion
}

/// <summary>
/// A grid cell that reports its X and Y to a callback when clicked; Set supplies them and can run
/// before or after Start.
/// </summary>
public class CellController : MonoBehaviour
{
    public int X;
    public int Y;

    private Action<int, int> m_cb;

    private void Start()
    {
        // Adds a convex trigger MeshCollider; each frame the stream fires when a click happens and
        // InputManager's raycast hit is this collider.
        var collider = gameObject.AddComponent<MeshCollider>();
        collider.convex = true;
        collider.isTrigger = true;

        collider.UpdateAsObservable()
            .Where(
                x => MonoSingletonDontDestroyed<InputManager>.Instance.IsClicked()
                && MonoSingletonDontDestroyed<InputManager>.Instance.RaycastHit(0).collider == collider
            )
            .Subscribe(x =>
            {
                OnCellPressed();
            });
    }

    public void Set(int x, int y, Action<int, int> cb)
    {
        X = x;
        Y = y;
        m_cb = cb;
    }

    private void OnCellPressed()
    {
        // UI위에 있으면 반응하지 말기 - 아예 hit를 안우우게...
        if (UICamera.hoveredObject != null)
        {
            // Clicks over a UI object with a UIButton are ignored; other hovered objects still let
            // the click through.
            if (UICamera.hoveredObject.GetComponent<UIButton>() != null)
            {
                return;
            }
        }

        // Without Set the callback is null and only the log line runs.
        if (m_cb != null)
        {
            m_cb(X, Y);
        }

        Debug.Log(name);
    }
}

/// <summary>
/// Target of a hold inspection; OnInspection fills type unit, the unit's id and key 0.
/// </summary>
public class InspectionData
{
    public InspectionType type;
    public int id;
    public int key;

    public InspectionData(InspectionType inspectType, int inspectId, int inspectKey)
    {
        type = inspectType;
        id = inspectId;
        key = inspectKey;
    }
}
