/*
 * Draws one character's HUD slot from its bound BattleActor. Every LateUpdate it greys the icon
 * when the actor is dead or IsMysterySkillEnabled returns false, and redraws the HP and SP ring
 * sliders. From the actor's buff list it shows the burn, poison, enhancement, revive and attack
 * up/down markers plus a single status bubble. The skill button forwards clicks to the actor only
 * while IsSkillEnabled is set, which GameScreen clears under auto control. Nothing is redrawn
 * while Actor is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameScreenCharacter : MonoBehaviour
{
	/// <summary>
	/// Slider value at full HP, so the HP arc never fills the whole slider. Example: half HP gives
	/// 0.5 * 0.905 = 0.4525.
	/// </summary>
	private const float hpSliderArea = 0.905f;
	/// <summary>
	/// Slider value at full SP, by the same rule as HP.
	/// </summary>
	private const float spSliderArea = 0.955f;

	[SerializeField]
	private UIButton skillButton;
	[SerializeField]
	private UISlider hpSlider;
	[SerializeField]
	private UISlider spSlider;
	[SerializeField]
	private UILabel spLabel;
	[SerializeField]
	private UnityEngine.GameObject skillEnabledObject;
	[SerializeField]
	private UnityEngine.GameObject talkObject;
	[SerializeField]
	private UILabel talkLabel;
	[SerializeField]
	private UnityEngine.GameObject hpFireEffectObject;
	[SerializeField]
	private UnityEngine.GameObject hpPoisonEffectObject;
	[SerializeField]
	private UnityEngine.GameObject spEnhanceEffectObject;
	[SerializeField]
	private UnityEngine.GameObject resuscitationIconObject;
	[SerializeField]
	private UnityEngine.GameObject offenceUpIconObject;
	[SerializeField]
	private UnityEngine.GameObject offenceDownIconObject;
	[SerializeField]
	private UnityEngine.GameObject bubbleStateObject;
	[SerializeField]
	private UIStateToggle bubbleStateToggle;

	[SerializeField]
	private UnityEngine.GameObject freeEffectObject;

	[SerializeField]
	private UISprite imgIcon;

	[NonSerialized]
	public BattleActor Actor;
	[NonSerialized]
	public bool IsSkillEnabled = true;

	public UIButton SkillButton
	{
		get
		{
			return this.skillButton;
		}
	}

	#region MonoBehaviour

	private void Awake()
	{
		EventDelegate.Add(this.skillButton.onClick, this.OnSkillButtonClick);
		GlobalUtils.SetUISound(gameObject);
	}

	private void Start()
	{
		WarningSlider slider = this.hpSlider.GetComponent<WarningSlider>();
		if (slider != null)
		{
			// The threshold is on the slider's own value scale, where full HP is 0.905, not on the
			// HP fraction.
			slider.WarningValue = 0.2715f;
		}
	}

	public void LateUpdate()
	{
		if ( this.Actor != null ) 
		{
			bool disabled = this.Actor.State == BattleActor.StateType.Dead || !this.Actor.IsMysterySkillEnabled();
			// Touches the sprite only when the grey state flips, using a gray tint when disabled
			// and white otherwise.
			if ( this.imgIcon.Grayscale != disabled )
			{
				this.imgIcon.Grayscale = disabled;
				if ( disabled )
				{
					this.imgIcon.color = Color.gray;
				}
				else
				{
					this.imgIcon.color = Color.white;
				}
			}
		
			this.SetHP( this.Actor.HP, this.Actor.MaxHP );
			this.SetSP( this.Actor.SP, !disabled );

			// One flag per BuffType value, so every BuffType must cast below 39. Several buffs of
			// the same type just set the same flag.
			bool[] states = new bool[39];
			float offenceUpLevel = 0f;
			// Up buffs add their Rate and down buffs subtract it, and only the sign of the total
			// matters. Example: 0.3 up and 0.3 down net to 0, so neither arrow shows.
			for (int i = 0; i < this.Actor.Buffs.Count; i++)
			{
				states[(int)this.Actor.Buffs[i].Type] = true;
				if ( this.Actor.Buffs[i].Type == BattleActor.BuffType.MagicalOffenseUp || this.Actor.Buffs[i].Type == BattleActor.BuffType.PhysicalOffenseUp )
				{
					offenceUpLevel += this.Actor.Buffs[i].Rate;	
				}
				else if ( this.Actor.Buffs[i].Type == BattleActor.BuffType.MagicalOffenseDown || this.Actor.Buffs[i].Type == BattleActor.BuffType.PhysicalOffenseDown )
				{
					offenceUpLevel -= this.Actor.Buffs[i].Rate;	
				}
			}

			if ( this.hpFireEffectObject != null )
			{
				this.hpFireEffectObject.SetActive( states[(int)BattleActor.BuffType.Burn] );
			}

			if ( this.hpPoisonEffectObject != null )
			{
				this.hpPoisonEffectObject.SetActive( states[(int)BattleActor.BuffType.Poison] );
			}

			if ( this.spEnhanceEffectObject != null )
			{
				this.spEnhanceEffectObject.SetActive( states[(int)BattleActor.BuffType.Enhancement] );
			}

			if ( this.resuscitationIconObject != null )
			{
				this.resuscitationIconObject.SetActive( states[(int)BattleActor.BuffType.Revive  ] );
			}

			if ( this.offenceUpIconObject != null )
			{
				this.offenceUpIconObject.SetActive( offenceUpLevel > 0 );
			}

			if ( this.offenceDownIconObject != null )
			{
				this.offenceDownIconObject.SetActive( offenceUpLevel < 0 );
			}

			if ( this.spSlider != null && this.spSlider.foregroundWidget != null )
			{
				UISprite Img = this.spSlider.foregroundWidget as UISprite;
				if ( Img != null  )
				{
					// The SP bar turns grey under Depression or Slowness.
					Img.Grayscale = states[(int)BattleActor.BuffType.Depression] || states[(int)BattleActor.BuffType.Slowness];
				}
			}

			if ( this.bubbleStateObject != null && this.bubbleStateToggle != null )
			{
				// The first matching state in this order wins the single bubble. For example, Freeze
				// hides Confusion.
				bool anyState = true;
				if ( states[(int)BattleActor.BuffType.Freeze] )
				{
					this.bubbleStateToggle.SetToggleState( 0 );
				}
				else if ( states[(int)BattleActor.BuffType.Confusion] )
				{
					this.bubbleStateToggle.SetToggleState( 1 );
				}
				else if ( states[(int)BattleActor.BuffType.Depression] )
				{
					this.bubbleStateToggle.SetToggleState( 2 );
				}
				else if ( states[(int)BattleActor.BuffType.Silence] )
				{
					this.bubbleStateToggle.SetToggleState( 3 );
				}
				else if ( states[(int)BattleActor.BuffType.Petrifaction] )
				{
					this.bubbleStateToggle.SetToggleState( 4 );
				}
				else if ( states[(int)BattleActor.BuffType.Palalysis] )
				{
					this.bubbleStateToggle.SetToggleState( 5 );
				}
				else if ( states[(int)BattleActor.BuffType.Slowness] )
				{
					this.bubbleStateToggle.SetToggleState( 6 );
				}
				else 
				{
					anyState = false;
				}

				this.bubbleStateObject.SetActive( anyState );
			}
		}
	}

	#endregion

	#region UI events

	private void OnSkillButtonClick()
	{
		// Clicks are ignored under auto control or before an actor is bound.
		if (this.IsSkillEnabled && this.Actor != null)
		{
			this.Actor.OnSkillButtonClick();
		}
	}

	#endregion

	#region Getter / Setter
	public void SetHP(int hp, int maxHp)
	{
		// A maxHp of zero or less counts as empty.
		float p = Mathf.Clamp01(maxHp <= 0 ? 0f : (float)hp / (float)maxHp);
		// Puts the fire and poison markers at the end of the HP arc on a 60-unit circle. Full HP
		// gives (1 + 0.905 * 0.918 + 0.041)π ≈ 1.872π, about 337 degrees, and empty HP gives about
		// 187 degrees.
		float angle = (1f + p * hpSliderArea * 0.918f + 0.041f) * Mathf.PI;
		
		this.hpSlider.value = p * hpSliderArea;

		if (null != this.hpPoisonEffectObject)
		{
			this.hpPoisonEffectObject.transform.localPosition = new Vector3(Mathf.Cos(angle) * 60f, Mathf.Sin(angle) * 60f - 0.5f, 0f);
		}

		if (null != this.hpFireEffectObject)
		{
			this.hpFireEffectObject.transform.localPosition = new Vector3(Mathf.Cos(angle) * 60f, Mathf.Sin(angle) * 60f - 0.5f, 0f);
		}
	}

	public void SetSP(int sp, bool isSkillEnabled)
	{
		// 1000 SP counts as full. Example: 450 SP gives p 0.45, label "45" and slider value
		// 0.42975.
		float p = Mathf.Clamp01(sp / 1000f);
		// The angle falls as SP rises, so the enhancement marker moves the opposite way to the HP
		// markers: about 176 degrees at 0 SP and about 11.5 degrees at full.
		float angle = (1f - p * spSliderArea * 0.958f - 0.021f) * Mathf.PI;

		// The sound plays only on the update where the slider first reaches full, not on every
		// frame while SP stays full.
		if (this.spSlider.value < spSliderArea && p * spSliderArea >= spSliderArea)
		{
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("charge_special", 0);
		}

		this.spSlider.value = p * spSliderArea;
		this.spLabel.text = Mathf.FloorToInt(p * 100f).ToString();

		// The percentage shows until SP is full or while the skill is disabled, and the ready
		// marker shows only when both conditions allow it.
		this.spLabel.gameObject.SetActive(sp < 1000 || !isSkillEnabled);
		this.skillEnabledObject.SetActive(sp >= 1000 && isSkillEnabled);

		if (null != this.spEnhanceEffectObject)
		{
			this.spEnhanceEffectObject.transform.localPosition = new Vector3(Mathf.Cos(angle) * 60f, Mathf.Sin(angle) * 60f - 0.5f, 0f);
		}
	}

	public void SetIcon(int unit_id)
	{
		// The icon is set only when the unit icon table has a row for the id; the talk bubble is
		// hidden either way.
		unit_iconRow unitIconRow = Singleton<TableManager>.Instance.unit_iconList.GetRow(unit_id);
		if (null != unitIconRow)
		{
			ItemIconManager.SetCharIcon( this.imgIcon, unit_id, false );
		}

		this.talkObject.SetActive(false);
	}

	public void ActiveTalk(bool value, string talkStr)
	{
		this.talkObject.SetActive(value);
		// Null or empty text leaves the previous label text in place.
		if (!string.IsNullOrEmpty(talkStr))
			this.talkLabel.text = talkStr;
	}
	#endregion
}
