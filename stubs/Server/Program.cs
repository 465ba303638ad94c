// Stand-in for the game's backend servers (none can be had here): starts the login server, game server and web API on 127.0.0.1.
// Options (or environment): --released-version X (RELEASED_VERSION), --force 0|1 (FORCE_UPDATE), --push 0|1 (PUSH_UPDATE),
// --diamonds N (START_DIAMONDS), --agents 1001,1002 (AGENT_IDS), --rounds 1#10 (ROUND_CHOICES: the two round counts a room may have),
// --login-wait N (LOGIN_WAIT: each account's first login is asked to come back after N seconds), --quiet.
using System;
using System.Linq;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        Store.Quiet = args.Contains("--quiet");
        string v = Option(args, "--released-version", "RELEASED_VERSION");
        if (v != null)
        {
            Version parsed;
            if (!Version.TryParse(v, out parsed))
            {
                Console.Error.WriteLine("bad --released-version: " + v);
                return 2;
            }
            Store.ReleasedVersion = v;
        }
        Store.ForceUpdate = Option(args, "--force", "FORCE_UPDATE") ?? Store.ForceUpdate;
        Store.PushUpdate = Option(args, "--push", "PUSH_UPDATE") ?? Store.PushUpdate;
        v = Option(args, "--diamonds", "START_DIAMONDS");
        if (v != null)
        {
            Store.StartDiamonds = long.Parse(v);
        }
        v = Option(args, "--login-wait", "LOGIN_WAIT");
        if (v != null)
        {
            Store.LoginWait = int.Parse(v);
        }
        v = Option(args, "--rounds", "ROUND_CHOICES");
        if (v != null)
        {
            Store.RoundChoices = v;
        }
        v = Option(args, "--agents", "AGENT_IDS");
        if (v != null)
        {
            Store.AgentIds.Clear();
            foreach (string id in v.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Store.AgentIds.Add(long.Parse(id.Trim()));
            }
        }

        LoginServer.Start();
        Console.WriteLine("login server: tcp 127.0.0.1:" + LoginServer.Port);
        GameServer.Start();
        Console.WriteLine("game server: tcp 127.0.0.1:" + GameServer.Port);
        foreach (int port in new[] { 8090, 9089 })
        {
            Http.Start(port);
            Console.WriteLine("web api: http://127.0.0.1:" + port + "/");
        }
        try
        {
            Http.Start(850);
            Console.WriteLine("avatars: http://127.0.0.1:850/");
        }
        catch (Exception e)
        {
            Console.WriteLine("avatars: port 850 not available (" + e.Message + "), the client shows its default head");
        }
        Thread tick = new Thread(() =>
        {
            while (true)
            {
                Thread.Sleep(100);
                lock (Store.Lock)
                {
                    try
                    {
                        Tables.Tick();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error in Tables.Tick: " + e);
                    }
                }
            }
        });
        tick.IsBackground = true;
        tick.Start();
        Console.WriteLine("released version " + Store.ReleasedVersion + ", start diamonds " + Store.StartDiamonds
            + ", agents " + string.Join(",", Store.AgentIds));
        Console.WriteLine("server ready");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    static string Option(string[] args, string name, string env)
    {
        int i = Array.IndexOf(args, name);
        if (i >= 0 && i + 1 < args.Length)
        {
            return args[i + 1];
        }
        return Environment.GetEnvironmentVariable(env);
    }
}
