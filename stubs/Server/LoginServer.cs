// Stand-in for the game's login server (none can be had here): answers 1-1 with the account, a token and the game server address,
// or, while busy (--login-wait), with 1-2: log in again after a wait.
using System;
using System.Collections.Generic;

public static class LoginServer
{
    public const int Port = 4000;
    static readonly HashSet<string> waited = new HashSet<string>();

    public static void Start()
    {
        Net.Listen(Port, OnFrame, s => { });
    }

    static void OnFrame(Session s, int cmd, int scmd, int token, int uid, R body)
    {
        if (cmd == 1 && scmd == 1)
        {
            Login(s, body);
        }
    }

    // 1-1: str[32] uname, str[32] pwd, i16 sp, str[32] nick, u8 platform, i32 gameId, i32 versionId, ...
    static void Login(Session s, R body)
    {
        string userId = body.Str(32);
        string pwd = body.Str(32);
        int sp = body.I16();
        string nick = body.Str(32);
        body.U8();
        int gameId = body.I32();
        if (userId.Length == 0)
        {
            s.Send(1, 1, new W().U8(6).ToArray());
            return;
        }
        // 1-2: the wait in seconds is body byte 2.
        if (Store.LoginWait > 0 && waited.Add(userId))
        {
            s.Send(1, 2, new W().U8(0).U8(0).U8(Store.LoginWait).ToArray());
            return;
        }
        Account a = Store.FindByUserId(userId);
        if (a == null)
        {
            a = Store.Create(userId, pwd, nick);
            Store.Log("new account " + a.Uid + " for " + userId);
        }
        else if (a.Pwd != pwd)
        {
            Store.Log("login refused for " + userId + ": wrong password");
            s.Send(1, 1, new W().U8(5).ToArray());
            return;
        }
        a.Token = Store.NewToken();
        a.Ip = s.Ip;
        s.Account = a;
        W w = new W().U8(1).I32(gameId).I32(a.Token).Str(a.Nick, 32).I32(a.Uid);
        for (int i = 0; i < 7; i++)
        {
            w.I64(0);
        }
        w.I32(a.HeadId).U8(a.Sex).I32(0).I32(0).I32(0);
        w.I64(a.GamesWon).I64(a.GamesPlayed - a.GamesWon);
        w.I32(0).I32(0).I64(0).I32(0);
        w.Bytes(Loopback).Bytes(Loopback).I32(GameServer.Port);
        w.I32(0).U8(100).U8(100).U8(0).U8(0).Bytes(new byte[14]);
        w.U8(0).U8(sp).I32(0).U8(0);
        s.Send(1, 1, w.ToArray());
    }

    // An IPv4 address as GameZXMath.IP2String reads it: the octets in wire order.
    public static readonly byte[] Loopback = { 127, 0, 0, 1 };
}
