// Stand-in for Unity's player loop (no Unity type of this name): UnityEngine.Engine is the frame driver that the host and the tests call.
//   Engine.Step() / Engine.Step(deltaTime)   one frame: Time advances, Start for new behaviours, Update, coroutines,
//                                             LateUpdate, WaitForEndOfFrame coroutines, then the pending Destroy calls.
//   Engine.RunUntil(cond, maxFrames)         steps 1/60 s frames until cond() is true (true) or maxFrames ran (false);
//                                             while a web request is in flight it lets it finish before stepping.
//   Engine.Reset()                           destroys every object and stops every coroutine; Time, Input, scenes and
//                                             Application.isQuitting start over (tests use it for isolation).
//   Engine.RunRuntimeInitializeOnLoadMethods() runs every static [RuntimeInitializeOnLoadMethod] method of the loaded assemblies.
//   Engine.OnException                       gets each exception thrown by a script (printed to the console by default);
//                                             the frame goes on, as in Unity. Debug.Output gets the Debug.Log lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<Exception> OnException = e => Console.WriteLine("Exception: " + e);

        private static readonly List<GameObject> s_All = new List<GameObject>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static readonly Stopwatch s_Clock = new Stopwatch();
        private static bool s_InEndOfFrame;
        private static int s_RequestsInFlight;

        // ---- frame loop ----

        /// <summary>One frame with the real time elapsed since the previous Step() (at most 1/3 s).</summary>
        public static void Step()
        {
            float dt = s_Clock.IsRunning ? (float)s_Clock.Elapsed.TotalSeconds : 1f / 60f;
            s_Clock.Restart();
            Step(Math.Min(dt, 1f / 3f));
        }

        /// <summary>One frame of deltaTime seconds (unscaled).</summary>
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.unscaledTime += deltaTime;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;

            RunStarts();
            // Neither FixedUpdate nor OnGUI is sent by this loop, whereas Unity's player loop also
            // calls them, FixedUpdate on its fixed timestep.
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            s_InEndOfFrame = true;
            try { RunCoroutines(true); }
            finally { s_InEndOfFrame = false; }
            RunDestroys();
            SceneManagement.SceneManager.RunPendingLoads();
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                WaitForRequests(100);
                Step(1f / 60f);
            }
            return cond();
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 5 && s_All.Count > 0; pass++)
                foreach (GameObject go in AllGameObjects())
                    if (go.transform.m_Parent == null) DestroyNow(go);
            s_All.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Clock.Reset();
            Time.Reset();
            Input.Reset();
            Application.isQuitting = false;
            SceneManagement.SceneManager.Reset();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> toStart = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in Behaviours())
                    if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled) toStart.Add(mb);
                if (toStart.Count == 0) return;
                foreach (MonoBehaviour mb in toStart)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null && mb.isActiveAndEnabled) StartCoroutine(mb, routine);
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_All.ToArray())
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            s_All.Add(go);
        }

        internal static GameObject[] AllGameObjects()
        {
            return s_All.FindAll(go => !go.m_Destroyed).ToArray();
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result;
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null) go.AddComponent(req.m_Type0);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !go.activeInHierarchy) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy) Call(mb, "OnEnable");
        }

        /// <summary>go's activeInHierarchy turned to nowActive: Awake/OnEnable or OnDisable down its subtree.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (go.activeInHierarchy != nowActive) return;
                if (nowActive)
                {
                    if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
                    if (mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
                    StopAllCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) HierarchyActiveChanged(child.m_GameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_Awoken || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            Call(mb, value ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = s_PendingDestroy.FindAll(p => p.Value <= Time.time);
            s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) DisableTree(go);
                DestroyTree(go);
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                return;
            }
            Component c = obj as Component;
            // Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
            // a Transform and logs an error instead.
            if (c is Transform) { DestroyNow(c.m_GameObject); return; }
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.m_Awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    StopAllCoroutines(mb);
                }
                c.m_Destroyed = true;
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DisableTree(GameObject go)
        {
            if (!go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DisableTree(child.m_GameObject);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    StopAllCoroutines(mb);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_All.Remove(go);
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
        }

        // ---- messages ----

        /// <summary>Calls the parameterless instance method of that name (any access, declared anywhere below MonoBehaviour), reporting what it throws.</summary>
        internal static object Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_Methods.TryGetValue(type, out cache))
            {
                cache = new Dictionary<string, MethodInfo>();
                s_Methods[type] = cache;
            }
            MethodInfo found;
            if (cache.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            cache[name] = found;
            return found;
        }

        internal static void ReportException(Exception e)
        {
            OnException?.Invoke(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == owner) StopCoroutine(co);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || !CanResume(co, endOfFrame)) continue;
                Advance(co);
            }
        }

        private static bool CanResume(Coroutine co, bool endOfFrame)
        {
            object wait = co.m_Wait;
            if (wait is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.m_WaitFrame;
            if (endOfFrame || Time.frameCount <= co.m_WaitFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= co.m_WakeTime;
            if (wait is Coroutine) return ((Coroutine)wait).m_Done;
            if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            return true;
        }

        private static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    StopCoroutine(co);
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForEndOfFrame && s_InEndOfFrame) co.m_WaitFrame = Time.frameCount + 1;
                if (y is WaitForSeconds) co.m_WakeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                if (y is CustomYieldInstruction)
                {
                    _ = ((CustomYieldInstruction)y).keepWaiting;
                }
                return;
            }
            StopCoroutine(co);
        }

        // ---- web requests (started on the thread pool, observed here) ----

        internal static void RequestStarted()
        {
            Interlocked.Increment(ref s_RequestsInFlight);
        }

        internal static void RequestFinished()
        {
            Interlocked.Decrement(ref s_RequestsInFlight);
        }

        private static void WaitForRequests(int milliseconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (Volatile.Read(ref s_RequestsInFlight) > 0 && sw.ElapsedMilliseconds < milliseconds) Thread.Sleep(1);
        }

        // ---- [RuntimeInitializeOnLoadMethod] ----

        public static void RunRuntimeInitializeOnLoadMethods()
        {
            // Unity calls these methods itself at startup, ordered by their load type; here each
            // one runs whenever this is called, in assembly and type order, so a second call runs
            // them all again.
            Assembly engine = typeof(Engine).Assembly;
            string engineName = engine.GetName().Name;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                if (asm != engine && Array.FindIndex(asm.GetReferencedAssemblies(), n => n.Name == engineName) < 0) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (Type t in types)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
                        if (!m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) continue;
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { ReportException(e.InnerException ?? e); }
                    }
                }
            }
        }
    }
}
