// Stand-in for the game engine: Resources.Load from assets registered through EngineHost or text files in a Resources folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, System.Type type)
        {
            if (EngineHost.resources.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = Files(Path.GetDirectoryName(path) ?? "").FirstOrDefault(f => Path.ChangeExtension(f.rel, null) == path).file;
            return file == null ? null : MakeText(file);
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, System.Type type)
        {
            string prefix = path.TrimEnd('/');
            var found = EngineHost.resources.Where(r => (prefix == "" || r.Key == prefix || r.Key.StartsWith(prefix + "/")) && type.IsInstanceOfType(r.Value))
                .Select(r => r.Value).ToList();
            if (type.IsAssignableFrom(typeof(TextAsset)))
                found.AddRange(Files(prefix).Where(f => !EngineHost.resources.ContainsKey(Path.ChangeExtension(f.rel, null))).Select(f => MakeText(f.file)));
            return found.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object assetToUnload) { }

        static TextAsset MakeText(string file) => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };

        // Text files under <app>/Resources/<folder>, with their path relative to Resources ('/'-separated).
        static IEnumerable<(string file, string rel)> Files(string folder)
        {
            string root = Path.Combine(System.AppContext.BaseDirectory, "Resources");
            string dir = Path.Combine(root, folder);
            if (!Directory.Exists(dir)) yield break;
            foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, System.StringComparer.Ordinal))
                if (textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    yield return (f, Path.GetRelativePath(root, f).Replace('\\', '/'));
        }
    }
}
