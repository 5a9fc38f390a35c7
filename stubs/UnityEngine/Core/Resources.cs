// Stand-in of UnityEngine.Resources. Only what the game ships under its Resources folder is found:
//   <path>.prefab  a view, as plain JSON (see PrefabReader); Load returns the prefab asset to Instantiate;
//   <path>.asset   a ScriptableObject, the same JSON for one object;
//   <path>.txt / .json / .bytes / .xml / .csv  a TextAsset.
// Art (textures, sounds, materials, fonts and atlases, ...) is not shipped: asked for by its type it is a blank placeholder.
// The folder is UNITY_RESOURCES_PATH, by default Resources beside the running program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed partial class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            Object asset = LoadFile(path.Replace('\\', '/').Trim('/'));
            if ((object)asset != null)
            {
                GameObject go = asset as GameObject;
                if ((object)go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            // Unity returns null when no asset is at the path. This stub instead creates a new
            // blank object of the asked art type at each call, named after the last part of the
            // path.
            if (IsArt(type))
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = Path.GetFileName(path);
                return blank;
            }
            if (IsPluginArt(type))
            {
                string key = path + "|" + type.FullName;
                Object cached;
                if (s_Cache.TryGetValue(key, out cached) && !cached.m_Destroyed) return cached;
                GameObject holder = new GameObject(Path.GetFileName(path), true);
                Component blank = Lifecycle.Attach(holder, type);
                s_Cache[key] = blank;
                return blank;
            }
            return null;
        }

        static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
                && type != typeof(TextAsset) && !type.IsAbstract;
        }

        /// <summary>A component of a stand-in package (an NGUI font or atlas) is art too: blank when asked for by its type.</summary>
        static bool IsPluginArt(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Assembly.GetName().Name == "Plugins";
        }

        static Object LoadFile(string path)
        {
            Object cached;
            if (s_Cache.TryGetValue(path, out cached) && (object)cached != null && !cached.m_Destroyed) return cached;
            string basePath = Path.Combine(Root, path);
            Object loaded = null;
            if (File.Exists(basePath + ".prefab")) loaded = PrefabReader.ReadPrefab(basePath + ".prefab");
            else if (File.Exists(basePath + ".asset")) loaded = PrefabReader.ReadAsset(basePath + ".asset");
            else
            {
                foreach (string ext in TextExtensions)
                {
                    if (!File.Exists(basePath + ext)) continue;
                    TextAsset text = new TextAsset();
                    text.m_Bytes = File.ReadAllBytes(basePath + ext);
                    text.m_Text = System.Text.Encoding.UTF8.GetString(text.m_Bytes);
                    text.name = Path.GetFileName(path);
                    loaded = text;
                    break;
                }
            }
            if ((object)loaded != null) s_Cache[path] = loaded;
            return loaded;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Root, path ?? "");
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                {
                    Object o = Load(Path.Combine(path ?? "", Path.GetFileNameWithoutExtension(file)), systemTypeInstance);
                    if ((object)o != null && !found.Contains(o)) found.Add(o);
                }
            return found.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = Object.Loaded(type);
            Array typed = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
            return (Object[])typed;
        }

        /// <summary>
        /// This stub does nothing, unlike Unity, which frees the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// This stub unloads nothing and hands back an operation that is already done, unlike
        /// Unity, where the unload runs asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_IsDone = true;
            return op;
        }
    }
}
