/*
 * Shows a unit as a clickable 3D character with a floating name label. One of the Initialize
 * coroutines loads the character model, fetches the label from the instance pool and adds a click
 * collider. SetLabelUI, VisibleLabel and Release rely on that having finished. Clicks run the
 * callback given to SetCallback. PlayAnimation plays a clip once, and Update then returns the
 * character to battle idle.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;


public class UnionActor : MonoBehaviour
{
    public enum ActorType
    {
        master,
        officer,
        servant,
    }

    public UnitData CharData;
    public PlayerUnit PlayerUnitData;

    Actor actor = null;

    GameObject CharObj = null;
    GameObject labelObj = null;
    UIUnionPlayerName labelUI = null;

    ActorType actorType = ActorType.servant;
    Action<UnionActor> callback = null;

    Vector3 originPos = Vector3.zero;

    /// <summary>
    /// Set by PlayAnimation and cleared by Update once the clip has ended and idle has been
    /// started.
    /// </summary>
    bool isGuideState = false;

    public ActorType Type
    {
        get { return actorType; }
        set { actorType = value; }
    }

    void Update()
    {
        if (isGuideState)
        {
            if (actor != null)
            {
                if (actor.IsPlaying == false)
                {
                    actor.Play(Actor.AnimationType.BattleIdle);
                    isGuideState = false;
                }
            }
        }
    }

    public IEnumerator Initialize(UnitData charData)
    {
        if (charData == null)
        {
            yield break;
        }

        CharData = charData;
        master_unit_rscRow unitRsc = TableManager.Instance.unit_rscList.GetRow(CharData.Data.unit_id);

        actor = gameObject.AddComponent<Actor>();
        // When run as a coroutine, the label and collider are only set up after the model load
        // yields back.
        yield return actor.LoadAsync(unitRsc, 0, 0.0015f);

        labelObj = InstanceManager.Instance.GetFromResources("UI/Prefab/UnionPlayerName");
        labelUI = labelObj.GetComponent<UIUnionPlayerName>();
        labelObj.SetActive(true);

        // Leaves CharData null, so SetLabelUI reads level and id from PlayerUnitData.
        InitInteraction();
    }
    public IEnumerator Initialize(PlayerUnit playerUnitData)
    {
        if (playerUnitData == null)
        {
            yield break;
        }

        PlayerUnitData = playerUnitData;
        master_unit_rscRow unitRsc = TableManager.Instance.unit_rscList.GetRow(PlayerUnitData.unit_id);

        actor = gameObject.AddComponent<Actor>();
        yield return actor.LoadAsync(unitRsc, 0, 0.0015f);

        labelObj = InstanceManager.Instance.GetFromResources("UI/Prefab/UnionPlayerName");
        labelUI = labelObj.GetComponent<UIUnionPlayerName>();
        labelObj.SetActive(true);

        InitInteraction();
    }

    public IEnumerator Initialize(int unit_id)
    {
        if (unit_id == 0)
        {
            yield break;
        }

        // Builds a grade-1 unit from the id alone and wraps it in UnitData, so this path fills
        // CharData rather than PlayerUnitData.
        PlayerUnit playerUnit = new PlayerUnit();

        playerUnit.unit_id = unit_id;
        playerUnit.grade = 1;
        playerUnit.sub_grade = 1;

        CharData = new UnitData(playerUnit);
        master_unit_rscRow unitRsc = TableManager.Instance.unit_rscList.GetRow(CharData.Data.unit_id);

        actor = gameObject.AddComponent<Actor>();
        yield return actor.LoadAsync(unitRsc, 0, 0.0015f);

        labelObj = InstanceManager.Instance.GetFromResources("UI/Prefab/UnionPlayerName");
        labelUI = labelObj.GetComponent<UIUnionPlayerName>();
        labelObj.SetActive(true);

        InitInteraction();
    }

    void InitInteraction()
    {

        var col = this.gameObject.GetOrAddComponent<CapsuleCollider>();
        // The capsule spans y 0 to 3 around a 0.7 radius axis, roughly covering a standing
        // character.
        col.center = new Vector3(0, 1.5f, 0);
        col.height = 3;
        col.radius = 0.7f;

        col.UpdateAsObservable()
            .Where(x => InputManager.Instance.IsClicked() && UICamera.hoveredObject == gameObject)
            .Subscribe((x) => OnActorPressed())
            ;
    }
    public void Release()
    {
        // Requires a finished Initialize; otherwise actor and labelObj are still null.
        actor.Release();
        InstanceManager.Instance.Return(labelObj);
    }

    public void SetInitPosition(Vector3 pos)
    {
        originPos = pos;
    }

    /// <summary>
    /// Restores the position given to SetInitPosition, which is the zero vector if it was never
    /// called.
    /// </summary>
    public void SetOriginPosition()
    {
        this.transform.localPosition = originPos;
    }
    public void SetLabelUI(UIUnionPlayerName.Icon_Mark mark, UIUnionPlayerName.Icon_Rank rank)
    {
        // CharData takes priority whenever it is set, which includes units created by id.
        if (CharData != null)
        {
            labelUI.Set(SB.Str("Lv.", CharData.Data.level, " ID:", CharData.Data.player_id), mark, rank);
        }
        else
        {
            labelUI.Set(SB.Str("Lv.", PlayerUnitData.level, " ID:", PlayerUnitData.player_id), mark, rank);
        }

        // The label follows the head bone when it exists, and SetTarget receives null otherwise.
        GameObject targetObj = this.gameObject.FindByNameRecursively("Bip01 Head");
      labelUI.SetTarget(targetObj);
    }

    public void VisibleLabel(bool value)
    {
        labelUI.gameObject.SetActive(value);
        // The collider comes from InitInteraction, so this needs a finished Initialize.
        GetComponent<CapsuleCollider>().enabled = value;
    }

    public void OnActorPressed()
    {
        if (callback != null)
        {
            callback(this);
        }
    }
    
    public void SetCallback(Action<UnionActor> cb)
    {
        callback = cb;
    }

    public void SetCharUIScreen(bool value)
    {
        if (value)
        {
            // Moves the character onto the character-UI layer at the parent's origin with clicks
            // disabled; false puts it back on Default at its stored position.
            this.gameObject.SetLayerRecursively("CHARUI3D");
            this.transform.localPosition = Vector3.zero;

            if (GetComponent<CapsuleCollider>() != null)
            {
                GetComponent<CapsuleCollider>().enabled = false;
            }
        }
        else
        {
            this.gameObject.SetLayerRecursively("Default");
            this.SetOriginPosition();

            if (GetComponent<CapsuleCollider>() != null)
            {
                GetComponent<CapsuleCollider>().enabled = true;
            }
        }
    }

    public void PlayAnimation(string aniname)
    {
        actor.Play(aniname);
        isGuideState = true;
    }
}
