/*
 * Keeps a registry of open popups, one per PopupType, and gives each a draw depth that steps up by
 * TermDepth from MinDepth, so the newest popup sits on top. ShowPopup loads a prefab from
 * Resources, either cached in a per-type pool or created fresh, and registers it. It then either
 * activates it at once or runs a Scale or Blackout fade-in. HidePopup marks the entry as closing
 * and runs the matching fade-out, which ends in HidePopupForce; that calls OnExit, deactivates or
 * destroys the object, frees the depth and recomputes m_last. While a type is closing, any new
 * show request for it waits in a coroutine until the close finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIPopupManager : MonoSingletonDontDestroyed<UIPopupManager>
{
    /// <summary>
    /// Book-keeping for one open popup; the m_popups dictionary holds at most one per type.
    /// </summary>
    class popupdata
    {
		public PopupType	m_type;
		public string		m_respath;

		public GameObject 	m_go;
		public UIPopup		m_popup;

		public bool			m_objectpool;

		/// <summary>
		/// Set by HidePopup and cleared only by HidePopupForce, so it stays true for the whole
		/// fade-out; show requests for this type wait while it is true.
		/// </summary>
		public bool			m_isClosing;
		/// <summary>
		/// Ensures OnEnter and OnExit run once per show and hide, even when a popup is re-shown
		/// while already open.
		/// </summary>
		public bool			m_entered;

		public popupdata() {}

		public int depth
		{
			// Returns 0 when no popup component was found.
			get {return null != m_popup ? m_popup.popupDepth : 0;}
		}
    }

	public const int							MinDepth = 100;
	public const int							TermDepth = 5;
	public const float							FadeinAlphaTime = 0.2f;

    /// <summary>
    /// Popups currently shown, keyed by type.
    /// </summary>
    Dictionary<PopupType, popupdata>			m_popups;
    /// <summary>
    /// Depths in use by open popups; UpdateLastDepth reads its maximum to lower m_last.
    /// </summary>
    HashSet<int>								m_depths;
    /// <summary>
    /// One cached instance per pooled type; it stays here after hiding (only deactivated) and is
    /// reused by the next show.
    /// </summary>
    Dictionary<PopupType, GameObject>			m_pools;

    /// <summary>
    /// Depth last handed out; ShowPopup adds TermDepth before using it, so the first popup gets
    /// 105.
    /// </summary>
    int											m_last;

	public UIPopupManager()
    {
        m_popups = new Dictionary<PopupType, popupdata>();
        m_pools = new Dictionary<PopupType, GameObject>();
        m_depths = new HashSet<int>();

		m_last = MinDepth;
    }

    public int PopupCount
    {
        get { return m_popups.Count; }
    }

    public void ShowMsgBox(string msg)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.Apply;
        minfo.m_msg = msg;
        minfo.m_btn1 = SystemString.Get("word_ok");
        minfo.m_event1 = null;
        minfo.m_useCloseBtn = true;
        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string title, string msg)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.Apply;
        minfo.m_title = title;
        minfo.m_msg = msg;
        minfo.m_btn1 = SystemString.Get("word_ok");
        minfo.m_event1 = null;
        minfo.m_useCloseBtn = true;
        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string msg, OnMsgBoxEvent onYes, bool useCloseBtn)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.Apply;
        minfo.m_msg = msg;
        minfo.m_btn1 = SystemString.Get("word_ok");
        minfo.m_event1 = onYes;
        minfo.m_useCloseBtn = useCloseBtn;
        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string msg, OnMsgBoxEvent onYes, OnMsgBoxEvent onNo, bool useCloseBtn)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.YesNo;
        minfo.m_msg = msg;
        minfo.m_event1 = onYes;
        minfo.m_event2 = onNo;
        minfo.m_useCloseBtn = useCloseBtn;
        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string title, string msg, OnMsgBoxEvent onYes, bool useCloseBtn)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.Apply;
        minfo.m_title = title;
        minfo.m_msg = msg;
        minfo.m_btn1 = SystemString.Get("word_ok");
        minfo.m_event1 = onYes;
        minfo.m_useCloseBtn = useCloseBtn;
        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string title, string msg, string okbtnstr, OnMsgBoxEvent onYes, bool useCloseBtn)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.OK;
        minfo.m_title = title;
        minfo.m_msg = msg;
        minfo.m_btn1 = okbtnstr;
        minfo.m_event1 = onYes;
        minfo.m_useCloseBtn = useCloseBtn;

        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string title, string msg, string okbtnstr, string cancelbtnstr, OnMsgBoxEvent onYes, OnMsgBoxEvent onNo, bool useCloseBtn)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.YesNo;
        minfo.m_title = title;
        minfo.m_msg = msg;

        minfo.m_btn1 = okbtnstr;
        minfo.m_btn2 = cancelbtnstr;
        
        minfo.m_event1 = onYes;
        minfo.m_event2 = onNo;
        minfo.m_useCloseBtn = useCloseBtn;

        ShowMsgBox(minfo);
    }

    public void ShowMsgBox(string title, string msg, OnMsgBoxEvent onYes, OnMsgBoxEvent onNo, bool useCloseBtn)
    {
        MsgBoxInfo minfo = new MsgBoxInfo();
        minfo.buttonType = MsgBoxButtonType.YesNo;
        minfo.m_title = title;
        minfo.m_msg = msg;
        minfo.m_event1 = onYes;
        minfo.m_event2 = onNo;
        minfo.m_useCloseBtn = useCloseBtn;
        ShowMsgBox(minfo);
    }

    /// <summary>
    /// Coroutine form of the message box: it yields once per frame until either button callback
    /// runs. With no callbacks the box is Apply. It is YesNo when noText is non-empty or onNo is
    /// given, and OK otherwise. Empty button texts fall back to the localized ok and cancel words.
    /// </summary>
    public IEnumerator ShowMsgBoxAsync(string message, string title = null, string yesText = null, string noText = null, OnMsgBoxEvent onYes = null, OnMsgBoxEvent onNo = null, bool useCloseBtn = false)
    {
        bool isWaiting = true;

        var info = new MsgBoxInfo() { m_title = title, m_msg = message, m_useCloseBtn = useCloseBtn };
        if (null == onYes && null == onNo)
        {
            info.buttonType = MsgBoxButtonType.Apply;
        }
        else if (!(string.IsNullOrEmpty(noText) && null == onNo))
        {
            info.buttonType = MsgBoxButtonType.YesNo;
        }
        else
        {
            info.buttonType = MsgBoxButtonType.OK;
        }

        if (!string.IsNullOrEmpty(yesText))
        {
            info.m_btn1 = yesText;
        }
        else
        {
            info.m_btn1 = SystemString.Get("word_ok");
        }

        if (!string.IsNullOrEmpty(noText))
        {
            info.m_btn2 = noText;
        }
        else
        {
            info.m_btn2 = SystemString.Get("word_cancel");
        }

        // Both wrappers clear isWaiting before forwarding, so the coroutine ends on whichever
        // button is pressed, even when the caller passed null.
        info.m_event1 = () =>
        {
            isWaiting = false;
            onYes?.Invoke();
        };
        info.m_event2 = () =>
        {
            isWaiting = false;
            onNo?.Invoke();
        };

        ShowMsgBox(info);

        while (isWaiting)
            yield return null;
    }

    public void ShowMsgBox(MsgBoxInfo info)
    {
        popupdata pd = null;
        // If a message box is still fading out, the new one is queued until that close completes
        // rather than reusing the closing instance.
        if(m_popups.TryGetValue(PopupType.MsgBox, out pd) && pd.m_isClosing)
        {
            StartCoroutine(delayShowMsgbox(pd, info));
            return;
        }

        UIMsgBox msgbox = ShowPopup<UIMsgBox>(PopupType.MsgBox, true, false);
		if(null != msgbox)
	        msgbox.Set(info);
    }

    public UIPopup ShowPopup(PopupType type, bool objectpool = true) 
	{
		return ShowPopup<UIPopup>(type, objectpool);
	}

    /// <summary>
    /// Either registers a new entry or, for an already-open type, re-registers the same entry at a
    /// fresh top depth. For example, with popups at 105 and 110 open, re-showing the 105 one moves
    /// it to 115. The return value is null when the prefab fails to load or lacks a T component.
    /// </summary>
    public T ShowPopup<T>(PopupType type, bool objectpool = true, bool showimmediate = false) where T : UIPopup
    {
        // Advanced before any early return below, so every call consumes a depth step.
        m_last += TermDepth;

        int remove_depth = -1;
		popupdata pd = null;
        if (m_popups.TryGetValue(type, out pd)) 
		{
			// Returns the closing instance right away; the real re-show happens in delayShow after
			// the close finishes.
			if(pd.m_isClosing) 
			{
				StartCoroutine(delayShow(pd, objectpool, showimmediate));
				return pd.m_popup as T;
			}

            // Removed here and re-added below with the new depth; m_entered stays true, so OnEnter
            // is not called again.
            m_popups.Remove(type);
            m_depths.Remove(pd.depth);
            
            UpdateLastDepth(remove_depth);
        }
        else
        {
		    pd = new popupdata();
		    pd.m_objectpool = objectpool;
		    pd.m_type = type;
		    pd.m_respath = PathAttribute.GetPath(type);

            if (objectpool) 
		    {
                // Reuses the pooled instance when one exists; otherwise it instantiates the prefab
                // under the popup root and caches it.
                if (!m_pools.TryGetValue(pd.m_type, out pd.m_go)) 
			    {
                    pd.m_go = Instantiate(Resources.Load(pd.m_respath)) as GameObject;
                    MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Popup, pd.m_go);
                    m_pools.Add(pd.m_type, pd.m_go);
                }
            } 
		    else 
		    {
                pd.m_go = Instantiate(Resources.Load(pd.m_respath)) as GameObject;
                MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Popup, pd.m_go);
            }

            if (null == pd.m_go) 
		    {
                Debug.LogError(SB.FormatStr("popup resources load fail... type = {0}, path = {1}", pd.m_type, pd.m_respath));
                return null;
            }

            pd.m_popup = pd.m_go.GetComponent<T>() as UIPopup;
        }

        if (null == pd.m_popup)
            return null;

        // InitPopup receives the depth before the entry is registered; the depth getter reads it
        // back from the popup.
        pd.m_popup.InitPopup(m_last, type);
        
        m_popups.Add(type, pd);
        m_depths.Add(m_last);

        // Popups without fade, or callers asking for showimmediate, become visible and enter at
        // once. Otherwise the object starts inactive and the fade coroutine activates it and calls
        // OnEnter. An animType other than Scale or Blackout leaves it inactive here.
        if(!pd.m_popup.useFadeAnimation || showimmediate)
        {
            pd.m_popup.gameObject.SetActive(true);

            if (!pd.m_entered)
            {
                pd.m_popup.OnEnter();
                pd.m_entered = true;
            }
        }
        else
        {
            pd.m_popup.gameObject.SetActive(false);

            switch (pd.m_popup.animType)
            {
                case PopupAnimateType.Scale:
                    StartCoroutine(coPopupFadeIn_Scale(pd));
                    break;

                case PopupAnimateType.Blackout:
                    StartCoroutine(coPopupFadeIn_Blackout(pd));
                    break;
            }
        }
        
		return pd.m_popup as T;
    }

	/// <summary>
	/// Polls each frame until HidePopupForce clears m_isClosing, then waits for end of frame before
	/// showing the type again.
	/// </summary>
	System.Collections.IEnumerator delayShow(popupdata data, bool objectpool, bool showimmediate)
	{
		while(data.m_isClosing)
			yield return true;
		yield return new WaitForEndOfFrame();
		ShowPopup<UIPopup>(data.m_type, objectpool, showimmediate);
	}

	/// <summary>
	/// Message-box variant of delayShow, which also applies the queued MsgBoxInfo once the box is
	/// shown.
	/// </summary>
	System.Collections.IEnumerator delayShowMsgbox(popupdata data, MsgBoxInfo info)
	{
		while(data.m_isClosing)
			yield return true;
		yield return new WaitForEndOfFrame();
		UIMsgBox msgbox = ShowPopup<UIMsgBox>(data.m_type, true, false);
        msgbox.Set(info);
	}

    public void HidePopup(UIPopup popup, bool forcequit) 
	{
		if(null != popup)
			HidePopup(popup.popupType, forcequit);
    }

    public void HidePopup(PopupType type, bool forcequit = false) 
	{
		popupdata data;
        if(m_popups.TryGetValue(type, out data)) 
			HidePopup(data, forcequit);
    }

    /// <summary>
    /// Marks the entry closing first so show requests queue behind it. With forcequit, or with no
    /// known animation, it tears down immediately; otherwise the fade-out coroutine calls back here
    /// with forcequit to finish.
    /// </summary>
    void HidePopup(popupdata data, bool forcequit = false)
    {
        if (null == data) return;

        data.m_isClosing = true;

        var animtype = data.m_popup.animType;

        if (forcequit)
        {
            HidePopupForce(data);
            return;
        }

        switch (animtype)
        {
            case PopupAnimateType.Scale:
                StartCoroutine(coPopupFadeOut_Scale(data));
                break;

            case PopupAnimateType.Blackout:
                StartCoroutine(coPopupFadeOut_Blackout(data));
                break;

            default:
                HidePopupForce(data);
                break;
        }
    }

    public void HideAll()
    {
        if (m_popups.Count <= 0)
            return;

		// Collects into a separate list first because HidePopupForce removes entries from
		// m_popups, which cannot change while it is being enumerated. Popups already fading out
		// are left to their own coroutines.
		List<popupdata> datas = new List<popupdata> ();
        foreach (var pd in m_popups)
        {
			if(pd.Value.m_isClosing) continue;
			datas.Add(pd.Value);
        }

		int count = datas.Count;
		for(int i=0; i<count; i++) {
			HidePopupForce(datas[i]);
		}
    }

    public bool IsShow(PopupType type)
    {
        return m_popups.ContainsKey(type);
    }

    public UIPopup GetPopup(PopupType type) 
	{
		return GetPopup<UIPopup>(type);
	}

    public T GetPopup<T>(PopupType type) where T : UIPopup
    {
		popupdata data;
        if (!m_popups.TryGetValue(type, out data))
            return null;

		return data.m_popup as T;
    }

    /// <summary>
    /// Forwards the back key to the popup with the highest depth. It returns true whenever any
    /// popup is registered, so the caller treats the key as handled even if that popup does
    /// nothing.
    /// </summary>
    public bool AndroidEscape()
    {
        if (m_popups.Count <= 0)
            return false;

        int depth = 0;
        PopupType last_popup_type = PopupType.None;

        foreach(var item in m_popups)
        {
            if(0 == depth || depth < item.Value.m_popup.popupDepth)
            {
                depth = item.Value.m_popup.popupDepth;
                last_popup_type = item.Key;
            }
        }

        var popup = GetPopup(last_popup_type);

        if (null != popup)
            popup.OnAndroidEscape();

        return true;
    }

    /// <summary>
    /// Final teardown step shared by every hide path. It runs OnExit once, clears the closing flag
    /// (which releases any waiting delayShow), deactivates pooled objects or destroys others, and
    /// frees the depth.
    /// </summary>
    void HidePopupForce(popupdata data)
    {
        if (null == data) return;
        
        if(data.m_entered)
        {
            data.m_popup.OnExit();
            data.m_entered = false;
        }

        // The depth is read before anything else changes so the same value is removed from
        // m_depths and checked in UpdateLastDepth.
        var remove_depth = data.depth;
        
        data.m_isClosing = false;
        if(data.m_objectpool)
        {
            data.m_go.SetActive(false);
        }
        else
        {
            GameObject.Destroy(data.m_go);
        }

        m_popups.Remove(data.m_type);
        m_depths.Remove(remove_depth);

        UpdateLastDepth(remove_depth);
    }

    /// <summary>
    /// Resets to MinDepth when nothing is open. When the removed popup held the top depth, it drops
    /// back to the highest remaining depth plus TermDepth. With 105 and 110 open, hiding 110 sets
    /// m_last to 110, so the next show gets 115. Hiding a lower popup leaves m_last unchanged.
    /// </summary>
    void UpdateLastDepth(int remove_depth)
    {
        if (m_popups.Count <= 0)
            m_last = MinDepth;
        else if (m_last == remove_depth)
            m_last = m_depths.Max() + TermDepth;
    }

    /// <summary>
    /// Starts the popup at one tenth scale with full alpha, tweens scale to 1 over FadeinAlphaTime
    /// (0.2s), then refreshes it and waits a frame before OnEnter.
    /// </summary>
    IEnumerator coPopupFadeIn_Scale(popupdata data)
    {
        data.m_popup.SetPopupScale(0.1f);
        data.m_popup.SetPopupAlpha(1.0f);

        data.m_popup.gameObject.SetActive(true);

        yield return MonoSingletonDontDestroyed<UIPopupManager>.Instance.StartCoroutine(
            GlobalUtils.CustomTweenValue(data.m_popup.SetPopupScale, FadeinAlphaTime, 0.1f, 1.0f));

        data.m_popup.Invalidate();
        yield return new WaitForEndOfFrame();

        if (!data.m_entered)
        {
            data.m_popup.OnEnter();
            data.m_entered = true;
        }
    }

    /// <summary>
    /// Tweens alpha from 1 down to 0.1, then finishes the hide through HidePopup with forcequit.
    /// </summary>
    IEnumerator coPopupFadeOut_Scale(popupdata data)
    {
        yield return MonoSingletonDontDestroyed<UIPopupManager>.Instance.StartCoroutine(
            GlobalUtils.CustomTweenValue(data.m_popup.SetPopupAlpha, FadeinAlphaTime, 1.0f, 0.1f));

        yield return new WaitForEndOfFrame();
        MonoSingletonDontDestroyed<UIPopupManager>.Instance.HidePopup(data, true);
    }

    /// <summary>
    /// Blocks input while the black screen fades in, shows the popup and runs OnEnter behind it,
    /// then fades the black screen out and unblocks. Each BeginFadein callback sets bnext so the
    /// coroutine can continue.
    /// </summary>
    IEnumerator coPopupFadeIn_Blackout(popupdata data)
    {
        UIBlackScreen.Instance.SetBlock(true);

        bool bnext = false;

        UIBlackScreen.Instance.SetBlack();
        UIBlackScreen.Instance.BeginFadein(true, () =>
        {
            bnext = true;
        });

        while (!bnext)
            yield return true;

        data.m_popup.gameObject.SetActive(true);

        yield return new WaitForEndOfFrame();

        if (!data.m_entered)
        {
            data.m_popup.OnEnter();
            data.m_entered = true;
        }

        bnext = false;
        UIBlackScreen.Instance.BeginFadein(false, () =>
        {
            bnext = true;
        });

        while (!bnext)
            yield return true;

        UIBlackScreen.Instance.SetBlock(false);
    }

    /// <summary>
    /// Uses the same black-screen sequence as the fade-in, but removes the popup through HidePopup
    /// with forcequit while the screen is dark.
    /// </summary>
    IEnumerator coPopupFadeOut_Blackout(UIPopupManager.popupdata data)
    {
        UIBlackScreen.Instance.SetBlock(true);

        bool bnext = false;

        UIBlackScreen.Instance.SetBlack();
        UIBlackScreen.Instance.BeginFadein(true, () =>
        {
            bnext = true;
        });

        while (!bnext)
            yield return true;

        gameObject.SetActive(true);

        yield return new WaitForEndOfFrame();

        MonoSingletonDontDestroyed<UIPopupManager>.Instance.HidePopup(data, true);

        yield return new WaitForEndOfFrame();

        bnext = false;
        UIBlackScreen.Instance.BeginFadein(false, () =>
        {
            bnext = true;
        });

        while (!bnext)
            yield return true;

        UIBlackScreen.Instance.SetBlock(false);
    }

    /// <summary>
    /// Lifts an open message box's panel to depth 9999, far above the depths the manager assigns
    /// from 105 upward, so it draws over every other popup.
    /// </summary>
    public void SetFatalErrorMsgBox()
    {
        UIMsgBox popup = GetPopup<UIMsgBox>(PopupType.MsgBox);

        if (popup != null)
        {
            UIPanel panel = popup.GetComponent<UIPanel>();

            if (panel != null)
            {
                panel.depth = 9999;
            }
        }
    }
}
