// Engine stand-in: UnityEngine.AssetBundle, Resources and WWW, reading assets/ (a bundle named
// x.unity3d is the folder assets/x; Resources is assets/Resources). A web address on this machine
// (127.0.0.1, localhost) or file:// reads the file of that path under assets/; other hosts are
// unreachable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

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

        public static AssetBundle LoadFromFile(string path)
        {
            return Open(path);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.m_Bundle = Open(path);
            return request;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return Open(Encoding.UTF8.GetString(binary).Trim());
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.m_Bundle = LoadFromMemory(binary);
            return request;
        }

        public bool isStreamedSceneAssetBundle
        {
            get { return name.StartsWith("scene", StringComparison.OrdinalIgnoreCase); }
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            return Assets.Load(m_Folder, name, type);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.m_Asset = LoadAsset(name, type);
            return request;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name)
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public Object[] LoadAllAssets()
        {
            return LoadAllAssets(typeof(Object));
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string n in Assets.AssetNames(m_Folder))
            {
                Object asset = LoadAsset(n, type);
                if (asset != null)
                    list.Add(asset);
            }
            return list.ToArray();
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.m_All = LoadAllAssets();
            return request;
        }

        public string[] GetAllAssetNames()
        {
            return new List<string>(Assets.AssetNames(m_Folder)).ToArray();
        }

        public string[] GetAllScenePaths()
        {
            return new string[0];
        }

        public bool Contains(string name)
        {
            return Assets.FindFile(m_Folder, name) != null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(name);
            m_Destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in new List<AssetBundle>(s_Loaded.Values))
                bundle.Unload(unloadAllObjects);
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        internal Object[] m_All;

        public Object asset
        {
            get { return m_Asset; }
        }

        public Object[] allAssets
        {
            get { return m_All ?? (m_Asset != null ? new Object[] { m_Asset } : new Object[0]); }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;

        public AssetBundle assetBundle
        {
            get { return m_Bundle; }
        }
    }

    /// <summary>A manifest is a text asset: one bundle a line, its name and then its hash.</summary>
    public class AssetBundleManifest : Object
    {
        internal string[] m_Bundles = new string[0];
        internal Dictionary<string, string> m_Hashes = new Dictionary<string, string>();

        internal static AssetBundleManifest Parse(string text)
        {
            AssetBundleManifest manifest = new AssetBundleManifest();
            List<string> names = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                    continue;
                names.Add(parts[0]);
                manifest.m_Hashes[parts[0]] = parts.Length > 1 ? parts[1] : "0";
            }
            manifest.m_Bundles = names.ToArray();
            return manifest;
        }

        public string[] GetAllAssetBundles()
        {
            return m_Bundles;
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return new string[0];
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return new string[0];
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            return new string[0];
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            string hash;
            return Hash128.Parse(m_Hashes.TryGetValue(assetBundleName, out hash) ? hash : "0");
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
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Assets.Load(Path.Combine(Assets.Root, "Resources"), path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_Asset = Load(path, type);
            return request;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string folder = Path.Combine(Assets.Root, "Resources", path);
            foreach (string n in Assets.AssetNames(folder))
            {
                T asset = Assets.Load(folder, n, typeof(T)) as T;
                if (asset != null)
                    list.Add(asset);
            }
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_Url;
        private byte[] m_Bytes;
        internal string m_Error;
        private AssetBundle m_Bundle;
        private readonly int m_ReadyFrame;

        public WWW(string url)
        {
            m_Url = url;
            m_ReadyFrame = Time.frameCount + 1;
            Fetch();
        }

        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public WWW(string url, byte[] postData) : this(url)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url)
        {
        }

        private static WWW Cached(string url, string version)
        {
            WWW www = new WWW(url);
            if (www.m_Error == null)
                File.WriteAllText(Caching.Marker(url, version), url);
            return www;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return Cached(url, version.ToString());
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return Cached(url, version.ToString());
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return Cached(url, hash.ToString());
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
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
            {
                m_Bundle = AssetBundle.Open(Path.GetFileName(file));
                m_Bytes = Encoding.UTF8.GetBytes(Path.GetFileName(file));
                return;
            }
            m_Bytes = File.ReadAllBytes(file);
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public bool isDone
        {
            get { return Time.frameCount >= m_ReadyFrame || Time.frameCount < m_ReadyFrame - 1; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string url
        {
            get { return m_Url; }
        }

        public string error
        {
            get { return m_Error; }
        }

        public byte[] bytes
        {
            get { return m_Bytes ?? new byte[0]; }
        }

        public string text
        {
            get { return m_Bytes == null ? string.Empty : Encoding.UTF8.GetString(m_Bytes); }
        }

        public int bytesDownloaded
        {
            get { return m_Bytes == null ? 0 : m_Bytes.Length; }
        }

        public AssetBundle assetBundle
        {
            get { return m_Bundle; }
        }

        public Texture2D texture
        {
            get { return new Texture2D(4, 4); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return new Dictionary<string, string>(); }
        }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s);
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            m_Fields[fieldName] = value;
        }

        public void AddField(string fieldName, int i)
        {
            m_Fields[fieldName] = i.ToString();
        }

        public void AddBinaryData(string fieldName, byte[] contents)
        {
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string>(); }
        }

        public byte[] data
        {
            get { return new byte[0]; }
        }
    }
}
