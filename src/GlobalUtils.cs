using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Shared helpers. The static members are used everywhere; the instance members, reached through
/// Singleton&lt;GlobalUtils&gt;.Instance, are the shared icon callbacks and service calls.
/// </summary>
public class GlobalUtils
{
	/// <summary>Cross-fade length for model animations, Unity's default for Animation.CrossFade.</summary>
	public const float DefaultFadeTime = 0.3f;

	/// <summary>A local position far outside every view, where objects are parked while hidden.</summary>
	public static readonly Vector3 AndromedaPos = new Vector3(100000f, 100000f, 0f);

	/// <summary>Server time in JST wall clock (see GlobalGameDataProcess.ServerTime) is counted from this point.</summary>
	private static readonly DateTime UnixEpochJst = new DateTime(1970, 1, 1, 9, 0, 0, DateTimeKind.Utc);

	private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

	#region Local data
	/// <summary>Values saved on the device per key; an unknown key reads as an empty string.</summary>
	public static void SetLocalData(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static string GetLocalData(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}
	#endregion

	#region UI
	/// <summary>Gives every button under the object the OK click sound and every toggle the tab sound.</summary>
	public static void SetUISound(GameObject go)
	{
		if (go == null) return;

		foreach (UIButton button in go.GetComponentsInChildren<UIButton>(true))
		{
			button.SoundOK();
		}
		foreach (UIToggle toggle in go.GetComponentsInChildren<UIToggle>(true))
		{
			toggle.SoundTab();
		}
	}

	public static void SetParent(GameObject child, GameObject parent)
	{
		SetParent(child.transform, parent != null ? parent.transform : null);
	}

	/// <summary>Puts the child under the parent at its origin, unrotated and at scale one.</summary>
	public static void SetParent(Transform child, Transform parent)
	{
		child.SetParent(parent, false);
		InitGameObject(child.gameObject);
	}

	/// <summary>Like SetParent, and the child takes the parent's layer, so the UI camera draws it.</summary>
	public static void SetParentUI(GameObject child, GameObject parent)
	{
		SetParent(child, parent);
		child.SetLayerRecursively(parent.layer);
	}

	/// <summary>Resets a freshly placed object to its parent's origin, unrotated and at scale one.</summary>
	public static void InitGameObject(GameObject go)
	{
		if (go == null) return;

		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}

	/// <summary>Maps a world position seen by worldCamera to the same spot under uiCamera.</summary>
	public static Vector3 WorldPositionToUI(Vector3 worldPosition, Camera worldCamera, Camera uiCamera)
	{
		Vector3 viewport = worldCamera.WorldToViewportPoint(worldPosition);
		Vector3 position = uiCamera.ViewportToWorldPoint(viewport);
		position.z = 0f;
		return position;
	}

	/// <summary>The mouse position as a local UI position under a root of the given size, plus offset.</summary>
	public static Vector3 MouseToUI(int rootWidth, int rootHeight, Vector2 offset)
	{
		Vector3 mouse = Input.mousePosition;
		float x = (mouse.x / Screen.width - 0.5f) * rootWidth + offset.x;
		float y = (mouse.y / Screen.height - 0.5f) * rootHeight + offset.y;
		return new Vector3(x, y, 0f);
	}

	/// <summary>Screen pixels to UI units under the main UI root.</summary>
	public static float GetFirstUIRootScale()
	{
		UIMainRoot main = MonoStaticUI<UIMainRoot>.Instance;
		if (main == null || main.UIRoot == null) return 1f;
		return main.UIRoot.pixelSizeAdjustment;
	}

	/// <summary>The text with the line breaks the label would put in to fit its width.</summary>
	public static string GetUILabelWrappedJapaneseText(UILabel label, string text)
	{
		string wrapped;
		label.Wrap(text, out wrapped);
		return wrapped;
	}

	/// <summary>Waits until any of the given NGUI event lists fires once.</summary>
	public static IEnumerator WaitForNGUITrigger(params List<EventDelegate>[] triggers)
	{
		bool triggered = false;
		EventDelegate.Callback triggerAction = () => { triggered = true; };
		for (int i = 0; i < triggers.Length; ++i)
		{
			EventDelegate.Add(triggers[i], triggerAction);
		}
		while (triggered == false)
		{
			yield return null;
		}
		for (int i = 0; i < triggers.Length; ++i)
		{
			EventDelegate.Remove(triggers[i], triggerAction);
		}
	}
	#endregion

	#region Time
	/// <summary>
	/// Calls onDelta with the 0..1 progress each frame over time seconds, ending with 1; onFinish
	/// runs after the last call.
	/// </summary>
	public static IEnumerator ProcessDelta(float time, Action<float> onDelta, Action onFinish = null)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			if (onDelta != null) onDelta(elapsed / time);
			yield return null;
			elapsed += Time.deltaTime;
		}
		if (onDelta != null) onDelta(1f);
		if (onFinish != null) onFinish();
	}

	/// <summary>
	/// ProcessDelta on the battle clock: each step is one CustomUpdateManager frame, for
	/// enumerators that a Timeline steps from its CustomUpdate. onFinish runs after the last step.
	/// </summary>
	public static IEnumerator ProcessCustomDelta(float time, Action<float> onDelta, Action onFinish)
	{
		float elapsed = 0f;
		while (elapsed < time)
		{
			if (onDelta != null) onDelta(elapsed / time);
			yield return null;
			elapsed += CustomUpdateManager.FrameSecond;
		}
		if (onDelta != null) onDelta(1f);
		if (onFinish != null) onFinish();
	}

	/// <summary>Sets the value from 'from' to 'to' over duration real seconds, ending exactly at 'to'.</summary>
	public static IEnumerator CustomTweenValue(Action<float> setter, float duration, float from, float to)
	{
		float elapsed = 0f;
		while (elapsed < duration)
		{
			setter(Mathf.Lerp(from, to, elapsed / duration));
			yield return null;
			elapsed += Time.unscaledDeltaTime;
		}
		setter(to);
	}

	/// <summary>True while now lies between start and end, both ends included.</summary>
	public static bool IsPeriodCheck(DateTime start, DateTime end, DateTime now)
	{
		return start <= now && now <= end;
	}

	public static bool IsPeriodCheck(string start, string end, DateTime now)
	{
		return IsPeriodCheck(DateTime.Parse(start), DateTime.Parse(end), now);
	}

	/// <summary>The server time the given number of seconds from now.</summary>
	public static DateTime CalcLimitTime(int seconds)
	{
		return MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddSeconds(seconds);
	}

	/// <summary>Seconds since the epoch for a time on the server's clock (the inverse of ServerTime).</summary>
	public static long DateTimeToUnixTime(DateTime time)
	{
		return (long)(DateTime.SpecifyKind(time, DateTimeKind.Utc) - UnixEpochJst).TotalSeconds;
	}
	#endregion

	#region Resources and sound
	/// <summary>
	/// The bundle path of the sound with this sound-table key, in the folder SoundManager plays
	/// that kind from; null for a key the table doesn't have.
	/// </summary>
	public static string GetBundleSoundPath(string key)
	{
		if (string.IsNullOrEmpty(key) || Singleton<TableManager>.Instance.soundlist == null) return null;

		soundRow row = Singleton<TableManager>.Instance.soundlist.GetRow(key);
		if (row == null) return null;

		if (row.type == (int)SoundManager.SoundType.BGM) return "Sound_bgm/" + row.filename;
		if (row.type == (int)SoundManager.SoundType.Voice) return "Sound_voice/" + row.filename;
		return "Sound/" + row.filename;
	}

	/// <summary>Loads a text asset from the bundles and hands its text (null if absent) to onLoaded.</summary>
	public static IEnumerator LoadDataTextAsync(string path, Action<string> onLoaded)
	{
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<TextAsset>(path, (x) =>
		{
			onLoaded(x != null ? x.text : null);
		});
	}

	/// <summary>Re-binds each material of the object's renderers to the shader of the same name.</summary>
	public static void SetCustomShader(GameObject go)
	{
		if (go == null) return;

		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.sharedMaterials)
			{
				if (material == null || material.shader == null) continue;
				Shader shader = Shader.Find(material.shader.name);
				if (shader != null) material.shader = shader;
			}
		}
	}

	public static void ActiveSkinnedMesh(SkinnedMeshRenderer[] renderers, bool active)
	{
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = active;
		}
	}

	public static void ActiveMesh(MeshRenderer[] renderers, bool active)
	{
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = active;
		}
	}

	/// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods again, as on a fresh start.</summary>
	public static void CallRuntimeInitializeOnLoadMethods()
	{
		Engine.RunRuntimeInitializeOnLoadMethods();
	}
	#endregion

	#region Misc
	/// <summary>The mean of the points; zero for none.</summary>
	public static Vector3 AveragePosition(IEnumerable<Vector3> points)
	{
		Vector3 sum = Vector3.zero;
		int count = 0;
		foreach (Vector3 point in points)
		{
			sum += point;
			++count;
		}
		return count == 0 ? sum : sum / count;
	}

	/// <summary>One of the given values, each with the same chance.</summary>
	public static T Choose<T>(T first, params T[] others)
	{
		int index = UnityEngine.Random.Range(0, others.Length + 1);
		return index == 0 ? first : others[index - 1];
	}

	public static bool IsValidEmail(string email)
	{
		return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email);
	}

	/// <summary>Drops emoji (surrogate pairs, symbol blocks, joiners and variation selectors).</summary>
	public static string RemoveEmoji(string text)
	{
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (char.IsSurrogate(c)) continue;
			if (c >= '\u2600' && c <= '\u27BF') continue;
			if (c == '\u200D' || c == '\uFE0F' || c == '\uFE0E' || c == '\u20E3') continue;
			sb.Append(c);
		}
		return sb.ToString();
	}

	/// <summary>A byte count as text, e.g. 1536 -> "1.5KB", 1572864 -> "1.5MB".</summary>
	public static string LongToSizeString(long bytes)
	{
		if (bytes >= 1024L * 1024L * 1024L) return (bytes / (1024.0 * 1024.0 * 1024.0)).ToString("0.#") + "GB";
		if (bytes >= 1024L * 1024L) return (bytes / (1024.0 * 1024.0)).ToString("0.#") + "MB";
		if (bytes >= 1024L) return (bytes / 1024.0).ToString("0.#") + "KB";
		return bytes + "B";
	}

	/// <summary>
	/// Shows a message and returns true when the device has less free space than the given
	/// megabytes; returns false otherwise.
	/// </summary>
	public static bool ShowAvailableSpaceWarning(int megabytes)
	{
		string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
		long freeMegabytes = new DriveInfo(root).AvailableFreeSpace / 1024L / 1024L;
		if (freeMegabytes >= megabytes) return false;

		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_not_enough_storage"));
		return true;
	}

	public static bool RunningOnRetinaIOS()
	{
		return RuntimeInformation.IsOSPlatform(OSPlatform.Create("IOS"));
	}

	/// <summary>The unit's id when it has an open slot and the player holds a free equipment, else 0.</summary>
	public static int IsBadge_Equipment(UnitData unit)
	{
		if (unit == null || unit.EquipmentList == null) return 0;
		if (!unit.isEmptyEquip) return 0;
		if (MonoSingleton<EquipmentDataProcess>.Instance.GetPossibleEquipmentId().Count == 0) return 0;
		return unit.Data.id;
	}
	#endregion

	#region Instance members
	/// <summary>Long-tap on an item icon: shows the item's detail.</summary>
	public void cbTabItemDetail(int itemIndex)
	{
		UIPopup_ItemDetail popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemDetail>(PopupType.ItemDetail, true);
		if (popup != null) popup.Set(UIPopup_ItemDetail.ItemType.Item, itemIndex);
	}

	/// <summary>Long-tap on an equipment icon: shows the equipment's detail.</summary>
	public void cbTabEquipmentDetail(int equipmentIndex)
	{
		UIPopup_ItemDetail popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemDetail>(PopupType.ItemDetail, true);
		if (popup != null) popup.Set(UIPopup_ItemDetail.ItemType.Equip, equipmentIndex);
	}

	/// <summary>Tap on a unit reward icon: shows the unit's detail at the maximum level.</summary>
	public void cbTabUnitDetail(int unitId, int count)
	{
		UIPopup_UnitDetail popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitDetail>(PopupType.UnitDetail, true);
		if (popup != null) popup.Set(unitId);
	}

	/// <summary>True when the grade table has a row with this id, i.e. a next grade exists.</summary>
	public bool isNextGradeUpCheck(int gradeId)
	{
		return Singleton<TableManager>.Instance.gradeList.GetRow(gradeId) != null;
	}

	public bool IsFailedRequest(UnityEngine.Networking.UnityWebRequest request)
	{
		return request.isNetworkError || request.isHttpError || !string.IsNullOrEmpty(request.error);
	}

	/// <summary>
	/// Steps the process and the routines it yields in turn, as a coroutine would, but ends at an
	/// exception (logged) instead of ending the caller, so a loading overlay can still close.
	/// </summary>
	public IEnumerator CatchExceptions(IEnumerator process)
	{
		Stack<IEnumerator> running = new Stack<IEnumerator>();
		running.Push(process);
		while(running.Count > 0)
		{
			object current;
			try
			{
				if(!running.Peek().MoveNext())
				{
					running.Pop();
					continue;
				}
				current = running.Peek().Current;
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				yield break;
			}
			if(current is IEnumerator && !(current is CustomYieldInstruction))
			{
				running.Push((IEnumerator)current);
				continue;
			}
			yield return current;
		}
	}

	public void CopyToClipboard(string text)
	{
		TextEditor editor = new TextEditor();
		editor.text = text;
		editor.OnFocus();
		editor.Copy();
	}

	public void SendAdjustEvent(string token)
	{
		com.adjust.sdk.Adjust.trackEvent(new com.adjust.sdk.AdjustEvent(token));
	}
	#endregion
}
