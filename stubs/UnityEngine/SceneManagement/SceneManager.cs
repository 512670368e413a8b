// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and UnityEngine.AsyncOperation: scenes are builders registered by the host or a test (SceneManager.Register); loading one destroys the objects not kept by DontDestroyOnLoad and runs its builder at the end of the frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;

        public bool isDone { get { return IsDone(); } }

        internal virtual bool IsDone() { return m_Done; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int buildIndex { get { SceneManager.Loaded info = SceneManager.Info(m_Handle); return info == null ? -1 : info.buildIndex; } }

        public GameObject[] GetRootGameObjects()
        {
            // Unity throws an ArgumentException when the scene is not loaded. Here no such check
            // is made: the roots whose scene handle matches are returned, which for an unloaded or
            // invalid scene is usually an empty array.
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects())
                if (go.transform.m_Parent == null && go.scene.m_Handle == m_Handle) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class Loaded
        {
            public int handle;
            public int buildIndex;
            public string name;
        }

        private sealed class Entry
        {
            public int index;
            public string name;
            public Action build;
        }

        internal const int DontDestroyOnLoadHandle = -1;

        private static readonly List<Entry> s_Registry = new List<Entry>();
        private static readonly List<Loaded> s_Loaded = new List<Loaded>();
        private static readonly List<KeyValuePair<Entry, LoadSceneMode>> s_Pending = new List<KeyValuePair<Entry, LoadSceneMode>>();
        private static readonly List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
        private static int s_NextHandle = 1;
        private static int s_Active;
        private static int s_Building;

        public static event Action<Scene> sceneUnloaded;

        /// <summary>For the host and tests: scene buildIndex `index` named `name` (a name or a path) is made by `build`.</summary>
        public static void Register(int index, string name, Action build)
        {
            s_Registry.RemoveAll(e => e.index == index);
            s_Registry.Add(new Entry { index = index, name = name, build = build });
        }

        internal static int ActiveHandle
        {
            get
            {
                if (s_Building != 0) return s_Building;
                if (s_Active == 0)
                {
                    Entry first = s_Registry.Find(e => e.index == 0);
                    s_Active = NewScene(0, first == null ? "" : SceneName(first.name));
                }
                return s_Active;
            }
        }

        internal static Loaded Info(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return new Loaded { handle = handle, buildIndex = -1, name = "DontDestroyOnLoad" };
            return s_Loaded.Find(l => l.handle == handle);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveHandle);
        }

        public static Scene GetSceneByName(string name)
        {
            Loaded l = s_Loaded.FindLast(x => x.name == name || x.name == SceneName(name));
            return new Scene(l == null ? 0 : l.handle);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Queue(s_Registry.Find(e => e.index == sceneBuildIndex), sceneBuildIndex.ToString(), LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(Find(sceneName), sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Queue(Find(sceneName), sceneName, mode)) return null;
            AsyncOperation op = new AsyncOperation();
            s_PendingOps.Add(op);
            return op;
        }

        private static Entry Find(string sceneName)
        {
            Entry e = s_Registry.Find(x => x.name == sceneName);
            return e ?? s_Registry.Find(x => SceneName(x.name) == SceneName(sceneName));
        }

        private static string SceneName(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        private static bool Queue(Entry entry, string what, LoadSceneMode mode)
        {
            if (entry == null)
            {
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            s_Pending.Add(new KeyValuePair<Entry, LoadSceneMode>(entry, mode));
            return true;
        }

        /// <summary>Called by the frame driver at the end of a frame: runs the loads asked for.</summary>
        internal static void RunPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                KeyValuePair<Entry, LoadSceneMode> p = s_Pending[0];
                s_Pending.RemoveAt(0);
                Load(p.Key, p.Value);
            }
            // Every asynchronous load finishes at the end of the frame it was asked in, so isDone
            // becomes true on the next check. In Unity such a load may take several frames.
            foreach (AsyncOperation op in s_PendingOps) op.m_Done = true;
            s_PendingOps.Clear();
        }

        private static void Load(Entry entry, LoadSceneMode mode)
        {
            int handle = NewScene(entry.index, SceneName(entry.name));
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.AllGameObjects())
                    if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) Object.DestroyImmediate(go);
                foreach (Loaded old in s_Loaded.ToArray())
                {
                    if (old.handle == handle) continue;
                    s_Loaded.Remove(old);
                    if (sceneUnloaded != null) sceneUnloaded(new Scene(old.handle));
                }
                s_Active = handle;
            }
            s_Building = handle;
            try
            {
                entry.build();
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
            finally
            {
                s_Building = 0;
            }
        }

        private static int NewScene(int buildIndex, string name)
        {
            Loaded l = new Loaded { handle = s_NextHandle++, buildIndex = buildIndex, name = name };
            s_Loaded.Add(l);
            return l.handle;
        }

        internal static void Reset()
        {
            s_Registry.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_PendingOps.Clear();
            s_Active = 0;
            s_Building = 0;
        }
    }
}
