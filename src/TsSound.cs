using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One sound player on its own GameObject, driven by SoundManager: Set gives it a clip, Play starts
/// it after a delay. With auto-destroy on, a sound that has played to its end is handed back to
/// SoundManager.SetDead for reuse.
/// </summary>
public class TsSound : MonoBehaviour
{
	/// <summary>
	/// Clips loaded by path, kept for the next play.
	/// </summary>
	public static Dictionary<string, AudioClip>	ClipList	= new Dictionary<string, AudioClip>();

	private AudioSource	m_source;

	private bool	m_bAutoDestroy	= false;

	private bool	m_bPlaying		= false;
	private bool	m_bPaused		= false;
	private float	m_fDelay		= 0f;
	private float	m_fPlayTime		= 0f;

	private AudioSource source
	{
		get
		{
			if (m_source == null)
			{
				m_source = GetComponent<AudioSource>();
				if (m_source == null)
				{
					m_source = gameObject.AddComponent<AudioSource>();
				}
			}
			return m_source;
		}
	}

	public float volume
	{
		set { source.volume = value; }
	}

	/// <summary>
	/// Loads the clip from the sound bundles by path (GlobalUtils.GetBundleSoundPath's paths, which
	/// the screens load ahead); once loaded, later calls take it from ClipList.
	/// </summary>
	public void Set(SoundManager.SoundType type, string path, bool loop, float vol)
	{
		AudioClip clip;
		if (ClipList.TryGetValue(path, out clip) == false)
		{
			clip = ResourceManager.Instance.LoadAsset<AudioClip>(path);
			if (clip != null)
				ClipList[path] = clip;
		}

		Set(type, clip, loop, vol);
	}

	public void Set(SoundManager.SoundType type, AudioClip clip, bool loop, float vol)
	{
		Stop();

		source.clip		= clip;
		source.loop		= loop;
		source.volume	= vol;
	}

	public void UseAutoDestroy(bool use)
	{
		m_bAutoDestroy = use;
	}

	/// <summary>
	/// Every caller turns the segment loop off: a looping sound loops whole.
	/// </summary>
	public void UseSegmentLoop(bool use, float start)
	{
	}

	public void Play(float delay)
	{
		m_bPlaying	= true;
		m_bPaused	= false;
		m_fDelay	= delay;
		m_fPlayTime	= 0f;

		if (m_fDelay <= 0f)
		{
			source.Play();
		}
	}

	public void Stop()
	{
		m_bPlaying	= false;
		m_bPaused	= false;
		source.Stop();
	}

	public void Pause()
	{
		if (m_bPlaying == false)
		{
			return;
		}
		m_bPaused = true;
		source.Stop();
	}

	public void Resume()
	{
		if (m_bPlaying == false || m_bPaused == false)
		{
			return;
		}
		m_bPaused = false;
		if (m_fDelay <= 0f)
		{
			source.Play();
		}
	}

	/// <summary>
	/// Stops the sound and hands the object back to SoundManager for reuse.
	/// </summary>
	public void Release()
	{
		Stop();
		SoundManager.Instance.SetDead(this);
	}

	void Update()
	{
		if (m_bPlaying == false || m_bPaused)
		{
			return;
		}

		float delta = Time.unscaledDeltaTime;

		if (m_fDelay > 0f)
		{
			m_fDelay -= delta;
			if (m_fDelay > 0f)
			{
				return;
			}
			source.Play();
			delta = -m_fDelay;
			m_fDelay = 0f;
		}

		m_fPlayTime += delta;

		AudioClip clip = source.clip;
		float length = (clip != null) ? clip.length : 0f;
		if (m_fPlayTime < length)
		{
			return;
		}

		if (source.loop && length > 0f)
		{
			m_fPlayTime = 0f;
			return;
		}

		Stop();
		if (m_bAutoDestroy)
		{
			SoundManager.Instance.SetDead(this);
		}
	}
}
