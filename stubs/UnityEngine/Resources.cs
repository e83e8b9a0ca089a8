// Stand-in for the Unity engine (Resources): loads from the folder EngineHost.resourcesPath and caches what it
// loads: .json/.txt as TextAsset, .asset as a ScriptableObject (JSON: "m_Script" names the class, the other
// members are its fields), .prefab as a blank placeholder GameObject kept out of the scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(EngineHost.resourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                .Select(LoadFile).FirstOrDefault(o => systemTypeInstance.IsInstanceOfType(o));
        }

        /// <summary>Every asset of that type in the folder and its subfolders.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(EngineHost.resourcesPath, path);
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(LoadFile).Where(o => systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object o)) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".json":
                case ".txt":
                    o = new TextAsset(File.ReadAllText(file));
                    break;
                case ".asset":
                    JObject json = JObject.Parse(File.ReadAllText(file));
                    string script = (string)json["m_Script"];
                    json.Remove("m_Script");
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
                    o = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(json.ToString(), o);
                    break;
                case ".prefab":
                    GameObject go = new GameObject(name);
                    EngineHost.objects.Remove(go);
                    go.m_asset = true;
                    o = go;
                    break;
                default:
                    return null;
            }
            o.name = name;
            cache[file] = o;
            return o;
        }
    }
}
