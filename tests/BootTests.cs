extern alias server;

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Cdn = server::GameServerStandIn.Cdn;
using GameServer = server::GameServerStandIn.GameServer;

/// <summary>
/// The start of the game: the version check (coBootVersion and StartSceneScript), the catalog refresh
/// (ResourceManager) and the way back to the title (LogoutSceneScript).
/// </summary>
[Collection("game")]
public class BootTests : IDisposable
{
    private readonly GameFixture game;
    private readonly string serverVersion;

    public BootTests(GameFixture fixture)
    {
        game = fixture;
        game.ResetServer();
        serverVersion = GameServer.Version;
    }

    public void Dispose()
    {
        GameServer.Version = serverVersion;
        // StartSceneScript.Awake turns the log off; the other tests read it.
        Debug.logger.logEnabled = true;
    }

    [Theory]
    [InlineData("1.0.1", 0)]
    [InlineData("1.0.0", 2)]
    [InlineData("1.0.2", 1)]
    [InlineData("not a version", -1)]
    public void BootVersionComparesWithTheServersVersion(string accepted, int expected)
    {
        GameServer.Version = accepted;
        int ret = -100;
        string err = null;

        game.Run(MonoSingleton<APIRequest>.Instance.coBootVersion((r, e) => { ret = r; err = e; }));

        Assert.Equal(expected, ret);
        Assert.Equal(expected == 1 || expected == -1, err.Contains(accepted));
    }

    [Theory]
    [InlineData("1.0.1", false)]
    [InlineData("1.0.2", true)]
    public void StartSceneOpensTheTitleOrTheVersionMessage(string accepted, bool refused)
    {
        GameServer.Version = accepted;
        game.Exceptions.Clear();
        GameObject go = new GameObject("StartSceneScript");
        go.AddComponent<StartSceneScript>();
        try
        {
            // The popups' prefabs don't exist: Start stops where it instantiates the first one.
            Assert.True(Engine.RunUntil(() => game.Exceptions.Count > 0, 2000), "StartSceneScript.Start did not get to a popup");
            Exception e = Assert.IsType<ArgumentException>(game.Exceptions[0]);
            Assert.Contains("StartSceneScript", e.StackTrace);
            Assert.Equal(refused, e.StackTrace.Contains("UIPopupManager.ShowMsgBox"));
            Assert.Contains("UIPopupManager.ShowPopup", e.StackTrace);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void CatalogRefreshLoadsTheCatalog()
    {
        string catalogFile = Path.Combine(Application.persistentDataPath, "catalog.dat");
        if (File.Exists(catalogFile)) File.Delete(catalogFile);

        // No catalog on the device: .hash, then .catalog (saved as catalog.dat), then the manifest bundle.
        ResourceManager first = StartResourceManager();
        Assert.True(File.Exists(catalogFile));
        Assert.True(first.IsNewUpdate);
        Assert.Equal(Cdn.CatalogHash, first.latestHash);

        // The next start finds the saved catalog's hash equal to the server's and keeps it.
        ResourceManager second = StartResourceManager();
        Assert.Equal(Cdn.CatalogHash, second.latestHash);
        Assert.False(second.IsNewUpdate);
    }

    /// <summary>A new ResourceManager, started as at the start: its [RuntimeInitializeOnLoadMethod] sets
    /// the CDN and starts the refresh; run until it reports the catalog loaded.</summary>
    private ResourceManager StartResourceManager()
    {
        ResourceManager old = UnityEngine.Object.FindObjectOfType<ResourceManager>();
        if (old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);
        game.Exceptions.Clear();

        GlobalUtils.CallRuntimeInitializeOnLoadMethods();
        ResourceManager resources = MonoSingletonDontDestroyed<ResourceManager>.Instance;
        Engine.RunUntil(() => resources.IsCatalogLoaded || game.Exceptions.Count > 0, 2000);

        Assert.Empty(game.Exceptions);
        Assert.True(resources.IsCatalogLoaded);
        return resources;
    }

    [Fact]
    public void LogoutDestroysTheSingletonsAndReopensSceneZero()
    {
        int opened = 0;
        SceneManager.Register(0, "StartScene", () => opened++);
        SceneManager.Register(1, "LogoutScene", () => new GameObject("LogoutSceneScript").AddComponent<LogoutSceneScript>());
        APIRequest api = MonoSingleton<APIRequest>.Instance;
        GameObject group = MonoSingletonGroup.gameObject;
        // Its Awake registers it, then stops at the unwired camera.
        GameObject root = new GameObject("UIMainRoot");
        root.AddComponent<UIMainRoot>();
        Assert.True(MonoStaticUI<UIMainRoot>.Instance != null);
        game.Exceptions.Clear();

        SceneManager.LoadScene(1);
        Assert.True(Engine.RunUntil(() => opened > 0, 100), "scene 0 was not opened again");

        Assert.Empty(game.Exceptions);
        Assert.Equal(1, opened);
        Assert.True(api == null);
        Assert.True(group == null);
        Assert.True(root == null);
        Assert.True(MonoStaticUI<UIMainRoot>.Instance == null);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // The [RuntimeInitializeOnLoadMethod] methods ran again: a new ResourceManager refreshes the catalog.
        Assert.True(UnityEngine.Object.FindObjectOfType<ResourceManager>() != null);
    }
}
