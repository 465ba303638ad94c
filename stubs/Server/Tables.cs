// Stand-in for the game server's room registry (none can be had here): rooms created over HTTP by key, and the
// dispatch of the table messages (cmd 2 106/107/108/11, cmd 3, cmd 4) to the player's room.
using System.Collections.Generic;
using System.Linq;

public static class Tables
{
    const int PerOwner = 10;
    static readonly List<Table> open = new List<Table>();

    public static IEnumerable<Table> All
    {
        get { return open; }
    }

    // arguments = "playType#banker#rate#difen#jushu#diamonds#payType#ipLimit"; null past PerOwner open rooms.
    public static Table Create(Account owner, string arguments)
    {
        if (owner == null || open.Count(t => t.Owner.Uid == owner.Uid) >= PerOwner)
        {
            return null;
        }
        string key;
        do
        {
            key = (100000 + Niuniu.Next(900000)).ToString();
        }
        while (Find(key) != null);
        Table table = new Table(key, owner, arguments);
        open.Add(table);
        Store.Log("table " + key + " created by " + owner.Uid + ": " + arguments);
        return table;
    }

    public static Table Find(string key)
    {
        return open.FirstOrDefault(t => t.Key == key);
    }

    // The open room where uid holds a seat, or null.
    public static Table FindTableOf(int uid)
    {
        return open.FirstOrDefault(t => t.SeatOf(uid) != 255);
    }

    public static void Remove(Table t)
    {
        open.Remove(t);
        Store.Log("table " + t.Key + " closed");
    }

    public static void Handle(Session s, int cmd, int scmd, R body)
    {
        if (cmd == 2 && scmd == 106)
        {
            Table t = Find(body.Str(6).Trim());
            if (t == null)
            {
                s.Send(2, 106, new W().U8(67).ToArray());
            }
            else
            {
                t.Enter(s);
            }
            return;
        }
        if (s.Table != null)
        {
            s.Table.Handle(s, cmd, scmd, body);
        }
        else if (cmd == 2 && scmd == 107)
        {
            s.Send(2, 107, new W().U8(67).U8(255).ToArray());
        }
        else if (cmd == 2 && scmd == 108)
        {
            s.Send(2, 108, new W().U8(0).ToArray());
        }
        else if (cmd == 2 && scmd == 11)
        {
            s.Send(2, 11, body.U8() == 2 ? new W().U8(1).U8(2).ToArray() : new W().U8(67).ToArray());
        }
    }

    public static void OnDisconnect(Session s)
    {
        if (s.Table != null)
        {
            s.Table.Disconnect(s);
        }
    }

    public static void Tick()
    {
        foreach (Table t in open.ToArray())
        {
            t.Tick();
        }
    }
}
