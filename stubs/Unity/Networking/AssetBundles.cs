// Stand-in of Unity's asset bundles: bundle requests, AssetBundle, AssetBundleManifest, Hash128 and the bundle cache, over the stand-in's own JSON bundle format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, 0));
        }

        /// <summary>Reads the bundle from the cache when this version is cached, else downloads it and caches it.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, 0) { hash = hash });
        }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal Hash128 hash;
        bool cacheHit;
        BundleFile file;
        AssetBundle bundle;

        public DownloadHandlerAssetBundle(string url, uint crc) { }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (!(www.downloadHandler is DownloadHandlerAssetBundle handler))
                throw new InvalidOperationException("The request's download handler is not a DownloadHandlerAssetBundle");
            return handler.bundle;
        }

        /// <summary>The cache file to read instead of downloading, or null.</summary>
        internal string CachedFile(string url)
        {
            cacheHit = hash.valid && Caching.IsVersionCached(url, hash);
            return cacheHit ? Caching.FileOf(url, hash) : null;
        }

        internal override string Receive(string url, byte[] received, bool ok)
        {
            body = received;
            if (!ok) return null;
            try { file = JsonConvert.DeserializeObject<BundleFile>(System.Text.Encoding.UTF8.GetString(received)); }
            catch (JsonException) { file = null; }
            if (file?.name == null) return "The data at " + url + " is not an asset bundle";
            if (hash.valid && !cacheHit) Caching.Store(url, hash, received);
            return null;
        }

        internal override string Complete(string url)
        {
            if (AssetBundle.loaded.Any(b => b.name == file.name))
            {
                string message = "The AssetBundle '" + url + "' can't be loaded because another AssetBundle with the same files is already loaded.";
                Debug.LogError(message);
                return message;
            }
            bundle = new AssetBundle(file);
            AssetBundle.loaded.Add(bundle);
            return null;
        }
    }

    /// <summary>A bundle file as the server stand-in serves it: {"name": ..., "assets": {name: text or null}} or, for the manifest bundle, {"name": ..., "manifest": {bundle: hash hex}}.</summary>
    internal class BundleFile
    {
        public string name { get; set; }
        public Dictionary<string, string> assets { get; set; }
        public Dictionary<string, string> manifest { get; set; }
    }
}

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly BundleFile file;
        readonly List<Object> taken = new List<Object>();

        internal AssetBundle(BundleFile file)
        {
            this.file = file;
            name = file.name;
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return loaded.ToList(); }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle bundle in loaded.ToList()) bundle.Unload(unloadAllObjects);
        }

        /// <summary>Unloads the bundle (it then compares equal to null); with true, also destroys what was loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object asset in taken) Engine.DestroyNow(asset);
            taken.Clear();
            destroyed = true;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        Object LoadAsset(string name, Type type)
        {
            if (destroyed) throw new InvalidOperationException("The AssetBundle has been unloaded");
            Object asset = Make(name, type);
            if (asset != null) taken.Add(asset);
            return asset;
        }

        /// <summary>The manifest for "AssetBundleManifest" on the manifest bundle; a text asset for a listed string; blank art or a blank prefab for a listed null; else null.</summary>
        Object Make(string name, Type type)
        {
            if (name == "AssetBundleManifest" && file.manifest != null)
                return type.IsAssignableFrom(typeof(AssetBundleManifest)) ? new AssetBundleManifest(file.manifest) { name = name } : null;
            if (file.assets == null || !file.assets.TryGetValue(name, out string text)) return null;
            if (text != null)
                return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(text) { name = name } : null;
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                EngineHost.Prefabs.TryGetValue(name, out SceneSpec spec);
                return Builder.Build(name, spec?.Root, spec?.Objects, spec?.Setup, true);
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Material) || type == typeof(AudioClip))
            {
                var blank = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                blank.name = name;
                return blank;
            }
            return null;
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string> hashes;
        internal AssetBundleManifest(Dictionary<string, string> hashes) { this.hashes = hashes; }

        public string[] GetAllAssetBundles() { return hashes.Keys.ToArray(); }
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return hashes.TryGetValue(assetBundleName, out string hex) ? Hash128.Parse(hex) : new Hash128();
        }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly ulong high, low;
        Hash128(ulong high, ulong low) { this.high = high; this.low = low; }

        /// <summary>A 128-bit hash from up to 32 hex digits; anything that is not hex gives the invalid (all zero) hash.</summary>
        internal static Hash128 Parse(string hex)
        {
            hex = (hex ?? "").Trim();
            if (hex.Length > 32) hex = hex.Substring(0, 32);
            hex = hex.PadRight(32, '0');
            if (!ulong.TryParse(hex.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong high)
                || !ulong.TryParse(hex.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong low))
                return new Hash128();
            return new Hash128(high, low);
        }

        internal bool valid { get { return high != 0 || low != 0; } }
        public override string ToString() { return high.ToString("x16") + low.ToString("x16"); }
        public bool Equals(Hash128 other) { return high == other.high && low == other.low; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return HashCode.Combine(high, low); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    /// <summary>The bundle cache: one file per bundle URL path and hash, "&lt;escaped URL path&gt;#&lt;hash hex&gt;", under the data folder's bundle-cache.</summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }

        static string Folder { get { return Path.Combine(Application.persistentDataPath, "bundle-cache"); } }

        /// <summary>A bundle is cached by its URL's path, so a server on another host or port serves the same cache.</summary>
        static string Key(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : url;
        }

        internal static string FileOf(string url, Hash128 hash) { return Path.Combine(Folder, Uri.EscapeDataString(Key(url)) + "#" + hash); }

        public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(FileOf(url, hash)); }

        internal static void Store(string url, Hash128 hash, byte[] data)
        {
            Directory.CreateDirectory(Folder);
            string file = FileOf(url, hash);
            string temp = file + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllBytes(temp, data);
            File.Move(temp, file, true);
        }

        /// <summary>Deletes the cached versions other than hash of the bundle named assetBundleName: those whose URL path is that name or ends with "/" + that name.</summary>
        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
        {
            if (!Directory.Exists(Folder)) return true;
            foreach (string path in Directory.GetFiles(Folder))
            {
                string entry = Path.GetFileName(path);
                int mark = entry.LastIndexOf('#');
                if (mark < 0 || entry.EndsWith(".tmp")) continue;
                string key = Uri.UnescapeDataString(entry.Substring(0, mark));
                bool sameBundle = key == assetBundleName || key.EndsWith("/" + assetBundleName);
                if (sameBundle && entry.Substring(mark + 1) != hash.ToString()) File.Delete(path);
            }
            return true;
        }
    }
}
