// Plain stand-in for the Unity engine: EngineHost, the part a host program (the Player, the tests) drives in place of the Unity player.
//
// Host-facing API (public static class UnityEngine.EngineHost):
//   string ResourcesPath        folder Resources.Load reads ("name.txt" -> TextAsset, .ogg/.wav -> AudioClip,
//                               .png -> Texture2D, anything else -> a prefab template).
//   string PrefsPath            JSON file PlayerPrefs keeps its values in (null: kept in memory only).
//   string DataPath             Application.dataPath (null: the current directory).
//   string Account              name the SDK stand-in signs in (AndroidJavaObject.cs); default "player".
//   TextWriter LogWriter        where Debug.Log and friends write (null: standard output).
//   Func<string,string[]> PrefabComponents
//                               component type names of the prefab with that name, or null for the
//                               default: the type of that name if one exists, else a blank object.
//                               An entry "NAME=TypeA,TypeB" is a child object NAME carrying those types.
//   Func<string,string,object> FieldValue
//                               (component type name, field name) -> value for a serialized field of a
//                               scene object or prefab, or null to leave it; asked first as
//                               ("ObjectName=Type", field) for that one object, then as (Type, field).
//                               string/double/bool/object[]
//                               are converted to the field's type (a list of numbers fills a struct
//                               such as Vector3 in field order). For a field of a Unity object type a
//                               number gives an array's length, a string names a GameObject/Transform
//                               placeholder or sets a component placeholder's text, and "prefab:NAME"
//                               points the field at the prefab Resources.Load(NAME) (as a scene links
//                               a prefab asset; Instantiate makes live copies of it); false leaves
//                               the field empty; {"under": "a/b", "value": v} makes the placeholder(s)
//                               below the children a/b of the object, as a scene nests them. "NAME=TypeA,TypeB" names the placeholder NAME (a path
//                               "a/b" puts it under the child a, another field's placeholder a too) and adds those components to it; a
//                               list [NAME, TEXT] names a component placeholder and sets its text;
//                               "@PATH" links the field to the object already at PATH below the object
//                               ("@/a/b": from the roots; objects listed before are filled first), as a
//                               scene links one object to another. An object below another is asked
//                               first as ("a/b/Name=Type", field), by its path from the root.
//   Action<string> SceneBuilder called by Application.LoadLevel (at the end of a frame, after the
//                               old objects are destroyed) to build the named scene.
//   GameObject[] CreateSceneObjects(IEnumerable<string> componentTypeNames)
//                               one root GameObject per name, named after it, carrying that component
//                               (an entry "Name=Type" makes a root named Name carrying Type; "A,B" or
//                               "Name=A,B" one root carrying both; a Name "a/b/c" is made under the
//                               object a/b, a listed before it, missing steps blank, as a scene nests it);
//                               all are made, then their placeholders filled, then Awake+OnEnable run on
//                               each in order. Start runs before their first Update. Unknown names are
//                               logged and skipped.
//   void Frame(float deltaTime) one frame: time advances; calls due from the SDK stand-in; Start for the
//                               newly enabled; coroutines and Invokes that are due; Update; LateUpdate;
//                               then the destroys due and a pending LoadLevel.
//   void Run(float seconds, float step = 1/30f)   frames of `step` until `seconds` have passed.
//   bool Quit                   set by Application.Quit: the game asks to end the player.
//   IEnumerable<GameObject> Roots                 live root objects in creation order.
//   Type FindType(string name)  a type by full name or short name over all loaded assemblies (the
//                               assemblies beside the application are loaded once when a name is missing).
//   void Reset()                destroys every object (kept ones too, OnDestroy is called), clears the
//                               caches, the pending calls, the clock and Quit; settings above stay. For tests.
//
// Placeholders: when a scene object or prefab template is made, each serialized field (public or
// [SerializeField]) of a Unity object type that is still null gets a blank child GameObject named after
// the field carrying that type (the child itself for GameObject, its transform for Transform; an asset
// type such as AudioClip or Material gets a blank asset); arrays get FieldValue's number of children
// named field0, field1, ... (else an empty array). The placeholders' own components are filled the same
// way, two levels deep.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesPath;
        public static string PrefsPath;
        public static string DataPath;
        public static string Account = "player";
        public static TextWriter LogWriter;
        public static Func<string, string[]> PrefabComponents;
        public static Func<string, string, object> FieldValue;
        public static Action<string> SceneBuilder;
        public static bool Quit { get; internal set; }

        static readonly List<GameObject> sRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<InvokeCall> sInvokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<int, Action>> sNextFrame = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        internal static string pendingLevel;
        static bool sLoadedAppAssemblies;

        class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public int frame;
        }

        // ---------------------------------------------------------------- host API

        public static IEnumerable<GameObject> Roots
        {
            get { return sRoots.Where(go => !go.destroyed).ToArray(); }
        }

        public static GameObject[] CreateSceneObjects(IEnumerable<string> componentTypeNames)
        {
            List<GameObject> made = new List<GameObject>();
            foreach (string entry in componentTypeNames)
            {
                int eq = entry.IndexOf('=');
                string[] typeNames = (eq < 0 ? entry : entry.Substring(eq + 1)).Split(',');
                string name = eq < 0 ? typeNames[0] : entry.Substring(0, eq);
                GameObject go = null;
                foreach (string typeName in typeNames)
                {
                    Type t = FindType(typeName.Trim());
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.Log("scene object " + name + ": no such component type " + typeName);
                        continue;
                    }
                    if (go == null)
                    {
                        go = new GameObject(name, true);
                        made.Add(go);
                        if (name.IndexOf('/') > 0) Nest(go, made);
                    }
                    go.AddComponent(t);
                }
            }
            foreach (GameObject go in made)
                foreach (Component c in go.components.ToArray())
                    Placeholders.Fill(c, 0);
            foreach (GameObject go in made)
            {
                go.suspended = false;
                Sync(go);
            }
            return made.ToArray();
        }

        /// <summary>Puts an entry "a/b/c" under the object a/b (a made before it), making missing steps blank.</summary>
        static void Nest(GameObject go, List<GameObject> made)
        {
            string[] parts = go.name.Split('/');
            GameObject root = made.LastOrDefault(m => m.name == parts[0] && m.transform.parent == null);
            if (root == null) return;
            Transform under = root.transform;
            for (int i = 1; i < parts.Length - 1; i++)
            {
                Transform next = under.Find(parts[i]);
                if (next == null)
                {
                    next = new GameObject(parts[i]).transform;
                    next.SetParentRaw(under);
                }
                under = next;
            }
            go.name = parts[parts.Length - 1];
            go.transform.SetParentRaw(under);
        }

        public static void Frame(float deltaTime)
        {
            Time.sFrameCount++;
            Time.sDeltaTime = deltaTime * Time.sTimeScale;
            Time.sTime += Time.sDeltaTime;

            foreach (KeyValuePair<int, Action> call in sNextFrame.ToArray())
            {
                if (call.Key >= Time.sFrameCount) continue;
                sNextFrame.Remove(call);
                try { call.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.destroyed || !mb.isOn || mb.started || !mb.gameObject.inScene) continue;
                mb.started = true;
                Messages.Call(mb, "Start");
            }

            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready) c.Step();
            }
            sCoroutines.RemoveAll(c => c.done);

            foreach (InvokeCall call in sInvokes.OrderBy(i => i.due).ToArray())
            {
                if (call.due > Time.sTime || call.frame >= Time.sFrameCount) continue;
                sInvokes.Remove(call);
                if (call.owner.destroyed) continue;
                MethodInfo m = Messages.Find(call.owner.GetType(), call.method, null, false);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                    continue;
                }
                Messages.Invoke(call.owner, m, null);
            }

            foreach (MonoBehaviour mb in sBehaviours.ToArray())
                if (!mb.destroyed && mb.isOn && mb.started && mb.gameObject.inScene) Messages.Call(mb, "Update");

            foreach (MonoBehaviour mb in sBehaviours.ToArray())
                if (!mb.destroyed && mb.isOn && mb.started && mb.gameObject.inScene) Messages.Call(mb, "LateUpdate");

            for (int guard = 0; guard < 100; guard++)
            {
                KeyValuePair<Object, float>[] due = sDestroys.Where(d => d.Value <= Time.sTime).ToArray();
                if (due.Length == 0) break;
                foreach (KeyValuePair<Object, float> d in due)
                {
                    sDestroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }

            if (pendingLevel != null) LoadPendingLevel();

            sBehaviours.RemoveAll(mb => mb.destroyed);
        }

        public static void Run(float seconds, float step = 1f / 30f)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / step - 0.0001));
            for (int i = 0; i < frames; i++) Frame(step);
        }

        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type found;
            if (sTypes.TryGetValue(name, out found)) return found;
            found = SearchType(name);
            if (found == null && !sLoadedAppAssemblies)
            {
                // The game's assembly may not be loaded yet when the host has not touched one of its
                // types: load the assemblies beside the application once, as the player loads all scripts.
                sLoadedAppAssemblies = true;
                HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetName().Name));
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    if (loaded.Contains(Path.GetFileNameWithoutExtension(dll))) continue;
                    try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                }
                found = SearchType(name);
            }
            if (found != null) sTypes[name] = found;
            return found;
        }

        static Type SearchType(string name)
        {
            Type byShortName = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type t = a.GetType(name, false);
                if (t != null) return t;
                if (byShortName != null && typeof(Component).IsAssignableFrom(byShortName)) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (Type x in types)
                {
                    if (x.Name != name || x.IsGenericTypeDefinition) continue;
                    if (byShortName == null || (!typeof(Component).IsAssignableFrom(byShortName) && typeof(Component).IsAssignableFrom(x)))
                        byShortName = x;
                }
            }
            return byShortName;
        }

        public static void Reset()
        {
            foreach (GameObject root in sRoots.ToArray()) DestroyNow(root);
            foreach (Object o in Resources.sCache.Values)
                if (o) DestroyNow(o);
            Resources.sCache.Clear();
            sRoots.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sInvokes.Clear();
            sDestroys.Clear();
            sNextFrame.Clear();
            pendingLevel = null;
            Quit = false;
            Application.sLoadedLevelName = "";
            Application.sLevels.Clear();
            Time.sTime = 0f;
            Time.sDeltaTime = 0f;
            Time.sFrameCount = 0;
            Time.sTimeScale = 1f;
            PlayerPrefs.Forget();
        }

        // ---------------------------------------------------------------- engine internals

        /// <summary>Runs the call at the start of the next frame (used for answers of the SDK stand-in).</summary>
        internal static void NextFrame(Action call)
        {
            sNextFrame.Add(new KeyValuePair<int, Action>(Time.sFrameCount, call));
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.template && !sRoots.Contains(go)) sRoots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            sRoots.Remove(go);
        }

        internal static void Register(MonoBehaviour mb)
        {
            sBehaviours.Add(mb);
        }

        /// <summary>Brings the messages of the object and everything below it in line with their active state.</summary>
        internal static void Sync(GameObject go)
        {
            if (go == null) return;
            SyncComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
                Sync(child.gameObject);
        }

        /// <summary>
        /// Awake the first time the object is active in the scene; OnEnable / OnDisable when the
        /// behaviour's enabled-and-active state changes; coroutines stop when the object goes inactive.
        /// </summary>
        internal static void SyncComponents(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                bool act = go.inScene && go.activeInHierarchy;
                if (act)
                {
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        Messages.Call(mb, "Awake");
                        if (mb.destroyed) continue;
                        act = go.inScene && go.activeInHierarchy;
                    }
                    if (act && mb.enabledFlag && !mb.isOn)
                    {
                        mb.isOn = true;
                        Messages.Call(mb, "OnEnable");
                    }
                    else if (act && !mb.enabledFlag && mb.isOn)
                    {
                        mb.isOn = false;
                        Messages.Call(mb, "OnDisable");
                    }
                }
                if (!act)
                {
                    if (mb.isOn)
                    {
                        mb.isOn = false;
                        Messages.Call(mb, "OnDisable");
                    }
                    StopCoroutines(mb);
                }
            }
        }

        internal static void AddCoroutine(Coroutine c)
        {
            sCoroutines.Add(c);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in sCoroutines)
                if (ReferenceEquals(c.owner, mb)) { c.stopped = true; c.Stop(); }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            InvokeCall call = new InvokeCall();
            call.owner = mb;
            call.method = method;
            call.due = Time.sTime + delay;
            call.frame = Time.sFrameCount;
            sInvokes.Add(call);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            sInvokes.RemoveAll(i => ReferenceEquals(i.owner, mb) && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return sInvokes.Any(i => ReferenceEquals(i.owner, mb) && i.method == method);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            sDestroys.Add(new KeyValuePair<Object, float>(obj, Time.sTime + delay));
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy on the behaviours, the children too.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyTree(go);
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                else RemoveRoot(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                DestroyComponent(c);
                if (c.gameObject != null) c.gameObject.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.isOn)
                {
                    mb.isOn = false;
                    Messages.Call(mb, "OnDisable");
                }
                StopCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void LoadPendingLevel()
        {
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject root in sRoots.ToArray())
                if (!root.keep) DestroyNow(root);
            Application.sLoadedLevelName = level;
            if (!Application.sLevels.Contains(level)) Application.sLevels.Add(level);
            if (SceneBuilder != null) SceneBuilder(level);
            else Debug.LogError("Level '" + level + "' couldn't be loaded: no scene builder");
        }

        /// <summary>A prefab template for Resources.Load: outside the scene, placeholders filled.</summary>
        internal static GameObject MakePrefab(string path)
        {
            string[] names = PrefabComponents != null ? PrefabComponents(path) : null;
            if (names == null)
            {
                Type t = FindType(path);
                names = t != null && typeof(Component).IsAssignableFrom(t) ? new string[] { path } : new string[0];
            }
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            RemoveRoot(go);
            go.template = true;
            List<GameObject> children = new List<GameObject>();
            foreach (string n in names)
            {
                // "NAME=TypeA,TypeB": a child object NAME of the prefab carrying those types.
                GameObject owner = go;
                string typeNames = n;
                if (n.IndexOf('=') > 0)
                {
                    owner = new GameObject(n.Substring(0, n.IndexOf('=')));
                    owner.transform.SetParentRaw(go.transform);
                    children.Add(owner);
                    typeNames = n.Substring(n.IndexOf('=') + 1);
                }
                foreach (string tn in typeNames.Split(','))
                {
                    Type t = FindType(tn);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.Log("prefab " + path + ": no such component type " + tn);
                        continue;
                    }
                    owner.AddComponent(t);
                }
            }
            foreach (Component c in go.components.ToArray()) Placeholders.Fill(c, 0);
            foreach (GameObject child in children)
                foreach (Component c in child.components.ToArray()) Placeholders.Fill(c, 1);
            return go;
        }
    }

    /// <summary>Fills the serialized fields of a new scene object or prefab (see the top of this file).</summary>
    internal static class Placeholders
    {
        const int MaxDepth = 2;

        public static void Fill(Component c, int depth)
        {
            Type type = c.GetType();
            if (type.Assembly == typeof(Object).Assembly) return;
            string typeName = type.Name;
            // A placeholder named below another ("a/b") is made after the rest, so that it can go
            // under another field's object a, as a scene nests one inside the other.
            var fields = Serialization.Fields(type, false)
                .Select(f => new KeyValuePair<FieldInfo, object>(f, ValueOf(c, typeName, f.Name)))
                .OrderBy(p => p.Value is string && ((string)p.Value).IndexOf('/') > 0).ToList();
            foreach (KeyValuePair<FieldInfo, object> field in fields)
            {
                FieldInfo f = field.Key;
                Type ft = f.FieldType;
                object value = field.Value;
                try
                {
                    // false keeps an object field empty, as a scene that leaves it unset.
                    if (value is bool && !(bool)value && !ft.IsValueType) continue;
                    if (Serialization.IsUnityObject(ft))
                    {
                        Object cur = f.GetValue(c) as Object;
                        if (!cur) f.SetValue(c, Make(c.gameObject, ft, f.Name, value, depth));
                    }
                    else if (ft.IsArray && Serialization.IsUnityObject(ft.GetElementType()))
                    {
                        Array cur = f.GetValue(c) as Array;
                        if (cur == null || cur.Length == 0) f.SetValue(c, MakeMany(c.gameObject, ft.GetElementType(), f.Name, value, depth, true));
                    }
                    else if (ft.IsGenericType && Serialization.IsUnityObject(ft.GetGenericArguments()[0]))
                    {
                        IList cur = f.GetValue(c) as IList;
                        if (cur == null || cur.Count == 0)
                        {
                            IList list = (IList)Activator.CreateInstance(ft);
                            foreach (object o in MakeMany(c.gameObject, ft.GetGenericArguments()[0], f.Name, value, depth, true)) list.Add(o);
                            f.SetValue(c, list);
                        }
                    }
                    else if (value != null)
                    {
                        f.SetValue(c, Convert(value, ft));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("value for " + typeName + "." + f.Name + ": " + e.Message);
                }
            }
        }

        /// <summary>The host's value for the field: for this object by its path, then by its name, then for its type.</summary>
        static object ValueOf(Component c, string typeName, string field)
        {
            if (EngineHost.FieldValue == null) return null;
            return (c.transform.parent != null ? EngineHost.FieldValue(PathOf(c.transform) + "=" + typeName, field) : null)
                ?? EngineHost.FieldValue(c.gameObject.name + "=" + typeName, field) ?? EngineHost.FieldValue(typeName, field);
        }

        static Array MakeMany(GameObject parent, Type element, string field, object value, int depth, bool array)
        {
            Under(ref parent, ref value);
            List<object> texts = new List<object>();
            if (value is IEnumerable && !(value is string))
                foreach (object o in (IEnumerable)value) texts.Add(o);
            else if (value != null)
                for (int i = (int)System.Convert.ToDouble(Plain(value), CultureInfo.InvariantCulture); i > 0; i--) texts.Add(null);
            Array result = Array.CreateInstance(element, texts.Count);
            for (int i = 0; i < texts.Count; i++)
                result.SetValue(Make(parent, element, field + i, texts[i] == null || texts[i] is IDictionary<string, object> ? texts[i] : Plain(texts[i]), depth), i);
            return result;
        }

        /// <summary>
        /// A value {"under": "a/b", "value": v} puts the placeholder below the children a/b of the
        /// object (made blank on first use, shared by the fields that name them), as a scene nests it.
        /// </summary>
        static void Under(ref GameObject parent, ref object value)
        {
            IDictionary<string, object> d = value as IDictionary<string, object>;
            if (d == null) return;
            object under;
            if (d.TryGetValue("under", out under) && under is string)
            {
                foreach (string part in ((string)under).Split('/'))
                {
                    Transform child = parent.transform.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part).transform;
                        child.SetParentRaw(parent.transform);
                        child.gameObject.layer = parent.layer;
                    }
                    parent = child.gameObject;
                }
            }
            d.TryGetValue("value", out value);
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        static Object Make(GameObject parent, Type t, string name, object value, int depth)
        {
            Under(ref parent, ref value);
            string text = value is string ? (string)value : null;
            if (text != null && text.StartsWith("@") && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                GameObject at = text.StartsWith("@/") ? GameObject.Find(text.Substring(1)) : parent.transform.Find(text.Substring(1)) != null ? parent.transform.Find(text.Substring(1)).gameObject : null;
                if (at != null) return t == typeof(GameObject) ? at : at.GetComponent(t) ?? at.AddComponent(t);
                Debug.Log("no object " + text.Substring(1) + " below " + parent.name + " for " + name);
            }
            if (text != null && text.StartsWith("prefab:") && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                GameObject prefab = Resources.Load(text.Substring(7)) as GameObject;
                if (prefab == null || t == typeof(GameObject)) return prefab;
                return prefab.GetComponent(t);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (t != typeof(GameObject) && t != typeof(Transform) && (t.IsAbstract || t.ContainsGenericParameters || t == typeof(Component)))
                    return null;
                bool isObject = t == typeof(GameObject) || t == typeof(Transform);
                // A name: the string itself for a GameObject/Transform, "NAME=TypeA,TypeB" (as a scene
                // entry: the placeholder also carries those types), or the first of a list [NAME, TEXT]
                // (TEXT is then the component's text). A NAME "a/b" puts it under the owner's child a.
                string childName = null;
                object[] pair = value as object[];
                if (pair != null && pair.Length == 2 && pair[0] is string)
                {
                    childName = (string)pair[0];
                    text = pair[1] as string;
                }
                else if (text != null && (isObject || NamesTypes(text)))
                {
                    childName = text;
                    text = null;
                }
                string[] types = null;
                if (childName != null && NamesTypes(childName))
                {
                    types = childName.Substring(childName.IndexOf('=') + 1).Split(',');
                    childName = childName.Substring(0, childName.IndexOf('='));
                }
                if (childName == null) childName = name;
                Transform under = parent.transform;
                for (int slash = childName.IndexOf('/'); slash > 0; slash = childName.IndexOf('/'))
                {
                    string part = childName.Substring(0, slash);
                    childName = childName.Substring(slash + 1);
                    Transform next = under.Find(part);
                    if (next == null)
                    {
                        next = new GameObject(part).transform;
                        next.SetParentRaw(under);
                    }
                    under = next;
                }
                GameObject child = new GameObject(childName);
                child.transform.SetParentRaw(under);
                child.layer = parent.layer;
                Component comp = isObject ? null : child.AddComponent(t);
                if (types != null)
                    foreach (string n in types)
                        if (child.GetComponent(EngineHost.FindType(n)) == null) child.AddComponent(EngineHost.FindType(n));
                if (comp != null && text != null) SetText(comp, text);
                if (depth < MaxDepth)
                    foreach (Component cc in child.components.ToArray()) Fill(cc, depth + 1);
                if (t == typeof(GameObject)) return child;
                if (t == typeof(Transform)) return child.transform;
                return comp;
            }
            if (t.IsAbstract || t == typeof(Object) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            Object asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        /// <summary>"NAME=TypeA,TypeB" with component types after the "=".</summary>
        static bool NamesTypes(string text)
        {
            int eq = text.IndexOf('=');
            return eq > 0 && text.Substring(eq + 1).Split(',').All(n => EngineHost.FindType(n) != null && typeof(Component).IsAssignableFrom(EngineHost.FindType(n)));
        }

        static void SetText(Component comp, string text)
        {
            Type t = comp.GetType();
            PropertyInfo p = t.GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite && p.PropertyType == typeof(string)) { p.SetValue(comp, text); return; }
            FieldInfo f = t.GetField("text", BindingFlags.Instance | BindingFlags.Public);
            if (f != null && f.FieldType == typeof(string)) f.SetValue(comp, text);
        }

        /// <summary>A value the host gave that is not a plain .NET value (a JSON node, say) is taken by its text.</summary>
        static object Plain(object v)
        {
            if (v == null || v is string || v is bool || v is IConvertible) return v;
            return v.ToString();
        }

        /// <summary>string, number, bool, enum, arrays and lists of those, or a type with an implicit conversion.</summary>
        public static object Convert(object value, Type target)
        {
            if (value == null) return null;
            if (target.IsInstanceOfType(value) && !(value is IEnumerable && !(value is string))) return value;
            if (target.IsArray || (target.IsGenericType && target.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = target.IsArray ? target.GetElementType() : target.GetGenericArguments()[0];
                List<object> items = new List<object>();
                if (value is IEnumerable && !(value is string))
                    foreach (object o in (IEnumerable)value) items.Add(Convert(o, element));
                else items.Add(Convert(value, element));
                if (target.IsArray)
                {
                    Array a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                IList list = (IList)Activator.CreateInstance(target);
                foreach (object o in items) list.Add(o);
                return list;
            }
            // A list of numbers fills a struct's fields in order (a Vector3 from [x, y, z]).
            if (value is object[] && target.IsValueType && !target.IsPrimitive && !target.IsEnum)
            {
                object s = Activator.CreateInstance(target);
                FieldInfo[] fs = target.GetFields(BindingFlags.Instance | BindingFlags.Public);
                object[] items = (object[])value;
                for (int i = 0; i < items.Length && i < fs.Length; i++) fs[i].SetValue(s, Convert(items[i], fs[i].FieldType));
                return s;
            }
            value = Plain(value);
            if (target == typeof(string))
                return value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            if (target.IsEnum)
            {
                if (value is string) return Enum.Parse(target, (string)value, true);
                return Enum.ToObject(target, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(bool) && value is string) return bool.Parse((string)value);
            if (target.IsPrimitive || target == typeof(decimal))
            {
                if (value is string && (target == typeof(int) || target == typeof(long) || target == typeof(short) || target == typeof(byte)))
                    value = double.Parse((string)value, CultureInfo.InvariantCulture);
                if (value is double && target != typeof(double) && target != typeof(float) && target != typeof(decimal))
                    value = Math.Round((double)value);
                return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            foreach (MethodInfo m in target.GetMethods(BindingFlags.Static | BindingFlags.Public))
            {
                if (m.Name != "op_Implicit" || m.ReturnType != target) continue;
                Type from = m.GetParameters()[0].ParameterType;
                if (from == typeof(string) || from.IsPrimitive)
                    return m.Invoke(null, new object[] { Convert(value, from) });
            }
            throw new InvalidCastException("can't make a " + target.Name + " of " + value);
        }
    }
}
