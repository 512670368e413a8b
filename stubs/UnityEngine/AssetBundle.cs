// Stand-in for Unity's UnityEngine.AssetBundle, AssetBundleManifest and Hash128: a bundle holds its downloaded bytes and no loadable assets, except the
// manifest bundle: when its bytes are JSON {"<bundle name>": {"hash": "<32 hex digits>", "dependencies": ["<bundle name>", ...]}, ...},
// LoadAsset<AssetBundleManifest>("AssetBundleManifest") reads it.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly ulong m_Hi;
        private readonly ulong m_Lo;

        private Hash128(ulong hi, ulong lo)
        {
            m_Hi = hi;
            m_Lo = lo;
        }

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").Trim().PadRight(32, '0');
            ulong hi, lo;
            if (!ulong.TryParse(s.Substring(0, 16), System.Globalization.NumberStyles.HexNumber, null, out hi)) hi = 0;
            if (!ulong.TryParse(s.Substring(16, 16), System.Globalization.NumberStyles.HexNumber, null, out lo)) lo = 0;
            return new Hash128(hi, lo);
        }

        public override string ToString() { return m_Hi.ToString("x16") + m_Lo.ToString("x16"); }
        public bool Equals(Hash128 other) { return m_Hi == other.m_Hi && m_Lo == other.m_Lo; }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return m_Hi.GetHashCode() ^ m_Lo.GetHashCode(); }
    }

    public class AssetBundle : Object
    {
        private readonly byte[] m_Bytes;

        internal AssetBundle(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            // Only the manifest is ever returned; every other name or type gives null, whereas
            // Unity's LoadAsset returns the asset of that name stored in the bundle.
            if (typeof(T) == typeof(AssetBundleManifest) && name == "AssetBundleManifest") return AssetBundleManifest.Read(m_Bytes) as T;
            return null;
        }

        /// <summary>
        /// The argument is ignored and nothing is released; in Unity, passing true also destroys
        /// every asset loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Destroyed = true;
        }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, KeyValuePair<Hash128, string[]>> m_Bundles = new Dictionary<string, KeyValuePair<Hash128, string[]>>();
        private readonly List<string> m_Names = new List<string>();

        internal static AssetBundleManifest Read(byte[] bytes)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF')))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
                    AssetBundleManifest m = new AssetBundleManifest();
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        Hash128 hash = default(Hash128);
                        List<string> deps = new List<string>();
                        JsonElement e;
                        if (p.Value.TryGetProperty("hash", out e)) hash = Hash128.Parse(e.GetString());
                        if (p.Value.TryGetProperty("dependencies", out e))
                            foreach (JsonElement d in e.EnumerateArray()) deps.Add(d.GetString());
                        m.m_Names.Add(p.Name);
                        m.m_Bundles[p.Name] = new KeyValuePair<Hash128, string[]>(hash, deps.ToArray());
                    }
                    return m;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string[] GetAllAssetBundles() { return m_Names.ToArray(); }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            KeyValuePair<Hash128, string[]> b;
            return m_Bundles.TryGetValue(assetBundleName, out b) ? b.Key : default(Hash128);
        }

        /// <summary>
        /// Only the dependencies listed for the bundle in the JSON are returned; Unity's
        /// GetAllDependencies also includes indirect ones (dependencies of dependencies).
        /// </summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            KeyValuePair<Hash128, string[]> b;
            return m_Bundles.TryGetValue(assetBundleName, out b) ? (string[])b.Value.Clone() : new string[0];
        }
    }
}
