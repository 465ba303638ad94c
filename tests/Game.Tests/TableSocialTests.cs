/*
 * Tests what two clients at one table see of each other: leaving, dismiss votes, quick chat and
 * emoji, voice clips, player details and props, and reconnects after the server drops a
 * connection. AtTable builds the shared setup. Two guests first read their ids, names and A's
 * diamond count from the hall strip. A then creates a room and sits, B joins by number and sits,
 * and with start set A starts the first hand. Each test holds the pair in a using block, so both
 * clients close however the test ends; AtTable closes them itself if setup fails. Steps alternate
 * between A and B, each waiting on its screen for the other's last action before going on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;

// Jobs 34-38 and job 5 at the table: leave, dismiss vote, quick chat and emoji, voice, a player's details and props,
// and the table resumed after a dropped connection. Two programs at one table: the owner A (shown at Player5 on B's
// screen) and B (shown at Player1 on A's screen); each sees itself at Player0.
public class TableSocialTests
{
    const string Strip = "UI_Hall/TopAnchor/Top/userInfo/";
    const string Info = "UIGame/UI_UserInfo/";
    const string Menu = "UIGame/UIMenu/PanelBtns/";
    const string Vote = "UIGame/UIDismiss/";
    const string Chat = "UIGame/UIChat2/";
    const string Voice = "UIGame/UIVoice/";
    const string Details = "Global/UIPlayerInfo/Game/";

    sealed class Two : TwoPlayers
    {
        /// <summary>
        /// The table number, the ids and names read in the hall, and A's diamond count from before
        /// the room was created.
        /// </summary>
        public string Key, UidA, UidB, NickA, NickB, DiamondsA;
    }


    /// <summary>
    /// Starts a guest and reads its id and name from the hall strip of its first screen.
    /// </summary>
    static Client Guest(out string uid, out string nick)
    {
        Client p = Client.Guest();
        string screen = p.Screen();
        uid = Client.Text(screen, Strip + "ID");
        nick = Client.Text(screen, Strip + "Name");
        return p;
    }

    // B joins the table by its number and sits down.
    static void Join(Two t)
    {
        Join(t.B, t.Key, t.NickB);
        // A seeing B ready at Player1 is the sign that B's join has reached A.
        t.A.WaitFor(Info + "Player1/PlayerInfo/BgPrepare [zhunbei]");
    }

    // P joins the table KEY by its number and sits down.
    static void Join(Client p, string key, string nick)
    {
        p.JoinRoom(key);
        p.Do("click " + Info + "Seat0");
        // Each client sees itself at Player0, so its own name there means the seat is taken.
        p.WaitFor(Info + "Player0/PlayerInfo/Name \"" + nick + "\"");
    }

    // A creates a room and sits, B joins and sits; with START, A starts the first hand.
    static Two AtTable(bool start)
    {
        Backend.Ensure();
        Two t = new Two();
        // If any step fails, the clients made so far are closed before the error is rethrown,
        // since the caller's using never receives t.
        try
        {
            t.A = Guest(out t.UidA, out t.NickA);
            t.B = Guest(out t.UidB, out t.NickB);
            t.DiamondsA = Client.Text(t.A.Screen(), Strip + "kuang/Yuanbao");
            // Text reads the quoted number from the DeskIdLabel line of the new table's screen.
            t.Key = Client.Text(t.A.CreateRoom(), "DeskIdLabel/Label");
            t.A.Do("click " + Info + "Seat0");
            t.A.WaitFor(Info + "Player0/PlayerInfo/Name \"" + t.NickA + "\"");
            Join(t);
            if (start)
            {
                t.A.Do("click UIGame/UIStart/BtnStart");
                // Both clients must show the grab prompt before the test goes on.
                t.A.WaitFor("请抢庄");
                t.B.WaitFor("请抢庄");
            }
            return t;
        }
        catch (Exception)
        {
            t.Dispose();
            throw;
        }
    }

    // From the grab to the show: A grabs and is the banker, B bets 2.
    static void ToShow(Two t)
    {
        t.GrabAndBet();
        t.A.WaitFor("请摊牌");
        t.B.WaitFor("请摊牌");
    }

    static void Propose(Client p)
    {
        // Opens the table menu and clicks its dismiss button; what follows depends on who clicks
        // and at what stage.
        p.Do("click " + Menu + "BtnMenu", "click " + Menu + "Bg/BtnDismiss");
    }

    [Fact]
    public void Job34_LeaveBeforeAHandButNotDuringOne()
    {
        using (Two t = AtTable(false))
        {
            // The owner leaves and comes back; B sees the owner at its last seat panel, Player5.
            t.A.Do("click " + Menu + "BtnMenu", "click " + Menu + "Bg/BtnLeave");
            t.A.WaitFor("UI_Hall/Center/CreatDesk (button)");
            t.B.WaitGone(Info + "Player5/PlayerInfo/Name");
            Join(t.A, t.Key, t.NickA);

            t.B.Do("click " + Menu + "BtnMenu", "click " + Menu + "Bg/BtnLeave");
            string hall = t.B.WaitFor("UI_Hall/Center/CreatDesk (button)");
            Assert.DoesNotContain("UIGame/", hall);
            // A waits until B's name has gone from its screen.
            t.A.WaitGone(t.NickB);

            Join(t);
            t.A.Do("click UIGame/UIStart/BtnStart");
            t.B.WaitFor("请抢庄");
            // During the grab the leave button cannot be clicked: the click is recorded as an
            // error and B stays at the table.
            t.B.Do("click " + Menu + "BtnMenu", "click " + Menu + "Bg/BtnLeave");
            string screen = t.B.Screen();
            Assert.Contains("error: not clickable " + Menu + "Bg/BtnLeave", t.B.Errors);
            Assert.Contains(Info + "Player0/PlayerInfo/Name \"" + t.NickB + "\"", screen);
            Assert.DoesNotContain("UI_Hall/Center", screen);
        }
    }

    [Fact]
    public void Job35_DismissAgreedEndsTheRoomWithTheFinalResult()
    {
        using (Two t = AtTable(true))
        {
            // B proposes during the grab. A sees B's name as proposer, B (Player1) already agreed,
            // itself (Player0) waiting, and a countdown starting with 5 on its agree button; B,
            // who proposed, has no agree button.
            Propose(t.B);
            string screen = t.A.WaitFor(Vote + "BtnDisagree (button)");
            Assert.Equal(t.NickB, Client.Text(screen, Vote + "Center/Who/Label"));
            Assert.Contains(Vote + "Center/Player/Player1/OptAgree [dismiss_agree]", screen);
            Assert.Contains(Vote + "Center/Player/Player0/OptWaiting [dismiss_waiting]", screen);
            Assert.Contains(Vote + "BtnAgree/TimeLabel \"(5", screen);
            Assert.DoesNotContain(Vote + "BtnAgree", t.B.Screen());

            // With both agreed the room ends for both. A confirms and opens the final report,
            // which lists A, then B, and the table number.
            t.A.Do("click " + Vote + "BtnAgree");
            const string passed = "申请解散房间提议通过，房间立即解散。";
            t.A.WaitFor(passed);
            t.B.WaitFor(passed);
            t.A.Do("click Global/UIMsgBox/BtnCenterConfirm", "click UIGame/UIStart/BtnShowReport");
            screen = t.A.WaitFor("UIEndCount/Center/Item1/Name/Label");
            Assert.Equal(t.NickA, Client.Text(screen, "UIEndCount/Center/Item0/Name/Label"));
            Assert.Equal(t.NickB, Client.Text(screen, "UIEndCount/Center/Item1/Name/Label"));
            Assert.Equal(t.Key, Client.Text(screen, "UIEndCount/Top/RoomNum/Label"));
            t.A.Do("click Global/UIEndCount/BtnReturn");
            t.A.WaitFor("UI_Hall/Center/CreatDesk (button)");
            Assert.Equal("", t.A.Errors + t.B.Errors);
        }
    }

    [Fact]
    public void Job35_DismissRefusedTheGameGoesOnAndASecondProposalIsTooSoon()
    {
        using (Two t = AtTable(false))
        {
            // Six at the table (four on bare connections, seated but not ready): every row of the vote is on the screen.
            List<Filler> others = Enumerable.Range(1, 4).Select(i => new Filler("F" + i, t.Key)).ToList();
            // finally closes the fillers even when an assertion fails.
            try
            {
                t.A.WaitFor(Info + "Player5/PlayerInfo/Name \"F4\"");
                t.A.Do("click UIGame/UIStart/BtnStart");
                t.B.WaitFor("请抢庄");
                Propose(t.A);
                string votes = t.B.WaitFor(Vote + "BtnDisagree (button)");
                // On B's screen A is Player5 and counts as agreed by proposing; the other five
                // rows are waiting.
                Assert.Contains(Vote + "Center/Player/Player5/OptAgree [dismiss_agree]", votes);
                Assert.Equal(5, Client.Count(votes, "/OptWaiting [dismiss_waiting]"));
                t.B.Do("click " + Vote + "BtnDisagree");
                // The refusal message exactly as shown, with its colour markup.
                string refused = "[7D2F00FF]玩家[-] [3B5CAEFF]" + t.NickB + "[-] [7D2F00FF]拒绝解散，游戏继续[-]";
                string screen = t.A.WaitFor(refused);
                // After the refusal the vote is gone on both screens and the grab goes on.
                Assert.DoesNotContain(Vote, screen);
                Assert.Contains("请抢庄", screen);
                Assert.Contains("UIGame/UIGetBanker/BtnQiang (button)", screen);
                Assert.DoesNotContain(Vote, t.B.WaitFor(refused));

                t.A.Do("click Global/UIMsgBox/BtnCenterConfirm");
                // A second proposal right after the refusal gets the too-soon message, and 1 s
                // later B still has no vote.
                Propose(t.A);
                Assert.Contains("解散申请太频繁,请稍后再试", t.A.WaitFor("UIMsgBox/Label"));
                Thread.Sleep(1000);
                Assert.DoesNotContain(Vote, t.B.Screen());
                Assert.Equal("", t.A.Errors + t.B.Errors);
            }
            finally
            {
                others.ForEach(f => f.Dispose());
            }
        }
    }

    // The vote's other outcome: before the first hand only the owner may dismiss, and the room ends at once, free.
    [Fact]
    public void DismissBeforeTheFirstHand_OnlyTheOwnerAndAtOnce()
    {
        using (Two t = AtTable(false))
        {
            // Before the first hand B's dismiss cannot be clicked. No box appears, and Errors
            // holds exactly that one line; CR is removed so either line ending compares equal.
            Propose(t.B);
            Assert.DoesNotContain("UIMsgBox", t.B.Screen());
            Assert.Equal("error: not clickable " + Menu + "Bg/BtnDismiss\n", t.B.Errors.Replace("\r", ""));

            // A's proposal ends the room at once with no vote. A's diamonds in the hall then equal
            // those read before the room was created, since nothing was charged.
            Propose(t.A);
            const string dismissed = "[7D2F00FF]房主已经解散房间，牌局未开始不扣钻石。[-]";
            t.A.WaitFor(dismissed);
            t.B.WaitFor(dismissed);
            t.A.Do("click Global/UIMsgBox/BtnCenterConfirm");
            t.B.Do("click Global/UIMsgBox/BtnCenterConfirm");
            string hall = t.A.WaitFor("UI_Hall/Center/CreatDesk (button)");
            Assert.Equal(t.DiamondsA, Client.Text(hall, Strip + "kuang/Yuanbao"));
            t.B.WaitFor("UI_Hall/Center/CreatDesk (button)");
            Assert.Equal("", t.A.Errors);
        }
    }

    [Fact]
    public void Job36_QuickPhraseAndEmojiShowOnTheSendersSeat()
    {
        using (Two t = AtTable(false))
        {
            // The other phrase list (UIChat): all ten rows on the screen, the phrase in the sender's bubble for 3 s.
            const string rows = "UIGame/UIChat/PanelTip/ScrollView/Grid/ChatItem(Clone)";
            t.A.Do("click UIGame/UIChat/BtnChat");
            // UIChat lists ten phrases, and #9 is the last row.
            Assert.Equal(10, Client.Count(t.A.WaitFor(rows + "/Label"), rows + "/Label \""));
            t.A.Do("click " + rows + "#9");
            const string bubble = "/Bubble/Label \"下次再玩吧，我要走了。\"";
            t.A.WaitFor(Info + "Player0" + bubble);
            // On B, the phrase shows only in A's Player5 bubble and not as a UIChat2 quick text.
            Assert.DoesNotContain(Chat + "QuickText", t.B.WaitFor(Info + "Player5" + bubble));
            // B answers within the 3 s: A's bubble still goes at its time.
            t.B.Do("click UIGame/UIChat/BtnChat");
            t.B.WaitFor(rows + "/Label");
            t.B.Do("click " + rows + "#0");
            t.B.WaitFor(Info + "Player0/Bubble/Label");
            // The wait of 6 covers A's bubble's 3 s plus some margin.
            t.B.WaitGone(Info + "Player5/Bubble", 6);

            // Quick text 2 from UIChat2 shows at A's QuickText0 with its window closed, and at B's
            // QuickText5. B's screen also has a Global line with system_word_2 for boy or girl
            // followed by 0.25.
            t.A.Do("click " + Chat + "ChatRoot/ChatButton");
            t.A.WaitFor(Chat + "Window/QuickText/DragContent/2/Text \"快点吧，我等得花儿都谢了！\"");
            t.A.Do("click " + Chat + "Window/QuickText/DragContent/2");
            const string phrase = "/bg/Text \"快点吧，我等得花儿都谢了！\"";
            Assert.DoesNotContain(Chat + "Window", t.A.WaitFor(Chat + "QuickText0" + phrase));
            Assert.Matches("system_word_2_(boy|girl) 0.25", Client.Line(t.B.WaitFor(Chat + "QuickText5" + phrase), "Global"));

            // Emoji 3 from B shows on B's own head (Player0) and on B's head on A's screen
            // (Player1).
            t.B.Do("click " + Chat + "ChatRoot/ChatButton", "click " + Chat + "Window/BtnExpress");
            t.B.WaitFor(Chat + "Window/Expressions/3 [expression3]");
            t.B.Do("click " + Chat + "Window/Expressions/3");
            const string face = "/PlayerInfo/HeadBg/HeadImage/Expression3(Clone) [expression3]";
            t.B.WaitFor(Info + "Player0" + face);
            t.A.WaitFor(Info + "Player1" + face);
            Assert.Equal("", t.A.Errors + t.B.Errors);
        }
    }

    // A's clip was not sent: for over two seconds B hears nothing and A's seat shows no voice mark.
    static void NotSent(Two t)
    {
        // Eight looks 300 ms apart, 2.4 s in all. The lowercase "voice" catches both a seat mark
        // and playback on B's screen; A's own seat mark is checked after.
        for (int i = 0; i < 8; i++)
        {
            Thread.Sleep(300);
            Assert.DoesNotContain("voice", t.B.Screen());
        }
        Assert.DoesNotContain(Voice + "Voice0", t.A.Screen());
    }

    [Fact]
    public void Job37_VoiceOverASecondIsHeardAtTheSendersSeatAShorterOneIsNotSent()
    {
        using (Two t = AtTable(false))
        {
            t.B.WaitFor(Voice + "VoiceRoot/VoiceButton (button)");
            // Holding for 1.5 s shows the slide-to-cancel tip, and releasing sends the clip.
            t.A.Do("press " + Voice + "VoiceRoot/VoiceButton", "wait 1.5");
            Assert.Equal("手指滑动    取消发送", Client.Text(t.A.WaitFor("VoiceAnimate/TipsContainer/Label"), "TipsContainer/Label"));
            t.A.Do("release " + Voice + "VoiceRoot/VoiceButton");
            // B shows the mark at A's seat (Player5) and plays a file named from the table number
            // and A's id: 123456 and 1001 give 1234561001.amr. B shows no mark at its own seat.
            string screen = t.B.WaitFor(Voice + "Voice5 [voice]");
            Assert.Contains("YunVaImSDK (voice: playing " + t.Key + t.UidA + ".amr)", screen);
            Assert.DoesNotContain(Voice + "Voice0", screen);
            // A's own seat gets the mark too. B's mark and playback must end before the next clip,
            // so that NotSent is not misled by them.
            t.A.WaitFor(Voice + "Voice0 [voice]");
            t.B.WaitGone(Voice + "Voice5");
            t.B.WaitGone("voice: playing");

            // A 0.5 s hold is under a second, so the clip is not sent.
            t.A.Do("press " + Voice + "VoiceRoot/VoiceButton", "wait 0.5", "release " + Voice + "VoiceRoot/VoiceButton");
            NotSent(t);

            // Sliding the held finger away cancels the clip.
            t.A.Do("press " + Voice + "VoiceRoot/VoiceButton", "wait 1.5", "drag " + Voice + "VoiceRoot/VoiceButton 0 300");
            t.A.WaitFor("TipsContainer/Label \"松开手指    取消发送\"");
            t.A.Do("release " + Voice + "VoiceRoot/VoiceButton");
            NotSent(t);
            // So does a shorter slide, once the tip says that a release cancels.
            t.A.Do("press " + Voice + "VoiceRoot/VoiceButton", "wait 1.5", "drag " + Voice + "VoiceRoot/VoiceButton 0 170");
            t.A.WaitFor("TipsContainer/Label \"松开手指    取消发送\"");
            t.A.Do("release " + Voice + "VoiceRoot/VoiceButton");
            NotSent(t);
            Assert.Equal("", t.A.Errors + t.B.Errors);
        }
    }

    [Fact]
    public void Job38_PlayerDetailsAPropAndTheirLastVoice()
    {
        using (Two t = AtTable(false))
        {
            t.B.WaitFor(Voice + "VoiceRoot/VoiceButton (button)");
            // B sends a 1.2 s clip, and A waits for its playback to end before opening B's
            // details.
            t.B.Do("press " + Voice + "VoiceRoot/VoiceButton", "wait 1.2", "release " + Voice + "VoiceRoot/VoiceButton");
            t.A.WaitFor(Voice + "Voice1 [voice]");
            t.A.WaitGone("voice: playing");

            t.A.Do("click " + Info + "Player1/PlayerInfo");
            string screen = t.A.WaitFor(Details + "Id/Label");
            Assert.Equal(t.NickB, Client.Text(screen, Details + "Sex/Name"));
            Assert.Equal(t.UidB, Client.Text(screen, Details + "Id/Label"));
            Assert.Equal("无法获取", Client.Text(screen, Details + "Add/Label"));
            Assert.Equal("0", Client.Text(screen, Details + "Jushu/Label"));
            Assert.Equal("127.0.0.1", Client.Text(screen, Details + "Ip/Label"));

            // Prop Item6, thrown from the details panel, appears at the table on both screens.
            t.A.Do("click " + Details + "ScrollView/Grid/Item6");
            t.A.WaitFor(Info + "RoomItem6(Clone) [item6]");
            t.B.WaitFor(Info + "RoomItem6(Clone) [item6]");

            // Reopening the details offers B's last clip. Playing it closes the panel and plays
            // the file named from the table number and B's id.
            t.A.Do("click " + Info + "Player1/PlayerInfo");
            t.A.WaitFor(Details + "BgPreVoice/BtnPreVoice (button)");
            t.A.Do("click " + Details + "BgPreVoice/BtnPreVoice");
            screen = t.A.WaitFor("YunVaImSDK (voice: playing " + t.Key + t.UidB + ".amr)");
            Assert.DoesNotContain("Global/UIPlayerInfo", screen);
            Assert.Equal("", t.A.Errors + t.B.Errors);
        }
    }

    // What the table shows that a reconnect must bring back: cards, chips, banker, the vote (not clocks or lights).
    static string[] Table(string screen)
    {
        // Keeps only the lines for cards, chips, the vote, the banker mark and player names, so
        // two screens compare equal even though their clocks and lights differ.
        return screen.Split('\n').Where(l => l.StartsWith("UIGame/UIPoker/") || l.StartsWith("UIGame/UIChip/")
            || l.StartsWith(Vote) || l.Contains("BankerBg") || l.Contains("PlayerInfo/Name")).ToArray();
    }

    [Fact]
    public void Job5_AtTheTable_ADroppedPlayerComesBackToTheTableAsItWas()
    {
        using (Two t = AtTable(true))
        {
            // The hand is at the show with B's vote open; the snapshot is taken once B sees its
            // own agree.
            ToShow(t);
            Propose(t.B);
            t.A.WaitFor(Vote + "BtnAgree (button)");
            string[] before = Table(t.B.WaitFor(Vote + "Center/Player/Player0/OptAgree"));
            Assert.Contains(Info + "Player5/PlayerInfo/BankerBg [banker]", before);
            // All five of B's cards show their values.
            Assert.Equal(5, before.Count(l => l.StartsWith("UIGame/UIPoker/Player0/Poker/") && l.Contains("/paival [num_")));
            Assert.Contains("UIGame/UIChip/BetPosition/Player0/Bg/Label \"2\"", before);

            // B's connection is cut for 3: A marks B offline, B shows the connecting text, and
            // both then clear.
            Backend.Drop(t.UidB, 3);
            t.A.WaitFor("UIGame/UIDisconnection/Disconnect/Player1 [offline]", 5);
            t.B.WaitFor("连接服务器中...", 5);
            t.A.WaitGone("Disconnect/Player1", 20);
            string screen = t.B.WaitGone("连接服务器中...");
            // After reconnecting, B's table lines match the snapshot line for line, the show stage
            // and its turn button are back, and A's vote is still open.
            Assert.Equal(before, Table(screen));
            Assert.Contains("请摊牌", screen);
            Assert.Contains("UIGame/BtnRubPoker/BtnTurnPoker (button)", screen);
            Assert.Contains(Vote + "BtnAgree (button)", t.A.Screen());

            // Away in another app while the connection drops, back within 10 s: it reconnects without the spinner.
            t.B.Do("switch 3");
            Backend.Drop(t.UidB, 5);
            t.A.WaitFor("UIGame/UIDisconnection/Disconnect/Player1 [offline]", 5);
            // Polls A's offline mark every 300 ms for up to 60 tries (18 s); on each pass B must
            // not show the connecting text.
            for (int i = 0; Client.Line(t.A.Screen(), "Disconnect/Player1") != null; i++)
            {
                Assert.True(i < 60, "B did not come back");
                Assert.DoesNotContain("连接服务器中", t.B.Screen());
                Thread.Sleep(300);
            }
            Assert.Equal(before, Table(t.B.Screen()));
            Assert.Equal("", t.A.Errors + t.B.Errors);
        }
    }

    // B's connection drops and comes back (the others see it offline meanwhile).
    static void DropAndBack(Two t)
    {
        // Cuts B for 2 and waits for A's offline mark to come and go, then for B's connecting text
        // to go.
        Backend.Drop(t.UidB, 2);
        t.A.WaitFor("UIGame/UIDisconnection/Disconnect/Player1 [offline]", 5);
        t.A.WaitGone("Disconnect/Player1");
        t.B.WaitGone("连接服务器中...");
    }

    // The 4-2 snapshot after a reconnect brings back each stage of a hand: the grab, the bets (the banker's without
    // bet buttons), the round's end.
    [Fact]
    public void Reconnect_RestoresTheGrabTheBetAndTheRoundsEnd()
    {
        using (Two t = AtTable(true))
        {
            // Dropped during the grab, B comes back to the grab buttons.
            DropAndBack(t);
            string screen = t.B.WaitFor("UIGame/UIGetBanker/BtnBuQiang (button)");
            Assert.Contains("请抢庄", screen);

            t.A.Do("click UIGame/UIGetBanker/BtnQiang");
            t.B.Do("click UIGame/UIGetBanker/BtnBuQiang");
            t.B.WaitFor("UIGame/UIBet/BtnBet1 (button)");
            // Dropped during the bets, B comes back to its bet buttons, with A's banker mark at
            // Player5.
            DropAndBack(t);
            screen = t.B.WaitFor("UIGame/UIBet/BtnBet1 (button)");
            Assert.Contains("请下注", screen);
            Assert.Contains(Info + "Player5/PlayerInfo/BankerBg [banker]", screen);

            t.B.Do("click UIGame/UIBet/BtnBet1");
            foreach (Client p in new[] { t.A, t.B })
            {
                // Flip turns each player's cards, and each commit then ends the round.
                TwoPlayers.Flip(p);
                p.Do("click UIGame/UICommitPoker/BtnCommitPoker");
            }
            string end = t.B.WaitFor("UIGame/UIStart/BtnReady (button)");
            // B's score at the round's end must read the same after the reconnect, with the round
            // counter at 1 of 10.
            string score = Client.Text(end, Info + "Player0/PlayerInfo/CoinIcon/Label");
            DropAndBack(t);
            screen = t.B.WaitFor("UIGame/UIStart/BtnReady (button)");
            Assert.Equal(score, Client.Text(screen, Info + "Player0/PlayerInfo/CoinIcon/Label"));
            Assert.Equal("[FFFF00]1[-]/10", Client.Text(screen, "TurnIdLabel/Label"));

            // In the next hand the banker comes back to the bets without bet buttons.
            t.A.Do("click UIGame/UIStart/BtnReady");
            t.B.Do("click UIGame/UIStart/BtnReady");
            t.A.WaitFor("UIGame/UIGetBanker/BtnQiang (button)");
            t.A.Do("click UIGame/UIGetBanker/BtnQiang");
            t.B.WaitFor("UIGame/UIGetBanker/BtnBuQiang (button)");
            t.B.Do("click UIGame/UIGetBanker/BtnBuQiang");
            t.A.WaitFor("等待闲家下注...");
            // Now A, the banker, is dropped while waiting for B's bet; it comes back still waiting
            // and with no bet buttons.
            Backend.Drop(t.UidA, 2);
            t.B.WaitFor("UIGame/UIDisconnection/Disconnect/Player5 [offline]", 5);
            t.B.WaitGone("Disconnect/Player5");
            t.A.WaitFor("等待闲家下注...");
            Assert.DoesNotContain("UIGame/UIBet/", t.A.Screen());
            Assert.Equal("", t.A.Errors + t.B.Errors);
        }
    }
}
