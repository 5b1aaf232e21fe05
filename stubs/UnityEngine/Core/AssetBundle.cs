// Engine stand-in: UnityEngine.AssetBundle, Resources and WWW, reading assets/ (a bundle named
// x.unity3d is the folder assets/x; Resources is assets/Resources). A web address on this machine
// (127.0.0.1, localhost) or file:// reads the file of that path under assets/; other hosts are
// unreachable.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);
        internal string m_Folder;

        internal static AssetBundle Open(string bundleName)
        {
            string key = Path.GetFileName(bundleName.Replace('\\', '/'));
            AssetBundle bundle;
            if (s_Loaded.TryGetValue(key, out bundle) && bundle)
                return bundle;
            string folder = Assets.BundleFolder(key);
            if (!Directory.Exists(folder))
            {
                Debug.LogError("Unable to open archive file: " + bundleName);
                return null;
            }
            bundle = new AssetBundle();
            bundle.name = key;
            bundle.m_Folder = folder;
            s_Loaded[key] = bundle;
            return bundle;
        }

        public Object LoadAsset(string name, Type type)
        {
            return Assets.Load(m_Folder, name, type);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }
    }

    /// <summary>A manifest is a text asset: one bundle a line, its name and then its hash.</summary>
    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string> m_Hashes = new Dictionary<string, string>();
        internal Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();

        internal static AssetBundleManifest Parse(string text)
        {
            AssetBundleManifest manifest = new AssetBundleManifest();
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                    continue;
                manifest.m_Hashes[parts[0]] = parts.Length > 1 ? parts[1] : "0";
                manifest.m_Dependencies[parts[0]] = parts.Length > 2 ? parts[2..] : new string[0];
            }
            return manifest;
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            string hash;
            return Hash128.Parse(m_Hashes.TryGetValue(assetBundleName, out hash) ? hash : "0");
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] dependencies;
            return m_Dependencies.TryGetValue(assetBundleName, out dependencies) ? dependencies : new string[0];
        }
    }

    public struct Hash128
    {
        private readonly uint m_U0;
        private readonly uint m_U1;
        private readonly uint m_U2;
        private readonly uint m_U3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_U0 = u32_0;
            m_U1 = u32_1;
            m_U2 = u32_2;
            m_U3 = u32_3;
        }

        public override string ToString()
        {
            return m_U0.ToString("x8") + m_U1.ToString("x8") + m_U2.ToString("x8") + m_U3.ToString("x8");
        }

        public static Hash128 Parse(string hashString)
        {
            uint[] parts = new uint[4];
            string hex = hashString.PadLeft(32, '0');
            for (int i = 0; i < 4; i++)
                uint.TryParse(hex.Substring(hex.Length - 32 + i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out parts[i]);
            return new Hash128(parts[0], parts[1], parts[2], parts[3]);
        }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            return Assets.Load(Path.Combine(Assets.Root, "Resources"), path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_Url;
        internal string m_Error;
        private AssetBundle m_Bundle;
        private readonly int m_ReadyFrame;

        public WWW(string url)
        {
            m_Url = url;
            m_ReadyFrame = Time.frameCount + 1;
            Fetch();
        }

        private static WWW Cached(string url, string version)
        {
            WWW www = new WWW(url);
            if (www.m_Error == null)
                File.WriteAllText(Caching.Marker(url, version), url);
            return www;
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return Cached(url, hash.ToString());
        }

        /// <summary>The file or bundle folder under assets/ that a loopback or file address names,
        /// matched from its last path segments; null where the host is not this machine.</summary>
        internal static string LocalFile(string url, out string error)
        {
            error = null;
            string path;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                if (uri.IsFile)
                {
                    path = uri.LocalPath;
                    if (File.Exists(path) || Directory.Exists(path))
                        return path;
                }
                else if (!uri.IsLoopback)
                {
                    error = "Could not resolve host: " + uri.Host;
                    return null;
                }
                path = Uri.UnescapeDataString(uri.AbsolutePath);
            }
            else
            {
                path = url;
            }
            string[] parts = path.Trim('/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                string candidate = Path.Combine(Assets.Root, string.Join("/", parts, i, parts.Length - i));
                if (File.Exists(candidate))
                    return candidate;
                if (Directory.Exists(Assets.BundleFolder(candidate)))
                    return candidate;
            }
            error = "404 Not Found: " + url;
            return null;
        }

        private void Fetch()
        {
            string error;
            string file = LocalFile(m_Url, out error);
            if (file == null)
            {
                m_Error = error;
                return;
            }
            if (!File.Exists(file))
                m_Bundle = AssetBundle.Open(Path.GetFileName(file));
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return Time.frameCount >= m_ReadyFrame || Time.frameCount < m_ReadyFrame - 1; }
        }

        public string url
        {
            get { return m_Url; }
        }

        public string error
        {
            get { return m_Error; }
        }

        public AssetBundle assetBundle
        {
            get { return m_Bundle; }
        }

        public void Dispose()
        {
        }
    }
}
