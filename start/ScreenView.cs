// The renderer's part, as text: every shown label, sprite, input, toggle and slider with its path.
using System.IO;
using System.Text;
using UnityEngine;

public static class ScreenView
{
    public static void Print(TextWriter w)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("--- screen ---");
        foreach (GameObject root in EngineHost.Roots)
        {
            if (root != null && root.activeSelf)
            {
                Walk(root.transform, root.name, Vector3.zero, sb);
            }
        }
        sb.AppendLine("--- end ---");
        w.Write(sb.ToString());
        w.Flush();
    }

    // Objects parked off the screen (the code parks pooled chips and cards at x = 1000) are not seen.
    static void Walk(Transform t, string path, Vector3 offset, StringBuilder sb)
    {
        offset = offset + t.localPosition;
        if (Mathf.Abs(offset.x) >= 1000 || Mathf.Abs(offset.y) >= 1000)
        {
            return;
        }
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            string shown = Describe(c);
            if (shown != null)
            {
                sb.Append(path).Append(' ').AppendLine(shown);
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Walk(child, path + "/" + child.name, offset, sb);
            }
        }
    }

    static string Describe(Component c)
    {
        if (c is UILabel)
        {
            UILabel label = (UILabel)c;
            return label.enabled && !string.IsNullOrEmpty(label.text) ? "\"" + label.text.Replace("\n", "\\n") + "\"" : null;
        }
        if (c is UISprite)
        {
            UISprite sprite = (UISprite)c;
            return sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName) ? "[" + sprite.spriteName + "]" : null;
        }
        if (c is UIInput)
        {
            return "<input: " + ((UIInput)c).value + ">";
        }
        if (c is UIToggle)
        {
            return "(toggle: " + (((UIToggle)c).value ? "on" : "off") + ")";
        }
        if (c is UIEventListener)
        {
            UIEventListener listener = (UIEventListener)c;
            return listener.onClick != null || listener.onPress != null ? "(button)" : null;
        }
        if (c is UIProgressBar)
        {
            return "(slider: " + ((UIProgressBar)c).value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + ")";
        }
        if (c is AudioSource && c == c.GetComponent<AudioSource>())
        {
            return Sounds(c.gameObject.GetComponents<AudioSource>());
        }
        if (c is YunvaIM.YunVaImSDK && ((YunvaIM.YunVaImSDK)c).PlayingPath != null)
        {
            // The voice clip being played, by its file name (<channel><speaker's uid>.amr).
            return "(voice: playing " + Path.GetFileName(((YunvaIM.YunVaImSDK)c).PlayingPath) + ")";
        }
        return null;
    }

    // The speakers' part, from the object's audio sources: the music (the looping one) and its volume, then the last
    // clip each other source played and its volume; a muted source is not heard.
    static string Sounds(AudioSource[] sources)
    {
        System.Collections.Generic.List<string> heard = new System.Collections.Generic.List<string>();
        foreach (AudioSource s in sources)
        {
            string volume = s.volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            if (s.loop)
            {
                heard.Insert(0, "music " + (s.mute ? "off" : volume + (s.Playing != null ? " " + s.Playing.name : "")));
            }
            else if (s.Playing != null && !s.mute)
            {
                heard.Add(s.Playing.name + " " + volume);
            }
        }
        return heard.Count > 0 ? "(sound: " + string.Join(", ", heard) + ")" : null;
    }

    public static string PathOf(Transform t)
    {
        string path = t.name;
        while (t.parent != null)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }

    // Finds PATH from a root without creating anything. Among children of one name the shown ones
    // come first; NAME#N takes the N-th (from 0) of them, for rows cloned from one template.
    public static Transform Lookup(string path)
    {
        string[] names = path.Split('/');
        foreach (GameObject root in EngineHost.Roots)
        {
            if (root == null || root.name != names[0])
            {
                continue;
            }
            Transform t = root.transform;
            for (int i = 1; i < names.Length && t != null; i++)
            {
                t = Child(t, names[i]);
            }
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }

    static Transform Child(Transform t, string name)
    {
        int index = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
        {
            name = name.Substring(0, hash);
        }
        System.Collections.Generic.List<Transform> found = new System.Collections.Generic.List<Transform>();
        for (int pass = 0; pass < 2; pass++)
        {
            for (int k = 0; k < t.childCount; k++)
            {
                Transform c = t.GetChild(k);
                if (c.name == name && c.gameObject.activeSelf == (pass == 0))
                {
                    found.Add(c);
                }
            }
        }
        return index < found.Count ? found[index] : null;
    }
}
