// Stand-in for UnityEngine.Resources and TextAsset (the engine cannot be had here): text files from Resources/ beside the program, blank textures and sounds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;

        internal TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (s_Cache.TryGetValue(key, out o))
            {
                return o;
            }
            string file = FindFile(path);
            // A texture or sound is made even when no file exists, whereas Unity returns null for
            // a missing asset.
            if (type == typeof(Texture2D))
            {
                o = new Texture2D(8, 8);
            }
            else if (type == typeof(AudioClip))
            {
                o = new AudioClip();
            }
            else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                o = new TextAsset(File.ReadAllText(file));
            }
            else
            {
                return null;
            }
            o.name = Path.GetFileName(path);
            s_Cache[key] = o;
            return o;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string best = null;
            foreach (string f in Directory.GetFiles(dir))
            {
                string s = Path.GetFileNameWithoutExtension(f);
                if (s == stem)
                {
                    return f;
                }
                if (best == null && string.Equals(s, stem, StringComparison.OrdinalIgnoreCase))
                {
                    best = f;
                }
            }
            return best;
        }
    }
}
