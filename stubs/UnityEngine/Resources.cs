// Stand-in for UnityEngine.Resources, AssetBundle and the asset types (TextAsset, Sprite, AudioClip, Material, Shader,
// ScriptableObject, SpriteAtlas). Resources.Load reads the Resources/ folder (GAME_RESOURCES_PATH, or the nearest
// "Resources" folder above the program); an asset bundle is a folder. Text is read from files; a GameObject is built
// from its prefab file (see Prefab.cs); sprites and sounds are blank placeholders.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { public float length { get; set; } = 1f; }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        static string root;

        public static string RootPath
        {
            get
            {
                if (root == null)
                {
                    root = Environment.GetEnvironmentVariable("GAME_RESOURCES_PATH");
                    if (string.IsNullOrEmpty(root)) root = AssetFiles.FindUp("Resources");
                }
                return root;
            }
            set { root = value; }
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // RootPath may list several folders (separated as in PATH); the first that holds the asset gives it.
        public static Object Load(string path, Type type)
        {
            if (RootPath == null) return null;
            foreach (string folder in RootPath.Split(Path.PathSeparator))
            {
                Object asset = AssetFiles.Load(folder, path, type);
                if (asset != null) return asset;
            }
            return null;
        }
    }

    public class AssetBundle : Object
    {
        readonly string folder;
        AssetBundle(string folder) { this.folder = folder; name = Path.GetFileName(folder); }

        public static AssetBundle LoadFromFile(string path) { return Directory.Exists(path) ? new AssetBundle(path) : null; }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type) { return AssetFiles.Load(folder, name, type); }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    internal static class AssetFiles
    {
        internal static string FindUp(string folder)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, folder))) return Path.Combine(d.FullName, folder);
            return null;
        }

        // The file for an asset name: exact, or with any extension; names are matched without case as on a device build.
        internal static string Find(string folder, string name)
        {
            string full = Path.Combine(folder, name);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)
                                                  || string.Equals(Path.GetFileName(f), file, StringComparison.OrdinalIgnoreCase))
                                          .OrderBy(f => f.EndsWith(".prefab") ? 1 : 0).FirstOrDefault();
        }

        internal static Object Load(string folder, string name, Type type)
        {
            if (type == typeof(Sprite)) return new Sprite { name = Path.GetFileName(name) };
            if (type == typeof(AudioClip)) return new AudioClip { name = Path.GetFileName(name) };
            if (type == typeof(U2D.SpriteAtlas)) return new U2D.SpriteAtlas { name = Path.GetFileName(name) };
            string file = Find(folder, name);
            if (file == null) return null;
            if (type == typeof(GameObject) || file.EndsWith(".prefab")) return Prefab.Load(file);
            if (type == typeof(TextAsset) || type == typeof(Object)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(name) };
            return null;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) { return new Sprite { name = name }; }
    }
}
