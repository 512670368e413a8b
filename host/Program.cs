// The start: does the engine's part of opening the first scene and no more.
// Usage: dotnet run --project host [-- SECONDS]   runs until Application.Quit or for SECONDS (default 10).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

internal static class Program
{
    private static int Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 10;

        // The build settings: scene 0 opens the game, scene 1 is the logout scene, "Empty" has nothing in it.
        // The scenes' wiring and prefabs don't exist: each scene is its scripts on new GameObjects.
        SceneManager.Register(0, "StartScene", OpenStartScene);
        SceneManager.Register(1, "LogoutScene", OpenLogoutScene);
        SceneManager.Register(2, "Empty", () => Console.WriteLine("[host] scene Empty opened"));

        // Debug.Log lines and script exceptions go to the console (the stand-in's defaults).
        bool logEnabled = Debug.logger.logEnabled;
        SceneManager.LoadScene(0);
        Engine.Step();
        Report(ref logEnabled);
        Console.WriteLine("[host] running the [RuntimeInitializeOnLoadMethod] methods");
        Engine.RunRuntimeInitializeOnLoadMethods();

        bool catalogLoaded = false;
        Stopwatch clock = Stopwatch.StartNew();
        while (!Application.isQuitting && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.Step();
            Report(ref logEnabled);

            ResourceManager resources = UnityEngine.Object.FindObjectOfType<ResourceManager>();
            if (!catalogLoaded && resources != null && resources.IsCatalogLoaded)
                Console.WriteLine("[host] ResourceManager reports the catalog loaded");
            catalogLoaded = resources != null && resources.IsCatalogLoaded;

            Thread.Sleep(15);
        }

        Console.WriteLine(Application.isQuitting
            ? "[host] Application.Quit after " + Time.frameCount + " frames"
            : "[host] " + seconds.ToString(CultureInfo.InvariantCulture) + " s passed, " + Time.frameCount + " frames: stopping");
        return 0;
    }

    /// <summary>Says so when a script has turned the log off or on since the last frame.</summary>
    private static void Report(ref bool logEnabled)
    {
        if (logEnabled == Debug.logger.logEnabled) return;
        logEnabled = Debug.logger.logEnabled;
        Console.WriteLine(logEnabled ? "[host] a script turned Debug.logger.logEnabled on"
            : "[host] a script turned Debug.logger.logEnabled off: from here Debug.Log prints nothing, as in the player");
    }

    private static void OpenStartScene()
    {
        Console.WriteLine("[host] scene 0 opened: StartSceneScript, UIMainRoot");
        new GameObject("StartSceneScript").AddComponent<StartSceneScript>();
        new GameObject("UIMainRoot").AddComponent<UIMainRoot>();
    }

    private static void OpenLogoutScene()
    {
        Console.WriteLine("[host] scene 1 opened: LogoutSceneScript");
        new GameObject("LogoutSceneScript").AddComponent<LogoutSceneScript>();
    }
}
