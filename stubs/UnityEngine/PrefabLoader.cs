// The engine's own part (no Unity type stands behind this file): builds a prefab from its JSON
// description under Resources/Prefabs. Format of an object (the file holds the root):
//   { "name": "X", "active": true, "position": [x,y,z], "scale": [x,y,z], "size": [w,h],
//     "components": { "TypeName": { "field": value, ... }, ... },
//     "children": [ { ...object... }, ... ] }
// A value is converted to the member's type: numbers, strings, bools, enums (name or number),
// vectors/colours as number arrays, arrays/lists as JSON arrays, objects for [Serializable] classes.
// GameObject/Transform/component members take a "/"-separated path inside the prefab ("" = root),
// or "@<Resources path>" for another prefab; asset members (Sprite...) take a Resources path; null
// leaves a reference field empty (no placeholder).
// Members no field or property answers go to the Setters (e.g. a button's "onClick", added by the UI).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class PrefabLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Sets a member that has no field or property of that name; returns true when handled.</summary>
        public delegate bool Setter(Component component, string member, JsonElement value, GameObject root);

        /// <summary>Tried in order before fields and properties.</summary>
        public static readonly List<Setter> Setters = new List<Setter>();

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Load(string json, string name)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                var sets = new List<KeyValuePair<Component, JsonElement>>();
                return Engine.BuildPrefab(() =>
                {
                    GameObject root = Make(doc.RootElement, name, null, sets);
                    foreach (var s in sets)
                    {
                        foreach (JsonProperty p in s.Value.EnumerateObject())
                        {
                            Set(s.Key, p.Name, p.Value, root);
                        }
                    }
                    return root;
                });
            }
        }

        static GameObject Make(JsonElement e, string name, Transform parent, List<KeyValuePair<Component, JsonElement>> sets)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : name);
            go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out JsonElement active))
            {
                go.m_ActiveSelf = active.GetBoolean();
            }
            if (e.TryGetProperty("position", out JsonElement pos))
            {
                go.transform.localPosition = (Vector3)Value(pos, typeof(Vector3), go);
            }
            if (e.TryGetProperty("scale", out JsonElement scale))
            {
                go.transform.localScale = (Vector3)Value(scale, typeof(Vector3), go);
            }
            if (e.TryGetProperty("size", out JsonElement size))
            {
                ((RectTransform)go.transform).sizeDelta = (Vector2)Value(size, typeof(Vector2), go);
            }
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonProperty p in comps.EnumerateObject())
                {
                    Type t = FindType(p.Name);
                    if (t == null)
                    {
                        Debug.LogError("Prefab " + name + ": no component type " + p.Name);
                        continue;
                    }
                    sets.Add(new KeyValuePair<Component, JsonElement>(go.GetComponent(t) ?? go.AddComponent(t), p.Value));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Make(child, "GameObject", go.transform, sets);
                }
            }
            return go;
        }

        /// <summary>Sets one member of a component from its JSON value (Setters, then field, then property).</summary>
        public static void Set(Component c, string member, JsonElement v, GameObject root)
        {
            foreach (Setter setter in Setters)
            {
                if (setter(c, member, v, root))
                {
                    return;
                }
            }
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    if (v.ValueKind == JsonValueKind.Null)
                    {
                        Engine.LeaveEmpty(c, member);
                    }
                    f.SetValue(c, Value(v, f.FieldType, root));
                    return;
                }
            }
            PropertyInfo p = c.GetType().GetProperty(member, Members);
            if (p != null && p.CanWrite)
            {
                p.SetValue(c, Value(v, p.PropertyType, root));
                return;
            }
            Debug.LogError("Prefab " + root.name + ": " + c.GetType().Name + " has no member " + member);
        }

        /// <summary>A JSON value as a value of the given type (see the format above).</summary>
        public static object Value(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (type == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (type.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(v.GetDouble(), type);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                float[] f = v.EnumerateArray().Select(x => (float)x.GetDouble()).Concat(new[] { 0f, 0f, 0f, 1f }).ToArray();
                return type == typeof(Vector2) ? new Vector2(f[0], f[1]) : type == typeof(Vector3) ? new Vector3(f[0], f[1], f[2]) : (object)new Color(f[0], f[1], f[2], v.GetArrayLength() > 3 ? f[3] : 1);
            }
            if (type.IsArray)
            {
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    a.SetValue(Value(items[i], type.GetElementType(), root), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(Value(item, type.GetGenericArguments()[0], root));
                }
                return list;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string path = v.GetString();
                GameObject go = path.StartsWith("@") ? Resources.Load<GameObject>(path.Substring(1)) : Find(root, path)?.gameObject;
                if (go == null)
                {
                    Debug.LogError("Prefab " + root.name + ": nothing at " + path);
                    return null;
                }
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Load(v.GetString(), type);
            }
            object o = Activator.CreateInstance(type, true);
            foreach (JsonProperty p in v.EnumerateObject())
            {
                FieldInfo f = type.GetField(p.Name, Members);
                f?.SetValue(o, Value(p.Value, f.FieldType, root));
            }
            return o;
        }

        /// <summary>The object at a "/"-separated path inside the prefab ("" or "." is the root).</summary>
        public static Transform Find(GameObject root, string path)
        {
            return path == "" || path == "." ? root.transform : root.transform.Find(path);
        }

        /// <summary>The first component of the named type in the prefab (the root first).</summary>
        public static Component FindComponent(GameObject root, string typeName)
        {
            Type t = FindType(typeName);
            return t == null ? null : root.InChildren(t, true).FirstOrDefault();
        }

        /// <summary>A component type by full or short name, among the loaded assemblies (the game's first).</summary>
        public static Type FindType(string name)
        {
            if (!s_Types.TryGetValue(name, out Type found))
            {
                try
                {
                    Assembly.Load("Game");
                }
                catch (Exception)
                {
                }
                IEnumerable<Type> all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null);
                    }
                }).Where(t => typeof(Component).IsAssignableFrom(t)).OrderBy(t => t.Assembly.GetName().Name == "Game" ? 0 : 1).ToList();
                found = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name);
                s_Types[name] = found;
            }
            return found;
        }
    }
}
