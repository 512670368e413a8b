/*
 * Shows a detail panel for the union member picked on the union screen. On entry it reads the
 * selected actor from the shared UnionDataProcess singleton and fills the level, ID and
 * last-modified labels, using the officer's character data or the servant's unit data. It then
 * shows the panel group that matches the actor's role. Three tab handlers switch between the
 * elixir, objects and battle sub-panels through ResetInfo. OnExit invokes the callback the caller
 * registered with SetExitCallback, passing 0.
 */
using UnityEngine;
using System.Collections;

public class UnionPlayerInfoScreen : ScreenBase
{
    public UIButton btnClose;

    public System.Action<int> exit_callback;

    public UILabel labelLevel;
    public UILabel labelName;
    public UILabel labelLoginTime;

    public GameObject goServantInfo;
    public GameObject goOfficerInfo;
    public GameObject goUnionMasterInfo;

    public enum ScrType
	{
        elixir,
        objects,
        battle,
    }

    public GameObject ElixirInfo;
    public GameObject ObjectsInfo;
    public GameObject BattleInfo;

    /// <summary>
    /// Current sub-tab. OnEnter resets it to elixir but does not call ResetInfo, so the sub-panels
    /// keep their earlier active state until a tab handler runs.
    /// </summary>
    ScrType Type;
    UnionActor Actor;


    /**
	 * <summary>
	 * Awake
	 * </summary>
	 */
    void Awake()
    {
        btnClose.SetEventOnClick(this.EventClose);

        GlobalUtils.SetUISound(this.gameObject);
        btnClose.SoundCancel();
    }

    public override void OnEnter()
    {
        Actor = MonoSingleton<UnionDataProcess>.Instance.SelectedUnionActor;
        Type = ScrType.elixir;

        // A master actor matches neither case, so the three labels keep their previous text while
        // the master group is shown below.
        switch(Actor.Type)
		{
            case UnionActor.ActorType.officer:
                {
                    labelLevel.text = SB.Str("Lv. ", Actor.CharData.Data.level);
                    labelName.text = SB.Str("ID:", Actor.CharData.Data.player_id);
                    labelLoginTime.text = SB.Str(Actor.CharData.Data.modified);
                }
                break;
            case UnionActor.ActorType.servant:
                {
                    labelLevel.text = SB.Str("Lv. ", Actor.PlayerUnitData.level);
                    labelName.text = SB.Str("ID:", Actor.PlayerUnitData.player_id);
                    labelLoginTime.text = SB.Str(Actor.PlayerUnitData.modified);
                }
                break;
		}

        // Exactly one of the three role groups is active for an officer, servant or master actor;
        // any other type leaves all three hidden.
        goServantInfo.SetActive(Actor.Type == UnionActor.ActorType.servant);
        goOfficerInfo.SetActive(Actor.Type == UnionActor.ActorType.officer);
        goUnionMasterInfo.SetActive(Actor.Type == UnionActor.ActorType.master);
    }

    public override void OnExit()
    {
        if (exit_callback != null)
        {
            exit_callback(0);
        }
    }

    public override IEnumerator OnLoading()
    {
        yield return new WaitForEndOfFrame();
    }


    void EventClose(GameObject go)
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Remove(ScreenState.UnionPlayerInfo);
        // After the overlay is removed, the header is set back to the union screen's layout.
        MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.Union);
    }



    public void SetExitCallback(System.Action<int> cb)
    {
        exit_callback = cb;
    }

    public void EventElixir()
	{
        Type = ScrType.elixir;
        ResetInfo();
    }

    public void EventObjects()
    {
        Type = ScrType.objects;
        ResetInfo();
    }

    public void EventBattle()
    {
        Type = ScrType.battle;
        ResetInfo();
    }

    /// <summary>
    /// Makes the sub-panel matching Type active and hides the other two.
    /// </summary>
    void ResetInfo()
	{
        ElixirInfo.SetActive(Type == ScrType.elixir);
        ObjectsInfo.SetActive(Type == ScrType.objects);
        BattleInfo.SetActive(Type == ScrType.battle);
    }
}
