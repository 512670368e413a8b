// Stand-in for Unity's UnityEngine.Resources and TextAsset: text assets (.csv .txt .json .bytes) read from the project's Resources/ folder; prefabs and other assets don't exist and load as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            m_Bytes = bytes;
        }

        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        private static readonly string[] s_Extensions = { ".csv", ".txt", ".json", ".bytes" };

        /// <summary>UNITY_RESOURCES_PATH, else the "Resources" folder beside Game.csproj found above the current or the program's folder.</summary>
        private static string Folder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                // Unity merges every folder named Resources in its project into one set of assets.
                // This stub reads only the first Resources folder it finds, one that sits beside a
                // Game.csproj while walking up from the current folder and then from the program's
                // folder.
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string candidate = Path.Combine(d.FullName, "Resources");
                        if (File.Exists(Path.Combine(d.FullName, "Game.csproj")) && Directory.Exists(candidate)) return candidate;
                    }
                }
                return null;
            }
        }

        public static Object Load(string path)
        {
            string folder = Folder;
            if (folder == null) return null;
            foreach (string ext in s_Extensions)
            {
                string file = Path.Combine(folder, path + ext);
                if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object[] LoadAll(string path)
        {
            List<Object> result = new List<Object>();
            string folder = Folder;
            if (folder == null) return result.ToArray();
            string dir = Path.Combine(folder, path);
            if (!Directory.Exists(dir)) return result.ToArray();
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                if (Array.IndexOf(s_Extensions, Path.GetExtension(file)) >= 0)
                    result.Add(new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
            return result.ToArray();
        }
    }
}
