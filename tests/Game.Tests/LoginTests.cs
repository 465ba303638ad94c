/*
 * Drives launched clients through the ways of getting from start-up into the hall, and asserts on
 * the text dump each client gives of its screen. Each job first calls Backend.Ensure with the
 * server options it needs, such as the released version, a forced update, whether the prompt is
 * pushed or a login delay, and only then creates a Client. Clients end with their using block. A
 * data path carried from one block to the next lets a later launch see the account the earlier one
 * stored. The last test builds the profile popup directly in the engine, with no client or
 * backend.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs 1-6: from launch to the hall (version check, user agreement, chat-app and guest sign-in, reconnect, profile).
public class LoginTests
{
    /// <summary>
    /// Screen lines are matched by their node path, so these prefixes are joined with node names:
    /// the login screen and the hall's top profile strip.
    /// </summary>
    const string Login = "UI_Login/";
    const string Strip = "UI_Hall/TopAnchor/Top/userInfo/";

    [Fact]
    public void Job1_VersionCheck()
    {
        // With this released version the client shows the update prompt first, and the login
        // buttons stay hidden until it is answered, as the next lines check.
        Backend.Ensure("--released-version 9.9.9");
        using (Client p = new Client())
        {
            string screen = p.WaitFor("检测到有新版本，请更新！");
            Assert.Equal("确认更新", Client.Text(screen, "UIMsgBox/BtnCancel/Label"));
            Assert.Equal("暂不更新", Client.Text(screen, "UIMsgBox/BtnConfirm/Label"));
            Assert.DoesNotContain(Login + "wechatBtn", screen);
            // Answering with BtnCancel removes the box and lets the login buttons appear.
            p.Do("click Global/UIMsgBox/BtnCancel");
            screen = p.WaitFor(Login + "wechatBtn (button)");
            Assert.DoesNotContain("UIMsgBox", screen);
            // Errors must be the empty string, so any error the client logged fails the job.
            Assert.Equal("", p.Errors);
        }
        // The download choice opens the download link, then the program ends.
        using (Client p = new Client())
        {
            p.WaitFor("检测到有新版本，请更新！");
            p.Do("click Global/UIMsgBox/BtnConfirm");
            Assert.Contains("open: http://127.0.0.1:8090/download", p.Screen());
            // Exited takes a number of seconds; here the process has ten to end after opening the
            // download link.
            Assert.True(p.Exited(10));
        }
        // A forced update leaves no way on: the other choice ends the program too, without the link.
        Backend.Ensure("--released-version 9.9.9 --force 1");
        using (Client p = new Client())
        {
            p.WaitFor("检测到有新版本，请更新！");
            p.Do("click Global/UIMsgBox/BtnCancel");
            Assert.True(p.Exited(10));
            // The dump is read after the exit, and it must hold no open: line, so the link was
            // never opened.
            Assert.DoesNotContain("open:", p.Screen());
        }
        // With no prompt pushed, an older client goes on to sign in.
        Backend.Ensure("--released-version 9.9.9 --push 0");
        using (Client p = new Client())
        {
            Assert.DoesNotContain("UIMsgBox", p.WaitFor(Login + "wechatBtn (button)"));
        }
        // Under the default options the guest button shows but the chat-app button does not; Job3
        // passes a released version to get that button.
        Backend.Ensure();
        using (Client p = new Client())
        {
            string screen = p.WaitFor(Login + "visitorBtn (button)");
            Assert.DoesNotContain("UIMsgBox", screen);
            Assert.DoesNotContain(Login + "wechatBtn", screen);
        }
    }

    [Fact]
    public void Job2_UserAgreement()
    {
        Backend.Ensure();
        using (Client p = new Client())
        {
            p.WaitFor(Login + "visitorBtn (button)");
            // Clicking the agreement label opens the statement panel, and its close button must
            // remove the panel entirely.
            p.Do("click " + Login + "BottomAnchor/stateBtn/Label");
            Assert.Contains(Login + "Statement/BtnClose (button)", p.Screen());
            p.Do("click " + Login + "Statement/BtnClose");
            Assert.DoesNotContain(Login + "Statement", p.Screen());
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job3_ChatAppSignIn()
    {
        Backend.Ensure("--released-version 1.0.0");
        using (Client p = new Client())
        {
            p.WaitFor(Login + "wechatBtn (button)");
            p.Do("click " + Login + "wechatBtn");
            string screen = p.WaitFor("请确认并同意用户协议!");
            // Sign-in is refused while the agreement toggle is off; the box text and the toggle's
            // off state are both checked.
            Assert.Equal(Login + "BottomAnchor/stateBtn (toggle: off)", Client.Line(screen, "stateBtn"));
            // Do runs its commands in order: dismiss the box, then turn the toggle on, which the
            // next line reads back.
            p.Do("click Global/UIMsgBox/BtnCenterConfirm", "click " + Login + "BottomAnchor/stateBtn");
            Assert.Equal(Login + "BottomAnchor/stateBtn (toggle: on)", Client.Line(p.Screen(), "stateBtn"));
            p.Do("click " + Login + "wechatBtn");
            // The ID line in the strip marks arrival in the hall; only the name's prefix is fixed
            // by the test.
            screen = p.WaitFor(Strip + "ID");
            Assert.StartsWith("微信玩家", Client.Text(screen, Strip + "Name"));
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job4_GuestSignInAndAutomaticSignIn()
    {
        Backend.Ensure();
        string dataPath, id;
        // The dump is read right after Guest returns, so the client is expected to be in the hall
        // by then. DataPath is the folder holding its stored prefs.
        using (Client p = Client.Guest())
        {
            dataPath = p.DataPath;
            id = Client.Text(p.Screen(), Strip + "ID");
        }
        // The next launch signs in with the stored account, without a click.
        using (Client p = new Client(dataPath))
        {
            // A second client on the same folder is given no click and must still reach the hall
            // with the same ID.
            Assert.Equal(id, Client.Text(p.WaitFor(Strip + "ID"), Strip + "ID"));
        }
        // A phone whose stored account is a known one with a wrong password.
        string other = Path.Combine(Path.GetTempPath(), "niuniu-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(other);
        // Copies every stored pref but replaces the VisitorPwd line, so the account is known and
        // its password fails; each line holds a type, key and value separated by tabs.
        File.WriteAllLines(Path.Combine(other, "PlayerPrefs.txt"), File.ReadAllLines(Path.Combine(dataPath, "PlayerPrefs.txt"))
            .Select(l => l.StartsWith("s\tVisitorPwd\t") ? "s\tVisitorPwd\twrong" : l));
        using (Client p = new Client(other))
        {
            string screen = p.WaitFor("用户名或密码不正确");
            Assert.Contains(Login + "visitorBtn (button)", screen);
            // Line returns null when no line matches, which shows the hall never opened.
            Assert.Null(Client.Line(screen, Strip + "ID"));
        }
        // A busy login server asks the program to come back in two seconds; it signs in then by itself.
        Backend.Ensure("--login-wait 2");
        // Creating and disposing a guest is the whole check here: Guest must still come back
        // signed in once the delay has passed.
        Client.Guest().Dispose();
    }

    [Fact]
    public void Job5_ReconnectAfterDrop()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            string id = Client.Text(p.Screen(), Strip + "ID");
            // The backend cuts this player's connection, and the client must then show the
            // connecting tip.
            Backend.Drop(id, 2);
            p.WaitFor("连接服务器中...");
            string screen = p.Screen();
            // Polls every 300 ms while the connecting tip is shown; 60 polls give the client about
            // 18 seconds to reconnect before the assert fails.
            for (int i = 0; screen.Contains("连接服务器中"); i++)
            {
                Assert.True(i < 60, "the program did not reconnect");
                Thread.Sleep(300);
                screen = p.Screen();
            }
            // After reconnecting it must be the same account, back in the hall, with no message
            // box and no login screen.
            Assert.Equal(id, Client.Text(screen, Strip + "ID"));
            Assert.DoesNotContain("UIMsgBox", screen);
            Assert.DoesNotContain("UI_Login/", screen);
        }
    }

    [Fact]
    public void Job6_ProfileStripAndPopup()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            string screen = p.Screen();
            string id = Client.Text(screen, Strip + "ID");
            // A new guest's name is a fixed prefix followed by its ID, and the strip shows a
            // starting balance of 20.
            Assert.Equal("玩家" + id, Client.Text(screen, Strip + "Name"));
            Assert.Equal("20", Client.Text(screen, Strip + "kuang/Yuanbao"));
            p.Do("click " + Strip + "headkuang");
            // Clicking the head frame opens the player-info popup; for a fresh account it shows
            // the strip's ID and name, the local address and a play count of 0.
            screen = p.WaitFor("UIPlayerInfo/Hall/Id/Label");
            Assert.Equal(id, Client.Text(screen, "Hall/Id/Label"));
            Assert.Equal("玩家" + id, Client.Text(screen, "Hall/Sex/Name"));
            Assert.Equal("127.0.0.1", Client.Text(screen, "Hall/Ip/Label"));
            Assert.Equal("0", Client.Text(screen, "Hall/Jushu/Label"));
            // Clicking the mask outside the popup closes it.
            p.Do("click Global/UIPlayerInfo/Mask");
            Assert.DoesNotContain("UIPlayerInfo", p.Screen());
            Assert.Equal("", p.Errors);
        }
    }

    // The profile's address when its first octet is 128 or more (the int is negative), in the hall and at the table.
    [Fact]
    public void Rules_ProfileAddressWithAHighFirstOctet()
    {
        // The image factory and GameRun.Self are created before the popup is started, so they
        // exist for its Start and Show.
        new GameObject("ImageFactory").AddComponent<ImageFactory>();
        GameRun.Self = new GameObject("GameRun").AddComponent<GameRun>();
        UIPlayerInfo info = new GameObject("UIPlayerInfo").AddComponent<UIPlayerInfo>();
        info.Start();
        // unchecked keeps the bit pattern, so the int is negative; the expected text reads its
        // four bytes high byte first, each as an unsigned value.
        Desk.Me.Ip = unchecked((int)0xC0A80102);
        info.Show();
        Assert.Equal("192.168.1.2", info.transform.Find("Hall/Ip/Label").GetComponent<UILabel>().text);
        // Seat 1 at the table goes through ShowGameInfo, which fills the Game branch instead of
        // Hall.
        Desk.Players[1].Ip = unchecked((int)0xC0A80103);
        info.ShowGameInfo(1);
        Assert.Equal("192.168.1.3", info.transform.Find("Game/Ip/Label").GetComponent<UILabel>().text);
    }
}
