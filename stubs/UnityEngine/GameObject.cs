// Plain stand-in for the Unity engine: GameObject with its components, active state and scene lookup.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: a name, an active flag, a Transform and components. Objects under a prefab
    /// template (Resources.Load) are not in the scene: they get no messages.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>Kept when a level loads (DontDestroyOnLoad on the root).</summary>
        internal bool keep;
        /// <summary>Root of a prefab template: never in the scene.</summary>
        internal bool template;
        /// <summary>Root being built (scene load, Instantiate): messages wait until it is done.</summary>
        internal bool suspended;

        readonly Transform mTransform;

        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool suspend)
        {
            this.name = name;
            suspended = suspend;
            mTransform = new Transform();
            mTransform.gameObject = this;
            components.Add(mTransform);
            EngineHost.AddRoot(this);
        }

        public Transform transform { get { return mTransform; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfFlag) return false;
                Transform p = mTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Old (Unity 3) name: reads activeInHierarchy, writes SetActive.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineHost.Sync(this);
        }

        /// <summary>Old (Unity 3) call: sets the flag on this object and every child.</summary>
        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject go in SelfAndDescendants(true)) go.activeSelfFlag = state;
            EngineHost.Sync(this);
        }

        internal GameObject rootObject
        {
            get
            {
                Transform t = mTransform;
                while (t.parent != null) t = t.parent;
                return t.gameObject;
            }
        }

        /// <summary>True for live scene objects (not destroyed, not in a template or one being built).</summary>
        internal bool inScene
        {
            get
            {
                if (destroyed) return false;
                GameObject r = rootObject;
                return !r.template && !r.suspended;
            }
        }

        /// <summary>This object and everything below it, depth first; inactive branches left out unless asked for.</summary>
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeSelfFlag)) yield break;
            yield return this;
            foreach (Transform child in mTransform.children.ToArray())
                foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (and those it requires); Awake and OnEnable run at once when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                    AddComponentRaw(req.m_Type0 == typeof(Collider) ? typeof(BoxCollider) : req.m_Type0);
            }
            Component c = AddComponentRaw(componentType);
            EngineHost.SyncComponents(this);
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType == typeof(Transform)) return mTransform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) EngineHost.Register(mb);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            foreach (GameObject go in SelfAndDescendants(false))
            {
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in SelfAndDescendants(true))
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T) list.Add((T)c);
            }
            return list.ToArray();
        }

        /// <summary>Calls the named method (public or not) on every component of an active object.</summary>
        public void SendMessage(string methodName)
        {
            Send(methodName, false, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, true, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Send(methodName, false, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Send(methodName, true, value, options);
        }

        void Send(string methodName, bool hasArg, object value, SendMessageOptions options)
        {
            if (destroyed || !activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Messages.Find(c.GetType(), methodName, hasArg ? value : null, hasArg);
                if (m == null) continue;
                received = true;
                Messages.Invoke(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public Animation animation { get { return Shortcut<Animation>(typeof(Animation)); } }
        public Collider collider { get { return Shortcut<Collider>(typeof(BoxCollider)); } }
        public Renderer renderer { get { return Shortcut<Renderer>(typeof(Renderer)); } }
        public Camera camera { get { return Shortcut<Camera>(typeof(Camera)); } }

        /// <summary>
        /// The component shortcut properties. Scenes and prefabs are not here, so the collider,
        /// animation, renderer or camera the scene would have carried is added blank on first use.
        /// </summary>
        internal T Shortcut<T>(Type addType) where T : Component
        {
            if (destroyed) return null;
            T c = GetComponent<T>();
            if (c == null) c = (T)AddComponent(addType);
            return c;
        }

        /// <summary>
        /// An active scene object by name, or by path "a/b/c" (each part the name of the next child;
        /// a leading "/" means the first part is a root).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in EngineHost.Roots)
            {
                foreach (GameObject go in root.SelfAndDescendants(false))
                {
                    if (go.name != parts[parts.Length - 1]) continue;
                    Transform t = go.transform;
                    bool match = true;
                    for (int i = parts.Length - 2; i >= 0; i--)
                    {
                        t = t.parent;
                        if (t == null || t.name != parts[i]) { match = false; break; }
                    }
                    if (match && fromRoot && t.parent != null) match = false;
                    if (match) return go;
                }
            }
            return null;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}
