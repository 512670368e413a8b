/*
 * Plays, stops and tracks game audio described by sound-table rows, each player living as a child
 * of this persistent object. Music and voice each reuse one lazily created player, so a new
 * request replaces the old sound, while every effect gets its own object named after its key.
 * Finished effect objects come back through SetDead and are handed out again by
 * instantiateGameObject before any new object is made. Volumes come from GetVolume, which scales
 * the clamped local level by the account's matching setting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//효과음의 재생과 멈춤 관리
public class SoundManager : MonoSingletonDontDestroyed<SoundManager>
{
	/// <summary>
	/// Starting at 1 makes BGM 2 and Voice 3; Play and Stop compare these numbers with a row's
	/// type, and any other type is treated as an effect.
	/// </summary>
	public enum	SoundType
	{
		SE	= 0x1,
		BGM,
		Voice,
	}
	
	private AssetBundle						m_bundle;
	private TsSound							m_bgm;
	private TsSound							m_voice;
	private Dictionary<string, AudioClip>	m_clips	= new Dictionary<string, AudioClip>();
	
	/// <summary>
	/// Disabled effect objects waiting for reuse; filled by SetDead, drained by
	/// instantiateGameObject.
	/// </summary>
	private Queue<GameObject>	m_deads	= new Queue<GameObject>();
	
	private float	m_fVolumeBGM	= 0.3f;
	private float	m_fVolumeSE		= 0.5f;
	private float	m_fVolumeVoice	= 0.5f;
	
	/// <summary>
	/// Key of the music last started; Play skips restarting for the same key, and StopBGM clears it
	/// so the next request plays again.
	/// </summary>
	private string	m_bgmKey	= string.Empty;
	private string	m_voiceKey	= string.Empty;
	
	/// <summary>
	/// 배경음의 볼륨 설정 및 접근
	/// </summary>
	public float volumeBGM
	{
		get
		{
			return	m_fVolumeBGM;
		}
		set
		{
			// Clamps into 0..1, so 1.4 is stored as 1 and -0.2 as 0, then updates a live player
			// and saves it. The live player receives the clamped value without the account factor
			// that GetVolume applies.
			m_fVolumeBGM	= value;
			if ( m_fVolumeBGM < 0.0f )
			{
				m_fVolumeBGM	= 0.0f;
			}
			if ( 1.0f < m_fVolumeBGM )
			{
				m_fVolumeBGM	= 1.0f;
			}
			
			if ( null != m_bgm )
			{
				m_bgm.volume	= m_fVolumeBGM;
			}

			PlayerPrefs.SetFloat("SOUND_VOL_BGM", m_fVolumeBGM);
		}
	}
	
	/// <summary>
	/// 효과음의 볼륨설정 및 접근
	/// </summary>
    public float volumeSE
    {
        get
        {
            return m_fVolumeSE;
        }
        set
        {
            // Same clamp and save as volumeBGM, but effects already playing keep their volume;
            // only later plays read the new level.
            m_fVolumeSE = value;
            if (m_fVolumeSE < 0.0f)
            {
                m_fVolumeSE = 0.0f;
            }
            if (1.0f < m_fVolumeSE)
            {
                m_fVolumeSE = 1.0f;
            }

            PlayerPrefs.SetFloat("SOUND_VOL_SE", m_fVolumeSE);
        }
    }

    /// <summary>
    /// voice의 볼륨설정 및 접근
    /// </summary>
    public float volumeVoice
    {
        get
        {
            return m_fVolumeVoice;
        }
        set
        {
            m_fVolumeVoice = value;
            if (m_fVolumeVoice < 0.0f)
            {
                m_fVolumeVoice = 0.0f;
            }
            if (1.0f < m_fVolumeVoice)
            {
                m_fVolumeVoice = 1.0f;
            }

            PlayerPrefs.SetFloat("SOUND_VOL_VOICE", m_fVolumeVoice);
        }
    }

    /// <summary>
    /// 현재 배경음의 테이블 키 값
    /// </summary>
    public string currentBGM
    {
        get
        {
            return	m_bgmKey;
        }
    }
    public string currentVoice
    {
        get { return m_voiceKey; }
    }

    public IEnumerator
        LoadBundle()
    {
        // Only row 4 of the basic data is used, and only when its type is "sound_se"; otherwise
        // m_bundle stays null. Run it as a coroutine so the async load finishes before the bundle
        // is fetched.
        basicdataRow row = TableManager.Instance.basicdataList.GetRow(4);

        if (row == null
            || row.type != "sound_se")
        {
            yield break;
        }

        yield return ResourceManager.Instance.LoadBundleAsync(row.name);
        m_bundle = ResourceManager.Instance.GetBundle(row.name);
    }

    /// <summary>
    /// 사운드 재생
    /// </summary>
    /// <param name="key">사운드가 기록된 테이블의 키 값</param>
    public TsSound
        Play(string key, float delay = 0.0f)
    {
		// Returns null while the sound table is unloaded or the key has no row.
		if ( null == TableManager.Instance.soundlist )
		{
			return null;
		}
		
		soundRow	row	= TableManager.Instance.soundlist.GetRow(key);
		
		if ( null == row )
		{
			return	null;
		}
		
		bool	bLoop	= (0 != row.loop) ? true : false;
		
		if ( (int)SoundType.BGM == row.type )
		{
			if ( null == m_bgm )
			{
				GameObject	objBGM	= new GameObject("bgm");
				
				GlobalUtils.SetParent(objBGM, this.gameObject);
				m_bgm	= objBGM.GetOrAddComponent<TsSound>();
			}
			
			// Asking again for the music already playing returns the running player without
			// restarting the track.
			if ( m_bgmKey != key )
			{
				m_bgm.Set(SoundType.BGM,
					"Sound_bgm/"+row.filename,
					bLoop, GetVolume(SoundType.BGM));
				m_bgm.Play(delay);
				
				m_bgmKey	= key;
			}
			
			return	m_bgm;
		}
		
		if ( (int)SoundType.Voice == row.type )
		{
			if ( null == m_voice )
			{
				GameObject	obj		= new GameObject("voice");
				GlobalUtils.SetParent(obj, this.gameObject);
				m_voice	= obj.GetOrAddComponent<TsSound>();
			}
			
			// Unlike music, voice always restarts, cutting off any line still playing.
			m_voice.Set(SoundType.Voice,
						"Sound_voice/" + row.filename,
						bLoop, GetVolume(SoundType.Voice));
			m_voice.Play(delay);
			
			m_voiceKey	= key;
			
			return	m_voice;
		}
		
		// Effect Sound 재생
		string path = key;

		AudioClip clip = null;

		// The clip cache is keyed by "Sound/" plus the file name. On a miss, TsSound gets the path
		// to load; on a hit, the cached clip is passed directly. A cached null entry falls through
		// to return null. Either way the object is named after the key, which lets Stop(key) find
		// it.
		if( TsSound.ClipList.TryGetValue("Sound/"+row.filename, out clip) == false )
        {
			GameObject	obj	= instantiateGameObject(path);
			GlobalUtils.SetParent(obj, this.gameObject);
			
			TsSound	sound	= obj.GetOrAddComponent<TsSound>();
			sound.Set(SoundType.SE,
						"Sound/"+row.filename,
						bLoop, GetVolume(SoundType.SE));
			
			sound.UseAutoDestroy(true);
			sound.Play(delay);
			
			return	sound;
        }
		else
		{
			if( null != clip )
			{
				GameObject	obj	= instantiateGameObject(path);
				GlobalUtils.SetParent(obj, this.gameObject);
				
				TsSound	sound	= obj.GetOrAddComponent<TsSound>();
				sound.Set(SoundType.SE,
							clip,
							bLoop, GetVolume(SoundType.SE));
				
				sound.UseAutoDestroy(true);
				sound.Play(delay);
				
				return	sound;
			}
		}
		
		return	null;
    }
	
	/// <summary>
	/// 지역변수에 있는 오디오 클립을 스피커를 통해 재생시킨다
	/// </summary>
	public TsSound		Play(AudioClip clip, SoundType type = SoundType.SE, bool loop = false, float delay = 0.0f)
	{
		if( clip == null )
		{
			return null;
		}

		// An empty name means Stop(key) never matches these objects; StopSE still reaches them.
		GameObject obj =	instantiateGameObject(string.Empty);

		TsSound sound = obj.GetOrAddComponent<TsSound>();

		GlobalUtils.SetParent(obj, this.gameObject);

		switch(type)
		{
		case SoundType.BGM:
			sound.Set( type, clip,  loop, this.GetVolume(type) );
			break;
		case SoundType.Voice:
			// Voice uses the raw stored level here, without the account factor GetVolume applies
			// to the other types.
			sound.Set( type, clip,  loop, m_fVolumeVoice );
			break;
		default:
			sound.Set(type, clip, loop, this.GetVolume(type));
			break;
		}

		sound.UseAutoDestroy(true);
		sound.Play(delay);

		return sound;
	}

	
	public void
		Stop(string key)
	{
		// Music rows stop the shared player; any other row releases each active child whose name
		// equals the key.
		soundRow	row	= TableManager.Instance.soundlist.GetRow(key);
		if ( null != row )
		{
			if ( (int)SoundType.BGM == row.type )
			{
				StopBGM();
			}
			else
			{
				TsSound[]	sounds	= transform.GetComponentsInChildren<TsSound>();
				for ( int n = 0; n < sounds.Length; n++ )
				{
					if ( sounds[n].name == key )
					{
						sounds[n].Release();
					}
				}
			}
		}
	}

	/// <summary>
	/// 현재 나오고 있는 효과음 재생 정지
	/// </summary>
	public void
		StopSE()
	{
		// GetComponentsInChildren returns active TsSound components under this object, so active
		// music and voice players are released too.
		TsSound[]	sounds	= transform.GetComponentsInChildren<TsSound>();
		for ( int n = 0; n < sounds.Length; n++ )
		{
			sounds[n].Release();
		}
	}

	/// <summary>
	/// 배경음악 멈춤
	/// </summary>
	public void	StopBGM()
	{
		if ( null != m_bgm )
		{
			m_bgm.Stop();
		}
		m_bgmKey	= string.Empty;
	}
	public void	PauseBGM()
	{
		if ( null != m_bgm )
		{
			m_bgm.Pause();
		}
	}
	public void	ResumeBGM()
	{
		if ( null != m_bgm )
		{
			m_bgm.Resume();
		}
	}
    public void StopVoice()
    {
        if (null != m_voice)
        {
            m_voice.Stop();
        }
    }

    /// <summary>
    /// 타입별로 볼륨을 반환하는 함수
    /// </summary>
	public float GetVolume( SoundType _eType )
	{
		// Multiplies the local level by the account level, e.g. SE 0.5 with fEff_Volume 0.8 gives
		// 0.4. A type outside the three cases returns 0.
		float ret = 0f;
		switch( _eType)
		{
		case SoundType.SE:
			{
				ret = m_fVolumeSE;
				ret *= AccountManager.Instance.fEff_Volume;
			}
			break;
		case SoundType.BGM:
			{
				ret = m_fVolumeBGM;
				ret *= AccountManager.Instance.fBGM_Volume;
			}
			break;
		case SoundType.Voice:
			{
				ret = m_fVolumeVoice;
				ret *= AccountManager.Instance.fTalk_Volume;
			}
			break;
		}
		return ret;
	}

    /// <summary>
    /// 경로에 있는 파일을 찾아 재생한다.
    /// </summary>
    /// <param name="path">경로</param>
    /// <param name="bAutoDestroy">재생후 바로 삭제할 것인지</param>
    public TsSound PlayResourceClip(string path, bool bAutoDestroy = true)
    {
        AudioClip clip = Resources.Load(path) as AudioClip;
        TsSound sound = null;
        if (null != clip)
        {
            GameObject obj = instantiateGameObject(path);
            GlobalUtils.SetParent(obj, this.gameObject);

            sound = obj.GetOrAddComponent<TsSound>();
            sound.Set(SoundType.SE,
                        clip,
                        false, GetVolume(SoundType.SE));
            // The returned player stays null if the clip fails to load.
            sound.UseSegmentLoop(false, 0f);
            sound.UseAutoDestroy(bAutoDestroy);
            sound.Play(0f);
        }
        return sound;
    }

    public TsSound PlayResourceBGM(string path, bool loop)
    {
        // Shares the music player with Play(key) but stores the resource path as the key, so
        // currentBGM then returns a path. If the clip fails to load, nothing changes and the
        // existing player, possibly null, is returned.
        AudioClip clip = Resources.Load(path) as AudioClip;
        if (null != clip)
        {
            if (null == m_bgm)
            {
                GameObject objBGM = new GameObject("bgm");

                GlobalUtils.SetParent(objBGM, this.gameObject);
                m_bgm = objBGM.GetOrAddComponent<TsSound>();
            }
            m_bgm.Set(SoundType.BGM,
                clip,
                loop, GetVolume(SoundType.BGM));
            m_bgm.UseSegmentLoop(false, 0f);
            m_bgm.Play(0f);
            m_bgmKey = path;
        }
        return m_bgm;
    }
	
	/// <summary>
	/// A pooled object is renamed to the new path and reactivated so its old name can't match
	/// Stop(key); only an empty pool creates a new object.
	/// </summary>
	GameObject	instantiateGameObject(string path)
	{
		GameObject	obj		= null;
		if ( 0 < m_deads.Count )
		{
			obj	= m_deads.Dequeue();
			obj.name	= path;
			obj.SetActive(true);
		}
		else
		{
			obj	= new GameObject(path);
		}
		
		return	obj;
	}
	public void	SetDead(TsSound sound)
	{
		if ( null != sound )
		{
			// Disabling before queuing keeps pooled objects out of the GetComponentsInChildren
			// searches in Stop and StopSE.
			sound.gameObject.SetActive(false);
			m_deads.Enqueue(sound.gameObject);
		}
	}
	
	public void	Release()
	{
		if ( m_bundle != null )
		{
			// Unload(true) also unloads assets already loaded from the bundle.
			m_bundle.Unload(true);
		}
	}

	//스타트
	void Start()
	{
		// The listener sits on this persistent object, so it stays alongside the players.
		gameObject.AddComponent<AudioListener>();

		AudioListener.volume	= 1;
	}
}
