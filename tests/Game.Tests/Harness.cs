using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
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

    // The server cuts the connection of the player UID and keeps that player's network down SECS seconds.
    public static void Drop(string uid, int secs)
    {
        using (HttpClient http = new HttpClient())
        {
            Assert.Contains("200", http.GetStringAsync("http://127.0.0.1:8090/stand-in/drop?uid=" + uid + "&secs=" + secs).Result);
        }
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

// Two programs at one table: the owner A and the other player B (A sees B at Player1, B sees A at Player5).
public class TwoPlayers : IDisposable
{
    public Client A, B;
    // The banker rule the room was created with (0, the default, is the free grab).
    public int Rule;

    // The grab (A grabs, twice the stake in the open-card grab; B declines), then the non-banker bets 2.
    public void GrabAndBet()
    {
        if (Rule == 0 || Rule == 3)
        {
            string grab = Rule == 0 ? "UIGame/UIGetBanker/" : "UIGame/UIGetBanker2/";
            A.WaitFor(grab + "BtnBuQiang (button)");
            B.WaitFor(grab + "BtnBuQiang (button)");
            A.Do("click " + grab + (Rule == 0 ? "BtnQiang" : "BtnQiang2"));
            B.Do("click " + grab + "BtnBuQiang");
        }
        Client bettor = null;
        DateTime end = DateTime.Now.AddSeconds(30);
        while (bettor == null)
        {
            Assert.True(DateTime.Now < end, "no bet buttons");
            bettor = new[] { A, B }.FirstOrDefault(p => p.Screen().Contains("UIGame/UIBet/BtnBet1 (button)"));
            Thread.Sleep(200);
        }
        bettor.Do("click UIGame/UIBet/BtnBet1");
    }

    public static void Flip(Client p)
    {
        p.WaitFor("UIGame/BtnRubPoker/BtnTurnPoker (button)");
        p.Do("click UIGame/BtnRubPoker/BtnTurnPoker");
        p.WaitFor("UIGame/UICommitPoker/BtnCommitPoker (button)");
    }

    // A whole hand up to the round result on both screens.
    public void PlayHand()
    {
        GrabAndBet();
        foreach (Client p in new[] { A, B })
        {
            Flip(p);
            p.Do("click UIGame/UICommitPoker/BtnCommitPoker");
        }
        A.WaitFor("UIGame/UIChip/WinLose/Player1/BgWin");
        B.WaitFor("UIGame/UIChip/WinLose/Player5/BgWin");
    }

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
            // The answer to this show; an end of the program read at once after it adds one more (empty) screen.
            return screens[have];
        }
    }

    // Reads the screen until it shows TEXT, and returns that screen.
    public string WaitFor(string text, int seconds = 30)
    {
        return WaitFor(s => s.Contains(text), "screen never showed \"" + text + "\"", seconds);
    }

    // Reads the screen until it no longer shows TEXT, and returns that screen.
    public string WaitGone(string text, int seconds = 20)
    {
        return WaitFor(s => !s.Contains(text), "screen still shows \"" + text + "\"", seconds);
    }

    // Reads the screen until OK holds for it, and returns that screen; FAILURE is the message if it never does.
    public string WaitFor(Func<string, bool> ok, string failure, int seconds)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        string screen = Screen();
        while (!ok(screen))
        {
            Assert.True(DateTime.Now < end, failure + ":\n" + screen);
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

    // Opens the create dialog from the hall, clicks TOGGLES (e.g. "Difen/difen2") and creates; returns the table's screen.
    public string CreateRoom(params string[] toggles)
    {
        Do("click UI_Hall/Center/CreatDesk");
        WaitFor("UI_Hall/UICreateDesk/Jushu/jushu0/yuanbao");
        foreach (string t in toggles)
        {
            Do("click UI_Hall/UICreateDesk/" + t);
        }
        Do("click UI_Hall/UICreateDesk/BtnCreat");
        return WaitFor("UIGame/UITopInfo/Left/DeskIdLabel/Label");
    }

    // Joins the room KEY by its number from the hall; returns the table's screen.
    public string JoinRoom(string key)
    {
        Do("click UI_Hall/Center/JoinDesk");
        WaitFor("UI_Hall/UIJoinDesk/btnOk");
        foreach (char d in key)
        {
            Do("click UI_Hall/UIJoinDesk/Num" + d);
        }
        Do("click UI_Hall/UIJoinDesk/btnOk");
        return WaitFor("UIGame/UITopInfo/Left/DeskIdLabel/Label \"" + key + "\"");
    }

    // The text of the first shown label whose path ends with PATHEND.
    public static string Text(string screen, string pathEnd)
    {
        string line = Line(screen, pathEnd);
        Assert.True(line != null, pathEnd + " not shown:\n" + screen);
        return line.Substring(line.IndexOf('"') + 1).TrimEnd('"');
    }

    // How many shown lines contain TEXT.
    public static int Count(string screen, string text)
    {
        return screen.Split('\n').Count(l => l.Contains(text));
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

// A player on a bare connection (no program): signs in as a new guest named NICK, enters the room and sits down.
public sealed class Filler : IDisposable
{
    readonly TcpClient game = new TcpClient();

    public Filler(string nick, string key)
    {
        byte[] login = new byte[115];
        Put(login, 0, "filler-" + Guid.NewGuid().ToString("N").Substring(0, 16));
        Put(login, 32, "pw");
        Put(login, 66, nick);
        byte[] reply;
        using (TcpClient server = new TcpClient("127.0.0.1", 4000))
        {
            Send(server, 1, 1, 0, 0, login);
            reply = Expect(server, 1, 1);
        }
        int token = BitConverter.ToInt32(reply, 5), uid = BitConverter.ToInt32(reply, 41);
        byte[] enter = new byte[77];
        Array.Copy(login, 0, enter, 8, 64);
        game.Connect("127.0.0.1", 4001);
        Send(game, 2, 1, token, uid, enter);
        Assert.Equal(1, Expect(game, 2, 1)[0]);
        Send(game, 2, 106, token, uid, Encoding.ASCII.GetBytes(key));
        Assert.Equal(0, Expect(game, 2, 106)[0]);
        Send(game, 2, 107, token, uid, new byte[4]);
        Assert.Equal(0, Expect(game, 2, 107)[0]);
    }

    static void Put(byte[] body, int at, string text)
    {
        Encoding.ASCII.GetBytes(text).CopyTo(body, at);
    }

    // Frames: u16 body length, u16 cmd, u16 scmd, i32 token, i32 uid, body.
    static void Send(TcpClient c, int cmd, int scmd, int token, int uid, byte[] body)
    {
        byte[] frame = new byte[14 + body.Length];
        BitConverter.GetBytes((ushort)body.Length).CopyTo(frame, 0);
        BitConverter.GetBytes((ushort)cmd).CopyTo(frame, 2);
        BitConverter.GetBytes((ushort)scmd).CopyTo(frame, 4);
        BitConverter.GetBytes(token).CopyTo(frame, 6);
        BitConverter.GetBytes(uid).CopyTo(frame, 10);
        body.CopyTo(frame, 14);
        c.GetStream().Write(frame, 0, frame.Length);
    }

    static byte[] Expect(TcpClient c, int cmd, int scmd)
    {
        c.ReceiveTimeout = 10000;
        while (true)
        {
            byte[] head = Read(c, 14);
            byte[] body = Read(c, BitConverter.ToUInt16(head, 0));
            if (BitConverter.ToUInt16(head, 2) == cmd && BitConverter.ToUInt16(head, 4) == scmd)
            {
                return body;
            }
        }
    }

    static byte[] Read(TcpClient c, int n)
    {
        byte[] buf = new byte[n];
        for (int got = 0; got < n; )
        {
            int k = c.GetStream().Read(buf, got, n - got);
            Assert.True(k > 0, "connection closed");
            got += k;
        }
        return buf;
    }

    public void Dispose()
    {
        game.Close();
    }
}
