// Stand-in for the Unity engine: time, screen, application, logging, storage and the immediate GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static double now;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)now; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            now += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, while Unity's Screen.width and Screen.height can only be read.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>No browser here: the address is written out.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Ints by key, kept in a file per user; a host or test may point FilePath elsewhere.</summary>
    public static class PlayerPrefs
    {
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-stand-in", "playerprefs.txt");
        static Dictionary<string, int> values;

        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(filePath))
                        foreach (string line in File.ReadAllLines(filePath))
                        {
                            int tab = line.LastIndexOf('\t');
                            if (tab > 0 && int.TryParse(line.Substring(tab + 1), out int value))
                                values[line.Substring(0, tab)] = value;
                        }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out int value) ? value : 0; }
        /// <summary>
        /// Values stay only in memory until Save is called, whereas Unity also writes them out when
        /// the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllLines(filePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads Assets/Resources/ under the working directory.</summary>
    public static class Resources
    {
        const string ROOT = "Assets/Resources/";

        public static Object Load(string path)
        {
            string folder = Path.GetDirectoryName(ROOT + path);
            if (!Directory.Exists(folder))
                return null;
            string file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
            // Any file found comes back as a TextAsset holding its text, whatever its kind, where
            // Unity gives the asset as its own type.
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (!Directory.Exists(ROOT + path))
                return new T[0];
            return Directory.GetFiles(ROOT + path).Where(f => !f.EndsWith(".meta")).OrderBy(f => f).Select(f =>
            {
                // Each file yields a blank T with only its name set, where Unity loads the asset's
                // contents.
                var asset = (T)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileNameWithoutExtension(f);
                return asset;
            }).ToArray();
        }
    }

    /// <summary>Draws nothing: the labels of the current frame are kept for the host to read.</summary>
    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();

        public static Color contentColor { get; set; } = Color.white;

        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}
