using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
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
        GameState.Restore();
        DataPath = Path.Combine(Root, "Data");
        Directory.CreateDirectory(DataPath);
        Server.Start(0, responses ?? Server.DefaultResponsesPath);
        string dir = AppContext.BaseDirectory;
        Host = new Host(Path.Combine(dir, "scenes.json"), Path.Combine(dir, "Resources"), DataPath,
            "127.0.0.1:" + Server.Port, account);
        Host.Boot(scene);
    }

    /// <summary>The shipped replies with some answers changed (request name, answer, ...), in a temp file.</summary>
    public static string Responses(params string[] answers)
    {
        JsonObject all = JsonNode.Parse(File.ReadAllText(Server.DefaultResponsesPath)).AsObject();
        for (int i = 0; i < answers.Length; i += 2)
            all[answers[i]] = JsonNode.Parse(answers[i + 1]);
        string file = Path.GetTempFileName();
        File.WriteAllText(file, all.ToJsonString());
        return file;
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

/// <summary>
/// The game keeps its state in static fields (Global, MapWnd.isOpen, the singletons' fields ...), as
/// one Unity player does for its whole life. All tests share one process, so each Session starts from
/// the state the game had before the first one: the statics, and the fields of the singletons.
/// </summary>
static class GameState
{
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static List<KeyValuePair<FieldInfo, object>> sStatics;
    static List<Tuple<object, FieldInfo, object>> sSingletons;

    public static void Restore()
    {
        if (sStatics == null)
        {
            Snapshot();
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> f in sStatics)
            f.Key.SetValue(null, Copy(f.Value));
        foreach (Tuple<object, FieldInfo, object> f in sSingletons)
            f.Item2.SetValue(f.Item1, Copy(f.Item3));
    }

    static void Snapshot()
    {
        sStatics = new List<KeyValuePair<FieldInfo, object>>();
        sSingletons = new List<Tuple<object, FieldInfo, object>>();
        Assembly game = typeof(Global).Assembly;
        HashSet<Type> types = new HashSet<Type>();
        foreach (Type t in game.GetTypes())
        {
            if (t.ContainsGenericParameters)
                continue;
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                if (!b.ContainsGenericParameters)
                    types.Add(b);
        }
        foreach (Type t in types)
        {
            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(Statics))
            {
                if (f.IsLiteral)
                    continue;
                object value = f.GetValue(null);
                if (!f.IsInitOnly)
                    sStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(value)));
                else if (value != null && value.GetType().Assembly == game)
                    for (Type o = value.GetType(); o != null && o != typeof(object); o = o.BaseType)
                        foreach (FieldInfo field in o.GetFields(Fields))
                            sSingletons.Add(Tuple.Create(value, field, Copy(field.GetValue(value))));
            }
        }
    }

    /// <summary>A list or dictionary is kept as a copy, so what a test adds to it goes with the test.</summary>
    static object Copy(object value)
    {
        if (value is ICollection && !(value is Array))
            return Activator.CreateInstance(value.GetType(), value);
        return value;
    }
}
