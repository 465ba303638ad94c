// Stand-in for UnityEngine.PlayerPrefs (the engine cannot be had here): typed values kept in EngineHost.DataPath/PlayerPrefs.txt, written on each Set.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;

        static string FilePath
        {
            get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3)
                            {
                                string key = Unescape(p[1]), v = Unescape(p[2]);
                                s_Values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                                    : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rewrites the whole file on every Set, whereas Unity writes preferences to disk only on
        /// Save or when the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            lock (s_Lock)
            {
                Values[key] = value;
                var sb = new StringBuilder();
                foreach (KeyValuePair<string, object> kv in s_Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
                }
                Directory.CreateDirectory(EngineHost.DataPath);
                File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            lock (s_Lock)
            {
                return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return Values.ContainsKey(key);
            }
        }
    }
}
