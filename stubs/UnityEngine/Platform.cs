// Stand-in for the Unity engine's platform services: Application, Screen, SystemInfo, Handheld, Input,
// PlayerPrefs (a JSON file), Resources (files under the output folder's Resources/) and Debug (standard output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fixed answers stand in for the device, screen and language. Input turns a set of held keys
    /// into per-frame key-down, button and axis answers. PlayerPrefs reads its JSON file once on
    /// first use and keeps it in memory. Resources maps paths to files beside the program and
    /// caches the objects it makes from them.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "";
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// Always Android and English in this stub, whatever the host, unlike Unity, which reports
        /// the running platform and system language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool runInBackground { get; set; }
        public static int loadedLevel => Engine.sceneNames.IndexOf(Engine.sceneName);
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static void LoadLevel(int index) => Engine.RequestLoad(Engine.sceneNames[index]);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name);
        public static void Quit() => Engine.quitRequested = true;
        /// <summary>
        /// Only logs the URL here, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
    }

    public static class Handheld
    {
        /// <summary>
        /// Nothing is played in this stub: the path and mode are logged and true is returned.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("[Movie] " + path + " (" + controlMode + ")");
            return true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 at 320 dpi here, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Host " + Environment.OSVersion.Platform;
        /// <summary>
        /// Here it is a SHA-1 of the machine name, the user name and a full path, not a device
        /// identifier as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier { get; internal set; } = DefaultDeviceId("");
        internal static string DefaultDeviceId(string dataPath) => Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(
            System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName + "/" + Path.GetFullPath(dataPath == "" ? "." : dataPath)))).ToLowerInvariant();
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Mouse0, Mouse1
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(),
            down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset() { held.Clear(); previous.Clear(); down.Clear(); mousePosition = Vector3.zero; }
        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(held.Except(previous));
            previous = new HashSet<KeyCode>(held);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // The default input manager's buttons.
        static KeyCode[] Button(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Jump": return new[] { KeyCode.Space };
                default: throw new ArgumentException("Input Button " + name + " is not setup.");
            }
        }
        public static bool GetButtonDown(string name) => Button(name).Any(GetKeyDown);

        /// <summary>
        /// Each axis gives only -1, 0 or 1 at once here, with none of the smoothing that Unity's
        /// default axes have. Opposite keys held together cancel to 0.
        /// </summary>
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
                default: throw new ArgumentException("Input Axis " + name + " is not setup.");
            }
        }
    }

    // Kept in PlayerPrefs.json under Application.persistentDataPath; every change is written through.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Prefs =>
            prefs ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Prefs.TryGetValue(key, out var v) && (v is double || v is float) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Assets are the files under Resources/ beside the program, named by path without extension:
    // images are Sprites, .prefab files blank GameObjects, fonts Fonts, audio AudioClips, anything else a TextAsset.
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga" }, fonts = { ".ttf", ".otf" }, audio = { ".mp3", ".ogg", ".wav" };

        static Type Kind(string file)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            return images.Contains(ext) ? typeof(Sprite) : fonts.Contains(ext) ? typeof(Font) : audio.Contains(ext) ? typeof(AudioClip)
                : ext == ".prefab" ? typeof(GameObject) : ext == ".meta" ? null : typeof(TextAsset);
        }

        static Object Asset(string file)
        {
            if (cache.TryGetValue(file, out var o) && o) return o;
            var kind = Kind(file);
            var name = Path.GetFileNameWithoutExtension(file);
            if (kind == typeof(TextAsset)) o = new TextAsset { name = name, text = File.ReadAllText(file) };
            else if (kind == typeof(GameObject)) o = EngineHost.MakePrefab(new GameObject(name));
            else { o = (Object)Activator.CreateInstance(kind, true); o.name = name; }
            return cache[file] = o;
        }

        static IEnumerable<string> Files(string path)
        {
            var full = Path.Combine(Root, path.Trim('/'));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
            var name = Path.GetFileName(full);
            return Directory.EnumerateFiles(dir).Where(f => Kind(f) != null &&
                string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal);
        }

        public static Object Load(string path) => Files(path).Select(Asset).FirstOrDefault();
        public static T Load<T>(string path) where T : Object =>
            Files(path).Where(f => typeof(T).IsAssignableFrom(Kind(f))).Select(Asset).OfType<T>().FirstOrDefault();

        // A folder gives every asset of that kind in it; a sprite-sheet image gives its sprites, here the image's
        // sprite twice (the sheets the game loads this way hold two parts).
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path.Trim('/'));
            if (Directory.Exists(dir))
                return Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).Where(f => Kind(f) != null && typeof(T).IsAssignableFrom(Kind(f)))
                    .OrderBy(f => f, StringComparer.Ordinal).Select(Asset).OfType<T>().ToArray();
            var one = Load<T>(path);
            return one == null ? new T[0] : one is Sprite ? new[] { one, one } : new[] { one };
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
        public static void LogException(Exception e) =>
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine +
                string.Join(Environment.NewLine, (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_")).Take(4).Select(l => "  " + l.Trim())));
    }
}
