// Plain stand-in for the Unity engine: MonoBehaviour with its messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of the game's scripts. Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy
    /// are found by name (public or private, also in base classes) and called as Unity does.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool isOn;       // OnEnable called and no OnDisable since
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return new Coroutine(this, null);
            }
            Coroutine c = new Coroutine(this, routine);
            EngineHost.AddCoroutine(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return new Coroutine(this, null);
            }
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
            return StartCoroutine((IEnumerator)r);
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        /// <summary>Calls the named method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction { }

    /// <summary>Waits this many seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A running routine. yield null waits a frame, WaitForSeconds waits game time, a nested
    /// IEnumerator runs inside, a Coroutine is waited for, a WWW is done at once.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal bool done;
        /// <summary>Stopped by StopAllCoroutines or its owner going away: a coroutine waiting on it never resumes, as in Unity.</summary>
        internal bool stopped;
        float mResumeAt;
        int mResumeFrame;
        Coroutine mWaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            if (routine == null) done = true;
            else mStack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (done) return false;
                if (Time.frameCount < mResumeFrame || Time.time < mResumeAt) return false;
                if (mWaitFor != null && (!mWaitFor.done || mWaitFor.stopped)) return false;
                return true;
            }
        }

        internal void Stop() { done = true; mStack.Clear(); }

        /// <summary>Runs to the next yield that waits.</summary>
        internal void Step()
        {
            mWaitFor = null;
            mResumeAt = 0f;
            while (!done)
            {
                IEnumerator top = mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    mStack.Pop();
                    if (mStack.Count == 0) { done = true; return; }
                    continue;
                }
                object cur = top.Current;
                mResumeFrame = Time.frameCount + 1;
                if (cur is WaitForSeconds)
                {
                    mResumeAt = Time.time + ((WaitForSeconds)cur).seconds;
                    return;
                }
                if (cur is Coroutine)
                {
                    Coroutine c = (Coroutine)cur;
                    if (c.done && !c.stopped) continue;
                    mWaitFor = c;
                    return;
                }
                if (cur is IEnumerator)
                {
                    mStack.Push((IEnumerator)cur);
                    continue;
                }
                if (cur is WWW) continue;
                return;
            }
        }
    }

    /// <summary>Finding and calling the message methods by reflection.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> sCache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

        /// <summary>
        /// The most derived method of that name; with an argument one taking it (or none), else one
        /// taking nothing.
        /// </summary>
        public static MethodInfo Find(Type type, string name, object arg, bool hasArg)
        {
            (Type, string, Type, bool) key = (type, name, hasArg && arg != null ? arg.GetType() : null, hasArg);
            MethodInfo found;
            if (sCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
                }
                found = one ?? none;
                if (found != null) break;
            }
            sCache[key] = found;
            return found;
        }

        /// <summary>Calls a message; an exception is logged, as Unity does, and the frame goes on.</summary>
        public static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Calls the message with no arguments if the behaviour has it. IEnumerator Start runs as a coroutine.</summary>
        public static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, null, false);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            IEnumerator routine = r as IEnumerator;
            if (routine != null && mb.gameObject != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }
    }
}
