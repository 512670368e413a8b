/*
 * Keeps an HP/SP gauge floating over a battle actor's head in UI space. SetActor binds the actor
 * and captures the head offset. LateUpdate then repositions the gauge, refreshes both bars from
 * the actor and hides the gauge while the actor is dead, resurrecting or not showable. The assist
 * icon appears only when both the gauge and the assist flag are on.
 */
using UnityEngine;

public class FloatingGauge : MonoBehaviour
{
    [SerializeField]
    private UISprite backgroundSprite;

    [SerializeField]
    private UISlider hpSlider;

    [SerializeField]
    private UISlider spSlider;

    [SerializeField]
    private GameObject assistIconSprite;

    public bool Visible
    {
        get { return visible; }
        // Objects are toggled only when the value changes, so setting it every frame costs
        // nothing.
        set
        {
            if (visible != value)
            {
                visible = value;

                if (backgroundSprite != null)
                {
                    backgroundSprite.gameObject.SetActive(visible);
                }

                if (hpSlider != null)
                {
                    hpSlider.gameObject.SetActive(visible);
                }

                if (spSlider != null)
                {
                    spSlider.gameObject.SetActive(visible);
                }

                if (assistIconSprite != null)
                {
                    assistIconSprite.gameObject.SetActive(visible && assistVisible);
                }
            }
        }
    }

    private BattleActor actor;
    private GameObject targetObject;
    private bool visible = true;
    private bool assistVisible = true;
    private Vector3 offset = Vector3.zero;

    public void LateUpdate()
    {
        UpdatePosition();

        if (actor != null)
        {
            SetHP(actor.HP, actor.MaxHP);
            // SP is always scaled against a fixed maximum of 1000.
            SetSP(actor.SP, 1000);

            if (actor.State == BattleActor.StateType.Dead
                || actor.State == BattleActor.StateType.Resurrect
                || !CameraWork.IsInterfaceShowable(actor.gameObject))
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }
        }
    }

    private void UpdatePosition()
    {
        // Skipped while CameraWork.Top is null. The projection uses Top's LowerCamera and then
        // adds a 50-unit UI lift.
        if (targetObject != null && CameraWork.Top != null)
        {
            transform.position = GlobalUtils.WorldPositionToUI(
                targetObject.transform.position + offset,
                CameraWork.Top.LowerCamera,
                MonoStaticUI<UIMainRoot>.Instance.UICamera
            );

            transform.localPosition += new Vector3(0, 50, 0);
        }
    }

    public void SetActor(BattleActor actor)
    {
        this.actor = actor;

        // The head bone's offset from the actor root is captured once, at bind time. Without the
        // bone, the gauge tracks the root.
        var part = actor.gameObject.FindByNameRecursively("Bip01 Head");
        if (part == null)
        {
            offset = Vector3.zero;
        }
        else
        {
            offset = part.transform.position - actor.gameObject.transform.position;
        }

        var gauge = actor.gameObject;

        if (gauge != null)
        {
            targetObject = gauge;
        }
        else
        {
            targetObject = actor.gameObject;
        }

        if (targetObject != null)
        {
            UpdatePosition();
        }
    }

    public void SetHP(int hp, int maxHp)
    {
        if (hpSlider != null)
        {
            // A max of 0 gives an empty bar. For example, 250 of 1000 gives 0.25, and overflowing
            // or negative HP is clamped to 0..1.
            hpSlider.value = Mathf.Clamp01(maxHp == 0 ? 0 : (float)hp / maxHp);
        }
    }

    public void SetSP(int sp, int maxSp)
    {
        if (spSlider != null)
        {
            spSlider.value = Mathf.Clamp01(maxSp == 0 ? 0 : (float)sp / maxSp);
        }
    }

    /// <summary>
    /// Sets the icon directly, even while the gauge is hidden. The combined rule is only reapplied
    /// when Visible next changes.
    /// </summary>
    public void SetAssistVisible(bool visible)
    {
        if (assistIconSprite != null)
        {
            assistVisible = visible;
            assistIconSprite.SetActive(visible);
        }
    }
}
