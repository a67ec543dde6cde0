// Stand-in for Unity's engine (not the engine): PlayerPrefs kept in a file, Resources read from a folder, asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Data
        {
            public Dictionary<string, int> i = new Dictionary<string, int>();
            public Dictionary<string, float> f = new Dictionary<string, float>();
            public Dictionary<string, string> s = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true };
        static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Data d;
        static Data D => d ??= File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path), opts) : new Data();

        // Setting the path reloads the values from that file (on next use).
        public static string FilePath { get => path; set { path = value; d = null; } }
        public static int GetInt(string key, int defaultValue = 0) => D.i.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => D.f.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.s.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(D.i, key, value);
        public static void SetFloat(string key, float value) => Set(D.f, key, value);
        public static void SetString(string key, string value) => Set(D.s, key, value);
        static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(D, opts));
        static void Remove(string key) { D.i.Remove(key); D.f.Remove(key); D.s.Remove(key); }
        /// <summary>
        /// Writes the whole file on every set, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set<T>(Dictionary<string, T> m, string key, T value) { Remove(key); m[key] = value; Save(); }
    }

    public static class Resources
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true };
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// Loads everything before returning, unlike Unity, which loads in the background and sets
        /// isDone later.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };

        // "<path>.json" -> ScriptableObject subclass, "<path>.txt" -> TextAsset, any other "<path>.*" -> AudioClip.
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(Root, path), dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(x => x, StringComparer.Ordinal))
            {
                string ext = Path.GetExtension(file);
                // A .json file loads only as a ScriptableObject, never as a TextAsset; Unity
                // imports .json files as TextAssets.
                Object o = ext == ".json" ? (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, opts) : null)
                    : ext == ".txt" ? (type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(file)) : null)
                    : type.IsAssignableFrom(typeof(AudioClip)) ? new AudioClip() : null;
                if (o != null) { o.name = Path.GetFileNameWithoutExtension(file); return o; }
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs; Unity also calls Awake and OnEnable on the new instance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text = "") { this.text = text; }
    }

    public class AudioClip : Object { }
}
