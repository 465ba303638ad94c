/*
 * Drives guest clients through the hall's room features and checks each step against the screen
 * dumps they return: table rows in the room list, the create-room dialog with its costs and
 * default toggles, the join keypad, and a watcher's view of a table. Each test brings the server
 * up with Backend.Ensure first. Job7 stops the server beforehand so it starts with no tables, and
 * Job8 passes a diamond count. Clients live in using blocks, so they close even when an assertion
 * fails. Key reads the six-digit table number from the table's top bar, so later steps can wait
 * for that number or type it.
 */
using Xunit;

// Jobs 7-10: the hall's room list, creating a room, joining by number and watching a room, against the stand-in server.
public class RoomTests
{
    /// <summary>
    /// Every row of the room list shares this path, so a Contains on a row field matches any
    /// table's row.
    /// </summary>
    const string Row = "UI_Hall/Center/RoomList/ScrollView/Grid/roomItem(Clone)";
    const string EmptyTip = "UI_Hall/Center/RoomList/emptyTip [emptyTip]";
    const string Create = "UI_Hall/UICreateDesk/";
    const string Join = "UI_Hall/UIJoinDesk/";
    const string Top = "UIGame/UITopInfo/Left/";
    const string SitButton = "UIGame/UI_UserInfo/Seat0 (button)";

    /// <summary>
    /// Client.Line gives the top bar's DeskIdLabel line, and the text from its first double quote
    /// on, with the quotes trimmed, is the number: a line ending in "123456" gives 123456. The
    /// number must be the first quoted text on that line.
    /// </summary>
    static string Key(string screen)
    {
        string line = Client.Line(screen, Top + "DeskIdLabel/Label");
        return line.Substring(line.IndexOf('"')).Trim('"');
    }

    /// <summary>
    /// Each char picks the key named Num plus that digit, so "305" clicks Num3, Num0, Num5. Nothing
    /// is cleared first, so the digits add to what is already entered.
    /// </summary>
    static void Keypad(Client p, string digits)
    {
        foreach (char c in digits)
        {
            p.Do("click " + Join + "Num" + c);
        }
    }

    [Fact]
    public void Job7_RoomListShowsOpenTables_Refreshes_RowEntersTable_EmptyTipWithNone()
    {
        // A fresh server holds no tables.
        Backend.Stop();
        // Ensure after Stop brings the server back up before any client connects.
        Backend.Ensure();
        using (Client early = Client.Guest())
        using (Client owner = Client.Guest())
        {
            // The early client looks before any room exists, so its list must show the empty tip
            // and no row.
            string empty = early.WaitFor(EmptyTip);
            Assert.DoesNotContain(Row, empty);

            // Stake 3 and 20 rounds (2 diamonds): arguments "6#0#0#3#20#2#1#0", each field a different value.
            string key = Key(owner.CreateRoom("Difen/difen2", "Jushu/jushu1"));
            // The visitor connects after the room is made, so its list already holds the new row.
            using (Client visitor = Client.Guest())
            {
                string list = visitor.WaitFor(Row + "/roomid \"" + key + "\"");
                Assert.Contains(Row + "/difen \"3\"", list);
                Assert.Contains(Row + "/jushu \"20\"", list);
                // 0/6 because the owner has not sat yet, out of the table's six seats.
                Assert.Contains(Row + "/num \"0/6\"", list);
                Assert.Contains(Row + "/btnInvite (button)", list);
                Assert.DoesNotContain("btnObserve", list);
                Assert.DoesNotContain(EmptyTip, list);

                // The owner sits down; the list's next refresh (every 15 s) counts the player.
                owner.Do("click UIGame/UI_UserInfo/Seat0");
                // The wait of 35 leaves room for more than one of the list's 15 s refreshes.
                visitor.WaitFor(Row + "/num \"1/6\"", 35);

                // Clicking the row itself enters the table: the same key, round 0 of 20 in the
                // yellow counter, stake 3, and nothing of the hall left.
                visitor.Do("click " + Row);
                string table = visitor.WaitFor(Top + "DeskIdLabel/Label \"" + key + "\"");
                Assert.Contains(Top + "TurnIdLabel/Label \"[FFFF00]0[-]/20\"", table);
                Assert.Contains(Top + "DijinLabel/Label \"3\"", table);
                Assert.DoesNotContain("UI_Hall/", table);
            }
        }
    }

    [Fact]
    public void Job8_CreateRoomWithChosenRules_OpensTableForOwner_TooFewDiamondsOpensShop()
    {
        // The account starts with one diamond, enough for 10 rounds but short of 20.
        Backend.Ensure("--diamonds 1");
        using (Client p = Client.Guest())
        {
            p.Do("click UI_Hall/Center/CreatDesk");
            // Waiting for the 20-round cost label means the dialog has filled in before its texts
            // are read.
            string dialog = p.WaitFor(Create + "Jushu/jushu1/yuanbao");
            Assert.Contains(Create + "Difen/difen0/Label \"1/2\"", dialog);
            Assert.Contains(Create + "Difen/difen2/Label \"3/6\"", dialog);
            Assert.Contains(Create + "Jushu/jushu0/Label \"10局\"", dialog);
            Assert.Contains(Create + "Jushu/jushu0/yuanbao \"(1个钻石)\"", dialog);
            Assert.Contains(Create + "Jushu/jushu1/Label \"20局\"", dialog);
            Assert.Contains(Create + "Jushu/jushu1/yuanbao \"(2个钻石)\"", dialog);
            // Each of the four option groups starts on its first choice.
            foreach (string on in new[] { "Difen/difen0", "Jushu/jushu0", "BankerRule/rule0", "RateRule/rate0" })
            {
                Assert.Contains(Create + on + " (toggle: on)", dialog);
            }

            // 20 rounds cost 2 diamonds, one more than the account holds: refused before the server is asked.
            p.Do("click " + Create + "Jushu/jushu1", "click " + Create + "BtnCreat");
            string box = p.WaitFor("您当前钻石不足，无法创建房间。");
            Assert.DoesNotContain(Create, box);
            // Confirming the box opens the shop, which is closed again before the second create.
            p.Do("click Global/UIMsgBox/BtnCenterConfirm");
            p.WaitFor("Global/UIShop/BtnClose");
            p.Do("click Global/UIShop/BtnClose");

            // 10 rounds cost 1, all the account holds: stake 2, banker rule 1 (牛牛上庄), niuniu pays 3x.
            string table = p.CreateRoom("Difen/difen1", "Jushu/jushu0", "BankerRule/rule1", "RateRule/rate1");
            // Table numbers are six digits, the first one from 1 to 9.
            Assert.Matches("^[1-9][0-9]{5}$", Key(table));
            Assert.Contains(Top + "TurnIdLabel/Label \"[FFFF00]0[-]/10\"", table);
            Assert.Contains(Top + "PlayTypeLabel/Label \"牛牛上庄\"", table);
            Assert.Contains(Top + "DijinLabel/Label \"2\"", table);
            // The owner's table offers the start and share buttons.
            Assert.Contains("UIGame/UIStart/BtnStart (button)", table);
            Assert.Contains("UIGame/UIStart/BtnShare (button)", table);
            Assert.DoesNotContain("UI_Hall/", table);
            // The pattern tip's first line shows the 3x rate picked by rate1.
            p.Do("click UIGame/UIPatternTip/BtnPatternTip");
            p.WaitFor("UIGame/UIPatternTip/PanelTip/Tip1 [patternTip3x]");
        }
    }

    [Fact]
    public void Job9_JoinByNumber_ShortOrUnknownNumberRefused()
    {
        Backend.Ensure();
        using (Client owner = Client.Guest())
        using (Client p = Client.Guest())
        {
            // CreateRoom with no options takes the defaults, which gives the 10 rounds that the
            // counter checks at the end.
            string key = Key(owner.CreateRoom());
            p.Do("click UI_Hall/Center/JoinDesk");
            p.WaitFor(Join + "btnOk");

            // Keys start at 100000, so one that starts with 0 belongs to no table.
            Keypad(p, "0" + key.Substring(1, 4));
            p.Do("click " + Join + "btnOk");
            string shortBox = p.WaitFor("请输入正确的房间号");
            // Five digits went in, so slot 4 shows key[4] and slot 5 is still empty.
            Assert.Contains(Join + "DeskNum4/lab \"" + key[4] + "\"", shortBox);
            Assert.DoesNotContain(Join + "DeskNum5/lab", shortBox);
            p.Do("click Global/UIMsgBox/BtnCenterConfirm");
            // 9 fills the sixth slot and Delete removes it, then the key's last digit goes in. The
            // entry is now six digits starting with 0, e.g. 023456, which no table has.
            Keypad(p, "9");
            p.Do("click " + Join + "Delete");
            Keypad(p, key.Substring(5));
            p.Do("click " + Join + "btnOk");
            string unknown = p.WaitFor(Join + "errorLabel \"您输入的房间号不存在，请重新输入！\"");
            Assert.Contains(Join + "DeskNum5/lab \"" + key[5] + "\"", unknown);

            // Reset clears every slot, so the full key is typed from the first slot.
            p.Do("click " + Join + "Reset");
            Keypad(p, key);
            p.Do("click " + Join + "btnOk");
            string table = p.WaitFor(Top + "DeskIdLabel/Label \"" + key + "\"");
            Assert.Contains(Top + "TurnIdLabel/Label \"[FFFF00]0[-]/10\"", table);
            Assert.DoesNotContain("UI_Hall/", table);
        }
    }

    [Fact]
    public void Job10_WatchRoomWithoutSitting_SpectatorBeforeAndDuringHand()
    {
        Backend.Ensure();
        using (Client owner = Client.Guest())
        using (Client other = Client.Guest())
        using (Client watcher = Client.Guest())
        using (Client latecomer = Client.Guest())
        {
            string key = Key(owner.CreateRoom());
            // Owner and other sit down. The watcher joins without sitting, so it sees the sit
            // button but no ready, start, chat or voice control.
            owner.Do("click UIGame/UI_UserInfo/Seat0");
            other.JoinRoom(key);
            other.Do("click UIGame/UI_UserInfo/Seat0");

            string look = watcher.JoinRoom(key);
            Assert.Contains(SitButton, look);
            foreach (string absent in new[] { "BtnReady", "BtnStart", "ChatRoot/ChatButton", "VoiceRoot/VoiceButton" })
            {
                Assert.DoesNotContain(absent, look);
            }

            // Both players ready: the owner starts, and the watcher stays out of the hand.
            for (int i = 0; Client.Count(owner.Screen(), "BgPrepare [zhunbei]") < 2; i++)
            {
                Assert.True(i < 50, "the owner never saw two players ready");
                System.Threading.Thread.Sleep(200);
            }
            owner.Do("click UIGame/UIStart/BtnStart");
            // Round 1 of 10 shows that the hand began. The watcher has no Player0 panel, since
            // each client sees itself at Player0 and the watcher holds no seat.
            string watching = watcher.WaitFor("UIGame/UIGameTips/NotInGameTips [icon_g_nzzpg]");
            Assert.Contains(Top + "TurnIdLabel/Label \"[FFFF00]1[-]/10\"", watching);
            Assert.DoesNotContain("BtnReady", watching);
            Assert.DoesNotContain("UIGame/UI_UserInfo/Player0/", watching);

            // A watcher has no vote: one who comes in while a vote is open is not shown it.
            other.Do("click UIGame/UIMenu/PanelBtns/BtnMenu", "click UIGame/UIMenu/PanelBtns/Bg/BtnDismiss");
            owner.WaitFor("UIGame/UIDismiss/BtnAgree (button)");
            latecomer.JoinRoom(key);
            Assert.DoesNotContain("UIGame/UIDismiss/", latecomer.WaitFor("UIGame/UIGameTips/NotInGameTips [icon_g_nzzpg]"));
            Assert.Equal("", watcher.Errors + owner.Errors + latecomer.Errors);
        }
    }
}
