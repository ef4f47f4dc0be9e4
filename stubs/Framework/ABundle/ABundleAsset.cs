// Stands in for the author's ABundle asset-bundle loader: serves assets from the assets folder (TextAssets from files, blank placeholders for the rest).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ABundle
{
    public enum ABundleStateEnum
    {
        Succeed,
        Fail,
    }

    /// <summary>
    /// Loads by path under the assets folder: env var GAME_ASSETS, else the nearest folder named
    /// "assets" walking up from the program's base directory. A TextAsset is read from the file
    /// (path as given, or with .bytes/.json/.txt appended); anything else is a blank placeholder
    /// named after the path. Loaded objects are shared per path and reference counted; the last
    /// AssetObject.UnLoad destroys the object.
    /// </summary>
    public class ABundleAsset
    {
        internal class Entry
        {
            public string key;
            public UnityEngine.Object asset;
            public int refCount;
        }

        static readonly string[] textExtensions = { "", ".bytes", ".json", ".txt" };
        static readonly Dictionary<string, Entry> loaded = new Dictionary<string, Entry>();
        // Inactive, kept across scenes: holds placeholder prefabs out of Find and the frame loop, as
        // bundle assets are in Unity. Instantiated copies are active.
        static GameObject prefabRoot;

        public string rootPath { get; private set; }

        /// <summary>Reports synchronously: Succeed when the assets folder is found, else Fail. The flag is not used here.</summary>
        public void Initialize(bool isSimulate, Action<ABundleStateEnum, string, float> callback)
        {
            rootPath = FindAssetsRoot();
            if (rootPath == null)
            {
                callback?.Invoke(ABundleStateEnum.Fail, "assets folder not found", 0f);
                return;
            }
            callback?.Invoke(ABundleStateEnum.Succeed, rootPath, 1f);
        }

        public AssetObject LoadAsset(string packPath, string assetName, Type type)
        {
            return LoadAsset(packPath.TrimEnd('/') + "/" + assetName, type);
        }

        /// <summary>Null only when a TextAsset's file does not exist.</summary>
        public AssetObject LoadAsset(string fullPath, Type type)
        {
            if (rootPath == null)
            {
                rootPath = FindAssetsRoot();
            }
            bool isText = typeof(TextAsset).IsAssignableFrom(type);
            bool isPrefab = type == typeof(UnityEngine.Object) || type == typeof(GameObject);
            string key = (isText ? "text:" : isPrefab ? "prefab:" : type.FullName + ":") + fullPath;
            lock (loaded)
            {
                if (!loaded.TryGetValue(key, out Entry entry) || entry.asset == null)
                {
                    UnityEngine.Object asset = isText ? ReadText(fullPath) : isPrefab ? CreatePrefab(fullPath) : CreateBlank(fullPath, type);
                    if (asset == null)
                    {
                        return null;
                    }
                    entry = new Entry { key = key, asset = asset };
                    loaded[key] = entry;
                }
                entry.refCount++;
                return new AssetObject(entry);
            }
        }

        internal static void Release(Entry entry)
        {
            lock (loaded)
            {
                if (--entry.refCount > 0)
                {
                    return;
                }
                if (loaded.TryGetValue(entry.key, out Entry current) && current == entry)
                {
                    loaded.Remove(entry.key);
                }
            }
            if (entry.asset != null)
            {
                UnityEngine.Object.Destroy(entry.asset);
            }
        }

        TextAsset ReadText(string path)
        {
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(rootPath ?? "", path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = AssetName(path) };
                }
            }
            return null;
        }

        static GameObject CreatePrefab(string path)
        {
            if (prefabRoot == null)
            {
                prefabRoot = new GameObject("ABundleAssets");
                UnityEngine.Object.DontDestroyOnLoad(prefabRoot);
                prefabRoot.SetActive(false);
            }
            GameObject go = new GameObject(AssetName(path)) { placeholder = true };
            go.transform.SetParent(prefabRoot.transform, false);
            return go;
        }

        /// <summary>SpriteAtlas, RuntimeAnimatorController and other asset types: a new empty instance.</summary>
        static UnityEngine.Object CreateBlank(string path, Type type)
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = AssetName(path);
            return asset;
        }

        static string AssetName(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        static string FindAssetsRoot()
        {
            string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
            if (!string.IsNullOrEmpty(env))
            {
                return Directory.Exists(env) ? Path.GetFullPath(env) : null;
            }
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (dir.Name == "assets")
                {
                    return dir.FullName;
                }
                string candidate = Path.Combine(dir.FullName, "assets");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }

    /// <summary>One reference to a loaded asset; UnLoad releases it (once).</summary>
    public class AssetObject
    {
        public UnityEngine.Object asset;
        ABundleAsset.Entry entry;

        internal AssetObject(ABundleAsset.Entry entry)
        {
            this.entry = entry;
            asset = entry.asset;
        }

        public void UnLoad()
        {
            if (entry == null)
            {
                return;
            }
            ABundleAsset.Release(entry);
            entry = null;
            asset = null;
        }
    }
}
