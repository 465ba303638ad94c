// Stand-in for the game server's front (none can be had here): 2-1 game login, 2-109 diamonds, 2-118 location,
// 100-1 heartbeat; the table messages go to Tables.
using System;
using System.Collections.Generic;

public static class GameServer
{
    public const int Port = 4001;
    const int TokenMask = unchecked((int)0xFF00FFFF);
    static readonly Dictionary<int, Session> online = new Dictionary<int, Session>();
    static readonly Dictionary<int, DateTime> down = new Dictionary<int, DateTime>();

    public static void Start()
    {
        Net.Listen(Port, OnFrame, OnClose);
    }

    static void OnFrame(Session s, int cmd, int scmd, int token, int uid, R body)
    {
        if (cmd == 100 && scmd == 1)
        {
            int count = body.I32();
            s.Send(100, 1, new W().I32(count).I32((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()).ToArray());
            return;
        }
        if (cmd == 2 && scmd == 1)
        {
            Login(s, token, uid, body);
            return;
        }
        if (s.Account == null || !s.Alive)
        {
            return;
        }
        if (cmd == 2 && scmd == 109)
        {
            s.Send(2, 109, new W().I64(s.Account.Diamonds).ToArray());
        }
        else if (cmd == 2 && scmd == 118)
        {
            s.Account.City = body.Str(36);
        }
        else
        {
            Tables.Handle(s, cmd, scmd, body);
        }
    }

    static void OnClose(Session s)
    {
        Session cur;
        if (s.Account != null && online.TryGetValue(s.Account.Uid, out cur) && cur == s)
        {
            online.Remove(s.Account.Uid);
            Tables.OnDisconnect(s);
        }
    }

    // Closes the game socket of player UID as a network drop would (the web API's /stand-in/drop?uid=UID), and keeps
    // the network down for that player for SECS seconds (&secs=SECS): their game logins are cut off meanwhile.
    public static bool Drop(int uid, int secs)
    {
        Session s;
        if (!online.TryGetValue(uid, out s) || !s.Alive)
        {
            return false;
        }
        down[uid] = DateTime.Now.AddSeconds(secs);
        Net.Close(s);
        return true;
    }

    // 2-1: i32 sp, i32 gameId, str[32] uname, str[32] pwd, i32 ticket, u8 platform; token and uid in the header.
    static void Login(Session s, int token, int uid, R body)
    {
        DateTime until;
        if (down.TryGetValue(uid, out until) && DateTime.Now < until)
        {
            Net.Close(s);
            return;
        }
        body.I32();
        body.I32();
        string userId = body.Str(32);
        string pwd = body.Str(32);
        Account a = Store.Find(uid) ?? Store.FindByUserId(userId);
        if (s.Account != null || a == null || a.UserId != userId || a.Pwd != pwd || a.Token == 0
            || (token != (a.Token ^ TokenMask) && token != a.Token))
        {
            Store.Log("game login refused for uid " + uid + " (" + userId + ")");
            s.Send(2, 1, new W().U8(0).ToArray());
            Net.CloseLater(s, 1000);
            return;
        }
        Session old;
        if (online.TryGetValue(a.Uid, out old) && old != s)
        {
            old.Send(2, 2, new byte[0]);
            online.Remove(a.Uid);
            Tables.OnDisconnect(old);
            old.Alive = false;
            Net.CloseLater(old, 3000);
        }
        s.Account = a;
        s.Token = token;
        a.Ip = s.Ip;
        online[a.Uid] = s;

        Table t = Tables.FindTableOf(a.Uid);
        W w = new W().U8(1).I32(a.Token).Str(a.Nick, 32).I32(a.Uid).I32(a.HeadId).U8(a.Sex);
        for (int i = 0; i < 7; i++)
        {
            w.I64(0);
        }
        w.I64(a.Diamonds).I64(a.AgentId).I32(Table.IpInt(a.Ip));
        w.I64(a.GamesWon).I64(a.GamesPlayed - a.GamesWon).I64(0).I64(0);
        w.I32(a.GamesWon).I32(a.GamesPlayed - a.GamesWon).I32(0).I32(0).I32(0);
        w.U8(t == null ? 255 : t.SeatOf(a.Uid)).I32(t == null ? 0 : t.RoomIndex).I32(t == null ? 0 : t.RoomIndex);
        w.U8(1).U8(t == null ? 0 : t.PlayType).Str("", 19);
        w.I32((int)a.RegisterTime).Str(a.City, 36);
        s.Send(2, 1, w.ToArray());
        if (t != null)
        {
            t.Reconnect(s);
        }
    }
}
