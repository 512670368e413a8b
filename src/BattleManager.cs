/*
 * Runs a battle from loading to result. Static fields set before loading describe the player
 * units, the enemy waves, the time limit and the scripts. OnLoading starts BattleProcess, which
 * creates the player actors and calls LoadWave for wave 0. LoadWave replaces the scene, spawns
 * that wave's enemies and then starts either a scripted tutorial sequence or ProcessBattleStart;
 * both end in BattleStart. During play, CustomUpdate counts the timer down and OnActorDead checks
 * whether either side is wiped out. Both call BattleFinish, which loads the next wave through
 * LoadWave or reports the result. Mystery skills share per-actor pause counts so that only the
 * actors casting one keep moving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

/// <summary>
/// Static fields carry the battle setup across the scene load, while instance fields hold
/// per-battle state that BattleProcess, BattleStart and Release reset.
/// </summary>
public class BattleManager : MonoSingleton<BattleManager>
{
	/// <summary>
	/// Chooses the flow: Tutorial_Opening runs the scripted FixedTutorialBattleWave coroutines
	/// instead of ProcessBattleStart, and PvP changes seeding, gauges, auto skills and how the
	/// result is reported.
	/// </summary>
	public enum BattleModeType
	{
		Quest,
		PvP,
		Tutorial_Opening
	}

	/// <summary>
	/// Each value maps to a Time.timeScale in the Speed setter: Normal 1, Fast 1.8, Pause 0.
	/// </summary>
	public enum SpeedType
	{
		Normal,
		Fast,
		Pause
	}

	/// <summary>
	/// One enemy wave: the scene folder to load, the units to spawn and the treasure boxes dropped
	/// once in that wave.
	/// </summary>
	public class WaveData
	{
		public string SceneName = string.Empty;

		public IEnumerable<UnitData> UnitDatas;

		public IEnumerable<DropItem> DropItems;
	}

	/// <summary>
	/// X spacing per unit of actor.Position in RepositionActors, so Position 2 shifts an actor by
	/// 3.6.
	/// </summary>
	private const float actorMarginX = 1.8f;

	/// <summary>
	/// Z spacing between formation slots in RepositionActors; slot value -2 gives a Z offset of
	/// -2.6.
	/// </summary>
	private const float actorMarginZ = 1.3f;

	/// <summary>
	/// X step per slot distance in the victory formation built by RepositionActorsForReady.
	/// </summary>
	private const float actorReadyMarginX = 1.1f;

	/// <summary>
	/// Z step per slot value in the victory formation built by RepositionActorsForReady.
	/// </summary>
	private const float actorReadyMarginZ = 1.9f;

	/// <summary>
	/// Read throughout to choose between quest, PvP and tutorial behaviour; Release resets it to
	/// Quest.
	/// </summary>
	public static BattleModeType BattleMode = BattleModeType.Quest;

	public static QuestAreaSelectScreen.Menu StoryType = QuestAreaSelectScreen.Menu.story;

	/// <summary>
	/// When null, BattleProcess creates no player actors and goes straight to the first wave.
	/// </summary>
	public static IEnumerable<UnitData> PlayerUnitDatas = null;

	/// <summary>
	/// Indexed by waveCurrent, so it needs at least one entry because LoadWave(0) reads index 0 and
	/// OnActorDead reads the current wave.
	/// </summary>
	public static List<WaveData> EnemyWaveDatas = null;

	/// <summary>
	/// Battle length in seconds. Zero or less disables the countdown, because CustomUpdate only
	/// ticks while remainTime &gt; 0. It is also the divisor for the timer gauge fraction.
	/// </summary>
	public static int LimitTime = -1;

	/// <summary>
	/// Dialogue played after the opening animation, only on wave 0 of a Quest battle.
	/// </summary>
	public static string BattleBeforeScript = null;

	/// <summary>
	/// Dialogue played after the final wave is won in Quest mode, before the victory animation.
	/// </summary>
	public static string BattleAfterScript = null;

	public static string QuestEndScript = null;

	/// <summary>
	/// Backing field for Randomizer. BattleProcess replaces it each battle and Release sets it back
	/// to null.
	/// </summary>
	private static System.Random randomizer = null;

	/// <summary>
	/// Player actors stand 12 units along +X from the origin and are turned -90° about Y; the enemy
	/// side mirrors this at -12 and +90°.
	/// </summary>
	private static readonly Vector3 actorPositionLeft = new Vector3(12f, 0f, 0f);

	private static readonly Vector3 actorRotationLeft = new Vector3(0f, -90f, 0f);

	private static readonly Vector3 actorPositionRight = new Vector3(-12f, 0f, 0f);

	private static readonly Vector3 actorRotationRight = new Vector3(0f, 90f, 0f);

	public CameraWork CameraWorker;

	public GameObject OriginObject;

	/// <summary>
	/// Captured from the scene's "Dummy" object the first time OriginObject is found null, then
	/// written back on each later LoadScene.
	/// </summary>
	private Vector3 OriginObjectPosition;

	/// <summary>
	/// Every actor in the battle. CreateActor keeps it sorted by descending position_order, and
	/// RemoveAllActor removes entries.
	/// </summary>
	public List<BattleActor> Actors = new List<BattleActor>();

	/// <summary>
	/// Velocity state for the SmoothDamp calls in LateUpdate; BattleStart resets it so the origin
	/// does not keep speed from an earlier wave.
	/// </summary>
	private Vector3 cameraVelocity;

	/// <summary>
	/// Number of mystery skills begun and not yet ended; MysterySkillBegin increments it and
	/// MysterySkillEnd decrements it.
	/// </summary>
	private int mysterySkillStack;

	/// <summary>
	/// Team of the actor whose skill raised the stack from zero; only hits by this team add to the
	/// combo.
	/// </summary>
	private BattleActor.TeamType mysterySkillTeam;

	/// <summary>
	/// Actors currently casting a mystery skill, in the order they started, used to rebalance pause
	/// counts.
	/// </summary>
	private List<BattleActor> mysterySkillPlayingActors = new List<BattleActor>();

	/// <summary>
	/// Seconds left on the battle timer; -1 or 0 means no countdown.
	/// </summary>
	private int remainTime;

	/// <summary>
	/// Custom-update ticks left until remainTime drops by one second.
	/// </summary>
	private int remainTick;

	/// <summary>
	/// Index into EnemyWaveDatas of the wave being fought; incremented just before each LoadWave
	/// after the first.
	/// </summary>
	private int waveCurrent;

	/// <summary>
	/// In Quest mode, LateUpdate presses the skill button of every active player actor each frame
	/// while this is true.
	/// </summary>
	public bool IsAutoSkillEnabled;

	/// <summary>
	/// Custom-update frame at which BattleStart ran, the base for CurrentBattleFrame.
	/// </summary>
	private int beginBattleFrame;

	/// <summary>
	/// Treasure counters accumulate over all waves of one battle and are reset only in
	/// BattleProcess.
	/// </summary>
	private int treasureBronzeCount;

	private int treasureSilverCount;

	private int treasureGoldCount;

	/// <summary>
	/// The running ProcessBattleFinish, kept so a later BattleFinish can stop it and only one
	/// finish sequence runs.
	/// </summary>
	private Coroutine battleFinishCoroutine;

	/// <summary>
	/// Pooled treasure box objects spawned in this wave; CleanupScene returns them to
	/// InstanceManager.
	/// </summary>
	private List<GameObject> loadedInstances = new List<GameObject>();

	private SpeedType speed;

	/// <summary>
	/// Speed to restore when Pause becomes false.
	/// </summary>
	private SpeedType speedBeforePause;

	private bool pause;

	/// <summary>
	/// Nesting count of pause requests per actor. An actor is paused when its count rises from 0
	/// and resumed when it returns to 0.
	/// </summary>
	private Dictionary<BattleActor, int> pauseCount = new Dictionary<BattleActor, int>();

	/// <summary>
	/// Hit count of the current mystery skill stack; it resets when the first skill of a stack
	/// begins and when the last one ends.
	/// </summary>
	private int comboCurrent;

	private int comboTotalDamage;

	/// <summary>
	/// Opening camera rigs instantiated inactive by LoadWave for tutorial waves. The tutorial
	/// coroutines look up named child points in them to place actors and cameras.
	/// </summary>
	private GameObject goOpeningCamera00;

	private GameObject goOpeningCamera01;

	private GameObject goOpeningCamera02;

	private GameObject goOpeningCamera03;

	private GameObject goOpeningCamera04;

	/// <summary>
	/// Opening effect objects instantiated inactive for every tutorial wave, then parented and
	/// toggled on by the scripted sequences.
	/// </summary>
	private GameObject goOpeningEffect00;

	private GameObject goOpeningEffect01;

	private GameObject goOpeningEffect02;

	private GameObject goOpeningEffect03;

	private GameObject goOpeningEffect04;

	/// <summary>
	/// Creates an unseeded generator on first use if none was set. PvP seeds it from the battle
	/// seed, so the same seed draws the same sequence of numbers.
	/// </summary>
	public static System.Random Randomizer
	{
		get
		{
			if (randomizer == null)
			{
				randomizer = new System.Random();
			}
			return randomizer;
		}
		set
		{
			randomizer = value;
		}
	}

	/// <summary>
	/// Frames elapsed since BattleStart; with CurrentFrame 1500 and beginBattleFrame 1200 this
	/// returns 300.
	/// </summary>
	public int CurrentBattleFrame
	{
		get
		{
			return MonoSingleton<CustomUpdateManager>.Instance.CurrentFrame - beginBattleFrame;
		}
	}

	/// <summary>
	/// Gates the timer, the origin following in LateUpdate and auto skills. It is set by
	/// BattleStart and cleared by BattleFinish, Release and the tutorial sequences.
	/// </summary>
	public bool IsPlayingBattle { get; private set; }

	public int ComboCurrent
	{
		get
		{
			return comboCurrent;
		}
	}

	/// <summary>
	/// True while at least one mystery skill has begun and not ended.
	/// </summary>
	public bool IsMysterySkillRunning
	{
		get
		{
			return mysterySkillStack != 0;
		}
	}

	public BattleActor.TeamType MysterySkillTeam
	{
		get
		{
			return mysterySkillTeam;
		}
	}

	/// <summary>
	/// Sets Time.timeScale to match the chosen speed. Code that writes Time.timeScale directly,
	/// such as the tutorial prompts and ProcessBattleFinish, leaves this field unchanged.
	/// </summary>
	public SpeedType Speed
	{
		get
		{
			return speed;
		}
		set
		{
			speed = value;
			if (speed == SpeedType.Fast)
			{
				Time.timeScale = 1.8f;
			}
			else if (speed == SpeedType.Normal)
			{
				Time.timeScale = 1f;
			}
			else if (speed == SpeedType.Pause)
			{
				Time.timeScale = 0f;
			}
		}
	}

	/// <summary>
	/// Only acts when the value changes, so setting true twice keeps the speed saved by the first
	/// call instead of overwriting it with Pause. For example, Fast then Pause=true then
	/// Pause=false returns to Fast.
	/// </summary>
	public bool Pause
	{
		get
		{
			return pause;
		}
		set
		{
			if (pause != value)
			{
				pause = value;
				if (pause)
				{
					speedBeforePause = Speed;
					Speed = SpeedType.Pause;
				}
				else
				{
					Speed = speedBeforePause;
				}
			}
		}
	}

	/// <summary>
	/// Registers CustomUpdate for the timer and waits one frame before handing BattleProcess to a
	/// loader. The tutorial uses a fade with transparent loading; other modes use the progress
	/// loading screen.
	/// </summary>
	public IEnumerator OnLoading()
	{
		IsPlayingBattle = false;
		MonoSingleton<CustomUpdateManager>.Instance.Add(this, CustomUpdate);
		yield return null;
		if (BattleMode == BattleModeType.Tutorial_Opening)
		{
			FadeLoading.Process(TransparentLoading.ProcessAsync(false, BattleProcess()));
		}
		else
		{
			ProgressLoading.Process(BattleProcess());
		}
	}

	/// <summary>
	/// Seeds the random generator and resets the timer, treasure and HUD. It then creates each
	/// player actor in turn and finally loads wave 0, sharing the enemy loading worker with it so
	/// the loading screen shows both stages.
	/// </summary>
	private IEnumerator BattleProcess()
	{
		ProgressLoading.Worker playerLoadingWorker = new ProgressLoading.Worker();
		ProgressLoading.Worker enemyLoadingWorker = new ProgressLoading.Worker();
		if (BattleMode == BattleModeType.PvP)
		{
			// A seed of 0 counts as unset; one from 1 to 1000 is chosen and stored, so the result
			// request later sends the same seed that drove the battle.
			if (MonoSingleton<PvPDataProcess>.Instance.BattleSeed == 0)
			{
				MonoSingleton<PvPDataProcess>.Instance.BattleSeed = UnityEngine.Random.Range(1, 1001);
			}
			randomizer = new System.Random(MonoSingleton<PvPDataProcess>.Instance.BattleSeed);
			Debug.Log("BATTLE SEED:" + MonoSingleton<PvPDataProcess>.Instance.BattleSeed);
		}
		else
		{
			randomizer = new System.Random();
		}
		remainTime = LimitTime;
		treasureBronzeCount = 0;
		treasureSilverCount = 0;
		treasureGoldCount = 0;
		GetGameScreen().SetInterfaceVisible(true);
		GetGameScreen().SetTime(remainTime, 1f);
		GetGameScreen().SetTreasureCount(0, 0, 0);
		GameScreenCharacter[] characterInterfaces = GetGameScreen().Characters;
		// In PvP the interface is driven automatically rather than by the player's buttons.
		GetGameScreen().IsAutoControlled = BattleMode == BattleModeType.PvP;
		// Saved toggles default to 0, which means off.
		GetGameScreen().SetAutoToggle(PlayerPrefs.GetInt("Battle_Toggle_Auto", 0) != 0);
		GetGameScreen().SetFastToggle(PlayerPrefs.GetInt("Battle_Toggle_Fast", 0) != 0);
		// Every slot is hidden first; only the slots assigned to created players are shown again.
		foreach (GameScreenCharacter characterInterface in characterInterfaces)
		{
			characterInterface.Actor = null;
			characterInterface.gameObject.SetActive(false);
		}
		if (PlayerUnitDatas != null)
		{
			int totalCount = PlayerUnitDatas.Count();
			int currentCount = 0;
			foreach (UnitData playerData in PlayerUnitDatas)
			{
				yield return CreateActor(BattleActor.TeamType.Player, playerData, 1f, delegate(BattleActor x)
				{
					// Players take the last totalCount slots. With 5 slots and 3 players they fill
					// indexes 2, 3 and 4 in PlayerUnitDatas order. currentCount advances here,
					// after the actor has initialised.
					GameScreenCharacter gameScreenCharacter = characterInterfaces[characterInterfaces.Length - totalCount + currentCount++];
					gameScreenCharacter.Actor = x;
					gameScreenCharacter.gameObject.SetActive(true);
					gameScreenCharacter.SetIcon(playerData.Data.unit_id);
					if (BattleMode != BattleModeType.Tutorial_Opening)
					{
						x.CreateFloatingGauge(BattleActor.GaugeType.Ally, GetGameScreen().FloatRoot).SetAssistVisible(false);
					}
				});
				// Reads the count the callback just advanced; for 3 players this reports 1/3, 2/3
				// and then 1.
				playerLoadingWorker.Percent = (float)currentCount / (float)totalCount;
			}
		}
		playerLoadingWorker.Finish();
		waveCurrent = 0;
		yield return LoadWave(waveCurrent, enemyLoadingWorker);
	}

	/// <summary>
	/// Prepares one wave and starts it. It removes non-player actors, moves players back under this
	/// object, returns pooled objects and the camera, loads the wave scene and spawns its enemies.
	/// Then it sets living actors to Ready, repositions them, and starts either the scripted
	/// tutorial wave or ProcessBattleStart. When the worker is null, a local worker is used for
	/// progress.
	/// </summary>
	private IEnumerator LoadWave(int waveIndex, ProgressLoading.Worker worker = null)
	{
		ProgressLoading.Worker sceneWorker = new ProgressLoading.Worker();
		ProgressLoading.Worker enemyWorker = ((worker == null) ? new ProgressLoading.Worker() : worker);
		// Enemies from the previous wave go first, so Actors holds only players when the new
		// enemies are added.
		RemoveAllActor((BattleActor x) => x.Team != BattleActor.TeamType.Player);
		foreach (BattleActor actor in Actors)
		{
			// Tutorial sequences parent actors under camera rig points; returning them under this
			// object, where CreateActor put them, detaches them from the previous wave's objects
			// before the scene is replaced.
			if (actor.transform.parent != base.transform)
			{
				actor.transform.SetParent(base.transform, false);
			}
		}
		// Returns the camera worker and treasure boxes before loading, which is why LoadScene
		// finds CameraWorker null and takes a fresh one for the new scene.
		CleanupScene();
		// The scene file shares its folder's name, so SceneName "Forest" loads
		// "Scenes/Forest/Forest.unity".
		yield return LoadScene($"Scenes/{EnemyWaveDatas[waveIndex].SceneName}/{EnemyWaveDatas[waveIndex].SceneName}.unity");
		sceneWorker.Finish();
		// The HUD shows waves 1-based, for example 2 of 3 for waveIndex 1.
		GetGameScreen().SetWave(waveIndex + 1, EnemyWaveDatas.Count);
		BattleActor bossActor = null;
		if (EnemyWaveDatas[waveIndex].UnitDatas != null)
		{
			int totalCount = EnemyWaveDatas[waveIndex].UnitDatas.Count();
			int currentCount = 0;
			foreach (UnitData enemyData in EnemyWaveDatas[waveIndex].UnitDatas)
			{
				yield return CreateActor(BattleActor.TeamType.Enemy, enemyData, enemyData.ModelScale, delegate(BattleActor x)
				{
					// A boss always gets the Boss gauge; other enemies get EnemyPvP in PvP and
					// Enemy otherwise.
					BattleActor.GaugeType gaugeType = ((!enemyData.IsBoss) ? ((BattleMode == BattleModeType.PvP) ? BattleActor.GaugeType.EnemyPvP : BattleActor.GaugeType.Enemy) : BattleActor.GaugeType.Boss);
					if (BattleMode != BattleModeType.Tutorial_Opening)
					{
						x.CreateFloatingGauge(gaugeType, GetGameScreen().FloatRoot);
					}
					// Only the first boss is kept; it drives the boss intro camera and picks
					// "battle_02" as the music.
					if (enemyData.IsBoss && bossActor == null)
					{
						bossActor = x;
					}
				});
				// Enemies count inside this loop with a pre-increment, unlike players, whose count
				// advances in the callback; 4 enemies report 0.25, 0.5, 0.75 and 1.
				enemyWorker.Percent = (float)(++currentCount) / (float)totalCount;
			}
		}
		enemyWorker.Finish();
		// Players killed in an earlier wave stay Dead and are skipped.
		foreach (BattleActor actor in Actors.Where((BattleActor x) => x.State != BattleActor.StateType.Dead))
		{
			actor.ChangeState(BattleActor.StateType.Ready);
		}
		RepositionActors();
		if (BattleMode == BattleModeType.Tutorial_Opening)
		{
			goOpeningEffect00 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UI_Appear_opening_00"));
			goOpeningEffect00.SetActive(false);
			goOpeningEffect01 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UI_Appear_opening_character_00"));
			goOpeningEffect01.SetActive(false);
			goOpeningEffect02 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UI_Appear_opening_character_01"));
			goOpeningEffect02.SetActive(false);
			goOpeningEffect03 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UI_Appear_opening_character_02"));
			goOpeningEffect03.SetActive(false);
			goOpeningEffect04 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/ui_Disappear_opening_00"));
			goOpeningEffect04.SetActive(false);
			// Tutorial waves run without a time limit.
			remainTime = -1;
			// Each tutorial wave loads the camera rigs and dialogue its own sequence uses, then
			// starts that sequence without waiting for it.
			switch (waveIndex)
			{
			case 0:
				goOpeningCamera00 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_00"));
				goOpeningCamera00.SetActive(false);
				goOpeningCamera01 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_01"));
				goOpeningCamera01.SetActive(false);
				goOpeningCamera02 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_02"));
				goOpeningCamera02.SetActive(false);
				yield return UIPopup_Textbox.PreloadFromFileAsync("tutorial_op_03_1");
				StartCoroutine(FixedTutorialBattleWave1());
				break;
			case 1:
				goOpeningCamera02 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_02"));
				goOpeningCamera02.SetActive(false);
				goOpeningCamera03 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_03"));
				goOpeningCamera03.SetActive(false);
				yield return UIPopup_Textbox.PreloadFromFileAsync("tutorial_op_06_1");
				StartCoroutine(FixedTutorialBattleWave2());
				break;
			case 2:
				goOpeningCamera02 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_02"));
				goOpeningCamera02.SetActive(false);
				goOpeningCamera03 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_03"));
				goOpeningCamera03.SetActive(false);
				goOpeningCamera04 = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Opening_Characters_04"));
				goOpeningCamera04.SetActive(false);
				yield return UIPopup_Textbox.PreloadFromFileAsync("tutorial_op_08_1");
				yield return UIPopup_Textbox.PreloadFromFileAsync("tutorial_op_11");
				StartCoroutine(FixedTutorialBattleWave3());
				break;
			}
		}
		else
		{
			// The before-battle script plays only on the first wave of a Quest; the music depends
			// on whether a boss spawned.
			StartCoroutine(ProcessBattleStart(waveIndex, (waveIndex == 0 && BattleMode == BattleModeType.Quest) ? BattleBeforeScript : null, bossActor));
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play((!(bossActor != null)) ? "battle_01" : "battle_02");
		}
	}

	/// <summary>
	/// Sets every camera under the object to render no layers, so the rig stays active but draws
	/// nothing over the battle camera.
	/// </summary>
	private void TurnOffCamera(GameObject go)
	{
		Camera[] componentsInChildren = go.GetComponentsInChildren<Camera>();
		foreach (Camera camera in componentsInChildren)
		{
			camera.cullingMask = 0;
		}
	}

	/// <summary>
	/// Scripted first tutorial wave. Actors are looked up by unit id into a fixed order, and First
	/// throws if an id is missing. Indexes 0–2 go to the rig's point_01–03 and indexes 3–7 to enemy
	/// points, with index 3 hidden until its summon effect. Then a real battle starts in which
	/// indexes 0–3 cannot realistically die. After four enemies are dead, actors settle, index 3
	/// leaves, players move on and wave 1 loads.
	/// </summary>
	private IEnumerator FixedTutorialBattleWave1()
	{
		ControllableCamera cameraControllable = CameraWorker.GetComponent<ControllableCamera>();
		cameraControllable.enabled = false;
		GetGameScreen().SetCharacterRootVisible(false);
		List<BattleActor> forcedSortEnemies = new List<BattleActor>();
		forcedSortEnemies.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 6));
		forcedSortEnemies.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 8));
		forcedSortEnemies.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 7));
		forcedSortEnemies.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 3));
		// Every remaining actor follows in Actors order, giving indexes 4 and up.
		forcedSortEnemies.AddRange(Actors.Where((BattleActor x) => !forcedSortEnemies.Contains(x)));
		for (int i = 0; i < 3; i++)
		{
			GameObject gameObject = goOpeningCamera00.FindByName("point_0" + (i + 1));
			forcedSortEnemies[i].transform.parent = gameObject.transform;
			forcedSortEnemies[i].transform.localPosition = Vector3.zero;
		}
		GetGameScreen().SetBlackPanelVisible(true);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_01");
		GetGameScreen().SetBlackPanelVisible(false);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("se_adv_04");
		goOpeningCamera00.SetActive(true);
		forcedSortEnemies[0].Actor.Play(Actor.AnimationType.Run);
		forcedSortEnemies[1].Actor.Play(Actor.AnimationType.Run);
		forcedSortEnemies[2].Actor.Play(Actor.AnimationType.Run);
		// The phase advances only when the expected next phase is opening_point1, so a save
		// already past it is not moved further.
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.opening_point1)
		{
			MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
		}
		yield return new WaitForSeconds(1.8f);
		forcedSortEnemies[0].Actor.Play(Actor.AnimationType.BattleIdle);
		forcedSortEnemies[1].Actor.Play(Actor.AnimationType.BattleIdle);
		forcedSortEnemies[2].Actor.Play(Actor.AnimationType.BattleIdle);
		yield return new WaitForSeconds(1f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_02");
		GameObject posEnemy1 = goOpeningCamera01.FindByName("enemy_point_01");
		GameObject posEnemy2 = goOpeningCamera01.FindByName("enemy_point_02");
		GameObject posEnemy3 = goOpeningCamera01.FindByName("enemy_point_03");
		GameObject posEnemy4 = goOpeningCamera01.FindByName("enemy_point_04");
		GameObject posEnemy5 = goOpeningCamera01.FindByName("enemy_point_05");
		GameObject posCamera1 = goOpeningCamera01.FindByName("Camera_00");
		forcedSortEnemies[3].transform.parent = posEnemy1.transform;
		forcedSortEnemies[3].transform.localPosition = Vector3.zero;
		forcedSortEnemies[4].transform.parent = posEnemy2.transform;
		forcedSortEnemies[4].transform.localPosition = Vector3.zero;
		forcedSortEnemies[5].transform.parent = posEnemy3.transform;
		forcedSortEnemies[5].transform.localPosition = Vector3.zero;
		forcedSortEnemies[6].transform.parent = posEnemy4.transform;
		forcedSortEnemies[6].transform.localPosition = Vector3.zero;
		forcedSortEnemies[7].transform.parent = posEnemy5.transform;
		forcedSortEnemies[7].transform.localPosition = Vector3.zero;
		// Hidden so it can appear when the effects finish playing.
		forcedSortEnemies[3].gameObject.SetActive(false);
		goOpeningEffect00.transform.parent = posCamera1.transform;
		goOpeningEffect00.transform.localPosition = Vector3.zero;
		goOpeningEffect00.transform.localRotation = Quaternion.identity;
		// A chained assignment: all four effects get the same parent, then below the same zero
		// local position and identity rotation.
		goOpeningEffect01.transform.parent = (goOpeningEffect02.transform.parent = (goOpeningEffect03.transform.parent = (goOpeningEffect04.transform.parent = posEnemy1.transform)));
		goOpeningEffect01.transform.localPosition = (goOpeningEffect02.transform.localPosition = (goOpeningEffect03.transform.localPosition = (goOpeningEffect04.transform.localPosition = Vector3.zero)));
		goOpeningEffect01.transform.localRotation = (goOpeningEffect02.transform.localRotation = (goOpeningEffect03.transform.localRotation = (goOpeningEffect04.transform.localRotation = Quaternion.identity)));
		goOpeningCamera01.SetActive(true);
		yield return new WaitForSeconds(1f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_002");
		goOpeningEffect00.SetActive(true);
		goOpeningEffect01.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect02.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect03.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013");
		yield return new WaitForSeconds(0.6f);
		forcedSortEnemies[3].gameObject.SetActive(true);
		forcedSortEnemies[3].Actor.Play(Actor.AnimationType.Union_Key);
		yield return new WaitForSeconds(0.7f);
		// Started but not awaited, so the dialogue shows while the timeline continues; Terminate
		// closes it 4.3 seconds later.
		StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_op_03_1"));
		yield return new WaitForSeconds(4.3f);
		forcedSortEnemies[3].Actor.Play(Actor.AnimationType.Union_Idle);
		UIPopup_Textbox.Terminate();
		UIPopup_TutorialEvent01 popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TutorialEvent01>(PopupType.Tutorial_Event01, true, false);
		popup.Set(SystemString.Get("tutorial_event_text01"));
		yield return new WaitForSeconds(3.5f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_03_2");
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_op_04"));
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_01");
		BattleStart();
		GetGameScreen().SetCharacterRootVisible(true);
		// The rig cameras stop drawing so the battle camera, now controllable again, shows the
		// fight.
		TurnOffCamera(goOpeningCamera00);
		TurnOffCamera(goOpeningCamera01);
		posCamera1.GetComponent<Camera>().cullingMask = 0;
		cameraControllable.enabled = true;
		// Indexes 0 through 3 get 999999999 HP and no SP recovery for the scripted fight.
		for (int j = 0; j <= 3; j++)
		{
			forcedSortEnemies[j].HP = 999999999;
			forcedSortEnemies[j].SPRecoverable = false;
		}
		int dyingEnemyCount = 0;
		// Polls each frame until four listed actors are enemies in the Dead state; destroyed
		// entries are skipped by the null check.
		while (true)
		{
			dyingEnemyCount = 0;
			for (int j = 0; j < forcedSortEnemies.Count; j++)
			{
				if (!(forcedSortEnemies[j] == null) && forcedSortEnemies[j].Team == BattleActor.TeamType.Enemy && forcedSortEnemies[j].State == BattleActor.StateType.Dead)
				{
					dyingEnemyCount++;
				}
			}
			if (dyingEnemyCount >= 4)
			{
				break;
			}
			yield return null;
		}
		// Settles everyone before the cutscene. Moving actors are forced to Ready, and any other
		// living actor that is not Ready makes the loop wait a frame. An attacking actor, for
		// example, finishes first.
		while (true)
		{
			bool shouldWait = false;
			for (int j = 0; j < forcedSortEnemies.Count; j++)
			{
				if (forcedSortEnemies[j].State != BattleActor.StateType.Dead && forcedSortEnemies[j].State != BattleActor.StateType.Ready)
				{
					if (forcedSortEnemies[j].State == BattleActor.StateType.Move)
					{
						forcedSortEnemies[j].ChangeState(BattleActor.StateType.Ready);
					}
					else
					{
						shouldWait = true;
					}
				}
			}
			if (shouldWait)
			{
				yield return null;
				continue;
			}
			break;
		}
		UIPopup_Textbox.Terminate();
		GetGameScreen().SetCharacterRootVisible(false);
		yield return new WaitForSeconds(1f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_05");
		cameraControllable.enabled = false;
		goOpeningCamera02.SetActive(true);
		// Stops the timer and the origin following while the scripted exit plays.
		IsPlayingBattle = false;
		forcedSortEnemies[3].ChangeState(BattleActor.StateType.TutorialDisappear);
		// The disappearing actor is sent 10 units toward -X from where it stands.
		forcedSortEnemies[3].disappearPos = forcedSortEnemies[3].transform.position + new Vector3(-10f, 0f, 0f);
		yield return new WaitForSeconds(3f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("devel_castle_magic_circle");
		goOpeningEffect04.transform.position = forcedSortEnemies[3].transform.position;
		goOpeningEffect04.SetActive(true);
		yield return new WaitForSeconds(1f);
		forcedSortEnemies[3].gameObject.SetActive(false);
		yield return new WaitForSeconds(1f);
		for (int j = 0; j < Actors.Count; j++)
		{
			if (forcedSortEnemies[j].Team == BattleActor.TeamType.Player)
			{
				forcedSortEnemies[j].ChangeState(BattleActor.StateType.Next);
			}
		}
		yield return new WaitForSeconds(0.75f);
		// waveCurrent advances before LoadWave reads it, so the next wave uses index 1 under a
		// fade.
		FadeLoading.Process(LoadWave(++waveCurrent));
	}

	/// <summary>
	/// Scripted second tutorial wave with the same structure as the first. The fourth unit looked
	/// up differs, index 3 stands at enemy_point_02 and index 4 at enemy_point_01, the camera
	/// switches from Camera_01 to Camera_02 at the reveal, and the death poll runs every 0.1
	/// seconds. Everyone's SP is cleared after the fight settles.
	/// </summary>
	private IEnumerator FixedTutorialBattleWave2()
	{
		ControllableCamera cameraControllable = CameraWorker.GetComponent<ControllableCamera>();
		cameraControllable.enabled = false;
		GetGameScreen().SetCharacterRootVisible(false);
		List<BattleActor> actors = new List<BattleActor>();
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 6));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 8));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 7));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 4));
		actors.AddRange(Actors.Where((BattleActor x) => !actors.Contains(x)));
		for (int i = 0; i < 3; i++)
		{
			GameObject gameObject = goOpeningCamera02.FindByName("point_0" + (i + 1));
			actors[i].transform.parent = gameObject.transform;
			actors[i].transform.localPosition = Vector3.zero;
		}
		GameObject posEnemy1 = goOpeningCamera02.FindByName("enemy_point_01");
		GameObject posEnemy2 = goOpeningCamera02.FindByName("enemy_point_02");
		GameObject posEnemy3 = goOpeningCamera02.FindByName("enemy_point_03");
		GameObject posEnemy4 = goOpeningCamera02.FindByName("enemy_point_04");
		GameObject posEnemy5 = goOpeningCamera02.FindByName("enemy_point_05");
		GameObject posCamera1 = goOpeningCamera02.FindByName("Camera_01");
		GameObject posCamera2 = goOpeningCamera02.FindByName("Camera_02");
		actors[3].transform.parent = posEnemy2.transform;
		actors[3].transform.localPosition = Vector3.zero;
		actors[4].transform.parent = posEnemy1.transform;
		actors[4].transform.localPosition = Vector3.zero;
		actors[5].transform.parent = posEnemy3.transform;
		actors[5].transform.localPosition = Vector3.zero;
		actors[6].transform.parent = posEnemy4.transform;
		actors[6].transform.localPosition = Vector3.zero;
		actors[7].transform.parent = posEnemy5.transform;
		actors[7].transform.localPosition = Vector3.zero;
		// Hidden until the summon effects reveal it.
		actors[3].gameObject.SetActive(false);
		goOpeningEffect00.transform.parent = posCamera2.transform;
		goOpeningEffect00.transform.localPosition = Vector3.zero;
		goOpeningEffect00.transform.localRotation = Quaternion.identity;
		goOpeningEffect01.transform.parent = (goOpeningEffect02.transform.parent = (goOpeningEffect03.transform.parent = (goOpeningEffect04.transform.parent = posEnemy2.transform)));
		goOpeningEffect01.transform.localPosition = (goOpeningEffect02.transform.localPosition = (goOpeningEffect03.transform.localPosition = (goOpeningEffect04.transform.localPosition = Vector3.zero)));
		goOpeningEffect01.transform.localRotation = (goOpeningEffect02.transform.localRotation = (goOpeningEffect03.transform.localRotation = (goOpeningEffect04.transform.localRotation = Quaternion.identity)));
		goOpeningCamera02.SetActive(true);
		posCamera1.SetActive(true);
		yield return new WaitForSeconds(1f);
		goOpeningEffect00.SetActive(true);
		goOpeningEffect01.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_002");
		// The phase advances only when the next expected phase is opening_point2.
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.opening_point2)
		{
			MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
		}
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect02.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect03.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013");
		yield return new WaitForSeconds(0.6f);
		posCamera1.SetActive(false);
		posCamera2.SetActive(true);
		actors[3].gameObject.SetActive(true);
		actors[3].Actor.Play(Actor.AnimationType.Union_Key);
		yield return new WaitForSeconds(0.7f);
		// Dialogue runs alongside the timeline and is closed by Terminate 4.633 seconds later.
		StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_op_06_1"));
		yield return new WaitForSeconds(4.633f);
		actors[3].Actor.Play(Actor.AnimationType.Union_Idle);
		UIPopup_Textbox.Terminate();
		UIPopup_TutorialEvent01 popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TutorialEvent01>(PopupType.Tutorial_Event01, true, false);
		popup.Set(SystemString.Get("tutorial_event_text02"));
		yield return new WaitForSeconds(4f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_06_2");
		TurnOffCamera(goOpeningCamera02);
		posCamera2.GetComponent<Camera>().cullingMask = 0;
		cameraControllable.enabled = true;
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_01");
		BattleStart();
		GetGameScreen().SetCharacterRootVisible(true);
		goOpeningCamera02.SetActive(true);
		// Indexes 0–3 get 999999999 HP and no SP recovery for this fight.
		for (int j = 0; j <= 3; j++)
		{
			actors[j].HP = 999999999;
			actors[j].SPRecoverable = false;
		}
		int dyingEnemyCount = 0;
		while (true)
		{
			dyingEnemyCount = 0;
			for (int j = 0; j < actors.Count; j++)
			{
				if (!(actors[j] == null) && actors[j].Team == BattleActor.TeamType.Enemy && actors[j].State == BattleActor.StateType.Dead)
				{
					dyingEnemyCount++;
				}
			}
			if (dyingEnemyCount >= 4)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		while (true)
		{
			bool shouldWait = false;
			for (int j = 0; j < actors.Count; j++)
			{
				if (actors[j].State != BattleActor.StateType.Dead && actors[j].State != BattleActor.StateType.Ready)
				{
					if (actors[j].State == BattleActor.StateType.Move)
					{
						actors[j].ChangeState(BattleActor.StateType.Ready);
					}
					else
					{
						shouldWait = true;
					}
				}
			}
			if (shouldWait)
			{
				yield return null;
				continue;
			}
			break;
		}
		// Clears SP so no skill can fire during the following cutscene.
		for (int j = 0; j < actors.Count; j++)
		{
			actors[j].SP = 0;
		}
		UIPopup_Textbox.Terminate();
		GetGameScreen().SetCharacterRootVisible(false);
		yield return new WaitForSeconds(1f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_06_3");
		cameraControllable.enabled = false;
		goOpeningCamera03.SetActive(true);
		IsPlayingBattle = false;
		actors[3].ChangeState(BattleActor.StateType.TutorialDisappear);
		actors[3].disappearPos = actors[3].transform.position + new Vector3(-10f, 0f, 0f);
		yield return new WaitForSeconds(3f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("devel_castle_magic_circle");
		goOpeningEffect04.transform.position = actors[3].transform.position;
		goOpeningEffect04.SetActive(true);
		yield return new WaitForSeconds(1f);
		actors[3].gameObject.SetActive(false);
		yield return new WaitForSeconds(1f);
		for (int j = 0; j < actors.Count; j++)
		{
			if (actors[j].Team == BattleActor.TeamType.Player)
			{
				actors[j].ChangeState(BattleActor.StateType.Next);
			}
		}
		yield return new WaitForSeconds(0.75f);
		// Moves to wave index 2 under a fade.
		FadeLoading.Process(LoadWave(++waveCurrent));
	}

	/// <summary>
	/// Scripted final tutorial wave with six units found by id. Indexes 0–2 go to points and
	/// indexes 3–5 stay hidden at enemy points. Index 3, then 5, then 4 are revealed by replaying
	/// the same summon effects moved to each point. The fight then forces three skill prompts,
	/// knocks the enemies down, releases the battle, loads the "Empty" scene, plays the opening
	/// movie and exits the tutorial.
	/// </summary>
	private IEnumerator FixedTutorialBattleWave3()
	{
		ControllableCamera cameraControllable = CameraWorker.GetComponent<ControllableCamera>();
		cameraControllable.enabled = false;
		GetGameScreen().SetCharacterRootVisible(false);
		List<BattleActor> actors = new List<BattleActor>();
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 6));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 8));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 7));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 2));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 3));
		actors.Add(Actors.First((BattleActor x) => x.UnitData.Base.id == 4));
		for (int i = 0; i < 3; i++)
		{
			GameObject gameObject = goOpeningCamera03.FindByName("point_0" + (i + 1));
			actors[i].transform.parent = gameObject.transform;
			actors[i].transform.localPosition = Vector3.zero;
		}
		GameObject posEnemy1 = goOpeningCamera03.FindByName("enemy_point_01");
		GameObject posEnemy2 = goOpeningCamera03.FindByName("enemy_point_02");
		GameObject posEnemy3 = goOpeningCamera03.FindByName("enemy_point_03");
		GameObject posCamera1 = goOpeningCamera03.FindByName("Camera_00");
		GameObject posCamera2 = goOpeningCamera03.FindByName("Camera_01");
		GameObject posCamera3 = goOpeningCamera03.FindByName("Camera_02");
		actors[3].transform.parent = posEnemy3.transform;
		actors[3].transform.localPosition = Vector3.zero;
		actors[4].transform.parent = posEnemy1.transform;
		actors[4].transform.localPosition = Vector3.zero;
		actors[5].transform.parent = posEnemy2.transform;
		actors[5].transform.localPosition = Vector3.zero;
		actors[3].gameObject.SetActive(false);
		actors[4].gameObject.SetActive(false);
		actors[5].gameObject.SetActive(false);
		goOpeningEffect00.transform.parent = posCamera2.transform;
		goOpeningEffect00.transform.localPosition = Vector3.zero;
		goOpeningEffect00.transform.localRotation = Quaternion.identity;
		goOpeningEffect01.transform.parent = (goOpeningEffect02.transform.parent = (goOpeningEffect03.transform.parent = posEnemy3.transform));
		// The disappear effect rides on the first revealed actor here and is moved to each later
		// one.
		goOpeningEffect04.transform.parent = actors[3].gameObject.transform;
		goOpeningEffect01.transform.localPosition = (goOpeningEffect02.transform.localPosition = (goOpeningEffect03.transform.localPosition = (goOpeningEffect04.transform.localPosition = Vector3.zero)));
		goOpeningEffect01.transform.localRotation = (goOpeningEffect02.transform.localRotation = (goOpeningEffect03.transform.localRotation = (goOpeningEffect04.transform.localRotation = Quaternion.identity)));
		goOpeningCamera03.SetActive(true);
		posCamera1.SetActive(false);
		posCamera2.SetActive(true);
		// The phase advances only when the next expected phase is opening_point3.
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.opening_point3)
		{
			MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
		}
		yield return new WaitForSeconds(1f);
		goOpeningEffect00.SetActive(true);
		goOpeningEffect01.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_002");
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect02.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect03.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013");
		yield return new WaitForSeconds(0.6f);
		posCamera2.SetActive(false);
		posCamera3.SetActive(true);
		actors[3].gameObject.SetActive(true);
		actors[3].Actor.Play(Actor.AnimationType.Union_Key);
		yield return new WaitForSeconds(0.7f);
		StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_op_08_1"));
		yield return new WaitForSeconds(4.72f);
		actors[3].Actor.Play(Actor.AnimationType.Union_Idle);
		UIPopup_Textbox.Terminate();
		UIPopup_TutorialEvent01 popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_TutorialEvent01>(PopupType.Tutorial_Event01, true, false);
		popup.Set(SystemString.Get("tutorial_event_text03"));
		yield return new WaitForSeconds(3f);
		// The effects move to enemy_point_02 for the second reveal.
		goOpeningEffect03.transform.parent = (goOpeningEffect01.transform.parent = (goOpeningEffect02.transform.parent = posEnemy2.transform));
		goOpeningEffect04.transform.parent = actors[5].gameObject.transform;
		goOpeningEffect01.transform.localPosition = (goOpeningEffect02.transform.localPosition = (goOpeningEffect03.transform.localPosition = (goOpeningEffect04.transform.localPosition = Vector3.zero)));
		goOpeningEffect01.transform.localRotation = (goOpeningEffect02.transform.localRotation = (goOpeningEffect03.transform.localRotation = (goOpeningEffect04.transform.localRotation = Quaternion.identity)));
		// Deactivating and reactivating the effect objects re-runs their enable logic, so the same
		// effects play again at the new point.
		goOpeningEffect00.SetActive(false);
		goOpeningEffect00.SetActive(true);
		goOpeningEffect01.SetActive(false);
		goOpeningEffect01.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_002");
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect02.SetActive(false);
		goOpeningEffect02.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect03.SetActive(false);
		goOpeningEffect03.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013");
		yield return new WaitForSeconds(0.6f);
		actors[5].gameObject.SetActive(true);
		actors[5].Actor.Play(Actor.AnimationType.Union_Idle);
		yield return new WaitForSeconds(1.5f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_08_2");
		// The effects move to enemy_point_01 for the third reveal.
		goOpeningEffect03.transform.parent = (goOpeningEffect01.transform.parent = (goOpeningEffect02.transform.parent = posEnemy1.transform));
		goOpeningEffect04.transform.parent = actors[4].gameObject.transform;
		goOpeningEffect01.transform.localPosition = (goOpeningEffect02.transform.localPosition = (goOpeningEffect03.transform.localPosition = (goOpeningEffect04.transform.localPosition = Vector3.zero)));
		goOpeningEffect01.transform.localRotation = (goOpeningEffect02.transform.localRotation = (goOpeningEffect03.transform.localRotation = (goOpeningEffect04.transform.localRotation = Quaternion.identity)));
		goOpeningEffect00.SetActive(false);
		goOpeningEffect00.SetActive(true);
		goOpeningEffect01.SetActive(false);
		goOpeningEffect01.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_002");
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect02.SetActive(false);
		goOpeningEffect02.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		goOpeningEffect03.SetActive(false);
		goOpeningEffect03.SetActive(true);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_se_effect_013");
		yield return new WaitForSeconds(0.6f);
		actors[4].gameObject.SetActive(true);
		actors[4].Actor.Play(Actor.AnimationType.Union_Idle);
		yield return new WaitForSeconds(1.5f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_08_3");
		yield return new WaitForSeconds(1f);
		// This rig comes from goOpeningCamera04: Camera_00 is switched on for the fight, and
		// Camera_front_00 is used for the closing shot.
		GameObject posCamera4 = goOpeningCamera04.FindByName("Camera_00");
		GameObject posCamera5 = goOpeningCamera04.FindByName("Camera_front_00");
		posCamera5.SetActive(false);
		posCamera4.SetActive(true);
		TurnOffCamera(goOpeningCamera03);
		posCamera4.GetComponent<Camera>().cullingMask = 0;
		cameraControllable.enabled = true;
		StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_op_09"));
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("battle_02");
		BattleStart();
		GetGameScreen().SetCharacterRootVisible(true);
		// Here all six actors get 999999999 HP and keep SP recovery, unlike the earlier waves.
		for (int j = 0; j < actors.Count; j++)
		{
			actors[j].HP = 999999999;
			actors[j].SPRecoverable = true;
		}
		yield return new WaitForSeconds(8f);
		GameScreenCharacter playerInterface = GetGameScreen().Characters.First((GameScreenCharacter x) => x.Actor == actors[1]);
		// Filling SP to 1000, the same threshold coTutorialBattle01 waits for, and clearing buffs
		// lets this actor's skill be used at the prompt.
		actors[1].SP = 1000;
		actors[1].ClearBuffs();
		playerInterface.ActiveTalk(true, string.Empty);
		// Game time is frozen until the skill button raises its click trigger, then restored to 1.
		// The same prompt repeats for indexes 2 and 0.
		Time.timeScale = 0f;
		yield return GlobalUtils.WaitForNGUITrigger(playerInterface.SkillButton.onClick);
		playerInterface.ActiveTalk(false, string.Empty);
		Time.timeScale = 1f;
		yield return new WaitForSeconds(2f);
		playerInterface = GetGameScreen().Characters.First((GameScreenCharacter x) => x.Actor == actors[2]);
		actors[2].SP = 1000;
		actors[2].ClearBuffs();
		playerInterface.ActiveTalk(true, string.Empty);
		Time.timeScale = 0f;
		yield return GlobalUtils.WaitForNGUITrigger(playerInterface.SkillButton.onClick);
		playerInterface.ActiveTalk(false, string.Empty);
		Time.timeScale = 1f;
		yield return new WaitForSeconds(1f);
		playerInterface = GetGameScreen().Characters.First((GameScreenCharacter x) => x.Actor == actors[0]);
		actors[0].SP = 1000;
		actors[0].ClearBuffs();
		playerInterface.ActiveTalk(true, string.Empty);
		Time.timeScale = 0f;
		yield return GlobalUtils.WaitForNGUITrigger(playerInterface.SkillButton.onClick);
		playerInterface.ActiveTalk(false, string.Empty);
		Time.timeScale = 1f;
		yield return new WaitForSeconds(5.5f);
		GetGameScreen().SetCharacterRootVisible(false);
		// Enemies drop through TutorialDown and players stand Ready, with SP cleared so no skill
		// interrupts the ending.
		for (int j = 0; j < actors.Count; j++)
		{
			actors[j].SP = 0;
			if (actors[j].Team == BattleActor.TeamType.Enemy)
			{
				actors[j].ChangeState(BattleActor.StateType.TutorialDown);
			}
			else if (actors[j].Team == BattleActor.TeamType.Player)
			{
				actors[j].ChangeState(BattleActor.StateType.Ready);
			}
		}
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_10");
		goOpeningCamera04.SetActive(true);
		posCamera5.SetActive(true);
		posCamera4.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		for (int j = 0; j < actors.Count; j++)
		{
			// Only the player actor whose unit id is 6 walks on for the closing shot.
			if (actors[j].Team == BattleActor.TeamType.Player && actors[j].UnitData.Base.id == 6)
			{
				actors[j].ChangeState(BattleActor.StateType.Next);
			}
		}
		yield return new WaitForSeconds(0.5f);
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_11");
		GetGameScreen().SetInterfaceVisible(false);
		GetGameScreen().SetBlackPanelVisible(true);
		// Release clears the actors, the scene objects and the static setup before the placeholder
		// scene replaces the battle scene.
		Release();
		SceneManager.LoadScene("Empty");
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.talk_start)
		{
			MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
		}
		GetGameScreen().SetBlackPanelVisible(false);
		yield return PlayOpeningMovie();
		GetGameScreen().SetBlackPanelVisible(true);
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.download_phase)
		{
			MonoSingleton<TutorialDataProcess>.Instance.NextPhase();
		}
		yield return UIPopup_Textbox.LoadFromFileAsync("tutorial_op_12");
		GetGameScreen().SetBlackPanelVisible(false);
		GetGameScreen().TutorialExit();
	}

	/// <summary>
	/// Plays the opening movie from streaming assets. A camera one depth below the UI camera clears
	/// to black and draws no layers, so the video is shown on its near plane behind the UI. Audio
	/// goes through the added source. Playback ends when the video stops or the popup stops
	/// waiting, and the three added components are then destroyed.
	/// </summary>
	private IEnumerator PlayOpeningMovie()
	{
		Camera videoCamera = base.gameObject.AddComponent<Camera>();
		AudioSource audioSource = base.gameObject.AddComponent<AudioSource>();
		VideoPlayer videoPlayer = base.gameObject.AddComponent<VideoPlayer>();
		videoCamera.depth = MonoStaticUI<UIMainRoot>.Instance.UICamera.depth - 1f;
		videoCamera.cullingMask = 0;
		videoCamera.eventMask = 0;
		videoCamera.clearFlags = CameraClearFlags.SolidColor;
		videoCamera.backgroundColor = Color.black;
		videoCamera.allowHDR = false;
		videoCamera.allowMSAA = false;
		videoPlayer.url = Application.streamingAssetsPath + "/opening.mp4";
		videoPlayer.aspectRatio = VideoAspectRatio.FitInside;
		videoPlayer.renderMode = VideoRenderMode.CameraNearPlane;
		videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
		// The player's audio goes to the added source on track index 0.
		videoPlayer.SetTargetAudioSource(0, audioSource);
		videoPlayer.Prepare();
		// Play is called only after preparation finishes, polled once per frame.
		while (!videoPlayer.isPrepared)
		{
			yield return null;
		}
		videoPlayer.Play();
		UIPopup_VideoPlayer videoPlayerPopup = UIPopup_VideoPlayer.Create();
		// Either the video ending or the popup no longer waiting (for instance after a skip) ends
		// the loop.
		while (videoPlayer.isPlaying && videoPlayerPopup.IsWaiting)
		{
			yield return null;
		}
		videoPlayerPopup.Close();
		UnityEngine.Object.Destroy(videoPlayer);
		UnityEngine.Object.Destroy(audioSource);
		UnityEngine.Object.Destroy(videoCamera);
	}

	/// <summary>
	/// Runs the pre-battle presentation, then starts play. Wave 0 first plays the team intro and
	/// the optional script. A boss wave then plays the boss camera and voice, wave 0 without a boss
	/// shows the battle-start banner, and later waves show their 1-based wave number.
	/// </summary>
	private IEnumerator ProcessBattleStart(int waveIndex, string scriptName, BattleActor bossActor = null)
	{
		if (waveIndex == 0)
		{
			yield return BattleStartAnimation();
			if (!string.IsNullOrEmpty(scriptName))
			{
				yield return UIPopup_Textbox.LoadFromFileAsync(scriptName, null, null);
			}
		}
		if (bossActor != null)
		{
			GameScreen gameScreen = GetGameScreen();
			CameraWork cameraWork = CameraWorker.GetComponent<CameraWork>();
			ControllableCamera controllableCamera = CameraWorker.GetComponent<ControllableCamera>();
			// The intro runs at normal speed and restores the chosen speed afterwards. The
			// realtime waits finish even if the time scale is changed meanwhile.
			SpeedType previousSpeed = Speed;
			Speed = SpeedType.Normal;
			CameraWorker.transform.position = bossActor.transform.position;
			CameraWorker.transform.eulerAngles = new Vector3(0f, 90f, 0f);
			gameScreen.SetInterfaceVisible(false);
			controllableCamera.enabled = false;
			cameraWork.Play(Resources.Load("CameraWorks/boss_battle_start_camera") as AnimationClip);
			bossActor.Actor.Play(Actor.AnimationType.Key_Motion);
			bossActor.Actor.PlayQueued(Actor.AnimationType.BattleIdle);
			yield return new WaitForSecondsRealtime(0.3f);
			// Plays one of the boss's three battle-start voice lines, picked by
			// GlobalUtils.Choose.
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(bossActor.VoiceRow.voice_battle_start_001, bossActor.VoiceRow.voice_battle_start_002, bossActor.VoiceRow.voice_battle_start_003));
			yield return new WaitForSecondsRealtime(3.3f);
			cameraWork.Stop();
			cameraWork.ResetPositions();
			Speed = previousSpeed;
			gameScreen.SetInterfaceVisible(true);
			controllableCamera.enabled = true;
			GetGameScreen().ShowBossStart();
		}
		else if (waveIndex == 0)
		{
			GetGameScreen().ShowBattleStart();
		}
		else
		{
			GetGameScreen().ShowWaveStart(waveIndex + 1);
		}
		BattleStart();
		// The first-victory tutorial step adds a skill prompt that runs alongside the battle.
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory)
		{
			StartCoroutine(coTutorialBattle01());
		}
	}

	/// <summary>
	/// Plays the opening camera clip centred on a random player actor while every actor plays its
	/// key motion, then idles. It restores speed, HUD and camera control after 3.6 real seconds;
	/// First throws if there are no player actors.
	/// </summary>
	private IEnumerator BattleStartAnimation()
	{
		GameScreen gameScreen = GetGameScreen();
		CameraWork cameraWork = CameraWorker.GetComponent<CameraWork>();
		ControllableCamera controllableCamera = CameraWorker.GetComponent<ControllableCamera>();
		SpeedType previousSpeed = Speed;
		BattleActor randomActor = Actors.Where((BattleActor x) => x.Team == BattleActor.TeamType.Player).Random().First();
		Speed = SpeedType.Normal;
		CameraWorker.transform.position = randomActor.transform.position;
		CameraWorker.transform.eulerAngles = new Vector3(0f, -90f, 0f);
		gameScreen.SetInterfaceVisible(false);
		controllableCamera.enabled = false;
		cameraWork.Play(Resources.Load("CameraWorks/battle_start_camera") as AnimationClip);
		foreach (BattleActor actor in Actors)
		{
			actor.Actor.Play(Actor.AnimationType.Key_Motion);
			actor.Actor.PlayQueued(Actor.AnimationType.BattleIdle);
		}
		yield return new WaitForSecondsRealtime(0.3f);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(randomActor.VoiceRow.voice_battle_start_001, randomActor.VoiceRow.voice_battle_start_002, randomActor.VoiceRow.voice_battle_start_003));
		yield return new WaitForSecondsRealtime(3.3f);
		cameraWork.Stop();
		cameraWork.ResetPositions();
		Speed = previousSpeed;
		gameScreen.SetInterfaceVisible(true);
		controllableCamera.enabled = true;
	}

	/// <summary>
	/// Loads the wave scene in single mode and takes its "Dummy" object as the battle origin. A
	/// camera worker comes from the pool with a ControllableCamera bound to that origin, and the
	/// camera is set to zero local position and rotation.
	/// </summary>
	private IEnumerator LoadScene(string sceneName)
	{
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync(sceneName, LoadSceneMode.Single);
		bool setOriginPos = false;
		if (OriginObject == null)
		{
			setOriginPos = true;
		}
		OriginObject = GameObject.Find("Dummy");
		if (setOriginPos)
		{
			OriginObjectPosition = OriginObject.transform.position;
		}
		// Restores the origin to the position captured on the first load, so later waves start
		// from the same point rather than from the new scene's Dummy position.
		OriginObject.transform.position = OriginObjectPosition;
		if (CameraWorker == null)
		{
			CameraWorker = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("CameraWorks/CameraWork").GetComponent<CameraWork>();
			CameraWorker.gameObject.AddComponent<ControllableCamera>().OriginObject = OriginObject;
			CameraWorker.TransparentBackgroundObject.SetActive(value: false);
			CameraWorker.OpaqueBackgroundObject.SetActive(value: false);
		}
		CameraWorker.transform.localPosition = Vector3.zero;
		CameraWorker.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// RemoveAll with a predicate that always returns true hands each treasure box back to the pool
	/// and empties the list in one pass. The ControllableCamera is removed before the camera worker
	/// is pooled, and LoadScene adds a new one.
	/// </summary>
	private void CleanupScene()
	{
		loadedInstances.RemoveAll(delegate(GameObject x)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(x);
			return true;
		});
		if (CameraWorker != null)
		{
			CameraWorker.gameObject.RemoveComponent<ControllableCamera>();
			CameraWorker.ResetPositions();
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(CameraWorker.gameObject);
			CameraWorker = null;
		}
	}

	/// <summary>
	/// Places each team in formation by ascending position_order. Each team numbers its own slots,
	/// and orders maps slot to Z: slots 0, 1, 2 give Z 1.3, -1.3 and 2.6. A player with Position 2
	/// in slot 0 ends at origin + (15.6, 0, 1.3); enemies subtract the offset, mirroring this. A
	/// team with more than eight actors runs past orders.
	/// </summary>
	private void RepositionActors()
	{
		int[] orders = new int[8] { 1, -1, 2, -2, 0, -3, -4, -5 };
		int playerIndex = 0;
		int enemyIndex = 0;
		foreach (BattleActor actor in from x in Actors
			where x != null
			orderby x.UnitData.Base.position_order
			select x)
		{
			int orderIndex = ((actor.Team != BattleActor.TeamType.Player) ? (enemyIndex++) : (playerIndex++));
			Vector3 offset = new Vector3((float)actor.Position * actorMarginX, 0f, (float)orders[orderIndex] * actorMarginZ);
			if (actor.Team == BattleActor.TeamType.Player)
			{
				actor.transform.position = OriginObject.transform.position + actorPositionLeft + offset;
				actor.transform.eulerAngles = actorRotationLeft;
			}
			else
			{
				actor.transform.position = OriginObject.transform.position + actorPositionRight - offset;
				actor.transform.eulerAngles = actorRotationRight;
			}
		}
	}

	/// <summary>
	/// Packs one team's living actors around the point CenterPosition gives for their current
	/// positions, in a V: slot order k gives X |k|×1.1 and Z k×1.9, so slots 0, 1, 2 land at
	/// (0,0,0), (1.1,0,1.9) and (1.1,0,-1.9). Enemies get the offset subtracted. Returns the actor
	/// in slot 0, or null when none are alive.
	/// </summary>
	private BattleActor RepositionActorsForReady(BattleActor.TeamType team)
	{
		int[] orders = new int[8] { 0, 1, -1, 2, -2, 3, -3, -4 };
		int orderIndex = 0;
		IEnumerable<BattleActor> actors = from x in Actors
			where x != null && x.Team == team && x.State != BattleActor.StateType.Dead
			select x;
		Vector3 groupPosition = actors.Select((BattleActor x) => x.transform.position).CenterPosition();
		BattleActor firstActor = null;
		foreach (BattleActor actor in actors.OrderBy((BattleActor x) => x.UnitData.Base.position_order))
		{
			int num = orderIndex++;
			Vector3 offset = new Vector3((float)Mathf.Abs(orders[num]) * actorReadyMarginX, 0f, (float)orders[num] * actorReadyMarginZ);
			if (team == BattleActor.TeamType.Player)
			{
				actor.transform.position = groupPosition + offset;
				actor.transform.eulerAngles = actorRotationLeft;
			}
			else
			{
				actor.transform.position = groupPosition - offset;
				actor.transform.eulerAngles = actorRotationRight;
			}
			if (num == 0)
			{
				firstActor = actor;
			}
		}
		return firstActor;
	}

	/// <summary>
	/// Creates an actor on a new GameObject under this object and inserts it into Actors, sorted by
	/// descending position_order, before initialising. It is therefore already in the list while
	/// Initialize loads its model; the callback runs only once Initialize has completed.
	/// </summary>
	public IEnumerator CreateActor(BattleActor.TeamType team, UnitData unitData, float modelScale, Action<BattleActor> callback)
	{
		BattleActor actor = new GameObject().AddComponent<BattleActor>();
		actor.gameObject.SetLayerRecursively("MID_CHAR");
		actor.transform.SetParent(base.transform, false);
		actor.Team = team;
		actor.UnitData = unitData;
		actor.transform.localScale = new Vector3(modelScale, modelScale, modelScale);
		Actors.AddSorted(actor, (BattleActor x) => -x.UnitData.Base.position_order);
		yield return actor.Initialize(actor.UnitData.Data.npc_id);
		callback(actor);
	}

	public void RemoveAllActor(Predicate<BattleActor> predicate = null)
	{
		// Iterating backwards keeps removals from shifting indexes not yet visited; a null
		// predicate removes every actor.
		for (int i = Actors.Count - 1; i >= 0; i--)
		{
			if (predicate == null || predicate(Actors[i]))
			{
				// Dropping the pause count keeps a later actor from inheriting a stale entry.
				pauseCount.Remove(Actors[i]);
				Actors[i].Release();
				Destroy(Actors[i].gameObject);
				Actors.Remove(Actors[i]);
			}
		}
	}

	/// <summary>
	/// Ends a battle completely. It resets mode, play and pause state, unregisters CustomUpdate,
	/// destroys all actors, returns pooled objects and the camera, and clears the static setup. The
	/// scripts become empty strings, which the finish and start code treats like null.
	/// </summary>
	public void Release()
	{
		BattleMode = BattleModeType.Quest;
		IsPlayingBattle = false;
		Pause = false;
		MonoSingleton<CustomUpdateManager>.Instance.Remove(this);
		RemoveAllActor();
		CleanupScene();
		randomizer = null;
		PlayerUnitDatas = null;
		EnemyWaveDatas = null;
		BattleAfterScript = string.Empty;
		BattleBeforeScript = string.Empty;
		QuestEndScript = string.Empty;
	}

	/// <summary>
	/// Starts play for the current wave. It records the starting frame, moves Ready actors to Move,
	/// then activates passive skills on active actors. The two loops are separate, so all state
	/// changes happen before any passive is activated. Actors cast mystery skills automatically
	/// only in PvP.
	/// </summary>
	public void BattleStart()
	{
		IsPlayingBattle = true;
		battleFinishCoroutine = null;
		beginBattleFrame = MonoSingleton<CustomUpdateManager>.Instance.CurrentFrame;
		cameraVelocity = Vector3.zero;
		for (int i = 0; i < Actors.Count; i++)
		{
			Actors[i].UseMysterySkillAsAuto = BattleMode == BattleModeType.PvP;
			if (Actors[i].State == BattleActor.StateType.Ready)
			{
				Actors[i].ChangeState(BattleActor.StateType.Move);
			}
		}
		for (int j = 0; j < Actors.Count; j++)
		{
			if (Actors[j].IsActiveState)
			{
				Actors[j].ActivatePassiveSkills();
			}
		}
		CameraWorker.GetComponent<ControllableCamera>().StartAutoHandle();
	}

	/// <summary>
	/// While playing, the origin eases toward the centre of every living actor on X and Z only,
	/// with a 0.2-second smoothing time; Y is left unchanged. In Quest mode, auto skill and every
	/// active boss press their skill button each frame.
	/// </summary>
	private void LateUpdate()
	{
		if (IsPlayingBattle)
		{
			if (OriginObject != null)
			{
				Vector3 groupPosition = (from x in Actors
					where x.State != BattleActor.StateType.Dead && x.State != BattleActor.StateType.Resurrect
					select x).Select((BattleActor x) => x.transform.position).CenterPosition();
				OriginObject.transform.position = new Vector3(Mathf.SmoothDamp(OriginObject.transform.position.x, groupPosition.x, ref cameraVelocity.x, 0.2f), OriginObject.transform.position.y, Mathf.SmoothDamp(OriginObject.transform.position.z, groupPosition.z, ref cameraVelocity.z, 0.2f));
			}
			if (BattleMode == BattleModeType.Quest)
			{
				for (int i = 0; i < Actors.Count; i++)
				{
					if (Actors[i].IsActiveState)
					{
						if (Actors[i].Team == BattleActor.TeamType.Player && IsAutoSkillEnabled)
						{
							Actors[i].OnSkillButtonClick();
						}
						else if (Actors[i].Team == BattleActor.TeamType.Enemy && Actors[i].UnitData.IsBoss)
						{
							Actors[i].OnSkillButtonClick();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts the timer in custom-update ticks: each FramePerSecond ticks removes one second. If
	/// FramePerSecond were 30 and remainTime 90, after 30 ticks remainTime is 89 and the gauge
	/// shows 89/90. At 0 it shows time over and finishes as a defeat after 2 seconds.
	/// </summary>
	private void CustomUpdate()
	{
		if (!IsPlayingBattle || remainTime <= 0)
		{
			// While stopped, the tick counter is kept at a full second, so a resumed countdown
			// waits a whole second before dropping.
			remainTick = CustomUpdateManager.FramePerSecond;
		}
		else if (--remainTick <= 0)
		{
			// Adding rather than assigning keeps any ticks already overshot.
			remainTick += CustomUpdateManager.FramePerSecond;
			if (--remainTime <= 0)
			{
				GetGameScreen().ShowTimeOver();
				BattleFinish(false, false, 2f);
			}
			GetGameScreen().SetTime(remainTime, (float)remainTime / (float)LimitTime);
		}
	}

	/// <summary>
	/// Stops play and any pause, and cancels an earlier finish still running, so when a timeout and
	/// a wipe happen together only the later call's sequence continues.
	/// </summary>
	public void BattleFinish(bool isVictory, bool waitForReady, float delay = 0f)
	{
		IsPlayingBattle = false;
		Pause = false;
		if (battleFinishCoroutine != null)
		{
			StopCoroutine(battleFinishCoroutine);
		}
		battleFinishCoroutine = StartCoroutine(ProcessBattleFinish(isVictory, waitForReady, delay));
	}

	/// <summary>
	/// Ends the wave. With waitForReady it waits 0.5 s, settles actors into Ready and waits another
	/// second; otherwise living actors are set to Ready at once. After the optional delay, a defeat
	/// or the last wave leads to the result: Quest and PvP results are sent or built and the finish
	/// screen is shown. A won wave with more to come moves survivors on and loads the next one.
	/// </summary>
	private IEnumerator ProcessBattleFinish(bool isVictory, bool waitForReady, float delay = 0f)
	{
		CameraWorker.GetComponent<ControllableCamera>().StopAutoHandle();
		if (waitForReady)
		{
			yield return new WaitForSeconds(0.5f);
			while (true)
			{
				bool shouldWait = false;
				for (int i = 0; i < Actors.Count; i++)
				{
					if (Actors[i].State != BattleActor.StateType.Dead && Actors[i].State != BattleActor.StateType.Ready)
					{
						if (Actors[i].State == BattleActor.StateType.Move)
						{
							Actors[i].ChangeState(BattleActor.StateType.Ready);
						}
						else
						{
							shouldWait = true;
						}
					}
				}
				if (shouldWait)
				{
					yield return null;
					continue;
				}
				break;
			}
			yield return new WaitForSeconds(1f);
		}
		else
		{
			foreach (BattleActor actor in Actors.Where((BattleActor x) => x.State != BattleActor.StateType.Dead))
			{
				actor.ChangeState(BattleActor.StateType.Ready);
			}
		}
		if (delay > 0f)
		{
			yield return new WaitForSecondsRealtime(delay);
		}
		// A defeat always ends the battle; a victory ends it only on the last wave, for example
		// wave index 2 of 3.
		if (!isVictory || waveCurrent >= EnemyWaveDatas.Count - 1)
		{
			GetGameScreen().SetInterfaceVisible(false);
			CameraWorker.GetComponent<ControllableCamera>().enabled = false;
			Time.timeScale = 1f;
			if (BattleMode == BattleModeType.Quest)
			{
				MonoSingletonDontDestroyed<SoundManager>.Instance.Play(isVictory ? "battle_win" : "battle_lose");
				MonoSingletonDontDestroyed<SoundManager>.Instance.StopBGM();
				if (isVictory)
				{
					if (!string.IsNullOrEmpty(BattleAfterScript))
					{
						yield return UIPopup_Textbox.LoadFromFileAsync(BattleAfterScript, null, null);
					}
					ShowVictoryAnimation(isVictory);
					yield return new WaitForSecondsRealtime(1.8f);
				}
				// Clear rating: 3 with no player dead, 2 with one dead, 1 with two or more, and 0
				// on defeat.
				int deadPlayerCount = Actors.Where((BattleActor x) => x.Team == BattleActor.TeamType.Player && x.State == BattleActor.StateType.Dead).Count();
				int clearResult = 0;
				if (isVictory)
				{
					if (deadPlayerCount == 0)
					{
						clearResult = 3;
					}
					else if (deadPlayerCount == 1)
					{
						clearResult = 2;
					}
					else
					{
						clearResult = 1;
					}
				}
				// Until the tutorial is complete, the result goes through tutorial/setData. Its
				// callback moves the tutorial phase forward before showing the finish screen.
				if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
				{
					yield return MonoSingleton<APIRequest>.Instance.RequestAsync("tutorial/setData", null, delegate(TutorialSetData_QuestFirstVictory x)
					{
						MonoSingleton<TutorialDataProcess>.Instance.CUR_TutorialPhase = MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase;
						Debug.Log("CUR:" + MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase);
						MonoSingleton<TutorialDataProcess>.Instance.SetNextPhase();
						Debug.Log("NEXT:" + MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase);
						MonoSingleton<QuestDataProcess>.Instance.CurrentQuestResult = x.data;
						if (MonoSingleton<QuestDataProcess>.Instance.CurrentQuestResult != null)
						{
							GetGameScreen().ShowBattleFinish(isVictory);
						}
					});
				}
				else
				{
					// Parameters are passed as alternating name and value pairs.
					yield return MonoSingleton<APIRequest>.Instance.RequestAsync("quest/questResult", new object[8] { "quest_id", MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex, "status", isVictory ? 1 : 0, "deck_type", MonoSingleton<AccountManager>.Instance.CurrentDeck.deck_type, "clear_result", clearResult }, delegate(Quest_QuestResult x)
					{
						MonoSingleton<QuestDataProcess>.Instance.CurrentQuestResult = x.data;
						if (MonoSingleton<QuestDataProcess>.Instance.CurrentQuestResult != null)
						{
							GetGameScreen().ShowBattleFinish(isVictory);
						}
					});
				}
			}
			else if (BattleMode == BattleModeType.PvP)
			{
				MonoSingletonDontDestroyed<SoundManager>.Instance.Play(isVictory ? "battle_win" : "battle_lose");
				MonoSingletonDontDestroyed<SoundManager>.Instance.StopBGM();
				if (isVictory)
				{
					ShowVictoryAnimation(isVictory);
					yield return new WaitForSecondsRealtime(1.8f);
				}
				// A replay makes no server call; its result keeps the rank unchanged before and
				// after, or uses 0 without player info.
				if (!MonoSingleton<PvPDataProcess>.Instance.IsReplay)
				{
					yield return MonoSingleton<APIRequest>.Instance.coPvpColosseoResult(isVictory ? 1 : 0, MonoSingleton<PvPDataProcess>.Instance.BattleSeed, MonoSingleton<PvPDataProcess>.Instance.BattleForce);
					GetGameScreen().ShowPVPBattleFinish(isVictory);
				}
				else
				{
					ColosseoResult colosseoResult = new ColosseoResult();
					if (MonoSingleton<PvPDataProcess>.Instance.MyDataInfo != null)
					{
						colosseoResult.before_record = (colosseoResult.after_record = MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank);
					}
					else
					{
						colosseoResult.before_record = (colosseoResult.after_record = 0);
					}
					colosseoResult.update_best_record = false;
					MonoSingleton<PvPDataProcess>.Instance.CurrentResult = colosseoResult;
					GetGameScreen().ShowPVPBattleFinish(isVictory);
				}
			}
		}
		else
		{
			// Surviving actors walk on to the next wave, which loads after 0.75 seconds.
			foreach (BattleActor actor in Actors.Where((BattleActor x) => x.State != BattleActor.StateType.Dead))
			{
				actor.ChangeState(BattleActor.StateType.Next);
			}
			yield return new WaitForSeconds(0.75f);
			FadeLoading.Process(LoadWave(++waveCurrent));
		}
		battleFinishCoroutine = null;
	}

	/// <summary>
	/// Stages the ending. The winning side forms up around itself, the camera goes to one of its
	/// living actors, and actors on the other side are released. Living winners play their key
	/// motion and then idle, a win voice plays and the victory camera clip runs.
	/// </summary>
	private void ShowVictoryAnimation(bool isVictory)
	{
		CameraWork cameraWork = CameraWorker.GetComponent<CameraWork>();
		if (isVictory)
		{
			// First throws if no living actor is on the winning side.
			BattleActor randomActor = Actors.Where((BattleActor x) => x.Team == BattleActor.TeamType.Player && x.State != BattleActor.StateType.Dead).Random().First();
			RepositionActorsForReady(BattleActor.TeamType.Player);
			CameraWorker.transform.position = randomActor.transform.position;
			CameraWorker.transform.eulerAngles = new Vector3(0f, -90f, 0f);
			foreach (BattleActor actor in Actors)
			{
				if (actor.Team != BattleActor.TeamType.Player)
				{
					actor.Release();
					continue;
				}
				if (actor.Actor != null && actor.State != BattleActor.StateType.Dead)
				{
					actor.Actor.Play(Actor.AnimationType.Key_Motion);
					actor.Actor.PlayQueued(Actor.AnimationType.BattleIdle);
				}
			}
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(randomActor.VoiceRow.voice_win_001, randomActor.VoiceRow.voice_win_002));
		}
		else
		{
			BattleActor randomActor2 = Actors.Where((BattleActor x) => x.Team == BattleActor.TeamType.Enemy && x.State != BattleActor.StateType.Dead).Random().First();
			RepositionActorsForReady(BattleActor.TeamType.Enemy);
			CameraWorker.transform.position = randomActor2.transform.position;
			CameraWorker.transform.eulerAngles = new Vector3(0f, 90f, 0f);
			foreach (BattleActor actor2 in Actors)
			{
				if (actor2.Team != BattleActor.TeamType.Enemy)
				{
					actor2.Release();
					continue;
				}
				if (actor2.Actor != null && actor2.State != BattleActor.StateType.Dead)
				{
					actor2.Actor.Play(Actor.AnimationType.Key_Motion);
					actor2.Actor.PlayQueued(Actor.AnimationType.BattleIdle);
				}
			}
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(randomActor2.VoiceRow.voice_win_001, randomActor2.VoiceRow.voice_win_002));
		}
		cameraWork.Play(Resources.Load("CameraWorks/battle_victory_camera") as AnimationClip);
	}

	/// <summary>
	/// Pauses every actor except those casting a mystery skill. The first skill of a stack resets
	/// the combo and records its team. Example: A begins, every count goes 0→1, then A is resumed
	/// to 0. B begins during A: all counts rise again (A 1, B 2, others 2), A is resumed to 0, and
	/// B is resumed twice to 0. The second resume cancels the pause A's skill put on B.
	/// </summary>
	public void MysterySkillBegin(BattleActor actor)
	{
		if (mysterySkillStack++ == 0)
		{
			comboCurrent = 0;
			comboTotalDamage = 0;
			mysterySkillTeam = actor.Team;
		}
		mysterySkillPlayingActors.Add(actor);
		PauseAllActors();
		for (int i = 0; i < mysterySkillPlayingActors.Count; i++)
		{
			ResumeActor(mysterySkillPlayingActors[i]);
			if (i != 0)
			{
				ResumeActor(actor);
			}
		}
	}

	/// <summary>
	/// Only hits by the team that opened the stack count, so enemy hits during an ally's skill
	/// leave the combo unchanged.
	/// </summary>
	public void MysterySkillHit(BattleActor actor, int damage)
	{
		if (actor.Team == mysterySkillTeam)
		{
			comboCurrent++;
			comboTotalDamage += damage;
			GetGameScreen().SetComboHolded(isHolded: true);
			GetGameScreen().SetComboValue(comboCurrent, comboTotalDamage);
		}
	}

	/// <summary>
	/// Reverses MysterySkillBegin. With A and B casting, B ending pauses A to 1 and B to 2, then
	/// resumes everyone, leaving A at 0 and all others at 1, as when only A cast. When the last
	/// skill ends, the combo resets, all counts reach 0 and the camera's auto handling resets.
	/// </summary>
	public void MysterySkillEnd(BattleActor actor)
	{
		if (--mysterySkillStack == 0)
		{
			GetGameScreen().SetComboHolded(isHolded: false);
			comboCurrent = 0;
		}
		for (int i = 0; i < mysterySkillPlayingActors.Count; i++)
		{
			if (i != 0)
			{
				PauseActor(actor);
			}
			PauseActor(mysterySkillPlayingActors[i]);
		}
		ResumeAllActors();
		mysterySkillPlayingActors.Remove(actor);
		if (mysterySkillPlayingActors.Count <= 0)
		{
			CameraWorker.GetComponent<ControllableCamera>().ResetAutoHandle();
		}
	}

	public void PauseAllActors()
	{
		for (int i = 0; i < Actors.Count; i++)
		{
			PauseActor(Actors[i]);
		}
	}

	public void ResumeAllActors()
	{
		for (int i = 0; i < Actors.Count; i++)
		{
			ResumeActor(Actors[i]);
		}
	}

	/// <summary>
	/// Raises the target's pause count and pauses it only on the 0→1 step; nested requests just
	/// count. The flag is set only if the target is still in Actors.
	/// </summary>
	public void PauseActor(BattleActor target)
	{
		if (!pauseCount.ContainsKey(target))
		{
			pauseCount[target] = 0;
		}
		if (pauseCount[target]++ != 0)
		{
			return;
		}
		for (int i = 0; i < Actors.Count; i++)
		{
			if (Actors[i] == target)
			{
				Actors[i].Pause = true;
				break;
			}
		}
	}

	/// <summary>
	/// Lowers the target's pause count and unpauses it only when the count reaches exactly 0.
	/// </summary>
	public void ResumeActor(BattleActor target)
	{
		if (!pauseCount.ContainsKey(target))
		{
			pauseCount[target] = 0;
		}
		if (--pauseCount[target] != 0)
		{
			return;
		}
		for (int i = 0; i < Actors.Count; i++)
		{
			if (Actors[i] == target)
			{
				Actors[i].Pause = false;
				break;
			}
		}
	}

	/// <summary>
	/// Called when an actor dies; it counts who is still alive on each side. If this wave still has
	/// drops and the dead actor is a boss or the last enemy, it spawns the treasure boxes around
	/// the body. Then a wiped player side ends in defeat, checked first so a double wipe is a
	/// defeat; otherwise no enemies left ends in victory.
	/// </summary>
	public void OnActorDead(BattleActor target)
	{
		int numAlly = 0;
		int numEnemy = 0;
		int i;
		for (i = 0; i < Actors.Count; i++)
		{
			if (Actors[i].State != BattleActor.StateType.Dead)
			{
				if (Actors[i].Team == BattleActor.TeamType.Player)
				{
					numAlly++;
				}
				else
				{
					numEnemy++;
				}
			}
		}
		if (EnemyWaveDatas[waveCurrent].DropItems != null && (target.UnitData.IsBoss || numEnemy == 0))
		{
			List<GameObject> treasureList = new List<GameObject>();
			foreach (DropItem dropItem in EnemyWaveDatas[waveCurrent].DropItems)
			{
				for (i = 0; i < dropItem.count; i++)
				{
					GameObject instance;
					// "gold" spawns the red box and "silver" the blue one; any other type spawns
					// the brown box and counts as bronze.
					if (dropItem.treasure_box_type == "gold")
					{
						instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("Common/Prefab/box_red");
						treasureGoldCount++;
					}
					else if (dropItem.treasure_box_type == "silver")
					{
						instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("Common/Prefab/box_blue");
						treasureSilverCount++;
					}
					else
					{
						instance = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("Common/Prefab/box_brown");
						treasureBronzeCount++;
					}
					treasureList.Add(instance);
					loadedInstances.Add(instance);
				}
			}
			// Boxes spread evenly from a random start angle. Four boxes land 90° apart, each 1.3
			// to 1.8 units from the body, and each eases out from the body over a Length of 0.6.
			// With no boxes the loop below does not run.
			float angle = UnityEngine.Random.Range(-180f, 180f);
			float deltaAngle = 360f / (float)treasureList.Count;
			for (i = treasureList.Count - 1; i >= 0; i--)
			{
				float finalAngle = (angle + deltaAngle * (float)i) * ((float)Math.PI / 180f);
				float length = UnityEngine.Random.Range(1.3f, 1.8f);
				ObjectMove objectMove = treasureList[i].GetOrAddComponent<ObjectMove>();
				objectMove.From = target.transform.position;
				objectMove.To = target.transform.position + new Vector3(Mathf.Cos(finalAngle) * length, 0f, Mathf.Sin(finalAngle) * length);
				objectMove.Length = 0.6f;
				objectMove.EaseFunction = Ease.OutQuartic;
				treasureList[i].transform.Rotate(0f, 0f, UnityEngine.Random.Range(-180f, 180f));
				treasureList[i].transform.position = objectMove.From;
			}
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("get_treasure");
			GetGameScreen().SetTreasureCount(treasureBronzeCount, treasureSilverCount, treasureGoldCount);
			// Cleared so later deaths in the same wave drop nothing more.
			EnemyWaveDatas[waveCurrent].DropItems = null;
		}
		if (numAlly == 0)
		{
			BattleFinish(false, true);
		}
		else if (numEnemy == 0)
		{
			BattleFinish(true, true);
		}
	}

	/// <summary>
	/// During the first-victory tutorial step, waits until the first player actor's SP reaches
	/// 1000. It then freezes time and prompts for that actor's skill button, and restores the time
	/// scale saved when the coroutine started once it is pressed.
	/// </summary>
	private IEnumerator coTutorialBattle01()
	{
		BattleActor playerActor = Actors.First((BattleActor x) => x.Team == BattleActor.TeamType.Player);
		GameScreenCharacter playerInterface = GetGameScreen().Characters.First((GameScreenCharacter x) => x.Actor == playerActor);
		float previousTimeScale = Time.timeScale;
		while (true)
		{
			if (playerActor.SP >= 1000)
			{
				break;
			}
			yield return null;
		}
		playerInterface.ActiveTalk(true, string.Empty);
		Time.timeScale = 0f;
		yield return GlobalUtils.WaitForNGUITrigger(playerInterface.SkillButton.onClick);
		playerInterface.ActiveTalk(false, string.Empty);
		Time.timeScale = previousTimeScale;
	}

	public GameScreen GetGameScreen()
	{
		return MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<GameScreen>();
	}

	/// <summary>
	/// All battle randomness goes through Randomizer, so a seeded PvP battle draws the same values.
	/// </summary>
	public static int RandomInteger()
	{
		return Randomizer.Next();
	}

	public static int RandomInteger(int min, int max)
	{
		// Inclusive range: min 3 and max 5 give 3 + Next() % 3, which is 3, 4 or 5.
		return min + Randomizer.Next() % (max + 1 - min);
	}

	public static float RandomFloat()
	{
		return (float)Randomizer.NextDouble();
	}

	/// <summary>
	/// Scales NextDouble from [0, 1) to [min, max); min 2 and max 4 with 0.5 gives 3.
	/// </summary>
	public static float RandomFloat(float min, float max)
	{
		return (float)Randomizer.NextDouble() * (max - min) + min;
	}
}
