/*
 * Runs the client's request coroutines through the shared game fixture against the test server and
 * checks what reaches the client's data processes. The constructor resets the server for each
 * test, because its state is static and shared. The tests cover a success that replaces a unit, an
 * error code that leaves local data alone, maintenance that stops the call, encrypted and plain
 * requests carrying the same fields, and the asset downloads. Both the client singletons and the
 * server state are shared, so the "game" collection keeps xUnit from running these tests in
 * parallel with the others.
 */
extern alias server;

using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;
using ServerRequest = server::GameServerStandIn.Request;

/// <summary>
/// The client's APIRequest coroutines through DkWebJSON against the server stand-in.
/// </summary>
[Collection("game")]
public class NetworkTests
{
    private readonly GameFixture game;

    public NetworkTests(GameFixture fixture)
    {
        game = fixture;
        // Each test starts from the server's seed, so changes made by earlier tests do not carry
        // over.
        game.ResetServer();
    }

    /// <summary>The seed's player unit 1 (Aria), as the client holds it before a power up.</summary>
    private static UnitData LocalUnit()
    {
        // power_level starts at 1, so the later value of 2 can only have come from the server's
        // reply.
        PlayerUnit unit = new PlayerUnit { id = 1, player_id = 1, unit_id = 1001, level = 10, class_id = 1, power_level = 1 };
        return MonoSingleton<CharacterDataProcess>.Instance.AddOrRefreshChar(unit);
    }

    [Fact]
    public void PowerUpReplacesTheUnit()
    {
        LocalUnit();
        int result = 0;

        game.Run(MonoSingleton<APIRequest>.Instance.coUnitPowerUp(1, r => result = r));

        Assert.Equal(1, result);
        Assert.Equal(2, MonoSingleton<CharacterDataProcess>.Instance.CharList[1].Data.power_level);
    }

    [Fact]
    public void ErrorCodeReachesOnErrorAndLeavesLocalData()
    {
        LocalUnit();
        // With no elixir on the server, the power up is refused, and the refusal shows only as the
        // logged code.
        GameServer.State.Player["elixir"] = 0;
        int result = 0;

        game.Run(MonoSingleton<APIRequest>.Instance.coUnitPowerUp(1, r => result = r));

        Assert.True(game.Logged("code:2003 "));
        // The callback never received a success, so result keeps its initial 0.
        Assert.Equal(0, result);
        Assert.Equal(1, MonoSingleton<CharacterDataProcess>.Instance.CharList[1].Data.power_level);
    }

    [Fact]
    public void MaintenanceStopsTheCall()
    {
        PresentDataProcess presents = MonoSingleton<PresentDataProcess>.Instance;
        presents.setData(PresentType.NoLimit, new List<PlayerPresent>());
        // A non-null Maintenance object makes the server answer every call with it.
        GameServer.Maintenance = new JsonObject { ["message"] = "Maintenance", ["startDate"] = "", ["endDate"] = "" };

        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.NoLimit));

        Assert.True(MonoSingleton<GlobalGameDataProcess>.Instance.IsMaintenance);
        // The list set empty above stays empty, so the present list was never applied.
        Assert.Empty(presents.getData(PresentType.NoLimit));
        // Maintenance is handled on its own path, so no generic error code is logged.
        Assert.False(game.Logged("code:1 "));
    }

    [Fact]
    public void EncryptedAndPlainRequestsCarryTheSameFields()
    {
        // The two requests differ only in ViewTagType: 1 gives the encrypted request and 0 the
        // plain one.
        Setting.instance.ViewTagType = 1;
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.NoLimit));
        ServerRequest encrypted = GameServer.LastRequest;

        Setting.instance.ViewTagType = 0;
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.NoLimit));
        ServerRequest plain = GameServer.LastRequest;

        Assert.True(encrypted.Encrypted);
        Assert.False(plain.Encrypted);
        Assert.Equal(3, encrypted.Fields.Count);
        Assert.Equal(encrypted.Fields.Count, plain.Fields.Count);
        foreach (KeyValuePair<string, JsonNode> field in encrypted.Fields)
            Assert.Equal(encrypted.Str(field.Key), plain.Str(field.Key));
        Assert.Equal(2, MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.NoLimit).Count);
    }

    [Fact]
    public void CdnServesTheCatalogsBundleAndTheBanner()
    {
        // The ResourceManager as the start makes it: its [RuntimeInitializeOnLoadMethod] loads the catalog.
        ResourceManager old = UnityEngine.Object.FindObjectOfType<ResourceManager>();
        // The existing manager is destroyed, so the runtime initializers build a new one that
        // loads the catalog itself.
        if (old != null) UnityEngine.Object.DestroyImmediate(old.gameObject);
        GlobalUtils.CallRuntimeInitializeOnLoadMethods();
        ResourceManager resources = MonoSingletonDontDestroyed<ResourceManager>.Instance;
        // Waits, with a limit of 2000, for the catalog to finish loading; the test fails if it
        // never does.
        Assert.True(UnityEngine.Engine.RunUntil(() => resources.IsCatalogLoaded, 2000));
        // Clearing the cache makes the placeholder bundle count as uncached: its 1024 before the
        // batch download, 0 after.
        UnityEngine.Caching.CleanCache();

        // The batch download finds the placeholder bundle, then nothing left.
        Assert.Equal(1024, resources.GetUncachedBundleSize());
        game.Run(resources.LoadUncachedBundleAsync(null));
        Assert.Equal(0, resources.GetUncachedBundleSize());

        BannerDataProcess banners = MonoSingletonDontDestroyed<BannerDataProcess>.Instance;
        game.Run(banners.Initialze());
        // The banner is looked up by its full path, built from the file name as the banner list
        // names it.
        Assert.NotNull(banners.GetTexture(banners.GetFullPath("test_banner.PNG")));
    }
}
