// The start: the host's part that Unity would play. It builds the scene, runs the frame loop,
// prints the screen on `show` and takes typed commands, one a line, from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    static float resumeAt;
    static GameObject dragging;
    static Vector2 dragTo;
    static bool holding;

    public static int Main(string[] args)
    {
        EngineHost.DataPath = Path.Combine(AppContext.BaseDirectory, "data");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                EngineHost.DataPath = Path.GetFullPath(args[++i]);
            }
            else if (args[i] == "--log")
            {
                EngineHost.LogOverride = true;
            }
            else if (args[i] == "--guest" && i + 1 < args.Length)
            {
                Scene.GuestNo = int.Parse(args[++i]);
            }
        }
        Directory.CreateDirectory(EngineHost.DataPath);

        EngineHost.BeginSceneLoad();
        Scene.Build();
        EngineHost.EndSceneLoad();

        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
        });
        reader.IsBackground = true;
        reader.Start();

        EngineHost.Run(ApplyCommands);
        Console.Out.Flush();
        return 0;
    }

    static void ApplyCommands()
    {
        // A drag lasts a frame: the finger moved in the last one (so Update saw it) and lifts now, unless a press holds it.
        if (dragging != null)
        {
            if (!holding)
            {
                EngineHost.Touch(dragTo, TouchPhase.Ended);
            }
            UICamera.Notify(dragging, "OnDragEnd", null);
            dragging = null;
        }
        string line;
        while (dragging == null && Time.realtimeSinceStartup >= resumeAt && lines.TryDequeue(out line))
        {
            try
            {
                Apply(line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Apply(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        string[] parts = line.Split(new[] { ' ' }, 2);
        string cmd = parts[0];
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (cmd)
        {
            case "show":
                ScreenView.Print(Console.Out);
                break;
            case "wait":
                resumeAt = Time.realtimeSinceStartup + float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case "quit":
                Application.Quit();
                break;
            case "switch":
                // To another app for SECONDS and back; meanwhile the program stands still, as a phone pauses it.
                EngineHost.Focus(false);
                Thread.Sleep(TimeSpan.FromSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)));
                EngineHost.Focus(true);
                break;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "click":
                Send(rest, "OnClick", null);
                break;
            case "press":
                Send(rest, "OnPress", true);
                break;
            case "release":
                Send(rest, "OnPress", false);
                break;
            case "type":
                {
                    string[] p = rest.Split(new[] { ' ' }, 2);
                    GameObject go = Clickable(p[0]);
                    if (go != null)
                    {
                        Type(go, p.Length > 1 ? p[1] : "");
                    }
                    break;
                }
            case "drag":
                {
                    string[] p = rest.Split(' ');
                    GameObject go = Clickable(p[0]);
                    if (go != null)
                    {
                        Vector2 delta = new Vector2(float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture),
                            float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture));
                        // During a press its finger slides; otherwise a finger goes down at the object.
                        Vector2 from = holding ? Input.GetTouch(0).position : OnScreen(go);
                        if (!holding)
                        {
                            EngineHost.Touch(from, TouchPhase.Began);
                        }
                        UICamera.Notify(go, "OnDragStart", null);
                        dragTo = from + delta;
                        EngineHost.Touch(dragTo, TouchPhase.Moved);
                        UICamera.Notify(go, "OnDrag", delta);
                        dragging = go;
                    }
                    break;
                }
            default:
                Console.WriteLine("error: unknown command " + cmd);
                break;
        }
    }

    static void Send(string path, string message, object arg)
    {
        GameObject go = Clickable(path);
        if (go != null)
        {
            UICamera.hoveredObject = go;
            UICamera.selectedObject = go;
            if (message == "OnClick" || true.Equals(arg))
            {
                // The press of the mouse button, which the panels' Update sees in the next frame.
                EngineHost.PressKey(KeyCode.Mouse0);
            }
            if (message == "OnPress")
            {
                // A press puts the finger down at the object; the release lifts it where it is.
                holding = true.Equals(arg);
                EngineHost.Touch(holding ? OnScreen(go) : Input.GetTouch(0).position, holding ? TouchPhase.Began : TouchPhase.Ended);
            }
            UICamera.Notify(go, message, arg);
        }
    }

    // Where the object is on the screen (pixels from the bottom left corner): the interface is centred on it.
    static Vector2 OnScreen(GameObject go)
    {
        return new Vector2(Screen.width / 2, Screen.height / 2) + (Vector2)go.transform.position;
    }

    static void Type(GameObject go, string text)
    {
        UIInput input = Get<UIInput>(go);
        UIProgressBar bar = Get<UIProgressBar>(go);
        if (input != null)
        {
            input.value = text;
        }
        else if (bar != null)
        {
            bar.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            Console.WriteLine("error: no input at " + ScreenView.PathOf(go.transform));
        }
    }

    // A component already on the object; unlike GetComponent, never adds one.
    static T Get<T>(GameObject go) where T : Component
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is T)
            {
                return (T)c;
            }
        }
        return null;
    }

    // The object at PATH when a user could touch it: shown on the screen and its collider on.
    static GameObject Clickable(string path)
    {
        Transform t = ScreenView.Lookup(path);
        if (t == null)
        {
            Console.WriteLine("error: no object " + path);
            return null;
        }
        if (!t.gameObject.activeInHierarchy)
        {
            Console.WriteLine("error: not shown " + path);
            return null;
        }
        BoxCollider col = Get<BoxCollider>(t.gameObject);
        if (col != null && !col.enabled)
        {
            Console.WriteLine("error: not clickable " + path);
            return null;
        }
        return t.gameObject;
    }
}
