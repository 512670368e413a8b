/*
 * Downloads banner images over HTTP and caches them as textures keyed by URL. A position's group
 * is reloaded by the private coBannerReload. It builds a BannerData, waits for coTextureLoad to
 * fill the texture cache, reads the texture back with GetTexture, and stamps a throttle timer.
 * Textures gets an entry for a URL on the first request. Callers that ask for a URL while its
 * download is still running are chained into that entry's callback and run once when the download
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/**
* 배너시스템 클래스
*/
public class BannerDataProcess : MonoSingletonDontDestroyed<BannerDataProcess>
{
	/// <summary>
	/// File names are appended to this by plain concatenation in GetFullPath, which relies on the
	/// trailing slash.
	/// </summary>
	public static string httpPath = "http://cdn.example/TestCDN/Banner/";
	/// <summary>
	/// An entry appears when a download starts, so until it finishes GetTexture finds the entry but
	/// returns a null Tex.
	/// </summary>
	private Dictionary<string, _Texture> Textures = new Dictionary<string, _Texture>();	//텍스쳐 캐쉬
	private class _Group
	{
		public BannerPositionType Pos;
		/// <summary>
		/// A default DateTime is earlier than any server time, so a new group's first reload is
		/// never throttled.
		/// </summary>
		public DateTime Timer;									//인터넷에서 불러오는 최소주기 연산
		public bool isLoading;									//인터넷에서 불러오는 코루틴이 작동중인가?
		public bool isLoaded;									//인터넷에서 불러오기가 완료되었나?

		public List<BannerData> Banners = new List<BannerData>();	//리턴할 연결리스트
		public List<BannerData> Loads = new List<BannerData>();		//인터넷에서 불러올 연결리스트
		public _Group(BannerPositionType pos)
		{
			Pos = pos;
		}
	}
	/// <summary>
	/// One entry is shared by every request for the same URL; m_fn collects the callbacks of
	/// requests made while the download is running.
	/// </summary>
	private class _Texture
	{
		public Texture2D Tex;
		public bool isLoaded;
		public bool isLoading;
		public Action<string> m_fn;
	}
	
	/// <summary>
	/// Groups are created lazily by GetGroup, one per position.
	/// </summary>
	private Dictionary<BannerPositionType, _Group> Groups = new Dictionary<BannerPositionType,_Group>();
	/// <summary>
	/// Reloads the myPage group regardless of its timer, then copies the fresh Loads into Banners.
	/// </summary>
	public IEnumerator Initialze()
	{
		_Group group = GetGroup(BannerPositionType.myPage);
		yield return StartCoroutine(coBannerReload(group));
		group.Banners.Clear();
		group.Banners.AddRange(group.Loads);

		group.isLoaded = false;
	}
	/// <summary>
	/// If the timer has passed, either runs a reload or, when one is already running, yields frame
	/// by frame until it ends; before the timer it returns at once.
	/// </summary>
	public IEnumerator coBannerReload(BannerPositionType pos)
	{
		_Group group = GetGroup(pos);
		if (group.Timer <= GlobalGameDataProcess.Instance.ServerTime)
		{
			if (group.isLoading == false)
			{
				yield return StartCoroutine(coBannerReload(group));
			}
			else
			{
				while (group.isLoading == true)
					yield return true;
			}
		}
	}
	/// <summary>
	/// Creates and registers a group on first use, so callers never get null.
	/// </summary>
	private _Group GetGroup(BannerPositionType pos)
	{
		_Group group = null;
		if (Groups.TryGetValue(pos, out group) == false)
		{
			group = new _Group(pos);
			Groups.Add(group.Pos, group);
		}
		return group;
	}
	public string GetFullPath(string filename)
	{
		return SB.Str(httpPath, filename);
	}
	private IEnumerator coBannerReload(_Group group)
	{
		// isLoading is set before any yield, so public callers arriving during the download wait
		// instead of starting a second reload.
		group.isLoading = true;
		group.isLoaded = false;
		group.Loads.Clear();

		BannerData data = new BannerData();
		data.Pos = group.Pos;
		data.Url = GetFullPath("test_banner.PNG");
		data.ActionType = BannerActionType.none;
		data.Tex = null;
		// With a null callback, the yield only waits for the download; on a cache hit the nested
		// coroutine ends at once.
		yield return StartCoroutine(coTextureLoad(data.Url , null));

		// Tex stays null here when the download failed.
		data.Tex = GetTexture(data.Url);
		group.Loads.Add(data);

		group.Loads.Sort((_Lhs, _Rhs) => 
		{
			return _Lhs.Num.CompareTo(_Rhs.Num);
		});

		group.isLoading = false;
		group.isLoaded = true;
		// Sets when the next public reload is allowed: coBannerReload(pos) skips reloading until
		// ServerTime reaches this value.
		group.Timer = GlobalUtils.CalcLimitTime(300);
	}
	/**
	 * 텍스쳐를 불러온다. 텍스쳐는 캐쉬에 등록된다
	 * 주의: URL 형태로 명확하게 해주세요
	 */
	private IEnumerator coTextureLoad(string url, Action<string> fn)
	{
		_Texture data = null;
		// On a cache hit, a finished entry runs the callback now; an unfinished one chains it to
		// run when its own download ends, and this coroutine returns without waiting.
		if (Textures.TryGetValue(url, out data) == true)
		{
			if (data.isLoaded == true)
			{
				if (fn != null)
					fn(url);
				yield break;
			}
			data.m_fn += fn;
			yield break;
		}

		// The entry is registered before the download yields, so concurrent requests for this URL
		// join it rather than downloading again.
		data = new _Texture();
		data.isLoaded = false;
		data.isLoading = true;										//텍스쳐 로딩중
		data.m_fn += fn;
		Textures.Add(url, data);

		string path = url;
		WWW www = new WWW(path);
		
		yield return www;
		if (www.error == null)
		{
            // Each side is rounded to a power of two and the larger is used for both. For example,
            // 300x100 gives 256 and 128, so a 256x256 ARGB32 texture without mipmaps is created.
            int width = getpoweroftwo(www.texture.width);
            int height = getpoweroftwo(www.texture.height);
            width = width >= height ? width : height;
            height = width;

            data.Tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            www.LoadImageIntoTexture(data.Tex); // copy the incoming texture into the texture we created
        }
		else
		{
			Debug.Log(www.error);
		}
		
		// The entry counts as loaded even after an error, so later requests get their callback
		// immediately and a null Tex.
		data.isLoaded = true;
		data.isLoading = false;
		if (data.m_fn != null)
		{
			data.m_fn(url);
			// Callbacks run once and are then cleared, so a callback released afterwards no longer
			// matters.
			data.m_fn = null;
		}
	}

	/// <summary>
	/// Picks the nearer of the two powers of two that bracket size, starting at 2. For example, 300
	/// lies between 256 and 512 with gaps 44 and 212, so it returns 256; any size up to 3 returns
	/// 2.
	/// </summary>
	private int getpoweroftwo(int size)
	{
		int lower = 2;
		int upper = 2;
		int power = 0;
		while (true)
		{
			lower = upper;
			upper = upper * 2;
			if (size <= upper)
			{
				int lowerDiff = size - lower;//用大的值减去小的，看看谁最小
				int upperDiff = upper - size;//用小的值减去大的，看看谁最小

				// A tie goes to the upper power: 384 is 128 from both 256 and 512 and returns 512.
				if (lowerDiff < upperDiff)
				{
					power = lower;
				}
				else
				{
					power = upper;
				}
				break;
			}
		}
		return power;
	}

    // {BannerDataProcess} Texture

    public Texture2D GetTexture(string url)
	{
		if (string.IsNullOrEmpty(url) == true)
			return null;
		_Texture data = null;
		return Textures.TryGetValue(url, out data) == true ? data.Tex : null;
	}
	/// <summary>
	/// Starts the download without waiting; an empty URL has no entry, so the callback is run
	/// immediately with that URL.
	/// </summary>
	public void SetTextureLoad(string url, Action<string> fn)
	{
		if (string.IsNullOrEmpty(url) == true)
		{
			if (fn != null)
				fn(url);
			return;
		}
		StartCoroutine(coTextureLoad(url, fn));
	}
	/// <summary>
	/// Removes a callback still waiting on a download so it is not run when the download finishes;
	/// for an empty URL the callback is run immediately instead.
	/// </summary>
	public void ReleaseTextureEvent(string url, Action<string> fn)
	{
		if (string.IsNullOrEmpty(url) == true)
		{
			if (fn != null)
				fn(url);
			return;
		}
		_Texture data = null;
		if (Textures.TryGetValue(url, out data) == true)
		{
			data.m_fn -= fn;
		}
	}
}
