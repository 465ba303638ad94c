using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The stand-in server as a child process; one at a time, restarted when a test wants other options.
public static class Backend
{
    static Process process;
    static string running;
    static readonly List<Process> launched = new List<Process>();

    static Backend()
    {
        // Nothing the tests started outlives the test run.
        AppDomain.CurrentDomain.ProcessExit += (s, e) =>
        {
            lock (launched)
            {
                foreach (Process p in launched)
                {
                    try
                    {
                        if (!p.HasExited)
                        {
                            p.Kill(true);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        };
    }

    public static void Ensure(string args = "")
    {
        if (process != null && !process.HasExited && running == args)
        {
            return;
        }
        Stop();
        process = Launch("Server.dll", "--quiet " + args);
        running = args;
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("server ready"))
        {
        }
        Assert.NotNull(line);
        process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
    }

    public static void Stop()
    {
        if (process != null && !process.HasExited)
        {
            process.Kill(true);
            process.WaitForExit();
        }
        process = null;
    }

    public static Process Launch(string dll, string args)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, dll) + "\" " + args);
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.UseShellExecute = false;
        info.StandardOutputEncoding = Encoding.UTF8;
        info.WorkingDirectory = AppContext.BaseDirectory;
        Process p = Process.Start(info);
        lock (launched)
        {
            launched.Add(p);
        }
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        return p;
    }
}

// Two programs at one table: the owner A and the other player B.
public class TwoPlayers : IDisposable
{
    public Client A, B;

    public void Dispose()
    {
        foreach (Client p in new[] { A, B })
        {
            if (p != null)
            {
                p.Dispose();
            }
        }
    }
}

// One program as a user runs it: typed commands in, printed screens out.
public sealed class Client : IDisposable
{
    readonly Process process;
    readonly List<string> screens = new List<string>();
    readonly StringBuilder current = new StringBuilder();
    readonly StringBuilder errors = new StringBuilder();
    bool ended;
    public readonly string DataPath;
    static int guests = 999;

    public Client(string dataPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "niuniu-" + Guid.NewGuid().ToString("N"));
        // Every program of a run is a different guest (a random guest number could repeat).
        process = Backend.Launch("Start.dll", "--data \"" + DataPath + "\" --guest " + Interlocked.Increment(ref guests));
        Thread reader = new Thread(Read);
        reader.IsBackground = true;
        reader.Start();
    }

    void Read()
    {
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null)
        {
            lock (screens)
            {
                if (line.StartsWith("error: "))
                {
                    errors.AppendLine(line);
                }
                else if (line == "--- end ---")
                {
                    screens.Add(current.ToString());
                    current.Clear();
                    Monitor.PulseAll(screens);
                }
                else if (line != "--- screen ---")
                {
                    current.AppendLine(line);
                }
            }
        }
        lock (screens)
        {
            // Once the program has ended, what it printed after its last screen is its last screen.
            screens.Add(current.ToString());
            ended = true;
            Monitor.PulseAll(screens);
        }
    }

    public Client Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            process.StandardInput.WriteLine(c);
        }
        process.StandardInput.Flush();
        return this;
    }

    // The errors the program printed for commands it could not carry out (e.g. a hidden button).
    public string Errors
    {
        get { lock (screens) { return errors.ToString(); } }
    }

    public string Screen()
    {
        lock (screens)
        {
            int have = screens.Count;
            if (ended)
            {
                return screens[have - 1];
            }
            try
            {
                Do("show");
            }
            catch (IOException)
            {
            }
            DateTime end = DateTime.Now.AddSeconds(20);
            while (screens.Count == have)
            {
                Assert.True(DateTime.Now < end, "no screen printed");
                Monitor.Wait(screens, 1000);
            }
            return screens[screens.Count - 1];
        }
    }

    // Reads the screen until it shows TEXT, and returns that screen.
    public string WaitFor(string text, int seconds = 30)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        string screen = Screen();
        while (!screen.Contains(text))
        {
            Assert.True(DateTime.Now < end, "screen never showed \"" + text + "\":\n" + screen);
            Thread.Sleep(300);
            screen = Screen();
        }
        return screen;
    }

    // Reads the screen until it no longer shows TEXT, and returns that screen.
    public string WaitGone(string text, int seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        string screen = Screen();
        while (screen.Contains(text))
        {
            Assert.True(DateTime.Now < end, "screen still shows \"" + text + "\":\n" + screen);
            Thread.Sleep(300);
            screen = Screen();
        }
        return screen;
    }

    // A new guest (the server's released version is lower than the client's), signed in and in the hall.
    public static Client Guest()
    {
        Client p = new Client();
        p.WaitFor("UI_Login/visitorBtn (button)");
        p.Do("click UI_Login/visitorBtn");
        p.WaitFor("UI_Hall/TopAnchor/Top/userInfo/ID");
        return p;
    }

    // The text of the first shown label whose path ends with PATHEND.
    public static string Text(string screen, string pathEnd)
    {
        string line = Line(screen, pathEnd);
        Assert.True(line != null, pathEnd + " not shown:\n" + screen);
        return line.Substring(line.IndexOf('"') + 1).TrimEnd('"');
    }

    // The first shown line whose path ends with PATHEND.
    public static string Line(string screen, string pathEnd)
    {
        foreach (string line in screen.Split('\n'))
        {
            int space = line.IndexOf(' ');
            if (space > 0 && line.Substring(0, space).EndsWith(pathEnd))
            {
                return line.Trim();
            }
        }
        return null;
    }

    public bool Exited(int seconds)
    {
        return process.WaitForExit(seconds * 1000);
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            try
            {
                Do("quit");
            }
            catch (IOException)
            {
            }
            if (!process.WaitForExit(3000))
            {
                process.Kill(true);
            }
        }
    }
}
