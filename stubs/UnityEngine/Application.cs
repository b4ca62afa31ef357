// Part of the stand-in for the Unity engine: Application, SystemLanguage, Debug, Resources and TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // Host-facing: set by Quit(); the host ends its frame loop when it is true.
        public static bool quitRequested { get; set; }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    public static class Resources
    {
        // Host-facing: the folder that stands for the game's Resources folders.
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Returns the file whose name without its extension is the last part of path (in the
        // sub-folder the path names) as a TextAsset, or null when there is none.
        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(folder))
                return null;

            string directory = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            string fileName = Path.GetFileName(path);
            if (!Directory.Exists(directory))
                return null;

            string[] files = Directory.GetFiles(directory);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) == fileName)
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.name = fileName;
                    return asset;
                }
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }
    }
}
