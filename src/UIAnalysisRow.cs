/*
 * Shows one battle actor's dealt, taken and heal totals as animated bars with counting labels,
 * next to a pooled character icon. SetData stores the actor and shared maximum, hides unused
 * sliders and stacks the visible ones around a centre line. It then resets progress and swaps the
 * icon. Update advances progress over half a second of unscaled time and calls UpdateValues, which
 * eases it and slides each label along its bar's fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAnalysisRow : MonoBehaviour
{
	public UISlider DealtSlider;
	public UILabel DealtLabel;
	public UISlider TakenSlider;
	public UILabel TakenLabel;
	public UISlider HealSlider;
	public UILabel HealLabel;
	public Transform TransCharIcon;

	GameObject goCharIcon;
	CharIcon CharIcon;

	/// <summary>
	/// Shared divisor for all three bars, so rows given the same maxValue are drawn on one scale.
	/// </summary>
	int maxValue;
	BattleActor actor;

	bool showDealt;
	bool showTaken;
	bool showHeal;

	/// <summary>
	/// Animation progress from 0 to 1. SetData resets it, and it reaches 1 after 0.5 s because
	/// Update adds twice the unscaled frame time.
	/// </summary>
	float delta;

	readonly float sliderCenterY = 1.0f;
	readonly float sliderMargin = 27f;

	void Awake()
	{
	}

	public void SetData(int maxValue, BattleActor actor, bool showDealt, bool showTaken, bool showHeal)
	{
		var showSlider = new List<UISlider>();
		delta = 0.0f;

		this.maxValue = maxValue;
		this.actor = actor;
		this.showDealt = showDealt;
		this.showTaken = showTaken;
		this.showHeal = showHeal;

		if (showDealt)
		{
			// Inserting at index 0 reverses the order: with all three shown the list ends as Heal,
			// Taken, Dealt, so Heal gets the lowest y.
			showSlider.Insert(0, DealtSlider);
		}
		DealtSlider.gameObject.SetActive(showDealt);

		if (showTaken)
		{
			showSlider.Insert(0, TakenSlider);
		}
		TakenSlider.gameObject.SetActive(showTaken);

		if (showHeal)
		{
			showSlider.Insert(0, HealSlider);
		}
		HealSlider.gameObject.SetActive(showHeal);

		for (var i = 0; i < showSlider.Count; i++)
		{
			var pos = showSlider[i].transform.localPosition; // 레이아웃 빌더에서 x 값이 튀는것을 방지하기 위해 복사
			// Centres the stack on sliderCenterY; with three sliders and margin 27, i = 0, 1, 2
			// give y = -26, 1, 28, and a single slider sits at y = 1.
			pos.y = sliderCenterY + i * sliderMargin - (showSlider.Count - 1) * sliderMargin * 0.5f;
			showSlider[i].transform.localPosition = pos;
		}

		UpdateValues();

		// The icon taken by a previous SetData goes back to the pool before a new one is taken
		// under TransCharIcon.
		MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon);
		goCharIcon = null;
		goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", TransCharIcon);
		CharIcon = goCharIcon.GetComponent<CharIcon>();
		CharIcon.Set(actor.UnitData, null, null);
	}

	void Update()
	{
		var prev = delta;
		// Unscaled time keeps the animation running when Time.timeScale is 0; once delta clamps at
		// 1 the comparison stops further updates.
		delta = Mathf.Clamp01(delta + Time.unscaledDeltaTime * 2f);
		if(delta != prev) UpdateValues();
	}

	void UpdateValues()
	{
		var ease = Ease.OutExpo(delta);

		if (showDealt)
		{
			// The label counts up with the bar and is rounded up with group separators.
			DealtLabel.text = Mathf.CeilToInt(actor.TotalDealt * ease).ToString("n0");
			// Maps to 0.01 + 0.99 × ratio × ease, so a bar never shows below 1%; TotalDealt 500 of
			// max 1000 at ease 1 gives 0.505.
			DealtSlider.value = (float)actor.TotalDealt / (float)maxValue * ease * 0.99f + 0.01f;
			AdjustLabelPosition(DealtLabel, DealtSlider);
		}
		if (showTaken)
		{
			TakenLabel.text = Mathf.CeilToInt(actor.TotalTaken * ease).ToString("n0");
			TakenSlider.value = (float)actor.TotalTaken / (float)maxValue * ease * 0.99f + 0.01f;
			AdjustLabelPosition(TakenLabel, TakenSlider);
		}
		if (showHeal)
		{
			HealLabel.text = Mathf.CeilToInt(actor.TotalHeal * ease).ToString("n0");
			HealSlider.value = (float)actor.TotalHeal / (float)maxValue * ease * 0.99f + 0.01f;
			AdjustLabelPosition(HealLabel, HealSlider);
		}
	}

	/// <summary>
	/// Moves the label to the fill's edge, read from the sprite's fillAmount, within a range inset
	/// 4 units and one label width. With the sprite at x 0, width 200, label width 40 and not
	/// inverted, x runs 44 to 196, so fillAmount 0.5 gives 120.
	/// </summary>
	void AdjustLabelPosition(UILabel label, UISlider slider)
	{
		var fill = slider.foregroundWidget as UISprite;
		var value = fill.invert ? 1f - fill.fillAmount : fill.fillAmount;

		float x1 = fill.transform.localPosition.x + (fill.invert ? 0f : label.width) + 4f;
		float x2 = fill.transform.localPosition.x + fill.width - (fill.invert ? label.width : 0) - 4f;
		var labelPos = label.transform.localPosition;
		labelPos.x = Mathf.Lerp(x1, x2, value);
		label.transform.localPosition = labelPos;
	}
}
