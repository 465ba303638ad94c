/*
 * Plays one two-round room a single time with two guest clients, inside a class fixture that xUnit
 * creates once and shares with every test in RecordTests. The tests then check the owner's record
 * list, the record shared as an image and the replay of a round against what that room produced.
 * PlayedRoom keeps the players' names and IDs, the room key, the owner's data folder and the
 * owner's final table dump. The record tests relaunch the owner from that folder, so the records
 * belong to the same account. Label and Lines turn dump lines into the values compared. The last
 * test drives one record-row component directly over several records.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One room of two rounds played by two programs (the owner grabs the banker, the guest bets 2), then dismissed.
public sealed class PlayedRoom
{
    /// <summary>
    /// Set while both clients are live. OwnerData outlives them, so later tests can start the owner
    /// again with its stored account.
    /// </summary>
    public string Owner, Guest, OwnerId, GuestId, Key, OwnerData;
    // The owner's table at the end of round 2: the lines of both hands and the scores.
    public string LastRound;

    public PlayedRoom()
    {
        Backend.Ensure();
        // Both clients sign in as fresh guests, so each run has new names and IDs.
        using (Client a = RecordTests.InHall())
        using (Client b = RecordTests.InHall())
        {
            OwnerData = a.DataPath;
            string s = a.Screen();
            Owner = Label(s, "userInfo/Name");
            OwnerId = Label(s, "userInfo/ID");
            s = b.Screen();
            Guest = Label(s, "userInfo/Name");
            GuestId = Label(s, "userInfo/ID");
            // The room key is read from the desk label on the owner's table screen, and the guest
            // joins with it.
            Key = Label(a.CreateRoom(), "DeskIdLabel/Label");
            b.JoinRoom(Key);
            // The owner takes seat 0. Each client shows itself at Player0, so the loop tries the
            // guest at seats 0 to 5 until its own name appears there, and fails on the seventh
            // pass.
            a.Do("click UIGame/UI_UserInfo/Seat0");
            a.WaitFor("Player0/PlayerInfo/Name \"" + Owner + "\"");
            for (int i = 0; !b.Screen().Contains("Player0/PlayerInfo/Name \"" + Guest + "\""); i++)
            {
                Assert.True(i < 6, "the guest found no seat");
                b.Do("click UIGame/UI_UserInfo/Seat" + i, "wait 1");
            }
            // The owner starts only once the guest appears at one of its player spots.
            a.WaitFor("PlayerInfo/Name \"" + Guest + "\"");
            a.Do("click UIGame/UIStart/BtnStart");
            TwoPlayers two = new TwoPlayers { A = a, B = b };
            for (int round = 1; round <= 2; round++)
            {
                two.PlayHand();
                // LastRound is overwritten after each hand, so after the loop it holds round 2,
                // which Job16's replay is compared with.
                LastRound = a.WaitFor("UIStart/BtnReady (button)");
                b.WaitFor("UIStart/BtnReady (button)");
                // Both press ready only after round 1; after round 2 the room is dismissed
                // instead.
                if (round == 1)
                {
                    a.Do("click UIGame/UIStart/BtnReady");
                    b.Do("click UIGame/UIStart/BtnReady");
                }
            }
            // Dismissal needs the guest's agreement; the owner's back-to-hall button shows that
            // the room has ended.
            a.Do("click UIGame/UIMenu/PanelBtns/BtnMenu", "click UIGame/UIMenu/PanelBtns/Bg/BtnDismiss");
            b.WaitFor("UIDismiss/BtnAgree (button)");
            b.Do("click UIGame/UIDismiss/BtnAgree");
            a.WaitFor("UIStart/BtnBackToHall (button)");
            // Both error logs are joined, so both must be empty.
            Assert.Equal("", a.Errors + b.Errors);
        }
    }

    /// <summary>
    /// Finds the line ending with pathEnd and returns its text from the first quote to the closing
    /// one. A line with no quotes gives everything after its first space, e.g. a sprite line
    /// "…/Nick [icon_tuhao]" gives "[icon_tuhao]". A missing line fails with the whole screen.
    /// </summary>
    public static string Label(string screen, string pathEnd)
    {
        string line = Client.Line(screen, pathEnd);
        Assert.True(line != null, pathEnd + " not shown:\n" + screen);
        Match m = Regex.Match(line, "\"(.*)\"$");
        return m.Success ? m.Groups[1].Value : line.Substring(line.IndexOf(' ') + 1);
    }

    // The lines of the owner's screen under PREFIX, without the pattern's animation frames.
    public static string[] Lines(string screen, string prefix)
    {
        // Trims each line and keeps those under the prefix, dropping any that contain /ani, so two
        // dumps of one hand compare equal without their animation frames.
        return screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(prefix) && !l.Contains("/ani")).ToArray();
    }
}

// Jobs 14-16: the match records, sharing one as an image, and replaying a round.
public class RecordTests : IClassFixture<PlayedRoom>
{
    /// <summary>
    /// Half is the first record's block; Job14 checks that no further block Half#1 appears.
    /// </summary>
    const string List = "UI_Hall/UIReport/ScrollView/Grid/Half/";
    const string Details = "UI_Hall/UIReport/Details/";
    readonly PlayedRoom room;

    public RecordTests(PlayedRoom room)
    {
        this.room = room;
    }

    /// <summary>
    /// With no folder, signs in a fresh guest. With a folder, it launches on it and waits for the
    /// hall name, relying on the automatic sign-in.
    /// </summary>
    public static Client InHall(string data = null)
    {
        if (data == null)
        {
            return Client.Guest();
        }
        Client p = new Client(data);
        p.WaitFor("userInfo/Name");
        return p;
    }

    // The owner's program started again, with the record list open.
    Client OwnerRecords(out string screen)
    {
        // Ensure with default options comes before the relaunch, the same order every job uses.
        Backend.Ensure();
        Client p = InHall(room.OwnerData);
        p.Do("click UI_Hall/TopAnchor/Top/menus/BtnRecord");
        // The header's owner line marks the list as loaded.
        screen = p.WaitFor(List + "header/Owner");
        return p;
    }

    long Score(string screen, int row)
    {
        // Scores are shown signed, such as +3 or -3, and long.Parse accepts a leading sign, so the
        // result is the signed score.
        return long.Parse(PlayedRoom.Label(screen, "Item" + row + "/Score/Label"));
    }

    [Fact]
    public void Job14_RecordListAndRoundDetails()
    {
        string screen;
        using (Client p = OwnerRecords(out screen))
        {
            // The date header has minute precision: year-month-day hour:minute.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d$", PlayedRoom.Label(screen, "header/Date"));
            Assert.Equal(room.Owner + "创建的房间(房号:" + room.Key + ")", PlayedRoom.Label(screen, "header/Owner"));
            Assert.Equal("自由抢庄", PlayedRoom.Label(screen, "header/PlayType"));
            // My row first, then the guest's; scores sum to zero, the winner's marked with "+".
            Assert.Equal(room.Owner, PlayedRoom.Label(screen, "Item0/Name/Label"));
            Assert.Equal(room.OwnerId, PlayedRoom.Label(screen, "Item0/ID/Label"));
            Assert.Equal(room.Guest, PlayedRoom.Label(screen, "Item1/Name/Label"));
            Assert.Equal(room.GuestId, PlayedRoom.Label(screen, "Item1/ID/Label"));
            long mine = Score(screen, 0), his = Score(screen, 1);
            // Two players, so the total of zero means one's gain equals the other's loss.
            Assert.Equal(0, mine + his);
            // Here a score of zero counts as "+"; Job15's panel shows zero with no sign.
            Assert.StartsWith(mine >= 0 ? "+" : "-", PlayedRoom.Label(screen, "Item0/Score/Label"));
            Assert.DoesNotContain("Half#1", screen);
            // Marks are checked only when someone won; with both at 0 they are not checked. The
            // winner's row has icon_dayinjia and the loser's icon_tuhao; Trim strips the brackets
            // of the sprite line.
            if (mine != 0)
            {
                Assert.Equal(mine > 0 ? "icon_dayinjia" : "icon_tuhao", PlayedRoom.Label(screen, "Item0/Nick").Trim('[', ']'));
                Assert.Equal(mine > 0 ? "icon_tuhao" : "icon_dayinjia", PlayedRoom.Label(screen, "Item1/Nick").Trim('[', ']'));
            }
            // A short first page: dragging to the end asks for no further page.
            p.Do("drag UI_Hall/UIReport/ScrollView 0 300", "wait 1");
            // Assert.Single shows that the drag brought no second copy of the header.
            Assert.Single(p.Screen().Split('\n'), l => l.Contains("header/Owner"));

            p.Do("click " + List + "header/Detail");
            screen = p.WaitFor(Details + "Total/player0");
            Assert.Equal(room.Owner, PlayedRoom.Label(screen, "Details/Top/player0"));
            Assert.Equal(room.Guest, PlayedRoom.Label(screen, "Details/Top/player1"));
            // Rows run newest first, round 2 before round 1, each label holding the room key
            // followed by eight digits.
            string[] rows = PlayedRoom.Lines(screen, Details + "ScrollView/Grid/Item(Clone)/Jushu");
            Assert.Equal(2, rows.Length);
            Assert.Matches("\"第2局\\(" + room.Key + "\\d{8}\\)\"$", rows[0]);
            Assert.Matches("\"第1局\\(" + room.Key + "\\d{8}\\)\"$", rows[1]);
            long sum = 0;
            // Sums the owner's score column over both rounds: each value is cut from the line's
            // first quote with the quotes trimmed, so "-2" in quotes gives -2. The sum must equal
            // both the list score and the details total.
            foreach (string line in PlayedRoom.Lines(screen, Details + "ScrollView/Grid/Item(Clone)/Score0"))
            {
                sum += long.Parse(line.Substring(line.IndexOf('"')).Trim('"'));
            }
            Assert.Equal(mine, sum);
            Assert.Equal(mine, long.Parse(PlayedRoom.Label(screen, "Total/player0")));
            Assert.Equal(his, long.Parse(PlayedRoom.Label(screen, "Total/player1")));
            // Close backs out of the details first, then closes the list.
            p.Do("click UI_Hall/UIReport/BtnClose");
            screen = p.Screen();
            Assert.DoesNotContain(Details, screen);
            Assert.Contains(List + "header/Detail (button)", screen);
            p.Do("click UI_Hall/UIReport/BtnClose");
            Assert.DoesNotContain("UIReport", p.Screen());
            Assert.Equal("", p.Errors);
        }
        // With no records, the empty tip shows.
        using (Client p = InHall())
        {
            p.Do("click UI_Hall/TopAnchor/Top/menus/BtnRecord");
            screen = p.WaitFor("UI_Hall/UIReport/Tips [emptyTip]");
            Assert.DoesNotContain("header/", screen);
        }
    }

    [Fact]
    public void Job15_ShareARecordAsAnImage()
    {
        string screen;
        using (Client p = OwnerRecords(out screen))
        {
            long mine = Score(screen, 0);
            p.Do("click " + List + "header/Share");
            // Share first opens the end-count panel with the room's details and scores, then
            // shares its image.
            screen = p.WaitFor("UIEndCount/Top/RoomNum/Label");
            const string End = "Global/UIEndCount/";
            Assert.Equal(room.Key, PlayedRoom.Label(screen, End + "Top/RoomNum/Label"));
            Assert.Equal("自由抢庄", PlayedRoom.Label(screen, End + "Top/PlayType/Label"));
            Assert.Equal("1", PlayedRoom.Label(screen, End + "Top/Difen/Label"));
            // TurnNum reads 10 although the fixture played two rounds.
            Assert.Equal("10", PlayedRoom.Label(screen, End + "Top/TurnNum/Label"));
            Assert.Equal(room.Owner, PlayedRoom.Label(screen, End + "Center/Item0/Name/Label"));
            Assert.Equal(room.Guest, PlayedRoom.Label(screen, End + "Center/Item1/Name/Label"));
            // Only a positive score gets "+": for example 3 → "+3", 0 → "0", -3 → "-3".
            Assert.Equal((mine > 0 ? "+" : "") + mine, PlayedRoom.Label(screen, End + "Center/Item0/Score/Label"));
            if (mine != 0)
            {
                Assert.Equal(mine > 0 ? "[icon_dayinjia]" : "[icon_tuhao]", PlayedRoom.Label(screen, End + "Center/Item0/Nick"));
            }
            // The share line ends with the image path, which must be nnShare.png in the client's
            // data folder.
            screen = p.WaitFor("share: WeChat ");
            Match m = Regex.Match(screen, "share: WeChat 牛元帅 我的战绩 http://share.example/niuniu.html (.*nnShare.png)\n");
            Assert.True(m.Success, screen);
            Assert.Equal(Path.Combine(p.DataPath, "nnShare.png"), m.Groups[1].Value);
            // After the share the panel goes away and the list stays.
            screen = p.Screen();
            Assert.DoesNotContain("UIEndCount", screen);
            Assert.Contains(List + "header/Share (button)", screen);
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job16_ReplayARound()
    {
        string screen;
        using (Client p = OwnerRecords(out screen))
        {
            p.Do("click " + List + "header/Detail");
            screen = p.WaitFor(Details + "Total/player0");
            // The first Jushu row is round 2; the digits in its parentheses (key plus eight
            // digits) must reappear in the replay's top bar.
            string juhao = Regex.Match(PlayedRoom.Lines(screen, Details + "ScrollView/Grid/Item(Clone)/Jushu")[0], @"\((\d+)\)").Groups[1].Value;
            // The replay opened must be round 2's, since its cards are compared below with the
            // dump taken at the end of round 2.
            p.Do("click " + Details + "ScrollView/Grid/Item(Clone)/Replay");
            screen = p.WaitFor("UIGame/GameRecordDetail/BtnClose (button)");
            // The second wait lets the replay reach the shown patterns before the dump is
            // compared.
            screen = p.WaitFor("PatternType/pattern");
            Assert.DoesNotContain("UI_Hall/", screen);
            // The hand as the owner saw it at the end of round 2: both players' cards and patterns.
            Assert.Equal(PlayedRoom.Lines(room.LastRound, "UIGame/UIPoker/"), PlayedRoom.Lines(screen, "UIGame/UIPoker/"));
            Assert.Equal(room.Owner, PlayedRoom.Label(screen, "UI_UserInfo/Player0/PlayerInfo/Name"));
            Assert.Equal(room.Guest, PlayedRoom.Label(screen, "UI_UserInfo/Player1/PlayerInfo/Name"));
            // Both coin labels must match the owner's table at the end of round 2.
            Assert.Equal(PlayedRoom.Label(room.LastRound, "Player0/PlayerInfo/CoinIcon/Label"), PlayedRoom.Label(screen, "Player0/PlayerInfo/CoinIcon/Label"));
            Assert.Equal(PlayedRoom.Label(room.LastRound, "Player1/PlayerInfo/CoinIcon/Label"), PlayedRoom.Label(screen, "Player1/PlayerInfo/CoinIcon/Label"));
            // The owner was banker, so only Player0 has the banker mark. The guest's bet of 2
            // shows at its bet spot, and exactly one win/lose mark uses the red sprite.
            Assert.Contains("UIGame/UI_UserInfo/Player0/PlayerInfo/BankerBg [banker]", screen);
            Assert.DoesNotContain("Player1/PlayerInfo/BankerBg", screen);
            Assert.Equal("2", PlayedRoom.Label(screen, "UIChip/BetPosition/Player1/Bg/Label"));
            Assert.Single(PlayedRoom.Lines(screen, "UIGame/UIChip/WinLose/"), l => l.EndsWith("[bg_uhead_red]"));
            Assert.Equal(room.Key, PlayedRoom.Label(screen, "UITopInfo/Left/DeskIdLabel/Label"));
            Assert.Equal(juhao, PlayedRoom.Label(screen, "UITopInfo/Right/Juhao"));
            // The top bar shows a shorter play-type text than the record header.
            Assert.Equal("抢庄", PlayedRoom.Label(screen, "UITopInfo/Left/PlayTypeLabel/Label"));
            // The table's menu button is absent during a replay.
            Assert.DoesNotContain("UIMenu/PanelBtns/BtnMenu", screen);
            // Close goes back to the hall, where the details are still open.
            p.Do("click UIGame/GameRecordDetail/BtnClose");
            screen = p.WaitFor(Details + "Total/player0");
            Assert.DoesNotContain("UIGame/", screen);
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Rules_BiggestWinnerAndLoserMarks()
    {
        // The end-count and image objects are created before the row. m_Uid 7 makes uid 7 the
        // viewer, whose row is put first.
        new GameObject("UIEndCount").AddComponent<UIEndCount>();
        new GameObject("ImageFactory").AddComponent<ImageFactory>();
        Desk.Me.m_Uid = 7;
        // One item is reused for every case, with Init run before each record, so each case also
        // checks what a reused row keeps or clears.
        UICombatItem item = new GameObject("Full").AddComponent<UICombatItem>();
        item.Init();
        string[][] cases =
        {
            // uids, scores -> the marks of display rows 0..5 (me first; "-" a hidden row), the first row's name
            new[] { "5,7,9", "3,-1,-2", ",icon_dayinjia,icon_tuhao,-,-,-", "n7" },
            // A record of six others (reused after a smaller one) keeps no row for me.
            new[] { "20,21,22,23,24,25", "1,0,0,0,0,-1", "icon_dayinjia,,,,,icon_tuhao", "n20" },
            new[] { "5,7,9,11", "-4,4,0,0", "icon_dayinjia,icon_tuhao,,,-,-", "n7" },
            // A smaller record after a bigger one hides the rows and marks it does not fill.
            new[] { "5,7", "0,0", ",,-,-,-,-", "n7" },
        };
        foreach (string[] c in cases)
        {
            CombateItemData d = new CombateItemData();
            string[] uids = c[0].Split(','), scores = c[1].Split(',');
            // Names are built from the uids, so the expected first name shows whose row came
            // first.
            for (int i = 0; i < uids.Length; i++)
            {
                d.uids[i] = uids[i];
                d.names[i] = "n" + uids[i];
                d.scores[i] = scores[i];
            }
            d.playType = "0";
            // playerNum is the count of filled slots, so rows beyond it must be hidden.
            d.playerNum = uids.Length;
            item.Init();
            item.SetCombatItemData(d);
            // Case one traced: uid 7 (-1) comes first with no mark, then 5 (3) with icon_dayinjia,
            // then 9 (-2) with icon_tuhao, and rows 3 to 5 are hidden.
            string marks = string.Join(",", Enumerable.Range(0, 6).Select(i =>
            {
                Transform nick = item.transform.Find("Item" + i + "/Nick");
                // A row reads "-" when its row object is inactive, its sprite name when Nick is
                // active, and empty when Nick is hidden.
                return !nick.parent.gameObject.activeSelf ? "-" : nick.gameObject.activeSelf ? nick.GetComponent<UISprite>().spriteName : "";
            }));
            Assert.Equal(c[2], marks);
            // The first row's name shows whether the viewer's row was put first.
            Assert.Equal(c[3], item.transform.Find("Item0/Name/Label").GetComponent<UILabel>().text);
        }
    }
}
