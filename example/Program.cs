using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Console host: builds the scenes, starts the first one and reads typed commands until EOF or quit.
/// The data folder is GAME_DATA_PATH or `--data DIR`, else a per-user folder as Unity's. `--offline` starts
/// with no internet connection.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        int i = Array.IndexOf(args, "--data");
        if (i >= 0 && i + 1 < args.Length)
            data = args[i + 1];
        if (string.IsNullOrEmpty(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DefaultCompany", "ZoonyGame");
        Directory.CreateDirectory(data);
        EngineHost.persistentDataPath = data;
        Console.WriteLine("Data folder: " + data);

        if (Array.IndexOf(args, "--offline") >= 0)
            EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
        Scenes.Register();
        EngineHost.LoadFirstScene();
        Commands.Frames(10);
        Commands.Run(Console.In);
    }
}
