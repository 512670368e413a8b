// Stand-in for the UniWebView plugin (UniWebView, UniWebViewMessage, UniWebViewEdgeInsets, UniWebViewHelper): no native web view here; it keeps the URL or HTML it is given, raises the load events as a finished load, and Show/Hide only set a flag.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    /// <summary>
    /// Cookies set per URL, as the native cookie store would keep them.
    /// </summary>
    private static readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

    public string url;

    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

    public bool backButtonEnable = true;

    public string currentUrl { get; private set; }

    /// <summary>
    /// HTML given to LoadHTMLString, kept as the page's content.
    /// </summary>
    public string htmlString { get; private set; }

    public bool isShowing { get; private set; }

    public static void SetCookie(string url, string cookie)
    {
        cookies[url] = cookie;
    }

    public void Load()
    {
        Load(url);
    }

    public void Load(string aUrl)
    {
        url = aUrl;
        htmlString = null;
        Loaded(aUrl);
    }

    public void LoadHTMLString(string htmlString, string baseUrl)
    {
        this.htmlString = htmlString;
        Loaded(baseUrl);
    }

    private void Loaded(string loadedUrl)
    {
        if (OnLoadBegin != null) OnLoadBegin(this, loadedUrl);
        currentUrl = loadedUrl;
        if (OnLoadComplete != null) OnLoadComplete(this, true, null);
    }

    public void Show()
    {
        Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        isShowing = true;
        if (finishAction != null) finishAction();
    }

    public void Hide()
    {
        Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        isShowing = false;
        if (finishAction != null) finishAction();
    }
}

/// <summary>
/// A message sent from the page as a URL "scheme://path?key=value&amp;...".
/// </summary>
public struct UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
}

/// <summary>
/// Margins of the web view from the screen edges, in points.
/// </summary>
public struct UniWebViewEdgeInsets
{
    public int top;
    public int left;
    public int bottom;
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public static class UniWebViewHelper
{
    /// <summary>
    /// Screen pixels per point; this plain screen has no retina scaling.
    /// </summary>
    public static float screenScale
    {
        get { return 1f; }
    }
}
