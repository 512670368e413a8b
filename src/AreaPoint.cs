/*
 * Shows one quest entry on an area map. Set clears the visuals and stores the quest row and the
 * click callback. SetProgressData then lights the earned stars and the new marker. The start
 * button passes the stored progress to the callback. Set must run before SetProgressData, because
 * Set's reset clears ProgressData and every star.
 */
using System;
using UnityEngine;

public class AreaPoint : MonoBehaviour
{
	/// <summary>
	/// The int values 0 and 1 are passed straight to UIStateToggle as toggle states.
	/// </summary>
	public enum State
	{
		disable,
		playing
	}

	public GameObject goNew;

	public GameObject goSelect;

	public GameObject goArrow;

	public UIStateToggle[] toggleStar;

	public UIStateToggle toggleState;

	public UIStateToggle toggleSymbol;

	public master_questRow OriginData;

	public PlayerQuest ProgressData;

	public UIButton btnStart;

	private Action<PlayerQuest> callback;

	private void Awake()
	{
		btnStart.SetEventOnClick(EventStart);
		GlobalUtils.SetUISound(base.gameObject);
	}

	/// <summary>
	/// Resets visuals and data so a reused point shows nothing from its previous quest.
	/// </summary>
	private void Init()
	{
		goNew.SetActive(false);
		goSelect.SetActive(false);
		toggleSymbol.SetActive(false);
		SetSymbol(State.disable);
		goArrow.SetActive(false);
		for (int i = 0; i < toggleStar.Length; i++)
		{
			toggleStar[i].SetToggleState(0);
		}
		OriginData = null;
		ProgressData = null;
	}

	public void Set(master_questRow data, Action<PlayerQuest> cb)
	{
		Init();
		OriginData = data;
		SetState(State.disable);
		callback = cb;
	}

	public void SetProgressData(PlayerQuest quest)
	{
		ProgressData = quest;
		// Lights the first clear_result stars. For example, clear_result 2 turns on stars 0 and 1,
		// and the rest stay off from Init.
		for (int i = 0; i < ProgressData.clear_result; i++)
		{
			toggleStar[i].SetToggleState(1);
		}
		goNew.SetActive(ProgressData.total_count == 0);
	}

	public void SetState(State state)
	{
		toggleState.SetToggleState((int)state);
	}

	public void EnableSelect(bool value)
	{
		goSelect.SetActive(value);
	}

	public void EnableSymbol(bool value)
	{
		toggleSymbol.SetActive(value);
	}

	public void EnableArrow(bool value)
	{
		goArrow.SetActive(value);
	}

	public void SetSymbol(State state)
	{
		toggleSymbol.SetToggleState((int)state);
	}

	private void EventStart(GameObject go)
	{
		// If SetProgressData was not called after Set, the callback receives null.
		if (callback != null)
		{
			callback(ProgressData);
		}
	}
}
