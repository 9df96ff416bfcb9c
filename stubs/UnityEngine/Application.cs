/*
 * Stand-in for Unity's runtime services (UnityEngine CoreModule): Application, Screen, Time,
 * Debug and PlayerPrefs (kept in memory). The host sets what a device would report through Host.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath => Host.persistentDataPath;
        public static NetworkReachability internetReachability => Host.internetReachability;
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static int targetFrameRate = -1;
        /// <summary>Recorded in Host.openedUrls and printed.</summary>
        public static void OpenURL(string url)
        {
            // Nothing is opened, unlike Unity, which hands the URL to the system.
            Host.openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width => Host.screenWidth;
        public static int height => Host.screenHeight;
    }

    public static class Time
    {
        static float frameDelta;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>As in Unity, the fixed step inside FixedUpdate.</summary>
        public static float deltaTime { get => Host.inFixed ? fixedDeltaTime : frameDelta; internal set => frameDelta = value; }
    }

    public static class Debug
    {
        static void Write(string text)
        {
            Host.log.Add(text);
            if (!Host.quiet) Console.WriteLine(text);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory and emptied by Host.Reset, where Unity stores PlayerPrefs on disk
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
    }
}
