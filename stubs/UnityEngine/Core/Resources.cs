// Stand-in for the Unity engine's Resources folder (UnityEngine.Resources, TextAsset): a TextAsset is the file under
// Host.ResourcesPath whatever its extension (null when there is none); the art is not in the project, so any other
// asset is a blank placeholder named after its path, the same one each time, unless the host has put prefab content
// at that path (Host.RegisterResource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null) return (T)asset;
            asset = typeof(T) == typeof(TextAsset) ? LoadText(path) : Blank(typeof(T), path);
            if (asset != null) loaded[key] = asset;
            return (T)asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return new T[] { (T)Blank(typeof(T), path) };
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static TextAsset LoadText(string path)
        {
            string full = Path.Combine(Host.ResourcesPath, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full))
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileName(full);
                    return asset;
                }
            return null;
        }

        static Object Blank(Type type, string path)
        {
            string name = path.TrimEnd('/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            if (type == typeof(GameObject)) return Engine.NewAsset(name);
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static void Register(string path, Object asset) { loaded[asset.GetType().FullName + ":" + path] = asset; }
    }
}
