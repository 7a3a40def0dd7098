// Stand-in for Unity's Resources: serves the files of the Resources/ folder next to the program.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The Resources folder; the host may point it elsewhere.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes" };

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
            }
            return null;
        }
    }
}
