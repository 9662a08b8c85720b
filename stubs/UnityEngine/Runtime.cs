// Stand-in of the Unity engine for running the game's scripts without Unity: time, application
// paths, resources, JSON, player prefs, logging and screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine;

public static class Time
{
    internal static double now; // scaled time, summed in double
    public static float time => (float)now;
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1f;
}

public static class Application
{
    static readonly string persistent = Path.Combine(Path.GetTempPath(), "UnityEngine-standin-" + Environment.ProcessId);
    public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
    public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    /// <summary>
    /// A temporary folder named after the process, so files do not carry over between runs, unlike
    /// Unity's per-application persistent folder.
    /// </summary>
    public static string persistentDataPath => Directory.CreateDirectory(persistent).FullName;
    public static bool isPlaying => true;
}

public sealed class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

// Files under Application.dataPath/Resources, and the prefabs the host registers.
public static class Resources
{
    internal static readonly Dictionary<string, Object> cache = new();

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path, Type systemTypeInstance)
    {
        if (World.prefabs.TryGetValue(path, out var prefab) && systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
        var asset = Asset(Path.Combine(Application.dataPath, "Resources", path));
        return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
    }

    // Loaded once: every Load of a path returns the same object, as in Unity.
    static Object Asset(string file)
    {
        if (cache.TryGetValue(file, out var a)) return a;
        string name = Path.GetFileName(file);
        if (File.Exists(file + ".txt")) a = new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
        else if (File.Exists(file + ".json")) a = new TextAsset(File.ReadAllText(file + ".json")) { name = name };
        else if (File.Exists(file + ".wav")) a = new AudioClip(name, WavLength(File.ReadAllBytes(file + ".wav")));
        else if (File.Exists(file + ".mat")) a = new Material((Shader)null) { name = name };
        return cache[file] = a;
    }

    // Seconds of sound: the data chunk's size over the fmt chunk's byte rate.
    static float WavLength(byte[] b)
    {
        int byteRate = 0;
        for (int pos = 12; pos + 8 <= b.Length;)
        {
            string id = Encoding.ASCII.GetString(b, pos, 4);
            int size = BitConverter.ToInt32(b, pos + 4);
            if (id == "fmt ") byteRate = BitConverter.ToInt32(b, pos + 16);
            else if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
            pos += 8 + size + (size & 1);
        }
        return 0;
    }
}

public static class JsonUtility
{
    /// <summary>
    /// Json.NET here, which also fills properties and dictionaries that Unity's JsonUtility,
    /// limited to serializable fields, leaves unset.
    /// </summary>
    public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
}

// Kept in memory only.
public static class PlayerPrefs
{
    static readonly Dictionary<string, object> prefs = new();
    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetFloat(string key, float value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    public static void DeleteAll() => prefs.Clear();
    public static void Save() { }
}

public static class ColorUtility
{
    // "#RRGGBB" or "#RRGGBBAA".
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = default;
        // Only the two long hex forms parse here; Unity also accepts "#RGB", "#RGBA" and colour
        // names such as "red".
        if (htmlString == null || htmlString.Length != 7 && htmlString.Length != 9 || htmlString[0] != '#'
            || !uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
        if (htmlString.Length == 7) v = v << 8 | 0xFF;
        color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
        return true;
    }
}

public interface ILogger
{
    bool logEnabled { get; set; }
}

public static class Debug
{
    sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
    public static ILogger unityLogger { get; } = new Logger();
    public static void Log(object message) { if (unityLogger.logEnabled) Console.WriteLine(message); }
    public static void LogError(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine("Error: " + message); }
}

public static class Screen
{
    /// <summary>
    /// Fixed at 1920 by 1080 here, whatever the window; Unity reports the real screen or window
    /// size.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
    public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
}
