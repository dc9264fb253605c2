// Plain stand-in for the Unity engine: Resources.Load from a data folder, the blank assets it gives, WWW, AssetBundle and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads by name from EngineHost.ResourcesPath: a file name.txt is a TextAsset, .ogg/.wav an
    /// AudioClip, .png a Texture2D; any other name is a prefab, a template GameObject carrying the
    /// components EngineHost.PrefabComponents names (by default the type of that name).
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object obj;
            if (sCache.TryGetValue(path, out obj) && obj) return obj;
            obj = LoadFile(path) ?? EngineHost.MakePrefab(path);
            sCache[path] = obj;
            return obj;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object obj = Load(path);
            return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        public static void UnloadUnusedAssets() { }

        static Object LoadFile(string path)
        {
            if (string.IsNullOrEmpty(EngineHost.ResourcesPath)) return null;
            string full = Path.Combine(EngineHost.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, file + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string f in found)
            {
                if (Path.GetFileNameWithoutExtension(f) != file) continue;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                Object asset = null;
                if (ext == ".txt" || ext == ".bytes" || ext == ".json" || ext == ".csv")
                    asset = new TextAsset(File.ReadAllBytes(f));
                else if (ext == ".ogg" || ext == ".wav" || ext == ".mp3")
                    asset = new AudioClip();
                else if (ext == ".png" || ext == ".jpg")
                    asset = new Texture2D();
                if (asset != null)
                {
                    asset.name = file;
                    return asset;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;

        public TextAsset() { mBytes = new byte[0]; }

        internal TextAsset(byte[] bytes) { mBytes = bytes; }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(mBytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes { get { return mBytes; } }

        public override string ToString() { return text; }
    }

    /// <summary>A blank sound: nothing is ever played.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>A blank picture.</summary>
    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
    }

    /// <summary>Never made: no bundle is ever downloaded.</summary>
    public class AssetBundle : Object
    {
        public Object Load(string name) { return null; }
        public Object Load(string name, Type type) { return null; }
    }

    /// <summary>
    /// A download that is done at once: the text of a local file, or the error "not reachable"
    /// (no network is used).
    /// </summary>
    public class WWW
    {
        readonly byte[] mBytes = new byte[0];
        readonly string mError;

        public WWW(string url)
        {
            string file = url;
            if (file.StartsWith("file://")) file = file.Substring(7);
            if (!file.Contains("://") && File.Exists(file)) mBytes = File.ReadAllBytes(file);
            else mError = "not reachable";
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return mError; } }
        public byte[] bytes { get { return mBytes; } }
        public string text { get { return Encoding.UTF8.GetString(mBytes); } }
        public AssetBundle assetBundle { get { return null; } }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }
}
