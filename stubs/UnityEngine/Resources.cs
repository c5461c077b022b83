// Stand-in for UnityEngine.Resources (no Unity here). A "Prefab/..." path with a placeholder file
// in Resources/ (copied from src/Resources) builds that prefab; any other path gives a blank asset
// of the asked type named after the path's last part. Assets are never in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            // An untyped load is treated as a GameObject load, so a path with no prefab file gives
            // a blank GameObject, whereas Unity's untyped Load looks for an asset of any type and
            // gives null when nothing is at the path.
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            // The cache is keyed by path alone, so a path first loaded as one type and then asked
            // for as another hits this cast and throws InvalidCastException, whereas Unity gives
            // null when the asset at the path is not of the asked type.
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            if (File.Exists(file))
            {
                // A prefab file is read as a GameObject whatever type was asked for.
                asset = PrefabReader.Read(file);
            }
            else if (type == typeof(GameObject))
            {
                asset = new GameObject(assetName, false);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = assetName;
            }
            cache[path] = asset;
            return asset;
        }
    }

    /// <summary>
    /// Reads a placeholder prefab: one node a line, indented two spaces a level, with tag=, layer=,
    /// active=, pos=, rot=, scale=; a line "+Type field=value ..." adds a component to the node above.
    /// </summary>
    static class PrefabReader
    {
        public static GameObject Read(string file)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            var pending = new List<(Component, MemberInfo, string)>();
            foreach (string rawLine in File.ReadAllLines(file))
            {
                string line = rawLine.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] tokens = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (tokens[0].StartsWith("+"))
                {
                    GameObject owner = stack[depth];
                    Type type = FindType(tokens[0].Substring(1));
                    Component component = type == typeof(Transform) ? owner.transform : owner.AddComponent(type);
                    foreach (string token in tokens.Skip(1))
                    {
                        int eq = token.IndexOf('=');
                        string key = token.Substring(0, eq);
                        MemberInfo member = (MemberInfo)type.GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            ?? type.GetProperty(key, BindingFlags.Instance | BindingFlags.Public)
                            ?? throw new InvalidDataException(file + ": " + type.Name + " has no " + key);
                        pending.Add((component, member, token.Substring(eq + 1)));
                    }
                    continue;
                }
                var go = new GameObject(tokens[0], false);
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth > 0)
                {
                    go.transform.SetParent(stack[depth - 1].transform, false);
                }
                else
                {
                    root = go;
                }
                stack.Add(go);
                foreach (string token in tokens.Skip(1))
                {
                    int eq = token.IndexOf('=');
                    string key = token.Substring(0, eq), value = token.Substring(eq + 1);
                    switch (key)
                    {
                        case "tag": go.tag = value; break;
                        case "layer": go.layer = int.Parse(value); break;
                        case "active": go.activeSelf = bool.Parse(value); break;
                        case "pos": go.transform.localPosition = ParseVector(value); break;
                        case "rot": go.transform.localEulerAngles = ParseVector(value); break;
                        case "scale": go.transform.localScale = ParseVector(value); break;
                        default: throw new InvalidDataException(file + ": unknown node attribute " + key);
                    }
                }
            }
            // Values are set once the whole tree stands, so paths may point at later nodes.
            foreach (var (component, member, value) in pending)
            {
                if (member is FieldInfo field)
                {
                    field.SetValue(component, Parse(value, field.FieldType, root));
                }
                else
                {
                    ((PropertyInfo)member).SetValue(component, Parse(value, ((PropertyInfo)member).PropertyType, root));
                }
            }
            return root;
        }

        static Type FindType(string name)
        {
            foreach (Type type in typeof(PrefabReader).Assembly.GetTypes())
            {
                if (type.Name == name && typeof(Component).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            throw new InvalidDataException("no component type " + name);
        }

        static float ParseFloat(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static Vector3 ParseVector(string s)
        {
            string[] parts = s.Split(',');
            return new Vector3(ParseFloat(parts[0]), ParseFloat(parts[1]), ParseFloat(parts[2]));
        }

        static object Parse(string value, Type type, GameObject root)
        {
            if (value.StartsWith("@"))
            {
                return Resources.Load(value.Substring(1));
            }
            if (type == typeof(float)) return ParseFloat(value);
            if (type == typeof(int)) return int.Parse(value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(string)) return value;
            if (type == typeof(Vector3)) return ParseVector(value);
            if (type == typeof(LayerMask)) return (LayerMask)int.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(AnimationCurve))
            {
                return new AnimationCurve(value.Split(';').Select(key => key.Split(':'))
                    .Select(tv => new Keyframe(ParseFloat(tv[0]), ParseFloat(tv[1]))).ToArray());
            }
            if (type.IsArray)
            {
                string[] items = value.Split(',');
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Parse(items[i], type.GetElementType(), root), i);
                }
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (string item in value.Split(','))
                {
                    list.Add(Parse(item, type.GetGenericArguments()[0], root));
                }
                return list;
            }
            Transform node = value == "." ? root.transform : root.transform.Find(value)
                ?? throw new InvalidDataException("no node " + value + " in prefab " + root.name);
            if (type == typeof(GameObject)) return node.gameObject;
            if (type == typeof(Transform)) return node;
            return node.gameObject.components.First(component => type.IsInstanceOfType(component));
        }
    }
}
