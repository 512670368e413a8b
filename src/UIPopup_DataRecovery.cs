/*
 * Recovery menu with three actions reported to the caller through an int callback. Cache and
 * user-data deletion ask for confirmation in a message box, do the work, show a result box, and
 * send 1 when that box is dismissed; download sends 2 straight away. Close, download and
 * successful deletes close the popup, while a failed cache clear leaves it open.
 */
using UnityEngine;
using System;
using System.IO;

public class UIPopup_DataRecovery : UIPopup
{
	public UIButton btnClose;
	public UIButton btnCache;
	public UIButton btnInit;
	public UIButton btnDownload;

	public UILabel labelBtnCache;
	public UILabel labelBtnInit;
	public UILabel labelBtnDownload;
	public UILabel labelTitleCache;
	public UILabel labelTitleInit;
	public UILabel labelTitleDownload;

	public UILabel labelCache;
	public UILabel labelInit;
	public UILabel labelDownload;
	System.Action<int> callback;

    void Start()
    {
		btnCache.SetEventOnClick(EventCache);
		btnInit.SetEventOnClick(EventInit);
		btnDownload.SetEventOnClick(EventDownload);
		btnClose.SetEventOnClick(EventClose);

		labelCache.text = SystemString.Get("msg_delete_cache");
		labelInit.text = SystemString.Get("msg_delete_userdata");
		labelDownload.text = SystemString.Get("msg_download_data");

		labelTitleCache.text = labelBtnCache.text = SystemString.Get("label_delete_cache");
		labelTitleInit.text = labelBtnInit.text = SystemString.Get("label_delete_userdata");
		labelTitleDownload.text = labelBtnDownload.text = SystemString.Get("label_download_data");
    }

	public void Set(System.Action<int> cb)
	{
		callback = cb;
	}

	void EventCache(GameObject go)
	{
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_cache_question"), onCacheDelete, onCancel, false);
	}

	void EventInit(GameObject go)
	{
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_userdata_question"), onResetAll, onCancel, false);
	}

	void onResetAll()
	{
		// Wipes every PlayerPrefs key and zeroes the login id in memory before telling the player
		// it is done.
		PlayerPrefs.DeleteAll();
		MonoSingleton<AccountManager>.Instance.LoginData.id = 0;
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_userdata_complete"), onUserDataDeleteComplete, false);
	}

	void onCancel()
	{
	}

	void onCacheDelete()
	{
		// The resource manager teardown runs before Unity's cache is cleared.
		MonoSingletonDontDestroyed<ResourceManager>.Instance.OnDestroy();

		if (Caching.CleanCache())
		{
			// A per-user local value, keyed by the user id plus a suffix, is blanked.
			GlobalUtils.SetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_all_download_cancel"), string.Empty);

			var path = SB.Str(Application.persistentDataPath, "/gachamovie/");
			if (Directory.Exists(path))
			{
				// Directory.GetFiles lists only the top level, so files in subfolders of
				// gachamovie stay; each path is rebuilt from the folder and file name before
				// deletion.
				string[] pfilesz = Directory.GetFiles(path);
				foreach (var file in pfilesz)
				{
					var filename = Path.GetFileName(file);
					var fullpath = path + filename;
					File.Delete(fullpath);
				}
			}
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_cache_complete"), onCacheDeleteComplete, false);
		}
		else
		{
			// On failure only a message is shown; no callback fires and the popup stays open.
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_delete_cache_failed"), onCancel, false);
		}
	}

	void onUserDataDeleteComplete()
	{
		if (callback != null)
		{
			callback(1);
		}

		ClosePopup();
	}

	void onCacheDeleteComplete()
	{
		if (callback != null)
		{
			callback(1);
		}

		ClosePopup();
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	void EventDownload(GameObject go)
	{
		if (callback != null)
		{
			callback(2);
		}

		ClosePopup();
	}
}
