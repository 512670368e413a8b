// Stand-in for Unity's UnityEngine.Animation, AnimationState and AnimationClip (legacy animation): holds clips and their playback states; nothing is animated, so no state ever runs on its own.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public bool legacy { get; set; }

		/// <summary>Seconds.</summary>
		public float length { get; internal set; }
	}

	/// <summary>One clip's playback settings on an Animation.</summary>
	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		/// <summary>Time as a fraction of the clip's length.</summary>
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Clip lengths per second.</summary>
		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}
	}

	/// <summary>
	/// Keeps its states by name, in the order the clips were added. Play and CrossFade make the
	/// named state the only one with weight; since nothing advances the states, isPlaying is false.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { return m_States.Find(s => s.name == name); }
		}

		public bool isPlaying { get { return false; } }

		/// <summary>False: no state runs.</summary>
		public bool IsPlaying(string name) { return false; }

		public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }

		/// <summary>Adds clip under newName, replacing a state of that name.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			int i = m_States.FindIndex(s => s.name == newName);
			AnimationState state = new AnimationState(newName, clip);
			if (i >= 0) m_States[i] = state; else m_States.Add(state);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = this[name];
			return state != null ? state.clip : null;
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in m_States)
			{
				if (s == state) continue;
				s.enabled = false;
				s.weight = 0f;
				s.time = 0f;
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f);
		}

		/// <summary>With no time passing, the fade is complete at once: the same as Play.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States)
			{
				s.enabled = false;
				s.weight = 0f;
				s.time = 0f;
			}
		}

		/// <summary>Applies the states' poses; there is no pose to apply.</summary>
		public void Sample()
		{
		}
	}
}
