/**
    @file       GlobalGameDataProcess.cs
    @brief      グローバルなゲーム内データを一時的にこのコンポーネントで保持
*/

using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

using UnityEngine.Networking;
using UnityEngine;

using BestHTTP;


/// <summary>
/// Keeps process-wide game state in one singleton: an estimate of the current server clock, a
/// first-call flag, a per-URL call counter, a cached download of one movie file and the chat
/// component. The clock is set by SetServerTime and then advanced locally from Unity's real-time
/// counter, and ServerTime turns it into a DateTime. The movie coroutine checks the local cache
/// folder before downloading and writes the body only after a successful request. ConnectChat must
/// run before JoinChannel, which otherwise does nothing.
/// </summary>
public class GlobalGameDataProcess : MonoSingleton<GlobalGameDataProcess>
{
	//=============================================================================
	// メンバ変数
	//=============================================================================
	private bool isFirst;
	public bool bIsFirstLoad;
	private int fealtyRefreshTime;
	
	/// <summary>
	/// Static, so counts are shared by every caller rather than held per instance; keys are the
	/// exact URL strings passed to SetAPICallCount.
	/// </summary>
	public static Dictionary<string, int> callCountList = new Dictionary<string, int>();
	public string GachaMovieURL = "http://cdn.example/TestCDN/BundleManagerTest/GachaMovie/bell.mp4";

	//	システムから知らされた正しい時刻
	private long serverTime;

	//	正しい時刻を知らせて貰った時の端末時刻
	private float lastServerTime = 0f;

	//	チャットプロセス
	private GameObject goChatProcess;
	private ChatProcess chatProcess;

	public bool IsMaintenance;

	//=============================================================================
	// プロパティ
	//=============================================================================

	public int FealtyRefreshTime
	{
		get	{ return fealtyRefreshTime; }
	}

//	現在のシステム時刻
	public long realServerTimeStamp
	{
		get	
		{
			// Zero marks "never set": before SetServerTime is called the result stays 0 rather
			// than counting up from device uptime.
			if( serverTime == 0 )
				return 0;
			else
			{
				// Adds the whole seconds elapsed since SetServerTime, and the cast truncates: with
				// serverTime 1000 set at realtime 50.0 and realtime now 53.7, the result is 1003.
				var nowTime = UnityEngine.Time.realtimeSinceStartup;
				nowTime -= lastServerTime;
				return (serverTime + ( (long)nowTime) );
			}
		}
	}

//	システム時刻 -> DateTime へ変換
	public DateTime ServerTime
	{
		get	
		{
			// The base is the Unix epoch plus nine hours, so the returned DateTime reads nine
			// hours later than a plain epoch conversion while still marked Utc; a timestamp of 0
			// gives this base itself.
			DateTime nowTime = new DateTime(1970,1,1,9,0,0,DateTimeKind.Utc);
			nowTime = nowTime.AddSeconds(realServerTimeStamp);
			return nowTime;
		}
	}

	//=============================================================================
	// メンバ関数
	//=============================================================================

	public void InitializeFirst()
	{
		isFirst = false;
		bIsFirstLoad = false;
	}

	public void Initialize()
	{
	}

	public bool IsFirst() 
	{
		// Returns false exactly once after startup or InitializeFirst, then true on every later
		// call.
		if (!isFirst) {
			isFirst = true;
			return false;
		}
		return isFirst;
	}
	

	public void	SetServerTime(long timeStamp)
	{
		serverTime  = timeStamp;
		// Records the device real-time counter now so realServerTimeStamp can add the time elapsed
		// since.
		lastServerTime = UnityEngine.Time.realtimeSinceStartup;
	}

	public static void SetAPICallCount(string url)
	{
		int cnt = 0;

		// The first call for a URL stores 1 and later calls increment it.
		if(!callCountList.TryGetValue(url, out cnt))
		{
			callCountList.Add(url, 1);
		}
		else
		{
			callCountList[url] = callCountList[url] + 1;
		}
	}

	public IEnumerator coGachaMovieDownload()
	{
		string fullfilepath = GachaMovieURL;
		// The cache file is named after the last path segment of the URL, so any existing file
		// with that name counts as downloaded and is not fetched again.
		string filename = Path.GetFileName(fullfilepath);
		Debug.Log(filename);

		string localFilePath = SB.Str(Application.persistentDataPath, "/gachamovie/", filename);
		Debug.Log(SB.Str(Application.persistentDataPath, "/gachamovie/", filename));
		if(!File.Exists(localFilePath))
		{
			using (var req = UnityWebRequest.Get(fullfilepath))
			{
				yield return req.Send();
				// The folder is created only after the request finishes; the body is written
				// only when the request succeeded with a non-empty body.
				if(Singleton<GlobalUtils>.Instance.IsFailedRequest(req) || req.downloadedBytes == 0)
				{
					Debug.Log(SB.Str("Download failed:", fullfilepath));
					yield break;
				}
				if(!Directory.Exists(Application.persistentDataPath + "/gachamovie/"))
				{
					Directory.CreateDirectory(Application.persistentDataPath + "/gachamovie/");
				}
				try
				{
					// FileMode.Create truncates an existing file; on a write failure the partial
					// file is deleted and the exception rethrown, so the existence check above
					// will not treat a broken file as cached.
					using (FileStream fs = new FileStream(SB.Str(localFilePath), FileMode.Create))
					{
						fs.Write(req.downloadHandler.data, 0, (int)req.downloadedBytes);
					}
				}
				catch (Exception)
				{
					if(File.Exists(localFilePath))
					{
						File.Delete(localFilePath);
					}
					throw;
				}
			}
		}
		else
		{
			//既に存在しているので
			Debug.Log(SB.Str("Already exist:", localFilePath));
		}
	}

	/// <summary>
	/// チャット処理コンポーネントを追加して初期化する処理
	/// </summary>
	public void ConnectChat()
	{
		// AddComponent attaches a new ChatProcess to this GameObject on each call; Initialize runs
		// only when a component came back.
		chatProcess = gameObject.AddComponent<ChatProcess>();
		if( chatProcess != null )
		{
			//	初期化
			chatProcess.Initialize();
		}
	}

	public void JoinChannel( string channel_name )
	{
		// Before ConnectChat has run, the join request is dropped without error.
		if( chatProcess != null )
		{
			//	チャットにチャンネルへの接続を依頼する
			//	チャットサーバーからの返事はchatProcessが適切に処理する
			chatProcess.JoinChannel(channel_name);
		}
	}

//=============================================================================
// End of Source
//=============================================================================
}
