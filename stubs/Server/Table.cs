// Stand-in for the game server's table logic (none can be had here): one room by key with six seats and spectators,
// ready/start, the hand from 4-10 to 4-28, rounds, dismiss vote, chat relay, dropped players and reconnect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

public class Seat
{
    public Account Account;
    public Session Session;
    public int State = Table.UInDesk;
    public long Score;
    public bool Played;
    public bool InHand;
    public bool Shown;
    public int[] Cards = new int[5];
    public int Dealt;
    public int Grab = 255;
    public long Bet;
    public long Win;
    public DateTime LastPropose = DateTime.MinValue;

    public bool Online
    {
        get { return Session != null && Session.Alive; }
    }
}

public class Table
{
    // DeskState and UserState bytes as the client numbers them.
    const int DIdle = 10, DGameOk = 13, DGrab = 19, DBankerOk = 22, DBet = 25, DBetOk = 28, DDealOk = 33, DShow = 35,
        DShowOk = 36, DSettle = 38, DOver = 43;
    public const int UInDesk = 2, UReady = 3, UOver = 6, UInGame = 31, UGrab = 32, UBankerOk = 33, UBet = 34,
        UDealOk = 35, UShow = 38, USettle = 39;
    const int GrabSecs = 10, BetSecs = 10, ShowSecs = 15, ReadySecs = 15, VoteSecs = 60, AckSecs = 10, ProposeGap = 180;

    public readonly string Key;
    public readonly string Arguments;
    public readonly Account Owner;
    public readonly int PlayType;
    readonly int Rate, Difen, Rounds, Diamonds, PayType, IpLimit;
    readonly Seat[] Seats = new Seat[6];
    int Round;
    bool Closed;

    readonly List<Session> watchers = new List<Session>();
    readonly Dictionary<int, int> promised = new Dictionary<int, int>();
    readonly HashSet<string> pending = new HashSet<string>();
    readonly List<byte[]> roundTotals = new List<byte[]>();
    int desk = DIdle;
    DateTime deadline = DateTime.MaxValue;
    bool preDeal;
    bool startShown;
    int banker = -1;
    int nextBanker = -1;
    int grabMult = 1;
    int voteBy = -1;
    int voteMask;
    DateTime voteStart, voteEnd;
    string juhao = "";
    RoomRecord record;

    public Table(string key, Account owner, string arguments)
    {
        Key = key;
        Owner = owner;
        Arguments = arguments ?? "";
        string[] a = Arguments.Split('#');
        PlayType = Math.Min(3, Math.Max(0, Arg(a, 1, 0)));
        Rate = Arg(a, 2, 0);
        Difen = Math.Max(1, Arg(a, 3, 1));
        Rounds = Math.Min(255, Math.Max(1, Arg(a, 4, 10)));
        // The cost is the stand-in's own create option for the round count (Http.CreateTable takes only those).
        Diamonds = Arg(Store.RoundCosts.Split('#'), Array.IndexOf(Store.RoundChoices.Split('#'), Rounds.ToString()), 0);
        PayType = Arg(a, 6, 1);
        IpLimit = Arg(a, 7, 0);
    }

    static int Arg(string[] a, int i, int dflt)
    {
        int v;
        return i < a.Length && int.TryParse(a[i], out v) ? v : dflt;
    }

    public int PlayerCount
    {
        get { return Seats.Count(x => x != null); }
    }

    public int RoomIndex
    {
        get { return int.Parse(Key); }
    }

    public int SeatOf(int uid)
    {
        for (int i = 0; i < Seats.Length; i++)
        {
            if (Seats[i] != null && Seats[i].Account.Uid == uid)
            {
                return i;
            }
        }
        return 255;
    }

    Seat SeatOf(Session s)
    {
        int i = SeatOf(s.Account.Uid);
        return i < 6 ? Seats[i] : null;
    }

    int Index(Seat x)
    {
        return Array.IndexOf(Seats, x);
    }

    IEnumerable<Seat> Seated
    {
        get { return Seats.Where(x => x != null); }
    }

    IEnumerable<Seat> Hand
    {
        get { return Seats.Where(x => x != null && x.InHand); }
    }

    bool Running
    {
        get { return desk > DIdle && desk < DOver; }
    }

    List<Session> Audience()
    {
        List<Session> list = new List<Session>();
        foreach (Seat x in Seated)
        {
            if (x.Online && x.Session.Table == this)
            {
                list.Add(x.Session);
            }
        }
        list.AddRange(watchers.Where(w => w.Alive));
        return list;
    }

    void SendAll(int cmd, int scmd, W w)
    {
        SendOthers(null, cmd, scmd, w);
    }

    void SendOthers(Session not, int cmd, int scmd, W w)
    {
        byte[] body = w.ToArray();
        foreach (Session s in Audience())
        {
            if (s != not)
            {
                s.Send(cmd, scmd, body);
            }
        }
    }

    static string Fit(string s, int n)
    {
        s = s ?? "";
        while (Encoding.UTF8.GetByteCount(s) > n)
        {
            s = s.Substring(0, s.Length - 1);
        }
        return s;
    }

    // An IPv4 address as the client's profile reads it (IPAddress.Parse of the number): the first octet highest.
    public static int IpInt(string ip)
    {
        IPAddress a;
        if (IPAddress.TryParse(ip ?? "", out a) && a.GetAddressBytes().Length == 4)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(a.GetAddressBytes(), 0));
        }
        return 0;
    }

    // A free seat: the preferred one, else one not promised to another spectator, else any.
    int FreeSeat(int prefer)
    {
        if (prefer >= 0 && prefer < 6 && Seats[prefer] == null)
        {
            return prefer;
        }
        List<int> free = Enumerable.Range(0, 6).Where(i => Seats[i] == null).ToList();
        List<int> taken = watchers.Select(w => promised.ContainsKey(w.Account.Uid) ? promised[w.Account.Uid] : -1).ToList();
        return free.Where(i => !taken.Contains(i)).Concat(free).DefaultIfEmpty(255).First();
    }

    int ReadyCount()
    {
        return Seated.Count(x => x.State == UReady);
    }

    // Seconds left on the clock the client shows for this state (4-2 timeCount, 3-73 countdown).
    int TimeLeft(DateTime now)
    {
        DateTime end = voteBy >= 0 ? voteEnd : deadline;
        if (voteBy < 0 && desk != DGrab && desk != DBet && desk != DShow && desk != DOver)
        {
            return 0;
        }
        if (end == DateTime.MaxValue || end <= now)
        {
            return 0;
        }
        return Math.Min(199, (int)Math.Ceiling((end - now).TotalSeconds));
    }

    public void Handle(Session s, int cmd, int scmd, R r)
    {
        if (Closed && !(cmd == 2 && scmd == 11))
        {
            return;
        }
        switch (cmd * 1000 + scmd)
        {
            case 2107: Sit(s); break;
            case 2108: LeaveSeat(s); break;
            case 2011: RoomOp(s, r.U8()); break;
            case 3010: Chat(s, r.Rest()); break;
            case 3072: Propose(s); break;
            case 3073: Vote(s, r.U8()); break;
            case 4001: Ready(s); break;
            case 4009: Start(s); break;
            case 4014: Grab(s, r.U8(), r.U8()); break;
            case 4017: PlaceBet(s, r.U8(), r.I64()); break;
            case 4024: Show(s); break;
            case 4010:
            case 4016:
            case 4022:
            case 4028:
                Ack(s, scmd, -1);
                break;
            case 4018:
            case 4025:
                Ack(s, scmd, r.U8());
                break;
        }
    }

    // ---- entering, seats, leaving ----

    public void Enter(Session s)
    {
        Table old = s.Table;
        if (old != null && old != this)
        {
            Seat was = old.SeatOf(s);
            if (was != null && !old.CanLeave(was))
            {
                s.Send(2, 106, new W().U8(41).ToArray());
                return;
            }
            old.Detach(s, !old.Closed);
        }
        s.Table = this;
        Seat x = SeatOf(s);
        if (x != null)
        {
            x.Session = s;
        }
        else if (!watchers.Contains(s))
        {
            watchers.Add(s);
        }
        promised.Remove(s.Account.Uid);
        int seat = x != null ? Index(x) : FreeSeat(-1);
        promised[s.Account.Uid] = seat;
        W w = new W().U8(0).U8(seat).U8(PlayType).I32(Difen).U8(s.Account.Uid == Owner.Uid ? 1 : 0).I32(RoomIndex);
        w.Str(Key, 6).U8(PayType).I32(Rounds).U8(x == null && seat < 6 ? 0 : 1).U8(Rate).I32(Owner.Uid);
        w.Str(Fit(Owner.Nick, 36), 36);
        s.Send(2, 106, w.ToArray());
        SendTableTo(s);
    }

    // 3-3, 4-2 and what 4-2 cannot carry: the ready marks and who is offline.
    void SendTableTo(Session s)
    {
        s.Send(3, 3, PlayerList());
        s.Send(4, 2, Snapshot(s));
        foreach (Seat y in Seated)
        {
            if (y.Session != s && !y.Online)
            {
                s.Send(4, 7, new W().U8(Index(y)).U8(1).ToArray());
            }
            if ((desk == DIdle || desk == DOver) && y.State == UReady)
            {
                s.Send(4, 1, new W().U8(Index(y)).U8(20).ToArray());
            }
        }
        if (s.Account.Uid == Owner.Uid && desk == DIdle)
        {
            startShown = ReadyCount() >= 2;
        }
    }

    void Sit(Session s)
    {
        Seat mine = SeatOf(s);
        if (mine != null)
        {
            s.Send(2, 107, new W().U8(41).U8(Index(mine)).ToArray());
            return;
        }
        int want;
        int seat = FreeSeat(promised.TryGetValue(s.Account.Uid, out want) ? want : -1);
        int code = 0;
        if (seat > 5)
        {
            code = 40;
        }
        else if (IpLimit == 1 && Seated.Any(y => y.Account.Ip == s.Account.Ip))
        {
            code = 138;
        }
        else if (PayType != 1 && s.Account.Diamonds < Diamonds)
        {
            code = 139;
        }
        if (code != 0)
        {
            s.Send(2, 107, new W().U8(code).U8(255).ToArray());
            return;
        }
        watchers.Remove(s);
        Seats[seat] = new Seat { Account = s.Account, Session = s };
        promised[s.Account.Uid] = seat;
        s.Send(2, 107, new W().U8(0).U8(seat).ToArray());
        SendAll(3, 3, new W().Bytes(PlayerList()));
    }

    bool CanLeave(Seat x)
    {
        return Closed || !x.Played;
    }

    void LeaveSeat(Session s)
    {
        Seat x = SeatOf(s);
        if (x != null && !CanLeave(x))
        {
            s.Send(2, 108, new W().U8(64).ToArray());
            return;
        }
        if (x != null)
        {
            Unseat(x);
            watchers.Add(s);
        }
        s.Send(2, 108, new W().U8(0).ToArray());
    }

    // 2-11: opt 2 (= CMD_ROOM_LEAVE_METHOD.APPLY_CLOSE_ROOM) leaves the room for the hall.
    void RoomOp(Session s, int opt)
    {
        if (opt != 2)
        {
            s.Send(2, 11, new W().U8(67).ToArray());
            return;
        }
        Seat x = SeatOf(s);
        if (x != null && !CanLeave(x))
        {
            s.Send(2, 11, new W().U8(64).ToArray());
            return;
        }
        Detach(s, !Closed);
        s.Send(2, 11, new W().U8(1).U8(2).ToArray());
    }

    void Detach(Session s, bool tell)
    {
        Seat x = SeatOf(s);
        watchers.Remove(s);
        if (s.Table == this)
        {
            s.Table = null;
        }
        if (x != null && tell)
        {
            Unseat(x);
        }
    }

    void Unseat(Seat x)
    {
        Seats[Index(x)] = null;
        SendAll(3, 3, new W().Bytes(PlayerList()));
        ReadyChanged();
    }

    byte[] PlayerList()
    {
        List<Seat> list = Seated.ToList();
        W w = new W().U8(1).U8(1).U8(list.Count).U8(list.Count);
        foreach (Seat x in list)
        {
            Account a = x.Account;
            w.U8(Index(x)).I32(a.Uid).Str(Fit(a.Nick, 32), 32).I32(IpInt(a.Ip)).I64(x.Score).U8(x.State);
            w.I32((int)a.RegisterTime).I32(a.GamesWon).I32(a.GamesPlayed - a.GamesWon).I32(0).Str(Fit(a.City, 36), 36);
            w.U8(a.Sex);
        }
        return w.ToArray();
    }

    byte[] Snapshot(Session to)
    {
        Seat me = SeatOf(to);
        DateTime now = DateTime.Now;
        bool hand = Running;
        W w = new W().U8(desk).U8(PlayType).U8(0).Str(Key, 6).U8(Round).U8(Rounds).I32(Difen).U8(Rate);
        w.U8(TimeLeft(now)).U8(banker >= 0 && desk >= DBankerOk ? banker : 255);
        w.U8(2).I64(Difen).I64(Difen * 2);
        // A watcher has no vote, so an open vote is not his to see.
        w.U8(voteBy >= 0 && me != null ? voteBy : 255).U8(voteMask).I32(Owner.Uid).Str(Fit(Owner.Nick, 36), 36);
        List<Seat> list = (hand ? Hand : Seated).ToList();
        w.U8(list.Count);
        foreach (Seat x in list)
        {
            bool open = hand && (x.Shown || desk >= DSettle);
            int k = x == me && hand ? x.Dealt : open ? 5 : 0;
            w.U8(Index(x)).I64(x.Score).U8(open ? Niuniu.Pattern(x.Cards) : 255).U8(k);
            for (int i = 0; i < k; i++)
            {
                w.I32(x.Cards[i]);
            }
            w.U8(x.State).I64(hand ? x.Bet : 0).I64(desk == DSettle ? x.Win : 0).U8(x.Grab).U8(x.Shown ? 1 : 0);
        }
        return w.ToArray();
    }

    // ---- connection state ----

    public void Disconnect(Session s)
    {
        Seat x = SeatOf(s);
        if (x != null && x.Session == s)
        {
            SendOthers(s, 4, 7, new W().U8(Index(x)).U8(1));
        }
        watchers.Remove(s);
        Progress();
    }

    public void Reconnect(Session s)
    {
        Seat x = SeatOf(s);
        if (x == null)
        {
            return;
        }
        if (s.Table != null && s.Table != this)
        {
            s.Table.Detach(s, false);
        }
        watchers.Remove(s);
        x.Session = s;
        s.Table = this;
        SendTableTo(s);
        SendOthers(s, 4, 7, new W().U8(Index(x)).U8(0));
    }

    // ---- ready and start ----

    void Ready(Session s)
    {
        Seat x = SeatOf(s);
        if (x == null || (desk != DIdle && desk != DOver) || x.State == UReady)
        {
            return;
        }
        x.State = UReady;
        SendAll(4, 1, new W().U8(Index(x)).U8(20));
        ReadyChanged();
        Progress();
    }

    // Before the first hand the owner's Start button follows 4-2 only: tell the owner when two players are ready.
    void ReadyChanged()
    {
        bool can = ReadyCount() >= 2;
        if (desk != DIdle || can == startShown)
        {
            return;
        }
        startShown = can;
        foreach (Session s in Audience())
        {
            if (s.Account.Uid == Owner.Uid)
            {
                SendTableTo(s);
            }
        }
    }

    void Start(Session s)
    {
        int code = s.Account.Uid != Owner.Uid ? 62 : Round > 0 || desk != DIdle ? 64 : ReadyCount() < 2 ? 63
            : PayType == 1 && Owner.Diamonds < Diamonds ? 139 : 0;
        s.Send(4, 9, new W().U8(code).ToArray());
        if (code == 63)
        {
            startShown = false;
        }
        if (code == 0)
        {
            StartHand();
        }
    }

    void StartHand()
    {
        Round++;
        banker = -1;
        grabMult = 1;
        voteMask = 0;
        List<int> deck = Niuniu.NewDeck();
        if (Round == 1)
        {
            if (PayType == 1)
            {
                Owner.Diamonds -= Diamonds;
            }
            record = new RoomRecord
            {
                TabKey = Key, OfflineKey = Key + DateTime.Now.ToString("yyyyMMddHHmmss"), Owner = Owner.Nick,
                PlayType = PlayType, Difen = Difen, RoundCount = Rounds
            };
            Store.Records.Add(record);
        }
        juhao = Key + DateTime.Now.ToString("HHmmss") + Round.ToString("D2");
        W w = new W().U8(0).Str(juhao, 15).Str("", 128).I32(Round).I32(Rounds);
        List<Seat> hand = new List<Seat>();
        foreach (Seat x in Seated)
        {
            x.InHand = x.State == UReady;
            x.Shown = false;
            x.Dealt = 0;
            x.Grab = 255;
            x.Bet = 0;
            x.Win = 0;
            if (!x.InHand)
            {
                continue;
            }
            hand.Add(x);
            x.State = UInGame;
            for (int i = 0; i < 5; i++)
            {
                x.Cards[i] = deck[0];
                deck.RemoveAt(0);
            }
            if (!x.Played)
            {
                if (PayType != 1)
                {
                    x.Account.Diamonds = Math.Max(0, x.Account.Diamonds - Diamonds);
                }
                x.Played = true;
                record.Players.Add(new RecordPlayer { Uid = x.Account.Uid, Nick = x.Account.Nick, Seat = Index(x) });
            }
        }
        w.U8(hand.Count);
        foreach (Seat x in hand)
        {
            w.U8(UInGame).U8(Index(x));
        }
        SendAll(4, 10, w);
        Expect(DGameOk, 10);
    }

    // ---- the hand ----

    // Move to an acknowledgement state: every connected player in the hand must ack id scmd before Progress moves on.
    void Expect(int state, int scmd)
    {
        desk = state;
        pending.Clear();
        foreach (Seat x in Hand)
        {
            if (x.Online)
            {
                pending.Add(scmd + ":" + x.Account.Uid + ":-1");
            }
        }
        deadline = DateTime.Now.AddSeconds(AckSecs);
    }

    void ExpectSeat(int scmd, int seat)
    {
        foreach (Seat x in Hand)
        {
            if (x.Online)
            {
                pending.Add(scmd + ":" + x.Account.Uid + ":" + seat);
            }
        }
    }

    void Ack(Session s, int scmd, int seat)
    {
        if (pending.Remove(scmd + ":" + s.Account.Uid + ":" + seat))
        {
            Progress();
        }
    }

    void SetStates(int state)
    {
        foreach (Seat x in Hand)
        {
            x.State = state;
        }
    }

    void Clock(int state, int secs)
    {
        desk = state;
        deadline = DateTime.Now.AddSeconds(secs + 1);
    }

    public void Tick()
    {
        if (Closed)
        {
            return;
        }
        if (voteBy >= 0 && DateTime.Now >= voteEnd.AddSeconds(2))
        {
            Dismissed();
            return;
        }
        Progress();
    }

    void Progress()
    {
        for (int guard = 0; guard < 20 && !Closed && voteBy < 0; guard++)
        {
            pending.RemoveWhere(k => !Seated.Any(x => x.Online && k.Split(':')[1] == x.Account.Uid.ToString()));
            bool timeUp = DateTime.Now >= deadline;
            bool acked = pending.Count == 0 || timeUp;
            int before = desk;
            switch (desk)
            {
                case DOver:
                    if (timeUp)
                    {
                        foreach (Seat x in Seated.Where(y => y.Played && y.State != UReady))
                        {
                            x.State = UReady;
                            SendAll(4, 1, new W().U8(Index(x)).U8(20));
                        }
                        deadline = DateTime.MaxValue;
                    }
                    if (ReadyCount() >= 2 && (timeUp || Seated.All(x => x.State == UReady)))
                    {
                        StartHand();
                    }
                    break;
                case DGameOk:
                    if (acked)
                    {
                        if (PlayType == 3)
                        {
                            Deal(0, 4);
                        }
                        else if (PlayType == 0)
                        {
                            BeginGrab();
                        }
                        else
                        {
                            ChooseBanker();
                        }
                    }
                    break;
                case DGrab:
                    if (timeUp || Hand.All(x => x.Grab != 255))
                    {
                        ChooseBanker();
                    }
                    break;
                case DBankerOk:
                    if (acked)
                    {
                        SetStates(UBet);
                        SendAll(4, 17, new W().U8(BetSecs).U8(2).I64(Difen).I64(Difen * 2));
                        Clock(DBet, BetSecs);
                    }
                    break;
                case DBet:
                    if (timeUp || Hand.All(x => Index(x) == banker || x.Bet > 0))
                    {
                        foreach (Seat x in Hand.Where(y => Index(y) != banker && y.Bet == 0))
                        {
                            Bet(x, Difen);
                        }
                        desk = DBetOk;
                        deadline = DateTime.Now.AddSeconds(AckSecs);
                    }
                    break;
                case DBetOk:
                    if (acked)
                    {
                        Deal(PlayType == 3 ? 4 : 0, PlayType == 3 ? 1 : 5);
                    }
                    break;
                case DDealOk:
                    if (acked && preDeal)
                    {
                        BeginGrab();
                    }
                    else if (acked)
                    {
                        SetStates(UShow);
                        SendAll(4, 24, new W().U8(ShowSecs));
                        Clock(DShow, ShowSecs);
                    }
                    break;
                case DShow:
                    if (timeUp || Hand.All(x => x.Shown))
                    {
                        foreach (Seat x in Hand.Where(y => !y.Shown))
                        {
                            ShowHand(x);
                        }
                        desk = DShowOk;
                        deadline = DateTime.Now.AddSeconds(AckSecs);
                    }
                    break;
                case DShowOk:
                    if (acked)
                    {
                        Settle();
                    }
                    break;
                case DSettle:
                    if (acked)
                    {
                        FinishRound();
                    }
                    break;
            }
            if (desk == before)
            {
                return;
            }
        }
    }

    void BeginGrab()
    {
        SetStates(UGrab);
        SendAll(4, 14, new W().U8(0).U8(GrabSecs));
        Clock(DGrab, GrabSecs);
    }

    void Grab(Session s, int seat, int value)
    {
        Seat x = SeatOf(s);
        if (desk != DGrab || x == null || !x.InHand || x.Grab != 255)
        {
            return;
        }
        x.Grab = Math.Min(value, PlayType == 3 ? 4 : 1);
        SendAll(4, 15, new W().U8(Index(x)).U8(x.Grab));
        Progress();
    }

    // Grab types: 0/3/1 take the 4-16 type the client animates (0 random over all, 2 random over grabbers,
    // 5 random over the top bids, 3 random in round 1, 1 instant).
    void ChooseBanker()
    {
        List<Seat> hand = Hand.ToList();
        Seat pick;
        int type;
        if (PlayType == 0 || PlayType == 3)
        {
            foreach (Seat x in hand.Where(y => y.Grab == 255))
            {
                x.Grab = 0;
                SendAll(4, 15, new W().U8(Index(x)).U8(0));
            }
            int max = hand.Max(x => x.Grab);
            List<Seat> top = max > 0 ? hand.Where(x => x.Grab == max).ToList() : hand;
            pick = top[Niuniu.Next(top.Count)];
            type = PlayType == 3 ? 5 : max > 0 ? 2 : 0;
            grabMult = PlayType == 3 ? Math.Max(1, max) : 1;
        }
        else if (PlayType == 1)
        {
            Seat keep = nextBanker >= 0 ? Seats[nextBanker] : null;
            pick = keep != null && keep.InHand ? keep : hand[Niuniu.Next(hand.Count)];
            type = 3;
        }
        else
        {
            int own = SeatOf(Owner.Uid);
            pick = own < 6 && Seats[own].InHand ? Seats[own] : hand[0];
            type = 1;
        }
        banker = Index(pick);
        SetStates(UBankerOk);
        SendAll(4, 16, new W().U8(banker).U8(type));
        Expect(DBankerOk, 16);
    }

    void PlaceBet(Session s, int seat, long amount)
    {
        Seat x = SeatOf(s);
        if (desk != DBet || x == null || !x.InHand || Index(x) == banker || x.Bet > 0)
        {
            return;
        }
        Bet(x, Math.Min(Difen * 2, Math.Max(Difen, amount)));
        Progress();
    }

    void Bet(Seat x, long amount)
    {
        x.Bet = amount;
        SendAll(4, 18, new W().U8(Index(x)).I64(amount).I64(x.Score));
        ExpectSeat(18, Index(x));
    }

    // 4-22 to each viewer: their own cards from index 'from', zeros for everyone else, then the seats dealt to.
    void Deal(int from, int count)
    {
        preDeal = from == 0 && count == 4;
        SetStates(UDealOk);
        List<Seat> hand = Hand.ToList();
        foreach (Seat x in hand)
        {
            x.Dealt = from + count;
        }
        foreach (Session s in Audience())
        {
            Seat me = SeatOf(s);
            W w = new W().U8(count);
            for (int i = from; i < from + count; i++)
            {
                w.I32(me != null && me.InHand ? me.Cards[i] : 0);
            }
            w.U8(hand.Count);
            foreach (Seat x in hand)
            {
                w.U8(Index(x));
            }
            s.Send(4, 22, w.ToArray());
        }
        Expect(DDealOk, 22);
    }

    void Show(Session s)
    {
        Seat x = SeatOf(s);
        if (desk == DShow && x != null && x.InHand && !x.Shown)
        {
            ShowHand(x);
            Progress();
        }
    }

    void ShowHand(Seat x)
    {
        x.Shown = true;
        W w = new W().U8(Index(x)).U8(Niuniu.Pattern(x.Cards));
        foreach (int c in x.Cards)
        {
            w.I32(c);
        }
        SendAll(4, 25, w);
        ExpectSeat(25, Index(x));
    }

    // Banker against each player: the winner's pattern multiple times the bet (times the banker's bid in play type 3).
    void Settle()
    {
        Seat b = Seats[banker];
        List<Seat> hand = Hand.ToList();
        foreach (Seat x in hand.Where(y => y != b))
        {
            bool bankerWins = Niuniu.BankerWins(b.Cards, x.Cards);
            int pattern = Niuniu.Pattern(bankerWins ? b.Cards : x.Cards);
            long amount = x.Bet * Niuniu.Multiple(pattern, Rate) * grabMult;
            x.Win = bankerWins ? -amount : amount;
            b.Win -= x.Win;
        }
        RoundRecord rr = new RoundRecord { Senum = juhao, Sort = Round };
        W w = new W().U8(banker).U8(Round < Rounds ? ReadySecs : 0).U8(hand.Count);
        foreach (Seat x in hand)
        {
            x.Score += x.Win;
            x.State = USettle;
            x.Account.GamesPlayed++;
            if (x.Win > 0)
            {
                x.Account.GamesWon++;
            }
            w.U8(Index(x)).I64(x.Win).I64(x.Score);
            rr.Players.Add(new RoundPlayer
            {
                Uid = x.Account.Uid, Nick = x.Account.Nick, Seat = Index(x), Cards = (int[])x.Cards.Clone(),
                Pattern = Niuniu.Pattern(x.Cards), Bet = (int)x.Bet, Banker = x == b, Score = x.Win
            });
            RecordPlayer rp = record.Players.FirstOrDefault(p => p.Uid == x.Account.Uid);
            if (rp != null)
            {
                rp.Total = x.Score;
            }
        }
        record.Rounds.Add(rr);
        record.EndTime = DateTime.Now;
        Seat best = hand.Where(x => Niuniu.Pattern(x.Cards) >= Niuniu.NiuNiu)
            .OrderByDescending(x => Niuniu.Strength(x.Cards)).FirstOrDefault();
        nextBanker = best != null ? Index(best) : banker;
        List<Seat> room = Seated.Where(x => x.Played).ToList();
        W totals = new W().I32(Round).U8(room.Count);
        foreach (Seat x in room)
        {
            totals.U8(Index(x)).I64(x.Score);
        }
        roundTotals.Add(totals.ToArray());
        SendAll(4, 28, w);
        Expect(DSettle, 28);
    }

    void FinishRound()
    {
        foreach (Seat x in Hand)
        {
            x.State = UOver;
            x.InHand = false;
        }
        if (Round >= Rounds)
        {
            EndRoom();
            return;
        }
        foreach (Seat x in Seated)
        {
            if (x.Online && x.Session.Table == this)
            {
                x.Session.Send(4, 5, new byte[0]);
            }
        }
        desk = DOver;
        pending.Clear();
        deadline = DateTime.Now.AddSeconds(ReadySecs);
    }

    // 4-50: every finished round with each room player's running total (the client shows the last list).
    void EndRoom()
    {
        W w = new W().U8(1).I32(roundTotals.Count).I32(Rounds);
        foreach (byte[] b in roundTotals)
        {
            w.Bytes(b);
        }
        SendAll(4, 50, w);
        Close();
    }

    void Close()
    {
        Closed = true;
        desk = DOver;
        voteBy = -1;
        pending.Clear();
        deadline = DateTime.MaxValue;
        if (record != null && record.Rounds.Count == 0)
        {
            Store.Records.Remove(record);
        }
        Tables.Remove(this);
    }

    // ---- dismiss ----

    void Propose(Session s)
    {
        Seat x = SeatOf(s);
        if (Round == 0)
        {
            if (s.Account.Uid != Owner.Uid || desk != DIdle)
            {
                return;
            }
            W w = new W().U8(1).U8(x != null ? Index(x) : 255).Str(Fit(Owner.Nick, 32), 32).I32(0);
            List<Session> all = Audience();
            SendAll(3, 72, w);
            Close();
            foreach (Session a in all)
            {
                Detach(a, false);
            }
            return;
        }
        if (x == null || voteBy >= 0)
        {
            return;
        }
        DateTime now = DateTime.Now;
        if ((now - x.LastPropose).TotalSeconds < ProposeGap)
        {
            s.Send(2, 11, new W().U8(65).ToArray());
            return;
        }
        x.LastPropose = now;
        voteBy = Index(x);
        voteMask = 1 << voteBy;
        voteStart = now;
        voteEnd = now.AddSeconds(VoteSecs);
        SendAll(3, 72, new W().U8(0).U8(voteBy).Str(Fit(x.Account.Nick, 32), 32).I32(VoteSecs));
        CheckVote();
    }

    void Vote(Session s, int agree)
    {
        Seat x = SeatOf(s);
        if (voteBy < 0 || x == null || (voteMask & (1 << Index(x))) != 0)
        {
            return;
        }
        if (agree != 1)
        {
            voteBy = -1;
            voteMask = 0;
            DateTime now = DateTime.Now;
            if (deadline != DateTime.MaxValue)
            {
                deadline += now - voteStart;
            }
            SendAll(3, 73, new W().U8(0).U8(Index(x)).U8(TimeLeft(now)));
            Progress();
            return;
        }
        voteMask |= 1 << Index(x);
        SendAll(3, 73, new W().U8(1).U8(Index(x)));
        CheckVote();
    }

    void CheckVote()
    {
        if (Seated.All(y => (voteMask & (1 << Index(y))) != 0))
        {
            Dismissed();
        }
    }

    void Dismissed()
    {
        voteBy = -1;
        SendAll(3, 73, new W().U8(2));
        EndRoom();
    }

    // ---- chat ----

    // 3-10 arrives as layout A (21 bytes: item thrown at a player) or B (24+ bytes); it is relayed in the layout the
    // client reads, with the sender's uid. Only seated players' chat is relayed (receivers look the sender up).
    void Chat(Session s, byte[] body)
    {
        if (SeatOf(s) == null || body.Length < 21)
        {
            return;
        }
        R r = new R(body);
        int type1 = r.U8(), type2 = r.U8(), range = r.U8();
        r.I32();
        int toUid = r.I32();
        int item;
        int len;
        if (body.Length == 21)
        {
            item = r.U8();
            r.I32();
            len = r.I32();
        }
        else
        {
            item = r.I32();
            r.I32();
            len = r.I32();
        }
        if (type1 == 3)
        {
            r.U8();
        }
        byte[] text = r.Rest().Take(Math.Max(0, len)).ToArray();
        if (type2 == 1 && SeatOf(toUid) > 5)
        {
            return;
        }
        SendAll(3, 10, new W().U8(type1).U8(type2).U8(range).I32(s.Account.Uid).I32(toUid).U8(item).I32(0)
            .I32(text.Length).Bytes(text));
    }
}
