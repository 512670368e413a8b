/*
 * Manages UI screens built from pooled objects and keyed by ScreenState. SetAsync clears all
 * loaded screens, records the state in a back-history list, and adds the new screen. It then
 * awaits the screen's loading and its BGM before entering it, and backScreen walks that history.
 * Push hides the active screens and stacks them so another screen can be added on top; Pop removes
 * the active screens and restores the top group. Add sets panel depths above every active screen's
 * panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScreenManager : MonoSingletonDontDestroyed<ScreenManager>
{
	private bool m_bIsBack;

	public object objSend;

	public object objMenuSend;

	/// <summary>
	/// One instance per state; Add refuses a state that is already loaded.
	/// </summary>
	private Dictionary<ScreenState, ScreenBase> loadedScreens = new Dictionary<ScreenState, ScreenBase>();

	/// <summary>
	/// Each entry is the group of screens that were active when Push was called.
	/// </summary>
	private Stack<ScreenBase[]> screenStack = new Stack<ScreenBase[]>();

	/// <summary>
	/// History used by backScreen: Game is never recorded, a state equal to the last entry is not
	/// repeated, and MyPage resets the list.
	/// </summary>
	public List<ScreenState> m_listScreenSave = new List<ScreenState>();

	public void Initialize()
	{
	}

	/// <summary>
	/// Returns null without changes when the state is already loaded; OnEnter runs here only when
	/// isInit is set.
	/// </summary>
	public ScreenBase Add(ScreenState state, bool isInit = false)
	{
		if (loadedScreens.ContainsKey(state))
		{
			return null;
		}
		GameObject screenObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources(PathAttribute.GetPath(state));
		ScreenBase component = screenObject.GetComponent<ScreenBase>();
		MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Base, screenObject);
		screenObject.SetActive(true);
		loadedScreens.Add(state, component);
		UIPanel panel = screenObject.GetOrAddComponent<UIPanel>();
		if (panel != null)
		{
			// Starts at 1 and takes the largest GetPanelMaxDepth over active screens, including
			// the one just added. Child panels then get base depth plus that value plus 0, 1, 2
			// and so on.
			int depth = 1;
			foreach (KeyValuePair<ScreenState, ScreenBase> item in loadedScreens.GCFreeIterator())
			{
				if (item.Value.gameObject.activeSelf)
				{
					int panelMaxDepth = GetPanelMaxDepth(item.Value.gameObject, depth);
					if (depth < panelMaxDepth)
					{
						depth = panelMaxDepth;
					}
				}
			}
			MonoStaticUI<UIMainRoot>.Instance.MakeUIPanelPadding(panel);
			UIPanel basePanel = MonoStaticUI<UIMainRoot>.Instance.GetRoot(UIRootType.Base).GetComponent<UIPanel>();
			int offset = 0;
			UIPanel[] componentsInChildren = component.gameObject.GetComponentsInChildren<UIPanel>(includeInactive: true);
			foreach (UIPanel childPanel in componentsInChildren)
			{
				childPanel.depth = basePanel.depth + depth + offset++;
			}
		}
		if (isInit)
		{
			component.OnEnter();
		}
		if (MonoStaticUI<UIStaticHeader>.Instance != null)
		{
			MonoStaticUI<UIStaticHeader>.Instance.Set(state);
		}
		return component;
	}

	/// <summary>
	/// Raises the running value once for each panel at or above it, then adds the panel count.
	/// Starting at 1 with panel depths 5 and 2 gives 2, then 3, then 3 + 2 = 5.
	/// </summary>
	private int GetPanelMaxDepth(GameObject go, int maxDepth)
	{
		UIPanel[] componentsInChildren = go.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel uIPanel in componentsInChildren)
		{
			if (uIPanel != null && maxDepth <= uIPanel.depth)
			{
				maxDepth++;
			}
		}
		return maxDepth + componentsInChildren.Length;
	}

	/// <summary>
	/// OnExit runs before the object goes back to InstanceManager.
	/// </summary>
	public bool Remove(ScreenState state)
	{
		if (loadedScreens.TryGetValue(state, out var value))
		{
			value.OnExit();
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(value.gameObject);
			loadedScreens.Remove(state);
			return true;
		}
		return false;
	}

	public void SetStaticHeader()
	{
		if (null == MonoStaticUI<UIStaticHeader>.Instance)
		{
			MonoStaticUI<UIMainRoot>.Instance.AddChild(UIRootType.Base, "UI/Prefab/Panel_StaticHeader");
		}
	}

	/// <summary>
	/// Sets the quest menu by quest type, switches to QuestAreaSelect, and waits 0.2 s. It then
	/// hides that screen with Push and adds QuestAreaInfo on top, calling its OnEnter.
	/// </summary>
	public IEnumerator coMoveQuestAreaInfoScreen(master_questRow quest)
	{
		switch (GD.QuestType.toEnum(quest.type))
		{
		case QuestType.main:
			MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(0, quest.chapter_id, 0, 0);
			break;
		case QuestType.unit:
			MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(1, quest.unit_id, 0, 1);
			break;
		case QuestType.limited:
			MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(2, 0, 0, 1);
			break;
		case QuestType.event_quest:
			MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString(3, 0, 0, 1);
			break;
		}
		yield return SetAsync(ScreenState.QuestAreaSelect);
		yield return new WaitForSeconds(0.2f);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Push();
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestAreaInfo, isInit: true);
	}

	public void Set(ScreenState state, Action<object> cbHandOver = null)
	{
		FadeLoading.Process(TransparentLoading.ProcessAsync(blockInput: false, SetAsync(state, cbHandOver)));
	}

	public IEnumerator SetAsync(ScreenState state, Action<object> cbHandOver = null)
	{
		Clear();
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.HideAll();
		if (state == ScreenState.MyPage)
		{
			objSend = null;
			m_listScreenSave.Clear();
		}
		// With history [MyPage, Shop], setting Shop leaves it unchanged while setting Gacha
		// appends it.
		if (state != ScreenState.Game)
		{
			if (m_listScreenSave.Count > 0)
			{
				if (m_listScreenSave.Count <= 0 || m_listScreenSave[m_listScreenSave.Count - 1] != state)
				{
					m_listScreenSave.Add(state);
				}
			}
			else
			{
				m_listScreenSave.Add(state);
			}
		}
		ScreenBase screen = Add(state);
		if (cbHandOver != null)
		{
			// The handover callback always receives null, after Add and before the screen loads.
			cbHandOver(null);
		}
		yield return StartCoroutine(screen.OnLoading());
		bgmplayRow bgmRow = Singleton<TableManager>.Instance.bgmplayList.GetRow(state.ToString());
		if (bgmRow != null)
		{
			// The clip is loaded before Play is called, so SoundManager can play it.
			yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<AudioClip>(GlobalUtils.GetBundleSoundPath(bgmRow.sound));
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(bgmRow.sound, 0f);
		}
		screen.OnEnter();
		// A pending ChatTop request is consumed only by a screen other than Game; otherwise it
		// waits for a later SetAsync.
		if (objMenuSend != null && objMenuSend.GetType() == typeof(PopupType))
		{
			PopupType popupType = (PopupType)objMenuSend;
			if (popupType == PopupType.ChatTop && state != ScreenState.Game)
			{
				objMenuSend = null;
				MonoStaticUI<UIStaticHeader>.Instance.ShowChat();
			}
		}
	}

	public ScreenBase Get(ScreenState state)
	{
		if (loadedScreens.TryGetValue(state, out var value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Returns the first match in dictionary order, or null.
	/// </summary>
	public T Get<T>() where T : ScreenBase
	{
		foreach (KeyValuePair<ScreenState, ScreenBase> item in loadedScreens.GCFreeIterator())
		{
			T result = item.Value as T;
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}

	public void Push()
	{
		List<ScreenBase> list = new List<ScreenBase>();
		foreach (KeyValuePair<ScreenState, ScreenBase> item in loadedScreens.GCFreeIterator())
		{
			if (item.Value.gameObject.activeSelf)
			{
				item.Value.gameObject.SetActive(value: false);
				list.Add(item.Value);
			}
		}
		screenStack.Push(list.ToArray());
	}

	/// <summary>
	/// Throws InvalidOperationException when nothing was pushed.
	/// </summary>
	public void Pop()
	{
		Clear(onlyEnabled: true);
		ScreenBase[] array = screenStack.Pop();
		foreach (ScreenBase screenBase in array)
		{
			screenBase.gameObject.SetActive(value: true);
			screenBase.OnPop();
		}
	}

	public void Clear(bool onlyEnabled = false)
	{
		// Copied to an array because removing entries while iterating the dictionary would throw.
		KeyValuePair<ScreenState, ScreenBase>[] array = loadedScreens.ToArray();
		foreach (KeyValuePair<ScreenState, ScreenBase> keyValuePair in array)
		{
			if (!onlyEnabled || keyValuePair.Value.gameObject.activeSelf)
			{
				keyValuePair.Value.OnExit();
				MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(keyValuePair.Value.gameObject);
				loadedScreens.Remove(keyValuePair.Key);
			}
		}
	}

	/// <summary>
	/// With history [MyPage, Shop, Gacha] the target is Shop: Gacha and Shop are removed, and
	/// Set(Shop) adds Shop back as the last entry. Progress screens are skipped by recursing. With
	/// _bIsMove false only the last entry is dropped.
	/// </summary>
	public void backScreen(bool _bIsMove = true)
	{
		if (m_listScreenSave.Count >= 2)
		{
			m_bIsBack = true;
			int previousIndex = m_listScreenSave.Count - 2;
			ScreenState screenState = m_listScreenSave[previousIndex];
			m_listScreenSave.RemoveAt(previousIndex + 1);
			if (_bIsMove)
			{
				m_listScreenSave.RemoveAt(previousIndex);
				if (!CheckIgnoreBackScreen(screenState))
				{
					Set(screenState);
				}
				else
				{
					backScreen();
				}
			}
		}
	}

	private bool CheckIgnoreBackScreen(ScreenState state)
	{
		if (state == ScreenState.GradeUpProgress || state == ScreenState.GachaProgress || state == ScreenState.UnitUnlockProgress)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the index once after a back move and clears the flag; otherwise returns 0.
	/// </summary>
	public int backMoveMenu(int _nIndex)
	{
		if (m_bIsBack)
		{
			m_bIsBack = false;
			return _nIndex;
		}
		return 0;
	}

	/// <summary>
	/// Uses the row's id in lower case as the sound name and does not wait for any asset load
	/// first.
	/// </summary>
	public void PlayScreenBGM(ScreenState state)
	{
		bgmplayRow row = Singleton<TableManager>.Instance.bgmplayList.GetRow(state.ToString());
		if (row != null)
		{
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(row.id.ToLower(), 0f);
		}
	}
}
