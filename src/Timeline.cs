/*
 * Plays a list of TimelineAction keyframes against a caster and a list of targets grouped by
 * index. Each keyframe's Delay counts from the previous keyframe's start. Every custom update
 * starts any keyframe that is due and advances the coroutines of all started actions one step. The
 * timeline stops itself once all keyframes have started and every coroutine has finished. Stop
 * cleans up all actions, fires the finish callback and clears the targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Timeline : MonoBehaviour
{
	[Serializable]
	public class ReadOnlyTargetList
	{
		[Serializable]
		protected class Target
		{
			public readonly BattleActor Actor;
			public readonly int GroupIndex;

			public Target(BattleActor actor, int groupIndex)
			{
				Actor = actor;
				GroupIndex = groupIndex;
			}
		}

		[SerializeField]
		protected readonly List<Target> targets;

		protected ReadOnlyTargetList()
		{
			this.targets = new List<Target>();
		}

		protected ReadOnlyTargetList(IEnumerable<Target> actors)
		{
			this.targets = new List<Target>(actors);
		}

		public int Count
		{
			get { return targets.Count; }
		}

		public BattleActor this[int index]
		{
			get { return targets[index].Actor; }
		}

		public BattleActor[] Actors()
		{
			return (from x in targets select x.Actor).ToArray();
		}

		/// <summary>
		/// Returns a filtered copy; group index 0 matches every target, whatever group it was added
		/// with.
		/// </summary>
		public ReadOnlyTargetList GroupIndex(int groupIndex)
		{
			return new ReadOnlyTargetList(from x in targets where x.GroupIndex == groupIndex || groupIndex == 0 select x);
		}

		public GameObject[] Objects()
		{
			return (from x in targets select x.Actor.gameObject).ToArray();
		}

		public GameObject[] Objects(string childName)
		{
			// A target without the named child falls back to its actor's root object.
			return (from x in targets
					let child = x.Actor.gameObject.FindByNameRecursively(childName)
					select child != null ? child : x.Actor.gameObject).ToArray();
		}

		public Vector3[] Positions()
		{
			return (from x in targets select x.Actor.transform.position).ToArray();
		}

		public Vector3[] Positions(string childName)
		{
			return (from x in targets
					let child = x.Actor.gameObject.FindByNameRecursively(childName)
					select child != null ? child.transform.position : x.Actor.transform.position).ToArray();
		}

		public Vector3 CenterPosition()
		{
			return GlobalUtils.AveragePosition(Positions());
		}

		public Vector3 CenterPosition(string childName)
		{
			return GlobalUtils.AveragePosition(Positions(childName));
		}
	}

	public sealed class TargetList : ReadOnlyTargetList
	{
		public TargetList()
			: base()
		{
		}

		public void Add(BattleActor actor, int groupIndex)
		{
			targets.Add(new Target(actor, groupIndex));
		}

		public void AddRange(IEnumerable<BattleActor> actors, int groupIndex)
		{
			targets.AddRange(actors.Select(x => new Target(x, groupIndex)));
		}

		public void Clear()
		{
			targets.Clear();
		}
	}

	[Flags]
	public enum Group
	{
		Caster = -1,
		All = 0,
		Group1 = 1,
		Group2 = 2,
		Group3 = 3,
		Group4 = 4,
		Group5 = 5,
		Group6 = 6,
		Group7 = 7,
		Group8 = 8,
	}

	/// <summary>
	/// Holds every timeline between Play and Stop.
	/// </summary>
	public static List<Timeline> RunningTimeline = new List<Timeline>();
	public BattleActor Caster;
	[SerializeField]
	public List<TimelineAction> Keyframes = new List<TimelineAction>();
	[NonSerialized]
	public bool Pause;
	/// <summary>
	/// Multiplies the frame time, so 2 runs keyframe delays and coroutine steps twice as fast in
	/// timeline time.
	/// </summary>
	[NonSerialized]
	public float Speed = 1.0f;
	public TargetList Targets = new TargetList();
	bool isPlaying;
	Action finishCallback;
	TimelineAction lastAction;
	int currentIndex;
	float currentTime;
	float totalTime;
	List<IEnumerator> enumeratorList = new List<IEnumerator>();

	public bool IsPlaying
	{
		get
		{
			return isPlaying;
		}
	}

	/// <summary>
	/// Only an empty Keyframes list leaves the timeline idle. Calling Play while already playing
	/// stops the old run first, which fires its finish callback; the targets set for the new run
	/// are kept through that stop.
	/// </summary>
	public void Play(Action finishCallback = null)
	{
		if (isPlaying)
		{
			TargetList targets = Targets;
			Targets = new TargetList();
			Stop();
			Targets = targets;
		}
		Pause = false;
		if (Keyframes.Count >= 1)
		{
			isPlaying = true;
			RunningTimeline.Add(this);
			MonoSingleton<CustomUpdateManager>.Instance.Add(this, CustomUpdate);
			currentIndex = 0;
			currentTime = 0f;
			totalTime = 0f;
			this.finishCallback = finishCallback;
		}
	}

	public void Stop()
	{
		isPlaying = false;
		RunningTimeline.Remove(this);
		MonoSingleton<CustomUpdateManager>.Instance.Remove(this);
		Pause = false;
		enumeratorList.Clear();
		for (var i = 0; i < Keyframes.Count; i++)
		{
			Keyframes[i].OnCleanup();
		}
		if (finishCallback != null)
		{
			finishCallback();
		}
		// Clearing here is why Play keeps its new targets aside around the Stop it makes.
		Targets.Clear();
	}

	void OnDisable()
	{
		Stop();
	}

	void CustomUpdate()
	{
		if (IsPlaying && !Pause)
		{
			currentTime += (CustomUpdateManager.FrameSecond * this.Speed);
			// Several keyframes can start in one update. For example, Delays 0, 0.5 and 0.2 start
			// at 0, 0.5 and 0.7 seconds.
			while (currentIndex < Keyframes.Count && currentTime >= totalTime + Keyframes[currentIndex].Delay)
			{
				if (lastAction != null)
				{
					// The previous keyframe is ended only when the next one begins; the last
					// keyframe gets no OnEndAction call from here.
					lastAction.OnEndAction();
				}
				totalTime += Keyframes[currentIndex].Delay;
				lastAction = Keyframes[currentIndex];
				StartEnumerator(Keyframes[currentIndex].OnBeginAction(totalTime));
				currentIndex++;
			}
			for (var i = 0; i < enumeratorList.Count; i++)
			{
				if (!enumeratorList[i].MoveNext() && i < enumeratorList.Count)
				{
					// Decrementing i keeps the loop on the entry that moved into the removed slot.
					enumeratorList.RemoveAt(i--);
				}
			}
			// Stop also runs when OnDisable fires, so the finish callback can come from either
			// path.
			if (currentIndex >= Keyframes.Count && enumeratorList.Count <= 0)
			{
				Stop();
			}
		}
	}

	public void StartEnumerator(IEnumerator enumerator)
	{
		var xs = ProcessEnumerator(enumerator);
		// Advances at once, so an action started this update runs its first two steps in it: once
		// here and once in the loop in CustomUpdate. An action that finishes in its first step is
		// never stored.
		if (xs.MoveNext())
		{
			enumeratorList.Add(xs);
		}
	}

	IEnumerator ProcessEnumerator(IEnumerator enumerator)
	{
		// Nested IEnumerators are run inline one step per update. Other yielded values only mark
		// the end of a step, since the timeline never reads Current.
		while (enumerator.MoveNext())
		{
			var current = enumerator.Current;
			if (enumerator.Current is IEnumerator)
			{
				var nextEnumerator = ProcessEnumerator(enumerator.Current as IEnumerator);
				while (nextEnumerator.MoveNext())
				{
					yield return nextEnumerator.Current;
				}
			}
			else
			{
				yield return current;
			}
		}
	}
}
