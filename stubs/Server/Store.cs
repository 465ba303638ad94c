// Stand-in for the game backend's database (none can be had here): accounts, match records, orders, agents, notices, in memory.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

public class Account
{
    public int Uid;
    public string UserId = "";
    public string Pwd = "";
    public string Nick = "";
    public byte Sex = 1;
    public string City = "";
    public int HeadId;
    public long Diamonds;
    public long AgentId;
    public int GamesPlayed;
    public int GamesWon;
    public string Ip = "127.0.0.1";
    public int Token;
    public long RegisterTime;
    public string OpenId = "";
}

public class RecordPlayer
{
    public int Uid;
    public string Nick = "";
    public int Seat;
    public long Total;
}

public class RoundPlayer
{
    public int Uid;
    public string Nick = "";
    public int Seat;
    public int[] Cards = new int[5];
    public int Pattern;
    public int Bet;
    public bool Banker;
    public long Score;
}

public class RoundRecord
{
    public string Senum = "";
    public int Sort;
    public DateTime Time = DateTime.Now;
    public List<RoundPlayer> Players = new List<RoundPlayer>();
}

public class RoomRecord
{
    public string TabKey = "";
    public string OfflineKey = "";
    public string Owner = "";
    public int PlayType;
    public int Difen = 1;
    public int RoundCount;
    public DateTime EndTime = DateTime.Now;
    public List<RecordPlayer> Players = new List<RecordPlayer>();
    public List<RoundRecord> Rounds = new List<RoundRecord>();
}

public class Goods
{
    public int Id;
    public string ProductId = "";
    public string Name = "";
    public int Price;
    public int Amount;
    public int Bonus;
}

public class PayOrder
{
    public string OrderId = "";
    public int Uid;
    public long AgentId;
    public int Diamonds;
    public int Price;
    public int Status;
    public DateTime Time = DateTime.Now;
}

public class Notice
{
    public string Title = "";
    public string Content = "";
    public DateTime Time = DateTime.Now;
}

public static class Store
{
    public static readonly object Lock = new object();
    public static readonly Dictionary<int, Account> Accounts = new Dictionary<int, Account>();
    public static readonly List<RoomRecord> Records = new List<RoomRecord>();
    public static readonly List<PayOrder> Orders = new List<PayOrder>();
    public static readonly List<AgentApply> AgentApplies = new List<AgentApply>();
    public static readonly HashSet<long> AgentIds = new HashSet<long> { 1001, 1002, 1003 };
    public static readonly List<Notice> SystemMsgs = new List<Notice>
    {
        new Notice { Title = "系统公告", Content = "欢迎来到牛牛，祝您游戏愉快！[ENTER][TAB]文明游戏，禁止赌博。" }
    };
    public static readonly List<Goods> GoodsList = new List<Goods>
    {
        new Goods { Id = 1, ProductId = "diamond6", Name = "6钻石", Price = 600, Amount = 6 },
        new Goods { Id = 2, ProductId = "diamond12", Name = "12钻石", Price = 1200, Amount = 12 },
        new Goods { Id = 3, ProductId = "diamond30", Name = "30钻石", Price = 3000, Amount = 30, Bonus = 3 },
        new Goods { Id = 4, ProductId = "diamond68", Name = "68钻石", Price = 6800, Amount = 68, Bonus = 8 },
        new Goods { Id = 5, ProductId = "diamond128", Name = "128钻石", Price = 12800, Amount = 128, Bonus = 18 },
        new Goods { Id = 6, ProductId = "diamond328", Name = "328钻石", Price = 32800, Amount = 328, Bonus = 50 }
    };
    public static string ScrollMsg = "欢迎来到牛牛！文明游戏，禁止赌博。";
    public static string ReleasedVersion = "0.0.1";
    public static string DownloadUrl = "http://127.0.0.1:8090/download";
    // The version config's "force" and "push" answers for a client older than the released version.
    public static string ForceUpdate = "0";
    public static string PushUpdate = "1";
    public static long StartDiamonds = 20;
    // Seconds that a busy login server asks each account's first login to wait (1-2); 0 answers at once.
    public static int LoginWait;
    // The round counts the create panel offers and the diamonds each costs, one pair each.
    public static string RoundChoices = "10#20";
    public static string RoundCosts = "1#2";
    public static int NextUid = 10001;
    public static bool Quiet;
    static readonly Random rnd = new Random();

    public static Account FindByUserId(string userId)
    {
        foreach (Account a in Accounts.Values)
        {
            if (a.UserId == userId)
            {
                return a;
            }
        }
        return null;
    }

    public static Account Create(string userId, string pwd, string nick)
    {
        Account a = new Account();
        a.Uid = NextUid++;
        a.UserId = userId;
        a.Pwd = pwd ?? "";
        a.Nick = string.IsNullOrEmpty(nick) ? "玩家" + a.Uid : nick;
        a.Diamonds = StartDiamonds;
        a.RegisterTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Accounts[a.Uid] = a;
        return a;
    }

    public static Account Find(int uid)
    {
        Account a;
        return Accounts.TryGetValue(uid, out a) ? a : null;
    }

    public static int NewToken()
    {
        return rnd.Next(1, int.MaxValue);
    }

    public static void Log(string s)
    {
        if (!Quiet)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s);
        }
    }
}

public class AgentApply
{
    public int Uid;
    public string TrueName = "";
    public string Mobile = "";
    public string IdCard = "";
    public string QQ = "";
    public string WeiXin = "";
    public string Description = "";
}

// One connected client on the game (or login) socket.
public class Session
{
    public Account Account;
    public Table Table;
    public bool Alive = true;
    public string Ip = "127.0.0.1";
    public int Token;
    public Socket Socket;
    readonly object sendLock = new object();

    public void Send(int cmd, int scmd, byte[] body)
    {
        body = body ?? new byte[0];
        byte[] frame = new byte[14 + body.Length];
        BitConverter.GetBytes((ushort)body.Length).CopyTo(frame, 0);
        BitConverter.GetBytes((ushort)cmd).CopyTo(frame, 2);
        BitConverter.GetBytes((ushort)scmd).CopyTo(frame, 4);
        BitConverter.GetBytes(Token).CopyTo(frame, 6);
        BitConverter.GetBytes(Account != null ? Account.Uid : 0).CopyTo(frame, 10);
        body.CopyTo(frame, 14);
        lock (sendLock)
        {
            if (!Alive || Socket == null)
            {
                return;
            }
            try
            {
                Socket.Send(frame);
            }
            catch (Exception)
            {
                Alive = false;
            }
        }
        if (cmd != 100)
        {
            Store.Log("send " + cmd + "-" + scmd + " (" + body.Length + " bytes) to " + (Account != null ? Account.Uid.ToString() : "?"));
        }
    }
}

// Little-endian body writer.
public class W
{
    readonly List<byte> buf = new List<byte>();

    public W U8(int v)
    {
        buf.Add((byte)v);
        return this;
    }

    public W I32(int v)
    {
        buf.AddRange(BitConverter.GetBytes(v));
        return this;
    }

    public W I64(long v)
    {
        buf.AddRange(BitConverter.GetBytes(v));
        return this;
    }

    public W Str(string s, int n)
    {
        byte[] b = Encoding.UTF8.GetBytes(s ?? "");
        for (int i = 0; i < n; i++)
        {
            buf.Add(i < b.Length ? b[i] : (byte)0);
        }
        return this;
    }

    public W Bytes(byte[] b)
    {
        buf.AddRange(b);
        return this;
    }

    public byte[] ToArray()
    {
        return buf.ToArray();
    }
}

// Little-endian body reader; reads past the end give 0 / "".
public class R
{
    readonly byte[] data;
    int pos;

    public R(byte[] data)
    {
        this.data = data ?? new byte[0];
    }

    public int Remaining
    {
        get { return Math.Max(0, data.Length - pos); }
    }

    byte[] Take(int n)
    {
        byte[] b = new byte[n];
        for (int i = 0; i < n; i++)
        {
            b[i] = pos + i < data.Length ? data[pos + i] : (byte)0;
        }
        pos += n;
        return b;
    }

    public byte U8()
    {
        return Take(1)[0];
    }

    public short I16()
    {
        return BitConverter.ToInt16(Take(2), 0);
    }

    public int I32()
    {
        return BitConverter.ToInt32(Take(4), 0);
    }

    public long I64()
    {
        return BitConverter.ToInt64(Take(8), 0);
    }

    public string Str(int n)
    {
        byte[] b = Take(n);
        int len = Array.IndexOf(b, (byte)0);
        return Encoding.UTF8.GetString(b, 0, len < 0 ? n : len);
    }

    public byte[] Rest()
    {
        return Take(Remaining);
    }
}
