// Plain stand-in for the Unity engine: Application (levels, paths, platform, quit), Time, Screen, SystemInfo, Input and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        internal static string sLoadedLevelName = "";
        internal static readonly List<string> sLevels = new List<string>();

        /// <summary>The Tencent SDK stand-in answers only an Android player, so the stand-in is one.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool runInBackground { get; set; }

        public static string dataPath
        {
            get { return EngineHost.DataPath ?? Directory.GetCurrentDirectory().Replace('\\', '/'); }
        }

        public static string loadedLevelName { get { return sLoadedLevelName; } }

        /// <summary>The index of the loaded level among the levels loaded so far, in the order first loaded.</summary>
        public static int loadedLevel { get { return sLevels.IndexOf(sLoadedLevelName); } }

        /// <summary>At the end of this frame: destroys every root not kept and lets the host build the level.</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.pendingLevel = name;
        }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= sLevels.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded");
                return;
            }
            LoadLevel(sLevels[index]);
        }

        /// <summary>Sets EngineHost.Quit; the host ends the player on it.</summary>
        public static void Quit()
        {
            EngineHost.Quit = true;
        }
    }

    public static class Time
    {
        internal static float sTime;
        internal static float sDeltaTime;
        internal static int sFrameCount;
        internal static float sTimeScale = 1f;

        public static float time { get { return sTime; } }
        public static float deltaTime { get { return sDeltaTime; } }
        public static int frameCount { get { return sFrameCount; } }
        public static float timeScale { get { return sTimeScale; } set { sTimeScale = value; } }
    }

    public static class Screen
    {
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in"; } }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>No device input: no buttons down, no touches, the mouse at the origin.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static int touchCount { get { return 0; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static Touch GetTouch(int index) { return new Touch(); }
    }

    /// <summary>Log lines go to standard output, or to EngineHost.LogWriter when set.</summary>
    public static class Debug
    {
        static void Write(object message)
        {
            TextWriter w = EngineHost.LogWriter ?? Console.Out;
            w.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void Log(object message) { Write(message); }
        public static void LogWarning(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }
        public static void LogException(Exception exception) { Write(exception); }
    }
}
