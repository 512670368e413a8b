using UnityEngine;

/// <summary>
/// A sprite that shows one of several looks by state index: SetToggleState(i) shows spriteNames[i].
/// Indexes are whatever the caller gives (grade - 1, rarity - 1, State.OFF/ON, ...).
/// </summary>
public class UIStateToggle : UISprite
{
	public enum State
	{
		OFF = 0,
		ON,
	}

	/// <summary>
	/// Sprite name for each state index.
	/// </summary>
	public string[] spriteNames;

	/// <summary>
	/// An index with no sprite name leaves the current sprite as it is.
	/// </summary>
	public void SetToggleState(int state)
	{
		if (spriteNames != null && state >= 0 && state < spriteNames.Length)
		{
			spriteName = spriteNames[state];
		}
	}

	public void SetToggleState(State state)
	{
		SetToggleState((int)state);
	}
}
