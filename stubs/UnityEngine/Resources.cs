// Stand-in for Unity's Resources: serves the Resources/ folder next to the program. Prefabs come from
// JSON descriptions (PrefabLoader.cs), text assets from .json/.txt/.bytes files; other art (Sprite,
// Texture, AudioClip, Material...) is a blank asset named after its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The Resources folder; the host may point it elsewhere.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes" };
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(path);
                if (prefab != null)
                {
                    return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
                }
                if (type != typeof(Object))
                {
                    // Unity's Resources.Load returns null quietly when nothing is found. This stub
                    // also logs an error, here and for a missing text asset below.
                    Debug.LogError("Resources.Load: no prefab at '" + path + "'");
                    return null;
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in s_TextExtensions)
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file))
                    {
                        var asset = ext == ".bytes" ? new TextAsset(File.ReadAllBytes(file)) : new TextAsset(File.ReadAllText(file));
                        asset.name = Path.GetFileName(path);
                        return asset;
                    }
                }
                Debug.LogError("Resources.Load: nothing at '" + path + "'");
                return null;
            }
            // Any path gives null for an art type that is abstract or has no parameterless
            // constructor, where Unity would return the stored asset of that type.
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null && type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            if (!s_Assets.TryGetValue((path, type), out Object art))
            {
                art = (Object)Activator.CreateInstance(type, true);
                art.name = path;
                s_Assets[(path, type)] = art;
            }
            return art;
        }

        /// <summary>The prefab for a load path: Resources/&lt;path&gt;.json for paths under Prefabs/,
        /// else Resources/Prefabs/&lt;path&gt;.json. Built once; the loaded prefab never runs.</summary>
        static GameObject LoadPrefab(string path)
        {
            if (!s_Prefabs.TryGetValue(path, out GameObject prefab))
            {
                string file = Path.Combine(Root, (path.StartsWith("Prefabs/") ? path : "Prefabs/" + path) + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                prefab = PrefabLoader.Load(File.ReadAllText(file), Path.GetFileName(path));
                s_Prefabs[path] = prefab;
            }
            return prefab;
        }
    }
}
