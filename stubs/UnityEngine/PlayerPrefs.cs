// Stand-in for the Unity engine: PlayerPrefs, a key/value store kept in one text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Keeps int and string prefs in a dictionary, loaded on first use from a UTF-8 text file of
    /// tab-separated type, key and value lines with backslash escapes, and rewrites the whole file
    /// through a temporary file after each change.
    /// </summary>
    public static class PlayerPrefs {
        private static string storePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.txt");
        private static Dictionary<string, object> store;

        // Host/test-facing: the file the store is kept in; setting it makes the next access read that file.
        public static string path {
            get { return storePath; }
            set {
                storePath = value;
                store = null;
            }
        }

        public static int GetInt(string key, int defaultValue) {
            object value;
            return Store.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Store[key] = value;
            // Each setter writes the file at once in this stub, unlike Unity, which keeps changes
            // in memory until PlayerPrefs.Save or quit.
            Save();
        }

        public static string GetString(string key, string defaultValue) {
            object value;
            return Store.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value) {
            Store[key] = value ?? "";
            Save();
        }

        public static void DeleteAll() {
            Store.Clear();
            Save();
        }

        private static Dictionary<string, object> Store {
            get {
                if (store == null) {
                    store = Load();
                }
                return store;
            }
        }

        private static Dictionary<string, object> Load() {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(storePath)) {
                return values;
            }
            foreach (string line in File.ReadAllLines(storePath, Encoding.UTF8)) {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) {
                    continue;
                }
                string key = Unescape(parts[1]);
                string text = Unescape(parts[2]);
                int number;
                if (parts[0] == "s") {
                    values[key] = text;
                } else if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
                    values[key] = number;
                }
            }
            return values;
        }

        private static void Save() {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in store) {
                if (pair.Value is int) {
                    text.Append("i\t").Append(Escape(pair.Key)).Append('\t').Append(((int)pair.Value).ToString(CultureInfo.InvariantCulture));
                } else {
                    text.Append("s\t").Append(Escape(pair.Key)).Append('\t').Append(Escape((string)pair.Value));
                }
                text.Append('\n');
            }
            string directory = Path.GetDirectoryName(Path.GetFullPath(storePath));
            Directory.CreateDirectory(directory);
            string temp = storePath + ".tmp";
            File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
            File.Move(temp, storePath, true);
        }

        private static string Escape(string s) {
            StringBuilder result = new StringBuilder(s.Length);
            foreach (char c in s) {
                switch (c) {
                    case '\\': result.Append("\\\\"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        private static string Unescape(string s) {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++) {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) {
                    char next = s[++i];
                    switch (next) {
                        case 't': result.Append('\t'); break;
                        case 'n': result.Append('\n'); break;
                        case 'r': result.Append('\r'); break;
                        default: result.Append(next); break;
                    }
                } else {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }
}
