// Plain stand-in for the Unity engine: the base of every engine object (name, Destroy, Instantiate, Unity's == on destroyed objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false
    /// in a condition, as in Unity.
    /// </summary>
    public class Object
    {
        static int sNextId = 1;

        string mName;
        readonly int mId = sNextId++;
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return mName; }
        internal virtual void SetName(string value) { mName = value; }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return mId; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Removes the object at the end of the frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Keeps the object's root when a new level is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            // Any object in a hierarchy marks its whole root as kept here, whereas Unity's
            // DontDestroyOnLoad only works for root GameObjects or components on them and logs a
            // warning for others.
            go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            GameObject go = clone as GameObject;
            if (go == null && clone is Component) go = ((Component)clone).gameObject;
            if (go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return clone;
        }

        /// <summary>Active objects of the type in the scene (not prefab templates).</summary>
        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in EngineHost.Roots)
            {
                foreach (GameObject go in root.SelfAndDescendants(false))
                {
                    if (type == typeof(GameObject)) { found.Add(go); continue; }
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Instantiate: a deep copy of a GameObject hierarchy and its components. Serialized fields
    /// (public or [SerializeField]) are copied; references into the copied hierarchy point at the copies.
    /// </summary>
    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object asset = (Object)CloneAsset(original);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);
            copy.suspended = false;
            EngineHost.Sync(copy);
            if (go != null) return copy;
            Object mapped;
            return map.TryGetValue(comp, out mapped) ? mapped : null;
        }

        static object CloneAsset(Object original)
        {
            // MemberwiseClone is a shallow copy, so reference fields of the asset are shared with
            // the original and the readonly id is copied too, giving the clone the original's hash
            // code; Unity instead gives a clone a new instance id and copies its serialized data.
            MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return mc.Invoke(original, null);
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, parent == null);
            map[src] = dst;
            dst.layer = src.layer;
            dst.activeSelfFlag = src.activeSelfFlag;
            if (parent != null) dst.transform.SetParentRaw(parent);
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = dst.AddComponentRaw(c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.children)
                if (!child.destroyed) CopyTree(child.gameObject, dt, map, pairs);
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).enabledFlag = sb.enabledFlag;
            bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in Serialization.Fields(src.GetType(), engineType))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives a null field
            // of a custom serializable class a fresh default instance.
            if (value == null) return null;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (t.IsArray)
            {
                Array a = (Array)value;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList a = (IList)value;
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object o in a) n.Add(CopyValue(o, map, depth + 1));
                return n;
            }
            // Plain serializable objects nested deeper than seven levels are shared with the
            // original rather than copied, while Unity copies serialized data down to a depth
            // limit of ten.
            if (depth < 7 && Serialization.IsPlainSerializable(t))
            {
                object n = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Serialization.Fields(t, false))
                    f.SetValue(n, CopyValue(f.GetValue(value), map, depth + 1));
                return n;
            }
            return value;
        }
    }

    /// <summary>Which fields Unity would keep in a scene or prefab: public or [SerializeField], of a type it can store.</summary>
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> sCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> sEngineCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Serialized fields from the base class down; for engine types (allFields) every writable instance field
        /// their own classes declare.
        /// </summary>
        public static FieldInfo[] Fields(Type type, bool allFields)
        {
            Dictionary<Type, FieldInfo[]> cache = allFields ? sEngineCache : sCache;
            FieldInfo[] result;
            if (cache.TryGetValue(type, out result)) return result;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (allFields) { if (!f.IsInitOnly) list.Add(f); continue; }
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            cache[type] = result;
            return result;
        }

        public static bool IsUnityObject(Type t)
        {
            return typeof(Object).IsAssignableFrom(t);
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return IsElement(t);
        }

        static bool IsElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (IsUnityObject(t)) return true;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            return IsPlainSerializable(t);
        }

        /// <summary>A [Serializable] class of the game's own (not a delegate or a system collection).</summary>
        public static bool IsPlainSerializable(Type t)
        {
            if (t.IsArray || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return false;
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }
    }
}
