// Stand-in for Unity's runtime services the scripts call: Time, Screen, Application, PlayerPrefs (saved
// to a file), Resources (TextAssets from the Resources folder; sprites are blank placeholders),
// AudioSource, ParticleSystem and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>A portrait phone; the values can be set.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 480f;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, LinuxPlayer }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class Application
    {
        /// <summary>The build the scripts are written for.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static void OpenURL(string url) { Engine.Report("url: " + url); }
    }

    /// <summary>Typed values kept in memory and written to a JSON file by Save(); read back from that
    /// file when first used. The file is the setting PLAYERPREFS_PATH, or FilePath when set.</summary>
    public static class PlayerPrefs
    {
        static string _filePath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.json");
        static Dictionary<string, int> _ints;
        static Dictionary<string, float> _floats;
        static Dictionary<string, string> _strings;

        /// <summary>Setting it drops the values in memory and reads the new file when next used.</summary>
        public static string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; _ints = null; }
        }

        static void Load()
        {
            if (_ints != null) return;
            _ints = new Dictionary<string, int>();
            _floats = new Dictionary<string, float>();
            _strings = new Dictionary<string, string>();
            if (!File.Exists(_filePath)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(_filePath)))
            {
                foreach (var p in doc.RootElement.GetProperty("ints").EnumerateObject()) _ints[p.Name] = p.Value.GetInt32();
                foreach (var p in doc.RootElement.GetProperty("floats").EnumerateObject()) _floats[p.Name] = p.Value.GetSingle();
                foreach (var p in doc.RootElement.GetProperty("strings").EnumerateObject()) _strings[p.Name] = p.Value.GetString();
            }
        }

        static void Remove(string key) { Load(); _ints.Remove(key); _floats.Remove(key); _strings.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) { Load(); int v; return _ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { Load(); float v; return _floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { Load(); string v; return _strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); _ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); _floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); _strings[key] = value; }
        public static bool HasKey(string key) { Load(); return _ints.ContainsKey(key) || _floats.ContainsKey(key) || _strings.ContainsKey(key); }

        public static void Save()
        {
            Load();
            var data = new Dictionary<string, object> { { "ints", _ints }, { "floats", _floats }, { "strings", _strings } };
            var folder = Path.GetDirectoryName(Path.GetFullPath(_filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(_filePath, JsonSerializer.Serialize(data));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Art is not shipped: a sprite is a blank placeholder named after its path's last part.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public static class Resources
    {
        /// <summary>The game's Resources folder, copied beside its assembly.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>A TextAsset from the file at this path (any extension), null when missing.</summary>
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == typeof(Sprite)) return new Sprite(path.Split('/').Last());
            if (type != typeof(TextAsset)) return null;
            var folder = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            var file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>Reports the sound to the player.</summary>
        public void Play() { Engine.Report("sound: " + clip.name); }
    }

    /// <summary>Play emits a burst of burstCount particles, each living main.startLifetime seconds.</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public float startLifetime { get { return _system._startLifetime; } set { _system._startLifetime = value; } }
        }

        public float _startLifetime = 1f;
        public int burstCount = 10;
        [NonSerialized] readonly List<float> _ages = new List<float>();

        public MainModule main { get { return new MainModule(this); } }
        public int particleCount { get { return _ages.Count; } }

        public void Play()
        {
            for (int i = 0; i < burstCount; i++) _ages.Add(0f);
        }

        void Update()
        {
            for (int i = 0; i < _ages.Count; i++) _ages[i] += Time.deltaTime;
            _ages.RemoveAll(age => age >= _startLifetime);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.SceneName }; }
    }
}
