using System;
using System.IO;
using CotcSdk;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example host does: a fresh engine world, server stand-in and
/// data folder, the two scenes registered and "_MainMap" loaded. Commands are the host's typed
/// commands; a bad one throws.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "zoony-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest(bool start = true)
    {
        Console.SetOut(log);
        EngineHost.Reset();
        CloudServer.Reset();
        FB.Reset();
        FirebaseAnalytics.Reset();
        Ads.RewardedVideo.nextWatched = false;
        XLCloudFeatures.cloud = null;
        XLCloudFeatures.gamer = null;
        Directory.CreateDirectory(data);
        EngineHost.persistentDataPath = data;
        Scenes.Register();
        if (start)
            Start();
    }

    /// <summary>Starts the program again on the same data folder and server, as a new run would.</summary>
    protected void Start()
    {
        EngineHost.LoadFirstScene();
        Commands.Frames(10);
    }

    protected void Restart()
    {
        EngineHost.Reset();
        XLCloudFeatures.cloud = null;
        XLCloudFeatures.gamer = null;
        Scenes.Register();
        Start();
    }

    /// <summary>Runs host commands, one a line.</summary>
    protected void Do(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Commands.Find(name).GetComponent<T>();
    }

    protected string Log { get { return log.ToString(); } }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.Equal(0, EngineHost.errorCount);
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
