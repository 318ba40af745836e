// Stand-in for Unity's engine services: Debug (prints), Time (the host's fixed step), Application and
// SceneManager (scene loading through the host's builders), PlayerPrefs (in memory) and Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime => Host.step;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        WebGLPlayer
    }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, where Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // The scene changes at the end of the frame.
        public static void LoadLevel(string name) => Host.pendingScene = name;

        public static void Quit() => Host.quit = true;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    // Assets are placeholders: a blank sprite named after the path, or a prefab (blank, or the one the host registered).
    public static class Resources
    {
        /// <summary>
        /// A missing asset or component still gives an object here; Unity returns null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite)) return (T)(Object)new Sprite { name = path };
            var prefab = Host.Prefab(path);
            if (typeof(T).IsAssignableFrom(typeof(GameObject))) return (T)(Object)prefab;
            if (!typeof(Component).IsAssignableFrom(typeof(T))) return null;
            return (T)(Object)(prefab.GetComponent(typeof(T)) ?? prefab.AddComponent(typeof(T)));
        }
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
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
