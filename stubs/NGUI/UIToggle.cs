// Stand-in for NGUI's UIToggle: holds its on/off value; a change runs onChange, and toggles of one group (group != 0) turn each other off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	/// <summary>
	/// The toggle whose onChange list is running.
	/// </summary>
	public static UIToggle current;

	public int group = 0;

	/// <summary>
	/// The value the toggle takes when it starts.
	/// </summary>
	public bool startsActive = false;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	/// <summary>
	/// Before Start this sets the starting value.
	/// </summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { Set(value); }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	public void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}

		if (mIsActive == state) return;

		if (state && group != 0)
		{
			UIToggle[] others = list.ToArray();
			for (int i = 0; i < others.Length; ++i)
			{
				UIToggle other = others[i];
				if (other != this && other.group == group) other.Set(false);
			}
		}

		mIsActive = state;

		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}
