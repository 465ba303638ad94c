// Stand-in for the game's web backend (none can be had here): the JSON endpoints the client calls, answered from the Store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

public static class Http
{
    public static void Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Thread t = new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        });
        t.IsBackground = true;
        t.Start();
    }

    static void Serve(HttpListenerContext ctx)
    {
        try
        {
            Dictionary<string, string> f = new Dictionary<string, string>();
            ParseForm(ctx.Request.Url.Query.TrimStart('?'), f);
            if (ctx.Request.HasEntityBody)
            {
                using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    ParseForm(r.ReadToEnd(), f);
                }
            }
            string path = ctx.Request.Url.AbsolutePath;
            JsonData answer = null;
            byte[] image;
            lock (Store.Lock)
            {
                image = Avatar(path);
                if (image == null)
                {
                    answer = Route(path, f);
                }
            }
            bool found = image != null || answer != null;
            Store.Log("http " + ctx.Request.HttpMethod + " " + path + (found ? "" : " -> 404"));
            byte[] body = image ?? Encoding.UTF8.GetBytes(answer == null ? "{\"result\":404}" : answer.ToJson());
            ctx.Response.StatusCode = found ? 200 : 404;
            ctx.Response.ContentType = image != null ? "image/jpeg" : "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }
        catch (Exception e)
        {
            Console.WriteLine("http error: " + e.Message);
        }
        try
        {
            ctx.Response.Close();
        }
        catch (Exception)
        {
        }
    }

    // The avatars (GameConfig.URL_WECHAT_HEAD, /qlws/images/1/<uid>.jpg): a blank picture for each account.
    static byte[] Avatar(string path)
    {
        const string dir = "/qlws/images/1/";
        int uid;
        if (!path.StartsWith(dir) || !path.EndsWith(".jpg") || !int.TryParse(path.Substring(dir.Length, path.Length - dir.Length - 4), out uid)
            || Store.Find(uid) == null)
        {
            return null;
        }
        return new UnityEngine.Texture2D(64, 64).EncodeToJPG();
    }

    static void ParseForm(string text, Dictionary<string, string> f)
    {
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0)
            {
                continue;
            }
            int eq = pair.IndexOf('=');
            string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            f[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    static JsonData Route(string path, Dictionary<string, string> f)
    {
        switch (path)
        {
            case "/Poker/Game/getVersionConfig": return VersionConfig();
            case "/api/account/wechatlogin": return WechatLogin(f);
            case "/Poker/Game/getScrollMsg": return Obj("result", 200, "data", Arr(Obj("context", Store.ScrollMsg)));
            case "/Poker/Game/getSystemMsg": return SystemMsg();
            case "/api/games/getConfigs": return Configs();
            case "/api/games/createTable": return CreateTable(f);
            case "/api/games/tableList": return TableList();
            case "/Api/Pay/getGoodList": return GoodList();
            case "/Api/Pay/getPayRecord": return PayRecord(f);
            case "/Api/Pay/weixinOrder": return WeixinOrder(f);
            case "/Poker/Game/insertAgent": return InsertAgent(f);
            case "/Poker/Game/insertAgentApply": return InsertAgentApply(f);
            case "/Poker/Niuniu/getCombatRecord": return CombatRecord(f);
            case "/Poker/Niuniu/getCombatDetail": return CombatDetail(f);
            case "/Poker/Game/getGamePlayData": return GamePlayData(f);
            case "/stand-in/drop": return Obj("result", GameServer.Drop(GetInt(f, "uid", 0), GetInt(f, "secs", 0)) ? 200 : 404);
        }
        return null;
    }

    static JsonData Obj(params object[] kv)
    {
        JsonData d = new JsonData();
        d.SetJsonType(JsonType.Object);
        for (int i = 0; i + 1 < kv.Length; i += 2)
        {
            object v = kv[i + 1];
            d[(string)kv[i]] = v is JsonData ? (JsonData)v : v is int ? new JsonData((int)v)
                : v is long ? new JsonData((long)v) : new JsonData(Convert.ToString(v));
        }
        return d;
    }

    static JsonData Arr(params JsonData[] items)
    {
        JsonData d = new JsonData();
        d.SetJsonType(JsonType.Array);
        foreach (JsonData i in items)
        {
            d.Add(i);
        }
        return d;
    }

    static string Get(Dictionary<string, string> f, string key)
    {
        string v;
        return f.TryGetValue(key, out v) ? v : "";
    }

    static int GetInt(Dictionary<string, string> f, string key, int def)
    {
        int v;
        return int.TryParse(Get(f, key), out v) ? v : def;
    }

    // `username` is GameSDK.GetUid(login name): the part after the first '-' ("xxp-abc" -> "abc").
    static Account User(Dictionary<string, string> f)
    {
        string name = Get(f, "username");
        if (name.Length == 0)
        {
            return null;
        }
        foreach (Account a in Store.Accounts.Values)
        {
            int dash = a.UserId.IndexOf('-');
            if (a.UserId == name || (dash >= 0 && a.UserId.Substring(dash + 1) == name))
            {
                return a;
            }
        }
        return null;
    }

    static JsonData Code(string code)
    {
        return Obj("data", Obj("code", code));
    }

    static JsonData VersionConfig()
    {
        // No minimum version ("dversion"): the client takes the released one.
        JsonData data = Obj("version", Store.ReleasedVersion, "force", Store.ForceUpdate,
            "push", Store.PushUpdate, "download", Store.DownloadUrl);
        return Obj("result", 200, "data", data);
    }

    static JsonData WechatLogin(Dictionary<string, string> f)
    {
        string openId = Get(f, "openId");
        if (openId.Length == 0)
        {
            return Obj("result", 400);
        }
        Account a = Store.Accounts.Values.FirstOrDefault(x => x.OpenId == openId);
        if (a == null)
        {
            string name = new string(openId.Where(char.IsLetterOrDigit).ToArray());
            if (name.Length == 0 || Store.FindByUserId("xxp-" + name) != null)
            {
                name = "wx" + Store.NextUid;
            }
            string pwd = Guid.NewGuid().ToString("N");
            a = Store.Create("xxp-" + name, pwd, Get(f, "nick"));
            a.OpenId = openId;
            double sex;
            if (double.TryParse(Get(f, "sex"), out sex) && sex >= 0 && sex < 256)
            {
                a.Sex = (byte)sex;
            }
        }
        JsonData rec = Obj("username", a.UserId.Substring(4), "password", a.Pwd, "location", "");
        return Obj("result", 200, "record", rec);
    }

    static JsonData SystemMsg()
    {
        JsonData data = Arr(Store.SystemMsgs.OrderByDescending(n => n.Time)
            .Select(n => Obj("title", n.Title, "context", n.Content, "ctime", n.Time.ToString("yyyy-MM-dd HH:mm"))).ToArray());
        return Obj("errorCode", "10000", "data", data);
    }

    static JsonData Configs()
    {
        JsonData rec = Obj("type", 6, "args1", "1#2#3", "args2", Store.RoundChoices, "args3", Store.RoundCosts, "args4", "0#1#2#3",
            "args5", "0#1", "args6", "#1#10#1#0#0#0");
        return Obj("result", 200, "record", Arr(rec));
    }

    static JsonData CreateTable(Dictionary<string, string> f)
    {
        Account a = User(f);
        string args = Get(f, "arguments");
        if (a == null || args.Split('#').Length < 8 || !Store.RoundChoices.Split('#').Contains(args.Split('#')[4]))
        {
            return Obj("result", 400, "record", "");
        }
        Table t = Tables.Create(a, args);
        if (t == null)
        {
            return Obj("result", 90003, "record", "");
        }
        return Obj("result", 200, "record", t.Key);
    }

    static JsonData TableList()
    {
        JsonData list = Arr(Tables.All.Select(t => Obj("tabkey", t.Key, "pnum", t.PlayerCount, "arguments", t.Arguments)).ToArray());
        return Obj("result", 200, "record", list);
    }

    static JsonData GoodList()
    {
        return Obj("data", Arr(Store.GoodsList.Select(g => Obj("id", g.Id, "product_id", g.ProductId, "name", g.Name,
            "description", "", "price", g.Price, "sort", g.Id, "amount", g.Amount, "bonus", g.Bonus)).ToArray()));
    }

    static JsonData PayRecord(Dictionary<string, string> f)
    {
        Account a = User(f);
        int page = Math.Max(1, GetInt(f, "page", 1));
        int size = Math.Max(1, GetInt(f, "size", 8));
        DateTime from, to;
        bool hasFrom = DateTime.TryParse(Get(f, "begintime"), out from);
        bool hasTo = DateTime.TryParse(Get(f, "endtime"), out to);
        IEnumerable<PayOrder> orders = Store.Orders.Where(o => a != null && o.Uid == a.Uid
            && (!hasFrom || o.Time >= from) && (!hasTo || o.Time <= to));
        JsonData data = Arr(orders.OrderByDescending(o => o.Time).Skip((page - 1) * size).Take(size)
            .Select(o => Obj("tradeno", o.OrderId, "amount", o.Diamonds.ToString(), "coin", o.Price, "pagentid", (int)o.AgentId,
                "order_status", o.Status, "dtime", o.Time.ToString("yyyy-MM-dd HH:mm"))).ToArray());
        return Obj("data", data);
    }

    // Payment is a billing service the stand-in does not have: the order is recorded and stays unpaid.
    static JsonData WeixinOrder(Dictionary<string, string> f)
    {
        Account a = User(f);
        int goodId = GetInt(f, "goodid", 0);
        Goods g = Store.GoodsList.FirstOrDefault(x => x.Id == goodId);
        if (a == null || g == null)
        {
            return Obj("act", "weixinOrder", "errorCode", 10001);
        }
        PayOrder o = new PayOrder();
        o.OrderId = "NN" + DateTime.Now.ToString("yyyyMMddHHmmss") + (Store.Orders.Count + 1).ToString("D4");
        o.Uid = a.Uid;
        o.AgentId = a.AgentId;
        o.Diamonds = g.Amount;
        o.Price = g.Price;
        Store.Orders.Add(o);
        JsonData data = Obj("appid", "", "mch_id", "", "nonce_str", Guid.NewGuid().ToString("N"), "prepay_id", o.OrderId,
            "result_code", "SUCCESS", "return_code", "SUCCESS", "return_msg", "OK", "sign", "", "trade_type", "APP",
            "timestamp", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        return Obj("act", "weixinOrder", "errorCode", 10000, "data", data);
    }

    static JsonData InsertAgent(Dictionary<string, string> f)
    {
        Account a = User(f);
        long agentId;
        if (a == null)
        {
            return Code("10001");
        }
        if (a.AgentId != 0)
        {
            return Code("30001");
        }
        if (!long.TryParse(Get(f, "agentid"), out agentId) || !Store.AgentIds.Contains(agentId))
        {
            return Code("30002");
        }
        a.AgentId = agentId;
        return Code("10000");
    }

    static JsonData InsertAgentApply(Dictionary<string, string> f)
    {
        Account a = User(f);
        string[] keys = { "true_name", "mobile", "idcard", "qq", "weixin", "description" };
        if (a == null || keys.Any(k => Get(f, k).Length == 0))
        {
            return Code("10001");
        }
        Store.AgentApplies.Add(new AgentApply
        {
            Uid = a.Uid, TrueName = Get(f, "true_name"), Mobile = Get(f, "mobile"), IdCard = Get(f, "idcard"),
            QQ = Get(f, "qq"), WeiXin = Get(f, "weixin"), Description = Get(f, "description")
        });
        return Code("10000");
    }

    static JsonData CombatRecord(Dictionary<string, string> f)
    {
        int uid = GetInt(f, "uid", 0);
        int page = Math.Max(1, GetInt(f, "page", 1));
        int size = Math.Max(1, GetInt(f, "size", 5));
        JsonData data = Arr(Store.Records.Where(r => r.Players.Any(p => p.Uid == uid)).OrderByDescending(r => r.EndTime)
            .Skip((page - 1) * size).Take(size)
            .Select(r => Obj("tabkey", r.TabKey, "offlinekey", r.OfflineKey, "dtime", r.EndTime.ToString("yyyy-MM-dd HH:mm"),
                "owner", r.Owner, "difen", r.Difen.ToString(), "ptype", r.PlayType.ToString(), "rounds", r.RoundCount.ToString(),
                "players", Arr(r.Players.Take(6).Select(p => Obj("uid", p.Uid, "nick", p.Nick, "balance", p.Total.ToString(),
                    "siteId", p.Seat)).ToArray()))).ToArray());
        return Obj("result", 200, "data", data);
    }

    static JsonData CombatDetail(Dictionary<string, string> f)
    {
        string key = Get(f, "offlinekey");
        RoomRecord r = Store.Records.FirstOrDefault(x => x.OfflineKey == key);
        if (r == null)
        {
            return Obj("result", 404, "data", Arr());
        }
        JsonData data = Arr(r.Rounds.Select(round => Obj("senum", round.Senum, "sort", round.Sort,
            "dtime", round.Time.ToString("HH:mm:ss"),
            "players", Arr(r.Players.Take(6).Select(p =>
            {
                RoundPlayer rp = round.Players.FirstOrDefault(x => x.Uid == p.Uid);
                return Obj("nick", p.Nick, "balance", rp == null ? "null" : rp.Score.ToString());
            }).ToArray()))).ToArray());
        return Obj("result", 200, "data", data);
    }

    // The replay of one round, in the row layout GameRecordDetail reads ("status" "0", "Results"); UIDetails posts
    // the round as `senum`, GameRecordDetail asks for it as `round`.
    static JsonData GamePlayData(Dictionary<string, string> f)
    {
        string senum = f.ContainsKey("senum") ? Get(f, "senum") : Get(f, "round");
        foreach (RoomRecord r in Store.Records)
        {
            foreach (RoundRecord round in r.Rounds)
            {
                if (round.Senum != senum)
                {
                    continue;
                }
                int deskId;
                int.TryParse(r.TabKey, out deskId);
                RoundPlayer banker = round.Players.FirstOrDefault(p => p.Banker);
                JsonData rows = Arr(round.Players.Select(p =>
                {
                    Account a = Store.Find(p.Uid);
                    long total = r.Rounds.Where(x => x.Sort <= round.Sort)
                        .Sum(x => x.Players.Where(y => y.Uid == p.Uid).Sum(y => y.Score));
                    return Obj("nick", p.Nick, "uid", p.Uid, "head", a == null ? 0 : Math.Min(255, Math.Max(0, a.HeadId)),
                        "senum", senum, "deskid", deskId, "zhuangjia", banker == null ? 255 : banker.Seat,
                        "currentcoin", total, "cardtype", p.Pattern, "playtype", r.PlayType, "site", p.Seat,
                        "cards", string.Join("|", p.Cards), "defen", p.Score, "jifen", total, "dijin", r.Difen, "xiazcoin", p.Bet);
                }).ToArray());
                return Obj("result", 200, "status", "0", "Results", rows);
            }
        }
        return Obj("result", 404, "status", "1", "Results", Arr());
    }
}
