using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's fixed-step clock. Each Update it runs as many steps of FrameSecond as the scaled
/// time passed allows, and each step calls every registered update in the order they were added.
/// </summary>
public class CustomUpdateManager : MonoSingleton<CustomUpdateManager>
{
	public const int FramePerSecond = 30;

	public const float FrameSecond = 1f / FramePerSecond;

	private readonly List<KeyValuePair<object, Action>> updates = new List<KeyValuePair<object, Action>>();

	private float accumulated;

	/// <summary>Steps run since the manager was made.</summary>
	public int CurrentFrame { get; private set; }

	/// <summary>Registers the owner's update; a second Add for the same owner replaces the first.</summary>
	public void Add(object owner, Action update)
	{
		Remove(owner);
		updates.Add(new KeyValuePair<object, Action>(owner, update));
	}

	public void Remove(object owner)
	{
		updates.RemoveAll(x => x.Key == owner);
	}

	private void Update()
	{
		accumulated += Time.deltaTime;
		while (accumulated >= FrameSecond)
		{
			accumulated -= FrameSecond;
			Step();
		}
	}

	private void Step()
	{
		CurrentFrame++;
		// A copy, so updates may add or remove owners while they run.
		KeyValuePair<object, Action>[] current = updates.ToArray();
		for (int i = 0; i < current.Length; ++i)
		{
			if (updates.Contains(current[i]))
			{
				current[i].Value();
			}
		}
	}
}
