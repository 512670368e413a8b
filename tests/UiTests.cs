using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The project's own UI code: the recycling scroll view and grid, the click wiring of NGUIExtensions,
/// the web view popup reading the SNS callback URL, the transparent loading overlay and the static UI
/// singleton.
/// </summary>
[Collection("game")]
public class UiTests
{
    private readonly GameFixture game;

    public UiTests(GameFixture fixture)
    {
        game = fixture;
    }

    // ---- UIRecycleScrollView / UIRecycleGrid ----

    private const string CellPath = "UI/Prefab/UiTests_Cell";

    /// <summary>
    /// As a prefab holds it: a scroll view with a 400-high clip region, moving vertically, a grid of
    /// 100-high cells in one column under it, and a pool holding instances of the cell template.
    /// </summary>
    private static UIRecycleScrollView BuildScrollView(out UIRecycleGrid grid)
    {
        GameObject root = new GameObject("UiTests_Scroll");
        UIPanel panel = root.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
        panel.baseClipRegion = new Vector4(0f, -150f, 300f, 400f);
        UIScrollView sv = root.AddComponent<UIScrollView>();
        sv.movement = UIScrollView.Movement.Vertical;
        sv.contentPivot = UIWidget.Pivot.Top;

        GameObject gridGo = new GameObject("Grid");
        gridGo.transform.parent = root.transform;
        grid = gridGo.AddComponent<UIRecycleGrid>();
        grid.arrangement = UIRecycleGrid.Arrangement.Horizontal;
        grid.maxPerLine = 1;
        grid.cellWidth = 300f;
        grid.cellHeight = 100f;

        UIRecycleScrollView view = root.AddComponent<UIRecycleScrollView>();
        view.mItems = new List<UIRecycleScrollItem>(); // a serialized list starts empty

        GameObject template = new GameObject("Cell");
        UIWidget w = template.AddComponent<UIWidget>();
        w.width = 300;
        w.height = 100;
        UIPool pool = MonoSingletonDontDestroyed<UIPool>.Instance;
        for (int i = 0; i < 12; i++)
            pool.Return(CellPath, UnityEngine.Object.Instantiate(template));
        UnityEngine.Object.DestroyImmediate(template);
        return view;
    }

    [Fact]
    public void RecycleScrollViewPlacesAWindowOfCellsAndReusesThemWhileScrollingToTheEnd()
    {
        UIRecycleGrid grid;
        UIRecycleScrollView view = BuildScrollView(out grid);
        var shown = new List<KeyValuePair<GameObject, int>>();
        try
        {
            view.Init(CellPath, 30, (go, index) => shown.Add(new KeyValuePair<GameObject, int>(go, index)));
            Engine.Step(1f / 60f);

            // 400 / 100 + 5 margin cells for 30 rows, each drawn once with its row, one under another.
            Assert.Equal(9, view.Count);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, shown.ConvertAll(p => p.Value));
            GameObject first = view.mItems[0].gameObject;
            Assert.Equal("item00", first.name);
            Assert.Equal(new Vector3(0f, -800f, 0f), view.mItems[8].transform.localPosition);

            // Scrolled 500 down: three rows left the top (two are kept above), so the first three
            // cells become rows 9..11 at the bottom, redrawn once each, no new cell made.
            shown.Clear();
            view.scrollview.MoveRelative(new Vector3(0f, 500f, 0f));
            Engine.Step(1f / 60f);

            Assert.Equal(new[] { 9, 10, 11 }, shown.ConvertAll(p => p.Value));
            Assert.Same(first, shown[0].Key);
            Assert.Equal(9, grid.transform.childCount);
            Assert.Equal(3, grid.positionOffset);
            Assert.Equal("item09", first.name);
            Assert.Equal(9, view.mItems[6].scrollitem_Index);
            Assert.Same(first, view.mItems[6].gameObject);
            Assert.Equal(new Vector3(0f, -900f, 0f), first.transform.localPosition);
            Assert.Equal(new Vector3(0f, -300f, 0f), view.mItems[0].transform.localPosition);

            // To the end: the window stops at rows 22..30; there is no row 30, so that cell is
            // hidden and never drawn.
            shown.Clear();
            view.scrollview.MoveRelative(new Vector3(0f, 2100f, 0f));
            Engine.Step(1f / 60f);

            Assert.Equal(22, grid.positionOffset);
            Assert.DoesNotContain(shown, p => p.Value == 30);
            Assert.Contains(shown, p => p.Value == 29);
            UIRecycleScrollItem last = view.mItems[view.Count - 1];
            Assert.Equal(30, last.scrollitem_Index);
            Assert.False(last.gameObject.activeSelf);
            Assert.True(view.mItems[view.Count - 2].gameObject.activeSelf);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(view.gameObject);
        }
    }

    [Fact]
    public void RecycleScrollViewResizedToMoreRowsDrawsTheNewRows()
    {
        UIRecycleGrid grid;
        UIRecycleScrollView view = BuildScrollView(out grid);
        var shown = new List<int>();
        try
        {
            // Two rows fit with room to spare; growing to five makes and draws cells for rows 2..4.
            view.Init(CellPath, 2, (go, index) => shown.Add(index));
            Engine.Step(1f / 60f);
            Assert.Equal(2, view.Count);

            shown.Clear();
            view.Resize(5);

            Assert.Equal(5, view.Count);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, view.mItems.ConvertAll(i => i.scrollitem_Index));
            Assert.Contains(4, shown);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(view.gameObject);
        }
    }

    // ---- NGUIExtensions ----

    [Fact]
    public void ButtonClickRunsItsHandlerAndSetReplacesIt()
    {
        GameObject go = new GameObject("UiTests_Button");
        try
        {
            UIButton button = go.AddComponent<UIButton>();
            int clicks = 0;
            GameObject clicked = null;
            button.AddEventOnClick(g => { clicks++; clicked = g; });

            UIEventListener listener = go.GetComponent<UIEventListener>();
            listener.OnClick();
            Assert.Equal(1, clicks);
            Assert.Same(go, clicked);

            int other = 0;
            button.SetEventOnClick(g => other++);
            listener.OnClick();
            Assert.Equal(1, clicks);
            Assert.Equal(1, other);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
    }

    // ---- UIPopup_WebView ----

    private sealed class SnsResult
    {
        public int Calls;
        public int Provider;
        public string Token;
        public string Verifier;
    }

    /// <summary>
    /// A web view popup built as its prefab is, under a main root with a UI camera, Set as the SNS
    /// login sets it. Set stops at the loading overlay (a prefab); the web view it made, with the
    /// popup's handlers, is returned.
    /// </summary>
    private UniWebView OpenPopup(int provider, SnsResult result, List<GameObject> made)
    {
        GameObject rootGo = new GameObject("UIMainRoot");
        made.Add(rootGo);
        UIMainRoot root = rootGo.AddComponent<UIMainRoot>(); // Awake stops at the unwired camera
        GameObject camGo = new GameObject("UICamera");
        camGo.transform.parent = rootGo.transform;
        root.UICamera = camGo.AddComponent<Camera>();

        GameObject popupGo = new GameObject("UIPopup_WebView");
        made.Add(popupGo);
        UIPopup_WebView popup = popupGo.AddComponent<UIPopup_WebView>();
        popup.labelTitle = NewChild<UILabel>(popupGo, "Title");
        popup.labelDesc = NewChild<UILabel>(popupGo, "Desc");
        popup.widgetForRectangle = NewChild<UIWidget>(popupGo, "Rect");

        game.Run(CallSet(popup, provider, result));
        Assert.True(game.StoppedAtMissingPrefab);

        UniWebView webView = UnityEngine.Object.FindObjectOfType<UniWebView>();
        Assert.True(webView != null);
        made.Add(webView.gameObject);
        return webView;
    }

    private static IEnumerator CallSet(UIPopup_WebView popup, int provider, SnsResult result)
    {
        popup.Set("SNS", Setting.instance.m_WebServerAddr + (provider == 1 ? "data/login/twitter" : "data/login/facebook"),
            provider, (p, token, verifier) =>
            {
                result.Calls++;
                result.Provider = p;
                result.Token = token;
                result.Verifier = verifier;
            });
        yield break;
    }

    private static T NewChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    private static void DestroyAll(List<GameObject> made)
    {
        foreach (GameObject go in made)
            if (go != null) UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void TwitterCallbackUrlGivesTokenAndVerifierAndClosesTheView()
    {
        var made = new List<GameObject>();
        var result = new SnsResult();
        try
        {
            UniWebView webView = OpenPopup(1, result, made);

            webView.Load(Setting.instance.m_WebServerAddr + "data/callback/twitter?oauth_token=tok123&oauth_verifier=ver456&x=1");
            Engine.Step(1f / 60f);

            Assert.Equal(1, result.Calls);
            Assert.Equal(1, result.Provider);
            Assert.Equal("tok123", result.Token);
            Assert.Equal("ver456", result.Verifier);
            Assert.False(webView.isShowing);
            Assert.True(webView == null);
        }
        finally
        {
            DestroyAll(made);
        }
    }

    [Fact]
    public void FacebookCallbackReadsCodeAndStateAndOtherPagesAreShown()
    {
        var made = new List<GameObject>();
        var result = new SnsResult();
        try
        {
            UniWebView webView = OpenPopup(2, result, made);

            // A page on the way (not the callback) is shown, nothing is passed on.
            webView.Load(Setting.instance.m_WebServerAddr + "data/login/facebook?code=no");
            Assert.Equal(0, result.Calls);
            Assert.True(webView.isShowing);

            // The Twitter callback path is not Facebook's.
            webView.Load(Setting.instance.m_WebServerAddr + "data/callback/twitter?code=no&state=no");
            Assert.Equal(0, result.Calls);

            webView.Load(Setting.instance.m_WebServerAddr + "data/callback/facebook?oauth_token=no&code=fbcode&state=st9");
            Engine.Step(1f / 60f);

            Assert.Equal(1, result.Calls);
            Assert.Equal(2, result.Provider);
            Assert.Equal("fbcode", result.Token);
            Assert.Equal("st9", result.Verifier);
            Assert.True(webView == null);
        }
        finally
        {
            DestroyAll(made);
        }
    }

    // ---- TransparentLoading ----

    private static IEnumerator RequestWithFailingStep()
    {
        yield return new WaitForSeconds(0.01f);
        yield return FailingStep();
    }

    private static IEnumerator FailingStep()
    {
        yield return null;
        throw new InvalidOperationException("request failed");
    }

    [Fact]
    public void LoadingOverlayClosesWhenANestedStepOfTheProcessThrows()
    {
        // The overlay (a prefab) in place as InitializeInstance would leave it.
        Type type = typeof(TransparentLoading);
        const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        TransparentLoading overlay = new GameObject("UiTests_TransparentLoading").AddComponent<TransparentLoading>();
        UIWidget background = NewChild<UIWidget>(overlay.gameObject, "Background");
        type.GetField("BackgroundWidget", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(overlay, background);
        type.GetField("_instance", statics).SetValue(null, overlay);
        try
        {
            game.Exceptions.Clear();
            TransparentLoading.Process(true, RequestWithFailingStep());
            Assert.True(background.gameObject.activeSelf);

            Engine.RunUntil(() => false, 20);

            // The failure is reported, and the overlay and input blocker are lowered again.
            Assert.Contains(game.Exceptions, e => e is InvalidOperationException);
            Assert.Equal(0, (int)type.GetField("runningLoadings", statics).GetValue(null));
            Assert.Equal(0, (int)type.GetField("blockInputs", statics).GetValue(null));
            Assert.False(overlay.gameObject.activeSelf);
            Assert.False(background.gameObject.activeSelf);
        }
        finally
        {
            type.GetField("_instance", statics).SetValue(null, null);
            type.GetField("runningLoadings", statics).SetValue(null, 0);
            type.GetField("blockInputs", statics).SetValue(null, 0);
            UnityEngine.Object.DestroyImmediate(overlay.gameObject);
        }
    }

    // ---- MonoStaticUI ----

    private sealed class StaticUiProbe : MonoStaticUI<StaticUiProbe>
    {
    }

    [Fact]
    public void StaticUiReplacedByASecondInstanceKeepsItAfterTheFirstIsDestroyed()
    {
        GameObject first = new GameObject("UiTests_StaticUi1");
        GameObject second = new GameObject("UiTests_StaticUi2");
        try
        {
            first.AddComponent<StaticUiProbe>();
            StaticUiProbe replacement = second.AddComponent<StaticUiProbe>();

            // The first holder's GameObject goes at the end of the frame.
            Engine.Step(1f / 60f);

            Assert.True(first == null);
            Assert.Same(replacement, MonoStaticUI<StaticUiProbe>.Instance);
        }
        finally
        {
            if (first != null) UnityEngine.Object.DestroyImmediate(first);
            UnityEngine.Object.DestroyImmediate(second);
        }
    }
}
