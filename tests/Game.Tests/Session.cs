using System;
using System.IO;
using GameServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the Player against the server stand-in on a free loopback port, as the README
/// starts them: the scenes come from the Player's scenes.json, the data from src/Resources.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly Server Server = new Server();
    public readonly Host Host;
    /// <summary>A folder of the test's own; the Player's data folder is Data inside it.</summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly string DataPath;

    public Session(string scene = "MainMonoBehavior", string account = "player1", string responses = null)
    {
        DataPath = Path.Combine(Root, "Data");
        Directory.CreateDirectory(DataPath);
        Server.Start(0, responses ?? Server.DefaultResponsesPath);
        string dir = AppContext.BaseDirectory;
        Host = new Host(Path.Combine(dir, "scenes.json"), Path.Combine(dir, "Resources"), DataPath,
            "127.0.0.1:" + Server.Port, account);
        Host.Boot(scene);
    }

    /// <summary>Runs the commands in turn and returns what the last one printed.</summary>
    public string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
            output = Host.Execute(command);
        return output;
    }

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    public bool WaitFor(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += Host.FrameTime)
        {
            if (condition())
                return true;
            Host.Frame();
        }
        return condition();
    }

    public void Dispose()
    {
        UnityEngine.EngineHost.Reset();
        Server.Dispose();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}
