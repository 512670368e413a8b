extern alias server;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests that run the client's code against the server stand-in: [Collection("game")] on the class,
/// the fixture in the constructor.
/// </summary>
[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

/// <summary>
/// Once for all "game" tests: data folders and PlayerPrefs in a temp dir, the server stand-in on a
/// free 127.0.0.1 port with GAME_SERVER_URL pointing at it, and the master tables loaded.
/// </summary>
public class GameFixture : IDisposable
{
    private readonly string m_Dir;

    /// <summary>Script exceptions and Debug log lines since the last Run.</summary>
    public readonly List<Exception> Exceptions = new List<Exception>();
    public readonly List<string> Log = new List<string>();

    public GameFixture()
    {
        m_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Dir);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", m_Dir);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_Dir, "playerprefs.json"));

        GameServer.Start(0);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Url);

        Engine.OnException = e => { lock (Exceptions) Exceptions.Add(e); };
        Debug.Output = (type, message) => { lock (Log) Log.Add(type + ": " + message); };

        Run(Singleton<TableManager>.Instance.Initialize());
    }

    /// <summary>True when the last Run stopped where the code instantiates prefabs (one or more in
    /// its last frame): the prefabs (popups, loading overlays) don't exist here, so Instantiate(null)
    /// throws as in Unity.</summary>
    public bool StoppedAtMissingPrefab { get; private set; }

    /// <summary>Runs co as a coroutine of APIRequest, stepping frames until it ends or stops at a
    /// missing prefab; fails on any other script exception or when it has not ended after maxFrames.</summary>
    public void Run(IEnumerator co, int maxFrames = 2000)
    {
        Exceptions.Clear();
        Log.Clear();
        bool done = false;
        MonoSingleton<APIRequest>.Instance.StartCoroutine(UntilEnd(co, () => done = true));
        bool ended = Engine.RunUntil(() => done || Exceptions.Count > 0, maxFrames);
        StoppedAtMissingPrefab = Exceptions.Count > 0 && Exceptions.TrueForAll(IsMissingPrefab);
        Assert.True(Exceptions.Count == 0 || StoppedAtMissingPrefab, string.Join("\n", Exceptions));
        Assert.True(ended, "coroutine did not end");
    }

    /// <summary>Instantiate(null) of a missing prefab, or a loading overlay (a prefab) that isn't there.</summary>
    public static bool IsMissingPrefab(Exception e)
    {
        if (e is ArgumentException && e.Message.Contains("instantiate is null"))
            return true;
        return e is NullReferenceException && System.Text.RegularExpressions.Regex.IsMatch(e.StackTrace ?? string.Empty,
            @"^\s*at (FadeLoading|TransparentLoading|ProgressLoading|WhiteOutLoading)\.");
    }

    private static IEnumerator UntilEnd(IEnumerator co, Action end)
    {
        yield return co;
        end();
    }

    /// <summary>The server's player data from the seed again, no maintenance; requests encrypted.</summary>
    public void ResetServer()
    {
        GameServer.Reset();
        Setting.instance.ViewTagType = 1;
    }

    /// <summary>True when a log line contains text (e.g. "code:2003" from OnError).</summary>
    public bool Logged(string text)
    {
        return Log.Exists(l => l.Contains(text));
    }

    public void Dispose()
    {
        GameServer.Stop();
        try { Directory.Delete(m_Dir, true); } catch (Exception) { }
    }
}
