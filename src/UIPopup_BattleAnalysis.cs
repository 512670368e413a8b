/*
 * Shows a battle summary of damage dealt, damage taken and healing for each actor. Set sorts the
 * BattleManager actors into player and enemy slots and turns on all three categories. Each toggle
 * change calls RefreshData, which finds the largest shown value as a shared scale. It passes that
 * scale to every filled row and hides the empty rows.
 */
using UnityEngine;

public class UIPopup_BattleAnalysis : UIPopup {
	public UIButton CloseButton;

	public UIToggle DealtToggle;
	public UIToggle TakenToggle;
	public UIToggle HealToggle;
	public UILabel MaxDamageLabel;

	// 0:마스터, 1:나, 2,3,4 : 조력자
	public UIAnalysisRow[] PlayerRows;
	public UIAnalysisRow[] EnemyRows;

	/// <summary>
	/// Five slots per team, matching the five rows. Set throws an index error if a team has more
	/// than five actors.
	/// </summary>
	private BattleActor[] players = new BattleActor[5];
	private BattleActor[] enemies = new BattleActor[5];

	#region // MonoBehaviours
	void Awake()
	{
		EventDelegate.Add(CloseButton.onClick, OnClickCloseButton);

		EventDelegate.Add(DealtToggle.onChange, OnToggleCategory);
		EventDelegate.Add(TakenToggle.onChange, OnToggleCategory);
		EventDelegate.Add(HealToggle.onChange, OnToggleCategory);

		GlobalUtils.SetUISound(gameObject);
		NGUIExtensions.SoundCancel( CloseButton );
	}

	void Start()
	{
	}
	#endregion // MonoBehaviours

	#region // Methods
	public void Set()
	{
		int playerIndex = 0;
		int enemyIndex = 0;

		for (int i = 0; i < 5; i++)
		{
			players[i] = null;
			enemies[i] = null;
		}

		// Actors on other teams are skipped, and slots fill in the order Actors yields them.
		foreach (var actor in MonoSingleton<BattleManager>.Instance.Actors)
		{
			if (actor.Team == BattleActor.TeamType.Player)
			{
				players[playerIndex++] = actor;
			}
			else if (actor.Team == BattleActor.TeamType.Enemy)
			{
				enemies[enemyIndex++] = actor;
			}
		}

		DealtToggle.value = true;
		TakenToggle.value = true;
		HealToggle.value = true;

		RefreshData(true, true, true);
	}

	void OnClickCloseButton()
	{
		ClosePopup(false);
	}

	void OnToggleCategory()
	{
		RefreshData(DealtToggle.value, TakenToggle.value, HealToggle.value);
	}

	void RefreshData(bool showDealt, bool showTaken, bool showHeal)
	{
		// Starts at 1, so when no damage or healing is shown, the scale and the label stay at 1
		// instead of 0.
		int maxDamage = 1;

		for (int i = 0; i < 5; i++)
		{
			maxDamage = GetMaxValue(maxDamage, players[i], showDealt, showTaken, showHeal);
			maxDamage = GetMaxValue(maxDamage, enemies[i], showDealt, showTaken, showHeal);
		}

		MaxDamageLabel.text = maxDamage.ToString("n0");

		for (int i = 0; i < 5; i++)
		{
			if (players[i] != null)
			{
				PlayerRows[i].gameObject.SetActive(true);
				PlayerRows[i].SetData(maxDamage, players[i], showDealt, showTaken, showHeal);
			}
			else
			{
				PlayerRows[i].gameObject.SetActive(false);
			}

			if (enemies[i] != null)
			{
				EnemyRows[i].gameObject.SetActive(true);
				EnemyRows[i].SetData(maxDamage, enemies[i], showDealt, showTaken, showHeal);
			}
			else
			{
				EnemyRows[i].gameObject.SetActive(false);
			}
		}
	}

	int GetMaxValue(int maxValue, BattleActor actor, bool showDealt, bool showTaken, bool showHeal)
	{
		if (actor == null) return maxValue;

		// Example: dealt 500, taken 1200 and heal 300 with all categories on give 1200; with taken
		// turned off the result is 500.
		if (showDealt && (maxValue < actor.TotalDealt)) maxValue = actor.TotalDealt;
		if (showTaken && (maxValue < actor.TotalTaken)) maxValue = actor.TotalTaken;
		if (showHeal && (maxValue < actor.TotalHeal)) maxValue = actor.TotalHeal;

		return maxValue;
	}
	#endregion // Methods
}
