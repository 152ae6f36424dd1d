// Stand-in for the Unity engine (not the engine): scene loading from the start's build list, and
// PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Engine.scenes.Length; } }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.sceneIndex }; }

        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Engine.nextScene = sceneBuildIndex; }
    }
}

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The file that holds the saved values; tests point it elsewhere.</summary>
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PlayerPrefs.txt");
        static string loadedPath;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedPath != path)
                {
                    loadedPath = path;
                    // Values live in a text file of tab-separated key and value lines, read again
                    // whenever path changes and rewritten whole by Save; Unity keeps them in
                    // platform storage such as the registry on Windows.
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return Values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : 0; }
        public static float GetFloat(string key) { return Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f; }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : ""; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value)); }
    }
}
