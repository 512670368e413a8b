/*
 * Holds one acquisition source: its kind, an id, and quest availability.
 */
using System;

public class HowToGetData
{
	public enum Type
	{
		shop,
		gacha,
		quest,
	}

	public Type type;
	public int id;
	public bool IsAvailableQuest = false;
}
