/*
 * Drives two running game clients, the owner A and a guest B, through the room screens and checks
 * what each client shows. Each test builds a Room with Open or Two, plays through StartHand and
 * the TwoPlayers helpers, and then reads nodes out of text screen dumps with Client.Text and
 * Client.Line. The same seat shows up under different Player indices in the two dumps, so every
 * check names the index that client uses. Most tests end by asserting that both clients' Errors
 * are empty. The last tests build UIPoker and Pk objects directly, without a running room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 24-33, 39, 40: a room played at the table by two programs, the owner A and B (each sees itself at Player0;
// A sees B at Player1, B sees A at Player5). The stand-in offers rooms of 1 or 10 rounds here.
public class TableTests
{
    /// <summary>
    /// The backend option string that Open passes to Backend.Ensure; Job26 adds a diamonds option
    /// to it.
    /// </summary>
    const string Rounds = "--rounds 1#10";
    /// <summary>
    /// Prefixes of UI node paths in a screen dump; a test appends a seat-relative "PlayerN" part or
    /// a button name to one of them.
    /// </summary>
    const string Info = "UIGame/UI_UserInfo/";
    const string Poker = "UIGame/UIPoker/";
    const string Chip = "UIGame/UIChip/";
    const string Top = "UIGame/UITopInfo/";
    const string Start = "UIGame/UIStart/";

    /// <summary>
    /// Carries the room number read from the create screen, so later steps can join by it; tests
    /// hold it in a using block.
    /// </summary>
    sealed class Room : TwoPlayers
    {
        public string Key;
    }


    // A creates a room with banker rule RULE and the other OPTIONS clicked on the create panel, and sits down
    // (with the fixed banker the owner is seated by the client itself).
    static Room Open(int rule, params string[] options)
    {
        // Runs before A exists, so the room A creates is built with these backend options.
        Backend.Ensure(Rounds);
        Room r = new Room { Rule = rule, A = Client.Guest() };
        // The create options are the banker rule item, then any extra items; the room number is
        // the DeskIdLabel text on the screen CreateRoom returns.
        r.Key = Client.Text(r.A.CreateRoom(new[] { "BankerRule/rule" + rule }.Concat(options).ToArray()), "DeskIdLabel/Label");
        if (rule != 2)
        {
            r.A.Do("click " + Info + "Seat0");
        }
        // The ready marker at A's own seat shows that A is seated, whether A clicked the seat or
        // the client seated A.
        r.A.WaitFor(Info + "Player0/PlayerInfo/BgPrepare [zhunbei]");
        return r;
    }

    // B enters by the room number and sits down; both are ready.
    static Room Two(int rule, params string[] options)
    {
        Room r = Open(rule, options);
        r.B = Client.Guest();
        // B enters by the room number that Open read from A's screen.
        r.B.JoinRoom(r.Key);
        r.B.Do("click " + Info + "Seat0");
        r.B.WaitFor(Info + "Player0/PlayerInfo/BgPrepare [zhunbei]");
        // Waiting on both sides means the caller starts with both ready markers shown: at Player0
        // for B, and at Player1 for A.
        r.A.WaitFor(Info + "Player1/PlayerInfo/BgPrepare [zhunbei]");
        return r;
    }

    static void StartHand(Room r)
    {
        // Only the owner has the start button; both clients then wait until the turn counter reads
        // round 1.
        r.A.Do("click " + Start + "BtnStart");
        r.A.WaitFor("[FFFF00]1[-]/");
        r.B.WaitFor("[FFFF00]1[-]/");
    }

    // The pattern sprite's number on a seat (0 no niu ... 10 niuniu, then the special hands).
    static int Pattern(string screen, int seat)
    {
        // Client.Line gives null for a node that is not on screen, so the assert fails with the
        // whole dump instead of throwing later.
        string line = Client.Line(screen, Poker + "Player" + seat + "/PatternType/pattern");
        Assert.True(line != null, "no pattern at seat " + seat + ":\n" + screen);
        // Takes the digits after "[Pattern", so a line ending "[Pattern7]" gives 7.
        return int.Parse(Regex.Match(line, @"\[Pattern(\d+)\]").Groups[1].Value);
    }

    // A +N/-N label as a number; the loss label's font draws its digits from the letters A-J.
    static long WinLose(string screen, int seat)
    {
        string text = Client.Text(screen, Chip + "WinLose/Player" + seat);
        string sprite = Client.Line(screen, Chip + "WinLose/Player" + seat + "/BgWin");
        // A gain label starts with '+' and must use the plus background sprite; anything else is
        // read as a loss.
        if (text[0] == '+')
        {
            Assert.EndsWith("[bg_num_+]", sprite);
            return long.Parse(text.Substring(1));
        }
        Assert.EndsWith("[bg_num_-]", sprite);
        // Subtracting 17 maps 'A' (65) to '0' (48), so a loss label "-CE" becomes "24" and then
        // -24.
        return -long.Parse(new string(text.Substring(1).Select(c => (char)(c - 17)).ToArray()));
    }

    static long Balance(string screen, int seat)
    {
        // The coin label under the seat's player info, parsed as a whole number.
        return long.Parse(Client.Text(screen, Info + "Player" + seat + "/PlayerInfo/CoinIcon/Label"));
    }

    [Fact]
    public void Job24_SitDownAndATakenSeatIsRefused()
    {
        using (Room r = Open(0))
        {
            string screen = r.A.Screen();
            // Once A sits, the seat button is gone from A's screen and A's name and the chat
            // button are shown.
            Assert.DoesNotContain(Info + "Seat0", screen);
            Assert.Contains(Info + "Player0/PlayerInfo/Name \"", screen);
            Assert.Contains("UIGame/UIChat2/ChatRoot/ChatButton (button)", screen);

            r.B = Client.Guest();
            r.B.JoinRoom(r.Key);
            // B has not sat down yet, but already sees A's name at Player5.
            Assert.Equal(Client.Text(screen, Info + "Player0/PlayerInfo/Name"), Client.Text(r.B.Screen(), Info + "Player5/PlayerInfo/Name"));
            List<Filler> others = new List<Filler>();
            try
            {
                // Each filler joins by the room number, so the seat B then clicks is already held.
                for (int i = 1; i <= 5; i++)
                {
                    others.Add(new Filler("F" + i, r.Key));
                }
                r.B.Do("click " + Info + "Seat0");
                // The message box text must be the seat-taken notice; this refusal is expected, so
                // it does not show up in Errors.
                Assert.Contains("此座位已有玩家，请重新选择。", r.B.WaitFor("Global/UIMsgBox/"));
                Assert.Equal("", r.A.Errors + r.B.Errors);
            }
            finally
            {
                // Fillers are disposed in finally, so they leave the room even when an assertion
                // fails.
                others.ForEach(f => f.Dispose());
            }
        }
    }

    [Fact]
    public void Job25_ShareTheRoomInvitation()
    {
        // Rule 1 with rate1 and difen1; the share text must carry the room number and the summary
        // these options produce.
        using (Room r = Open(1, "RateRule/rate1", "Difen/difen1"))
        {
            r.A.Do("click " + Start + "BtnShare");
            string screen = r.A.WaitFor("share: WeChat");
            Assert.Contains("share: WeChat 牛元帅【房间号：" + r.Key + "】 底分：2/4，10局，牛牛上庄，牛牛3倍。让我们斗起来！ ", screen);
            // The shared link passes the room number as the TableKey query value.
            Assert.Contains("?TableKey=" + r.Key + " ", screen);
            Assert.Equal("", r.A.Errors);
        }
    }

    [Fact]
    public void Job26_TheOwnerStartsOnceTwoPlayersAreReady()
    {
        // The owner's 2 diamonds pay for a room of 10 rounds (2) or one of 1 round (1), not for both.
        Backend.Ensure(Rounds + " --diamonds 2");
        // The room is built by hand because the owner makes two rooms here and Key holds the
        // second one.
        using (Room r = new Room { Rule = 2, A = Client.Guest() })
        {
            // The first room is made with jushu1, the 10-round room whose counter later reads
            // 0/10.
            string first = Client.Text(r.A.CreateRoom("Jushu/jushu1"), "DeskIdLabel/Label");
            // A leaves through the menu; the first room stays open, because both players later
            // join it by its number.
            r.A.Do("click UIGame/UIMenu/PanelBtns/BtnMenu", "click UIGame/UIMenu/PanelBtns/Bg/BtnLeave");
            r.A.WaitFor("UI_Hall/Center/CreatDesk (button)");
            // The second room uses jushu0 and the fixed-banker rule, so A is seated without
            // clicking.
            r.Key = Client.Text(r.A.CreateRoom("BankerRule/rule2", "Jushu/jushu0"), "DeskIdLabel/Label");
            r.A.WaitFor(Info + "Player0/PlayerInfo/BgPrepare [zhunbei]");
            r.A.Do("click " + Start + "BtnStart");
            r.A.Screen();
            // Start with only the owner seated is refused, and the client records this as an
            // error.
            Assert.Contains("error: not clickable " + Start + "BtnStart", r.A.Errors);
            r.B = Client.Guest();
            r.B.JoinRoom(r.Key);
            // A guest never gets the start button.
            Assert.DoesNotContain(Start + "BtnStart", r.B.Screen());
            r.B.Do("click " + Info + "Seat0");
            r.A.WaitFor(Info + "Player1/PlayerInfo/BgPrepare [zhunbei]");
            r.A.Do("click " + Start + "BtnStart");
            string screen = r.A.WaitFor(Top + "Right/Juhao");
            Assert.Equal("[FFFF00]1[-]/1", Client.Text(screen, Top + "Left/TurnIdLabel/Label"));
            Assert.DoesNotContain(Start, screen);
            // Once the hand starts, both clients show the same Juhao text.
            Assert.Equal(Client.Text(screen, Top + "Right/Juhao"), Client.Text(r.B.WaitFor(Top + "Right/Juhao"), Top + "Right/Juhao"));

            // That hand took 1 diamond: back at the first room, the owner can no longer pay for it.
            r.PlayHand();
            // Both players go back to the hall and sit in the first room again, under the same
            // seat mapping.
            foreach (Client p in new[] { r.A, r.B })
            {
                p.WaitFor(Start + "BtnBackToHall (button)");
                p.Do("click " + Start + "BtnBackToHall");
                p.WaitFor("UI_Hall/Center/CreatDesk (button)");
                p.JoinRoom(first);
                p.Do("click " + Info + "Seat0");
            }
            r.A.WaitFor(Info + "Player1/PlayerInfo/BgPrepare [zhunbei]");
            r.A.Do("click " + Start + "BtnStart");
            // Worked through: 2 diamonds, minus 1 for the 1-round hand, leaves 1, which is too few
            // for the 10-round room, so start is refused with a notice.
            r.A.WaitFor("[7D2F00FF]您的钻石不足，请前往充值。[-]");
            r.A.Do("click Global/UIMsgBox/BtnCenterConfirm");
            screen = r.A.WaitGone("UIMsgBox");
            Assert.Contains(Start + "BtnStart (button)", screen);
            // After the notice is confirmed, the start button is back and the first room is still
            // at round 0 of 10.
            Assert.Equal("[FFFF00]0[-]/10", Client.Text(screen, Top + "Left/TurnIdLabel/Label"));
            // Trim drops the whitespace around A's errors, so the earlier refused start must be
            // the only error from either client.
            Assert.Equal("error: not clickable " + Start + "BtnStart", r.A.Errors.Trim() + r.B.Errors);
        }
    }

    [Fact]
    public void Job27_ReadyForTheFirstAndTheNextRound()
    {
        using (Room r = Two(2))
        {
            // Before the start, B sees the owner ready at Player5 and the waiting-for-owner text.
            Assert.Contains(Info + "Player5/PlayerInfo/BgPrepare [zhunbei]", r.B.Screen());
            Assert.Contains("等待房主", r.B.Screen());
            StartHand(r);
            // Starting a hand clears every ready marker.
            Assert.DoesNotContain("BgPrepare", r.A.Screen());
            r.PlayHand();
            // After a hand in a 10-round room, each player must press ready for the next round.
            string screen = r.A.WaitFor(Start + "BtnReady (button)");
            Assert.Contains("请准备下一局", screen);
            r.A.Do("click " + Start + "BtnReady");
            screen = r.A.WaitFor(Info + "Player0/PlayerInfo/BgPrepare [zhunbei]");
            Assert.DoesNotContain(Start + "BtnReady", screen);
            r.B.WaitFor(Info + "Player5/PlayerInfo/BgPrepare [zhunbei]");
            r.B.Do("click " + Start + "BtnReady");
            // No owner start is needed here: once both are ready again, the counter moves to round
            // 2 of 10.
            r.A.WaitFor("[FFFF00]2[-]/10");
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job28_GrabTheBankerWithAMultipleOrDecline()
    {
        using (Room r = Two(3))
        {
            StartHand(r);
            // Rule 3 is the open-card grab that Job40 shows as its play type.
            string screen = r.B.WaitFor("UIGame/UIGetBanker2/BtnQiang4 (button)");
            Assert.Contains("请抢庄", screen);
            // The open-card grab deals four cards first, one's own face up.
            screen = r.B.WaitGone(Poker + "Player0/Poker/Poker0/back");
            Assert.Equal(4, Regex.Matches(screen, Poker + @"Player0/Poker/Poker\d/paival \[num_").Count);
            // A's four cards show only their backs at Player5 in B's view.
            Assert.Equal(4, Regex.Matches(screen, Poker + @"Player5/Poker/Poker\d/back \[").Count);
            r.A.Do("click UIGame/UIGetBanker2/BtnQiang2");
            // A's x2 grab shows at Player5 for B, and B still has the decline button.
            screen = r.B.WaitFor(Info + "Player5/BgGetBanker [qiang_x2]");
            Assert.Contains("UIGame/UIGetBanker2/BtnBuQiang (button)", screen);
            Assert.DoesNotContain("UIGetBanker2/", r.A.Screen());
            // With A at x2 and B declining, A becomes banker; both views mark A at their own index
            // for A.
            r.B.Do("click UIGame/UIGetBanker2/BtnBuQiang");
            screen = r.B.WaitFor(Info + "Player5/PlayerInfo/BankerBg [banker]");
            Assert.Contains(Info + "Player5/BankerRate [GetBanker2]", screen);
            Assert.DoesNotContain(Info + "Player0/PlayerInfo/BankerBg", screen);
            Assert.DoesNotContain("UIGetBanker2/Btn", screen);
            screen = r.A.WaitFor(Info + "Player0/PlayerInfo/BankerBg [banker]");
            Assert.Contains(Info + "Player0/BankerRate [GetBanker2]", screen);
            // After the banker is chosen, B gets the bet buttons.
            Assert.Contains("UIGame/UIBet/BtnBet1 (button)", r.B.WaitFor("请下注"));
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job29_BetWithTheChipButtons()
    {
        using (Room r = Two(2, "Difen/difen1"))
        {
            StartHand(r);
            string screen = r.B.WaitFor("UIGame/UIBet/BtnBet1 (button)");
            // With difen1 the chip buttons read 2 and 4, the same "2/4" that Job25's share text
            // gives for that option.
            Assert.Equal("2", Client.Text(screen, "UIGame/UIBet/BtnBet0/Label"));
            Assert.Equal("4", Client.Text(screen, "UIGame/UIBet/BtnBet1/Label"));
            // While B bets, A gets the waiting text and no bet panel.
            Assert.DoesNotContain("UIGame/UIBet/", r.A.WaitFor("等待闲家下注..."));
            r.B.Do("click UIGame/UIBet/BtnBet1");
            // B's bet of 4 shows at Player1 in A's view, with a cloned chip, and at Player0 in B's
            // own view.
            screen = r.A.WaitFor(Chip + "BetPosition/Player1/Bg/Label \"4\"");
            Assert.Contains("Chip(Clone) [", screen);
            screen = r.B.WaitFor(Chip + "BetPosition/Player0/Bg/Label \"4\"");
            Assert.DoesNotContain("UIGame/UIBet/", screen);
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job30_FlipGetThePatternHintAndShow()
    {
        using (Room r = Two(0))
        {
            StartHand(r);
            r.GrabAndBet();
            string screen = r.B.WaitFor("UIGame/BtnRubPoker/BtnTurnPoker (button)");
            // Before anyone flips, all five cards at both seats are backs, and B cannot see A's
            // card faces.
            Assert.Equal(5, Regex.Matches(screen, Poker + @"Player0/Poker/Poker\d/back \[").Count);
            Assert.Equal(5, Regex.Matches(screen, Poker + @"Player5/Poker/Poker\d/back \[").Count);
            Assert.DoesNotContain(Poker + "Player5/Poker/Poker0/paival", screen);
            TwoPlayers.Flip(r.B);
            // The banker shows first: the others see his "finished" mark, not his hand.
            TwoPlayers.Flip(r.A);
            // A shows first; B then sees only A's finished marker, with no pattern for A.
            r.A.Do("click UIGame/UICommitPoker/BtnCommitPoker");
            screen = r.B.WaitFor(Info + "Player5/PlayerInfo/BgFinish [finish]");
            Assert.DoesNotContain(Poker + "Player5/PatternType/pattern", screen);
            // B flipped at the start, so B waits for the last back to go and then checks five
            // faces.
            screen = r.B.WaitGone(Poker + "Player0/Poker/Poker4/back");
            Assert.Equal(5, Regex.Matches(screen, Poker + @"Player0/Poker/Poker\d/paival \[num_").Count);
            // The hint puts a pattern at B's own seat; that number must equal the pattern A sees
            // at Player1 once B shows.
            r.B.Do("click UIGame/UICommitPoker/BtnGetPatternTip");
            screen = r.B.WaitFor(Poker + "Player0/PatternType/pattern [Pattern");
            int hint = Pattern(screen, 0);
            r.B.Do("click UIGame/UICommitPoker/BtnCommitPoker");
            screen = r.B.WaitFor("等待其他玩家摊牌...");
            Assert.DoesNotContain("UICommitPoker/", screen);
            Assert.Equal(hint, Pattern(r.A.WaitFor(Poker + "Player1/PatternType/pattern"), 1));
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job31_RubTheCardsApartOrCancel()
    {
        using (Room r = Two(1))
        {
            StartHand(r);
            r.GrabAndBet();
            const string rub = "UIGame/BtnRubPoker/BtnRubPoker";
            const string cards = "UIGame/UIRubPoker2/Pokers/PokerBig";
            r.B.WaitFor(rub + " (button)");
            r.B.Do("click " + rub);
            r.B.WaitFor("UIGame/UIRubPoker2/BtnClose (button)");
            // The half second lets the rub panel settle before it is closed.
            r.B.Do("wait 0.5", "click UIGame/UIRubPoker2/BtnClose");
            string screen = r.B.WaitFor(rub + " (button)");
            Assert.DoesNotContain("UIRubPoker2/", screen);
            // Closing the rub panel leaves B's cards face down.
            Assert.Contains(Poker + "Player0/Poker/Poker0/back [", screen);

            // The show countdown is 15 s: each card is pulled off once its drag's animation is over (0.5 s); a
            // card dragged by a pixel still covers the next one and stays.
            r.B.Do("click " + rub, "wait 2");
            for (int i = 0; i < 3; i++)
            {
                r.B.Do("drag " + cards + i + "/PokerBig 300 0", "wait 0.7");
            }
            r.B.Do("drag " + cards + "3/PokerBig 2 0", "wait 2");
            Assert.Contains("UIGame/UIRubPoker2/BtnClose (button)", r.B.Screen());
            // Pulling the fourth card well clear ends the rub: the panel closes and the commit
            // button appears.
            r.B.Do("drag " + cards + "3/PokerBig -100 -300");
            screen = r.B.WaitFor("UIGame/UICommitPoker/BtnCommitPoker (button)");
            Assert.DoesNotContain("UIRubPoker2/", screen);
            // After rubbing, B's cards are face up.
            Assert.DoesNotContain(Poker + "Player0/Poker/Poker0/back", screen);
            r.B.Do("click UIGame/UICommitPoker/BtnCommitPoker");
            r.A.WaitFor(Poker + "Player1/PatternType/pattern [Pattern");
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job32_TheRoundResult()
    {
        using (Room r = Two(0))
        {
            StartHand(r);
            r.GrabAndBet();
            // Both players flip and show; the order of A then B does not matter for the checks
            // that follow.
            foreach (Client p in new[] { r.A, r.B })
            {
                TwoPlayers.Flip(p);
                p.Do("click UIGame/UICommitPoker/BtnCommitPoker");
            }
            // Comparing starts with the gold animation at the player positions.
            Assert.Contains("开始比牌", r.B.WaitFor(Chip + "PlayerPosition/Gold(Clone) [gold]"));
            string a = r.A.WaitFor(Start + "BtnReady (button)");
            string b = r.B.WaitFor(Start + "BtnReady (button)");
            Assert.Equal(5, Regex.Matches(a, Poker + @"Player1/Poker/Poker\d/paival \[num_").Count);
            Assert.Equal(5, Regex.Matches(b, Poker + @"Player5/Poker/Poker\d/paival \[num_").Count);
            // Once results show, no card back is left in either view.
            Assert.DoesNotContain("/back [", a + b);
            // The patterns match across the seat mapping: A's Player0 is B's Player5, and A's
            // Player1 is B's Player0.
            Assert.Equal(Pattern(a, 0), Pattern(b, 5));
            Assert.Equal(Pattern(a, 1), Pattern(b, 0));
            long won = WinLose(a, 0);
            Assert.NotEqual(0, won);
            // Two players make this zero-sum: if A's label is +8, A sees -8 for B and B sees +8
            // for A.
            Assert.Equal(-won, WinLose(a, 1));
            Assert.Equal(won, WinLose(b, 5));
            // Each balance label equals that player's result from this hand.
            Assert.Equal(won, Balance(a, 0));
            Assert.Equal(-won, Balance(b, 0));
            Assert.Contains("请准备下一局", b);
            // The Global line holds the voice clip and then gameWin or gameLose, picked by the
            // sign of each player's own result.
            Assert.Matches("niu_\\d+_(boy|girl) 0.25, " + (won > 0 ? "gameWin" : "gameLose"), Client.Line(a, "Global"));
            Assert.Matches("niu_\\d+_(boy|girl) 0.25, " + (won < 0 ? "gameWin" : "gameLose"), Client.Line(b, "Global"));
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job33_TheRoomsFinalResultItsShareAndBackToTheHall()
    {
        // jushu0 makes a one-round room, so the first hand ends the room.
        using (Room r = Two(0, "Jushu/jushu0"))
        {
            StartHand(r);
            r.PlayHand();
            string screen = r.A.WaitFor(Start + "BtnShowReport (button)");
            // A's balance after the only hand is A's total for the room.
            long won = Balance(screen, 0);
            Assert.Contains(Start + "BtnBackToHall (button)", screen);
            r.A.Do("click " + Start + "BtnShowReport");
            screen = r.A.WaitFor("Global/UIEndCount/BtnReturn (button)");
            const string end = "Global/UIEndCount/";
            Assert.Equal(r.Key, Client.Text(screen, end + "Top/RoomNum/Label"));
            Assert.Equal("自由抢庄", Client.Text(screen, end + "Top/PlayType/Label"));
            Assert.Equal("1", Client.Text(screen, end + "Top/TurnNum/Label"));
            // A positive score gets a '+': with won = 12, Item0 reads "+12" and Item1 "-12"; with
            // won = -12 they read "-12" and "+12".
            Assert.Equal((won > 0 ? "+" : "") + won, Client.Text(screen, end + "Center/Item0/Score/Label"));
            Assert.Equal((won < 0 ? "+" : "") + -won, Client.Text(screen, end + "Center/Item1/Score/Label"));
            // The winner's entry gets the icon_dayinjia nick sprite and the other entry gets
            // icon_tuhao.
            Assert.Contains(end + "Center/Item" + (won > 0 ? 0 : 1) + "/Nick [icon_dayinjia]", screen);
            Assert.Contains(end + "Center/Item" + (won > 0 ? 1 : 0) + "/Nick [icon_tuhao]", screen);

            r.A.Do("click " + end + "BtnShare");
            // The final-result share sends an image file rather than a link.
            Assert.Contains("nnShare.png", r.A.WaitFor("share: WeChat 牛元帅 我的战绩 "));
            r.A.Do("click " + end + "BtnReturn");
            screen = r.A.WaitFor("UI_Hall/Center/CreatDesk (button)");
            Assert.Equal("19", Client.Text(screen, "userInfo/kuang/Yuanbao"));
            // B leaves by the table's own back-to-hall button instead of the report.
            r.B.Do("click " + Start + "BtnBackToHall");
            r.B.WaitFor("UI_Hall/Center/CreatDesk (button)");
            Assert.Equal("", r.A.Errors + r.B.Errors);
        }
    }

    [Fact]
    public void Job39_ThePatternAndMultiplierTable()
    {
        using (Room r = Open(0))
        {
            // The same button opens and closes the tip panel.
            const string tip = "UIGame/UIPatternTip/";
            Assert.DoesNotContain(tip + "PanelTip", r.A.Screen());
            r.A.Do("click " + tip + "BtnPatternTip");
            string screen = r.A.WaitFor(tip + "PanelTip/");
            Assert.Contains(tip + "PanelTip/Tip0 [patternTip4x]", screen);
            // A rule-0 room lists exactly one tip entry.
            Assert.Single(Regex.Matches(screen, "PanelTip/Tip"));
            r.A.Do("click " + tip + "BtnPatternTip");
            r.A.WaitGone(tip + "PanelTip");
            Assert.Equal("", r.A.Errors);
        }
    }

    [Fact]
    public void Job40_TheStatusBar()
    {
        using (Room r = Two(3, "Difen/difen2"))
        {
            string screen = r.A.Screen();
            Assert.Equal(r.Key, Client.Text(screen, Top + "Left/DeskIdLabel/Label"));
            Assert.Equal("[FFFF00]0[-]/10", Client.Text(screen, Top + "Left/TurnIdLabel/Label"));
            Assert.Equal("明牌抢庄", Client.Text(screen, Top + "Left/PlayTypeLabel/Label"));
            // difen2 makes the base-score label read 3.
            Assert.Equal("3", Client.Text(screen, Top + "Left/DijinLabel/Label"));
            string clock = Client.Text(screen, Top + "Right/Time");
            // Either the current or the previous minute is accepted, in case the minute turns
            // between the dump and the check.
            Assert.Contains(clock, new[] { DateTime.Now, DateTime.Now.AddMinutes(-1) }.Select(t => t.ToShortTimeString()));
            // Juhao appears only once a hand has started.
            Assert.Null(Client.Line(screen, Top + "Right/Juhao"));
            // This machine has no battery, so the gauge hides.
            Assert.Null(Client.Line(screen, Top + "Right/BatteryBg"));
            StartHand(r);
            screen = r.B.WaitFor(Top + "Right/Juhao");
            Assert.Equal("[FFFF00]1[-]/10", Client.Text(screen, Top + "Left/TurnIdLabel/Label"));
            // Once shown, Juhao starts with the room number and reads the same on both clients.
            Assert.StartsWith(r.Key, Client.Text(screen, Top + "Right/Juhao"));
            Assert.Equal(Client.Text(screen, Top + "Right/Juhao"), Client.Text(r.A.WaitFor(Top + "Right/Juhao"), Top + "Right/Juhao"));
        }
    }

    // The client's seat mapping: every player sees the table turned so that their own seat is Player0.
    [Fact]
    public void SeatsAreTurnedSoThatEachPlayerSitsAtTheBottom()
    {
        using (Room r = Open(0))
        {
            List<Filler> others = new List<Filler>();
            try
            {
                string nickA = Client.Text(r.A.Screen(), Info + "Player0/PlayerInfo/Name");
                others.Add(new Filler("F1", r.Key));
                r.B = Client.Guest();
                r.B.JoinRoom(r.Key);
                r.B.Do("click " + Info + "Seat0");
                string nickB = Client.Text(r.B.WaitFor(Info + "Player0/PlayerInfo/BgPrepare"), Info + "Player0/PlayerInfo/Name");
                others.Add(new Filler("F2", r.Key));
                string a = r.A.WaitFor(Info + "Player3/PlayerInfo/Name");
                string b = r.B.WaitFor(Info + "Player1/PlayerInfo/Name");
                Assert.Equal(new[] { nickA, "F1", nickB, "F2" }, Enumerable.Range(0, 4).Select(i => Client.Text(a, Info + "Player" + i + "/PlayerInfo/Name")));
                // B's view turns A's by two: index i becomes (i - 2) mod 6, so F2 goes 3 to 1, A
                // goes 0 to 4, and F1 goes 1 to 5.
                Assert.Equal(new[] { nickB, "F2", nickA, "F1" }, new[] { 0, 1, 4, 5 }.Select(i => Client.Text(b, Info + "Player" + i + "/PlayerInfo/Name")));
                // B's index 2 is A's index 4, which is empty.
                Assert.DoesNotContain(Info + "Player2/", b);
            }
            finally
            {
                others.ForEach(f => f.Dispose());
            }
        }
    }

    // UIPoker's pattern hint: the three cards that make ten first, then the niu of the other two; the special hands
    // (five small, bomb, gold and silver niu) before any split. Cards are (suit << 5) | face, A = 14, 2 = 15.
    [Fact]
    public void ThePatternHintOfAHand()
    {
        // Built straight from a new GameObject, with no room or client.
        UIPoker poker = new GameObject("UIPoker").AddComponent<UIPoker>();
        // Suits cycle 1, 2, 4, 8 by position, so repeated faces become distinct cards; face 3
        // first is 1 << 5 | 3 = 35.
        Func<int[], UIPoker.AutoChuPai> hint = faces => poker.AutoPeiPai(faces.Select((f, i) => Card((new[] { 1, 2, 4, 8 }[i % 4] << 5) | f)).ToList());

        UIPoker.AutoChuPai niu7 = hint(new[] { 3, 5, 13, 7, 15 });
        Assert.Equal(Paitype.NIU7, niu7.chutype);
        // 3 + 5 + the 2 (face 15) make ten, and the K and 7 left over make 17, so niu 7; the hint
        // lists the ten-making three first.
        Assert.Equal(new[] { 3, 5, 2 }, niu7.chupailist.Take(3).Select(p => (int)p.Paival));
        Assert.Equal(Paitype.NIUNIU, hint(new[] { 10, 11, 12, 5, 5 }).chutype);
        Assert.Equal(Paitype.NONE, hint(new[] { 14, 15, 4, 6, 8 }).chutype);
        Assert.Equal(Paitype.FIVENIU, hint(new[] { 14, 14, 15, 15, 3 }).chutype);
        Assert.Equal(Paitype.NIU5, hint(new[] { 14, 15, 3, 4, 5 }).chutype);
        UIPoker.AutoChuPai bomb = hint(new[] { 5, 13, 13, 13, 13 });
        Assert.Equal(Paitype.BOOMNIU, bomb.chutype);
        // For the bomb, three of the four kings are listed first.
        Assert.Equal(new[] { 13, 13, 13 }, bomb.chupailist.Take(3).Select(p => (int)p.Paival));
        Assert.Equal(Paitype.JINNIU, hint(new[] { 11, 12, 13, 11, 12 }).chutype);
        Assert.Equal(Paitype.YINNIU, hint(new[] { 10, 11, 12, 13, 13 }).chutype);
    }

    // A joker (face 16 or 17) shows its own face picture, not the 2 or 3 that its face would wrap to.
    [Fact]
    public void AJokerIsNotDrawnAsATwo()
    {
        // Suit 8 with face 16.
        Pk joker = Card((8 << 5) | 16);
        Assert.NotEqual("num_2", joker.tmp_paival.spriteName);
        Assert.Equal("min_hei16", joker.tmp_dhua2.spriteName);
    }

    static Pk Card(int value)
    {
        // The four sprite fields are wired before RealVal is set; the joker test reads these
        // sprites' names right after this returns.
        GameObject go = new GameObject("Poker");
        Pk pk = go.AddComponent<Pk>();
        pk.tmp_paival = go.transform.Find("paival").GetComponent<UISprite>();
        pk.tmp_dhua = go.transform.Find("dhua").GetComponent<UISprite>();
        pk.tmp_dhua2 = go.transform.Find("dhua2").GetComponent<UISprite>();
        pk.tmp_xhua = go.transform.Find("xhua").GetComponent<UISprite>();
        pk.RealVal = value;
        return pk;
    }
}
