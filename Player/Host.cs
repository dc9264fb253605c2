// The start: a short host that does the Unity player's part and no more. It builds scenes from
// scenes.json through the engine stand-in, runs frames in real time and carries out the
// commands show, click, type, wait and quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public class Host
{
    /// <summary>Seconds of one frame; frames are paced in real time so that server replies arrive as they would.</summary>
    public const float FrameTime = 1f / 30f;

    readonly Dictionary<string, string[]> mScenes = new Dictionary<string, string[]>();
    readonly Dictionary<string, string[]> mPrefabs = new Dictionary<string, string[]>();
    readonly Dictionary<string, Dictionary<string, object>> mValues = new Dictionary<string, Dictionary<string, object>>();

    /// <summary>Set by the quit command, or by the game's Application.Quit at the end of a frame.</summary>
    public bool Quit { get; private set; }

    /// <summary>
    /// Reads scenes.json and points the engine at the data folder, the prefs file, the SDK
    /// account and the server (HOST:PORT, default 127.0.0.1 as scenes.json says).
    /// </summary>
    public Host(string scenesFile, string resourcesPath, string dataPath, string server, string account)
    {
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(scenesFile)))
        {
            foreach (JsonProperty p in doc.RootElement.GetProperty("scenes").EnumerateObject())
                mScenes[p.Name] = p.Value.EnumerateArray().Select(e => e.GetString()).ToArray();
            foreach (JsonProperty p in doc.RootElement.GetProperty("prefabs").EnumerateObject())
                mPrefabs[p.Name] = p.Value.EnumerateArray().Select(e => e.GetString()).ToArray();
            foreach (JsonProperty p in doc.RootElement.GetProperty("values").EnumerateObject())
                mValues[p.Name] = p.Value.EnumerateObject().ToDictionary(f => f.Name, f => ToValue(f.Value));
        }
        if (!string.IsNullOrEmpty(server))
        {
            string[] hp = server.Split(':');
            foreach (string host in new[] { "MainMonoBehavior", "GMMainMonBehavior" })
            {
                if (!mValues.ContainsKey(host))
                    mValues[host] = new Dictionary<string, object>();
                mValues[host]["ServerIP"] = hp[0];
                if (hp.Length > 1)
                    mValues[host]["ServerPort"] = (double)int.Parse(hp[1]);
            }
        }

        EngineHost.Reset();
        EngineHost.ResourcesPath = resourcesPath;
        EngineHost.DataPath = dataPath;
        EngineHost.PrefsPath = Path.Combine(dataPath, "PlayerPrefs.json");
        EngineHost.Account = account;
        EngineHost.PrefabComponents = name => mPrefabs.TryGetValue(name, out string[] c) ? c : null;
        EngineHost.FieldValue = (type, field) =>
            mValues.TryGetValue(type, out Dictionary<string, object> v) && v.TryGetValue(field, out object o) ? o : null;
        EngineHost.SceneBuilder = BuildScene;
    }

    static object ToValue(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            case JsonValueKind.Array: return e.EnumerateArray().Select(ToValue).ToArray();
            case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(f => f.Name, f => ToValue(f.Value));
            default: return null;
        }
    }

    void BuildScene(string name)
    {
        if (!mScenes.TryGetValue(name, out string[] components))
        {
            Debug.Log("scene " + name + " is not in scenes.json");
            return;
        }
        EngineHost.CreateSceneObjects(components);
    }

    /// <summary>Builds the first scene, as the player does with the first scene of the build.</summary>
    public void Boot(string scene)
    {
        Application.LoadLevel(scene);
        Frame();
    }

    /// <summary>One frame, paced in real time.</summary>
    public void Frame()
    {
        EngineHost.Frame(FrameTime);
        Quit |= EngineHost.Quit;
        Thread.Sleep((int)(FrameTime * 1000));
    }

    public void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
            Frame();
    }

    /// <summary>Carries out one command line and returns what it prints.</summary>
    public string Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return "";
        GameObject go;
        switch (parts[0])
        {
            case "show":
                return Show(parts.Length > 1 ? line.Trim().Substring(5).Trim() : null);
            case "click":
                go = parts.Length > 1 ? Find(parts[1]) : null;
                if (go == null)
                    return "no active object " + (parts.Length > 1 ? parts[1] : "") + "\n";
                if (parts.Length > 2)
                    SendMessage(go, parts[2].Trim());
                else if (!UICamera.Press(go))
                    return "click refused: " + (UICamera.OnlyClickGo != null ? "only " + UICamera.OnlyClickGo.name + " may be clicked" : parts[1] + " is switched off") + "\n";
                else
                {
                    Frame();
                    UICamera.Release(go);
                }
                Frame();
                return "";
            case "type":
                go = parts.Length > 1 ? Find(parts[1]) : null;
                UIInput input = go != null ? go.GetComponent<UIInput>() : null;
                if (input == null)
                    return "no active input " + (parts.Length > 1 ? parts[1] : "") + "\n";
                input.text = parts.Length > 2 ? parts[2] : "";
                Frame();
                return "";
            case "wait":
                Wait(parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
                return "";
            case "quit":
                Quit = true;
                return "";
            default:
                return "commands: show [PATH] | click PATH [METHOD [ARG]] | type PATH TEXT | wait SECONDS | quit\n";
        }
    }

    /// <summary>
    /// What a button wired in the scene does: METHOD, or METHOD ARG with ARG as a whole number when it
    /// is one (what a scene-wired drag or list passes), as the object at @PATH, else as text. A
    /// METHOD that takes only a GameObject gets the object itself, as a scene's button message sends it.
    /// </summary>
    static void SendMessage(GameObject go, string call)
    {
        string[] m = call.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (m.Length > 1)
        {
            if (int.TryParse(m[1], out int n))
                go.SendMessage(m[0], n);
            else if (m[1].StartsWith("@"))
                go.SendMessage(m[0], Find(m[1].Substring(1)));
            else
                go.SendMessage(m[0], m[1]);
        }
        else if (TakesOnlyAnObject(go, m[0]))
            go.SendMessage(m[0], go);
        else
            go.SendMessage(m[0]);
    }

    static bool TakesOnlyAnObject(GameObject go, string method)
    {
        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        bool withObject = false;
        foreach (Component c in go.GetComponents<Component>())
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                foreach (System.Reflection.MethodInfo mi in t.GetMethods(flags | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != method)
                        continue;
                    System.Reflection.ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0)
                        return false;
                    if (ps.Length == 1 && ps[0].ParameterType == typeof(GameObject))
                        withObject = true;
                }
            }
        }
        return withObject;
    }

    /// <summary>
    /// An active object by path, as GameObject.Find; a part "Name#N" is the N-th active child of that
    /// name (from 1), for rows that share their name.
    /// </summary>
    public static GameObject Find(string path)
    {
        if (!path.Contains('#'))
            return GameObject.Find(path);
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int n = 1;
            int hash = part.LastIndexOf('#');
            if (hash >= 0 && int.TryParse(part.Substring(hash + 1), out n))
                name = part.Substring(0, hash);
            IEnumerable<Transform> candidates = t == null
                ? EngineHost.Roots.Where(g => g != null).Select(g => g.transform)
                : Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i));
            t = candidates.Where(c => c.gameObject.activeSelf && c.gameObject.name == name).Skip(n - 1).FirstOrDefault();
            if (t == null)
                return null;
        }
        return t.gameObject;
    }

    /// <summary>The active objects under path (or every root), with label texts, input values and sprite names.</summary>
    public string Show(string path)
    {
        StringBuilder sb = new StringBuilder();
        if (string.IsNullOrEmpty(path))
        {
            foreach (GameObject root in EngineHost.Roots.ToList())
                if (root != null && root.activeSelf)
                    Show(root.transform, 0, sb);
        }
        else
        {
            GameObject go = Find(path);
            if (go == null)
                return "no active object " + path + "\n";
            Show(go.transform, 0, sb);
        }
        return sb.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(t.gameObject.name);
        // A window closed by its tween is faded out (its panel's alpha is 0); SystemInfoWnd closes by
        // moving off the screen.
        UIPanel panel = t.GetComponent<UIPanel>();
        if ((panel != null && panel.alpha <= 0f) || Mathf.Abs(t.localPosition.x) >= 2000f || Mathf.Abs(t.localPosition.y) >= 2000f)
        {
            sb.Append(" (hidden)\n");
            return;
        }
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.enabled)
            sb.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
        UIInput input = t.GetComponent<UIInput>();
        if (input != null)
            sb.Append(" [input: ").Append(input.text).Append(']');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
            sb.Append(" <").Append(sprite.spriteName).Append('>');
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (c.gameObject.activeSelf)
                Show(c, depth + 1, sb);
        }
    }
}
