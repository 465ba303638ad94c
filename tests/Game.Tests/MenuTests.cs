/*
 * Runs a signed-in guest through each hall menu, opening and closing its panel by button and by
 * mask, and checks that no errors were logged. The settings job reads the live sound state from
 * the dump's Global line and the panel's icon and slider lines. It then launches the same data
 * folder again to check what was kept. The log-off job checks that a later launch stays on the
 * login screen. Two engine-level tests run components frame by frame: the shared tip's hide timer,
 * and a wrapper's sizing when one widget slot is empty.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

// Jobs 17-23: the hall's menus (mail, share, rules, customer service, settings, log off, exit).
public class MenuTests
{
    /// <summary>
    /// The settings panel sits under Global, not under the hall, so it has its own prefix.
    /// </summary>
    const string Menus = "UI_Hall/TopAnchor/Top/menus/";
    const string Set = "Global/UIGameSet/";

    // The program started again on the same device: it signs in with the stored guest by itself.
    static Client Relaunch(string dataPath)
    {
        // Waiting for the name line, with no click sent, is what shows that the automatic sign-in
        // worked.
        Client p = new Client(dataPath);
        p.WaitFor("userInfo/Name");
        return p;
    }

    static string Settings(Client p)
    {
        // Opens the menu, then settings, and waits for the effect icon, so the returned screen
        // already holds every sound row.
        p.Do("click " + Menus + "BtnMenu", "click " + Menus + "Menu/BtnSet");
        return p.WaitFor(Set + "SoundEffect/Icon [");
    }

    /// <summary>
    /// Checks five lines at once: the Global line lists the live audio (music volume and clip, or
    /// off, then the click volume), followed by each row's icon sprite and slider value.
    /// </summary>
    static void AssertSound(string screen, string sound, string effectIcon, string effectSlider, string musicIcon, string musicSlider)
    {
        Assert.Equal("Global (sound: " + sound + ")", Client.Line(screen, "Global"));
        Assert.Equal(Set + "SoundEffect/Icon [" + effectIcon + "]", Client.Line(screen, "SoundEffect/Icon"));
        Assert.Equal(Set + "SoundEffect/Slider (slider: " + effectSlider + ")", Client.Line(screen, "SoundEffect/Slider"));
        Assert.Equal(Set + "BackgroundSound/Icon [" + musicIcon + "]", Client.Line(screen, "BackgroundSound/Icon"));
        Assert.Equal(Set + "BackgroundSound/Slider (slider: " + musicSlider + ")", Client.Line(screen, "BackgroundSound/Slider"));
    }

    [Fact]
    public void Job17_ReadSystemMail()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            p.Do("click " + Menus + "BtnMessage");
            string screen = p.WaitFor("MsgItem/content");
            // Title and content are compared as whole lines; the escaped \n is how the dump writes
            // a line break inside a label.
            Assert.Equal("UI_Hall/UIMail/ScrollView/MsgItem/title \"系统公告\"", Client.Line(screen, "MsgItem/title"));
            Assert.Equal("UI_Hall/UIMail/ScrollView/MsgItem/content \"欢迎来到牛牛，祝您游戏愉快！\\n　　文明游戏，禁止赌博。\"",
                Client.Line(screen, "MsgItem/content"));
            p.Do("click UI_Hall/UIMail/BtnClose");
            Assert.DoesNotContain("UIMail", p.Screen());
            // The second pass closes the panel with its mask instead of the close button.
            p.Do("click " + Menus + "BtnMessage", "click UI_Hall/UIMail/Mask");
            Assert.DoesNotContain("UIMail", p.Screen());
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job18_ShareTheGameToFriendsAndMoments()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            // The text handed to the share call: the game name, the slogan, the share page and the
            // icon, each after a space.
            const string content = " 牛元帅 激情斗牛，随时随地约上三五好友斗起来！亲，大家都在玩，就等你了！ http://share.example/niuniu.html"
                + " http://127.0.0.1:8090/game/images/niuniu_icon.png";
            p.Do("click " + Menus + "BtnShare", "click UI_Hall/UIShare/WeChatFriends");
            // The expected text ends in a newline, so Contains matches the whole share line, not
            // just its start.
            Assert.Contains("share: WeChat" + content + "\n", p.WaitFor("share: WeChat "));
            p.Do("click UI_Hall/UIShare/WeChatMoments");
            string screen = p.WaitFor("share: WeChatMoments ");
            Assert.Contains("share: WeChatMoments" + content + "\n", screen);
            // The share panel stays open after the first share, so the second target is clicked
            // without reopening it.
            Assert.Contains("UI_Hall/UIShare/WeChatFriends (button)", screen);
            p.Do("click UI_Hall/UIShare/Mask");
            Assert.DoesNotContain("UIShare", p.Screen());
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job19_ReadTheRules()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            p.Do("click " + Menus + "BtnMenu", "click " + Menus + "Menu/BtnRule");
            string screen = p.WaitFor("UI_Hall/UIRule/BtnClose (button)");
            // Opening the rules also closes the dropdown menu.
            Assert.DoesNotContain(Menus + "Menu/", screen);
            p.Do("click UI_Hall/UIRule/BtnClose");
            Assert.DoesNotContain("UIRule", p.Screen());
            p.Do("click " + Menus + "BtnMenu", "click " + Menus + "Menu/BtnRule", "click UI_Hall/UIRule/Mask");
            Assert.DoesNotContain("UIRule", p.Screen());
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job20_OpenAndCloseCustomerService()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            p.Do("click " + Menus + "BtnMenu", "click " + Menus + "Menu/Btnkefu");
            string screen = p.WaitFor("UI_Hall/UIFeedback/BtnClose (button)");
            Assert.DoesNotContain(Menus + "Menu/", screen);
            p.Do("click UI_Hall/UIFeedback/BtnClose");
            Assert.DoesNotContain("UIFeedback", p.Screen());
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job21_SoundSettingsTakeEffectAndPersist()
    {
        Backend.Ensure();
        string data;
        using (Client p = Client.Guest())
        {
            data = p.DataPath;
            // A fresh guest starts with both volumes at 0.25, the menu music playing and the click
            // sound at 0.25.
            AssertSound(Settings(p), "music 0.25 menuBGMMono, btnclick 0.25", "icon_voice2", "0.25", "icon_voice2", "0.25");
            // Clicking an icon mutes its sound: the slider goes to 0 and the icon changes.
            // Clicking again restores 0.25, the level it had before.
            p.Do("click " + Set + "SoundEffect/Icon", "click " + Set + "BackgroundSound/Icon");
            AssertSound(p.Screen(), "music off", "icon_voice1", "0", "icon_voice1", "0");
            p.Do("click " + Set + "SoundEffect/Icon", "click " + Set + "BackgroundSound/Icon");
            AssertSound(p.Screen(), "music 0.25 menuBGMMono, btnclick 0.25", "icon_voice2", "0.25", "icon_voice2", "0.25");
            // type sets a slider, and the Global line follows at once: music at 0.8, clicks at
            // 0.6.
            p.Do("type " + Set + "SoundEffect/Slider 0.6", "type " + Set + "BackgroundSound/Slider 0.8");
            AssertSound(p.Screen(), "music 0.8 menuBGMMono, btnclick 0.6", "icon_voice2", "0.6", "icon_voice2", "0.8");
            // Moving the effect slider to 0 alone switches its icon to the muted sprite and leaves
            // the music alone.
            p.Do("type " + Set + "SoundEffect/Slider 0");
            AssertSound(p.Screen(), "music 0.8 menuBGMMono, btnclick 0", "icon_voice1", "0", "icon_voice2", "0.8");
            // State before closing: effects at 0.6, music muted by its icon from a level of 0.8.
            p.Do("type " + Set + "SoundEffect/Slider 0.6", "click " + Set + "BackgroundSound/Icon", "click " + Set + "BtnClose");
            Assert.DoesNotContain("UIGameSet", p.Screen());
            Assert.Equal("", p.Errors);
        }
        using (Client p = Relaunch(data))
        {
            // After the relaunch, effects are still 0.6 and music is off at 0. Clicking the music
            // icon brings back 0.8, so the level from before the mute was kept as well.
            AssertSound(Settings(p), "music off, btnclick 0.6", "icon_voice2", "0.6", "icon_voice1", "0");
            p.Do("click " + Set + "BackgroundSound/Icon");
            AssertSound(p.Screen(), "music 0.8 menuBGMMono, btnclick 0.6", "icon_voice2", "0.6", "icon_voice2", "0.8");
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job22_LogOffReturnsToLoginWithoutAutomaticSignIn()
    {
        Backend.Ensure();
        string data;
        using (Client p = Client.Guest())
        {
            data = p.DataPath;
        }
        using (Client p = Relaunch(data))
        {
            // Log off sits in the settings panel; it leaves for the login screen and closes the
            // panel.
            p.Do("click " + Menus + "BtnMenu", "click " + Menus + "Menu/BtnSet", "click " + Set + "btnLoginOff");
            string screen = p.WaitFor("UI_Login/visitorBtn (button)");
            Assert.DoesNotContain("UIGameSet", screen);
            Assert.Equal("", p.Errors);
        }
        // A third launch on the same folder must stay on login: after the guest button shows, it
        // waits three seconds and then finds no hall name.
        using (Client p = new Client(data))
        {
            p.WaitFor("UI_Login/visitorBtn (button)");
            p.Do("wait 3");
            string screen = p.Screen();
            Assert.Contains("UI_Login/visitorBtn (button)", screen);
            Assert.DoesNotContain("userInfo/Name", screen);
        }
    }

    [Fact]
    public void Job23_ExitAsksFirst()
    {
        Backend.Ensure();
        using (Client p = Client.Guest())
        {
            p.Do("click " + Menus + "BtnMenu", "click " + Menus + "Menu/BtnExit");
            string screen = p.WaitFor("是否要退出游戏？");
            // The label line includes the colour tags around the text.
            Assert.Equal("Global/UIMsgBox/Label \"[7D2F00FF]是否要退出游戏？[-]\"", Client.Line(screen, "UIMsgBox/Label"));
            Assert.Contains("Global/UIMsgBox/BtnCancel/Label \"取消\"", screen);
            Assert.Contains("Global/UIMsgBox/BtnConfirm/Label \"确定\"", screen);
            p.Do("click Global/UIMsgBox/BtnCancel");
            Assert.DoesNotContain("UIMsgBox", p.Screen());
            // After cancel the program must still be running one second later.
            Assert.False(p.Exited(1));
            // The Escape key raises the same exit prompt as the menu button.
            p.Do("key Escape");
            p.WaitFor("是否要退出游戏？");
            p.Do("click Global/UIMsgBox/BtnConfirm");
            Assert.True(p.Exited(10));
            Assert.Equal("", p.Errors);
        }
    }

    // The shared tip keeps its own three seconds: an older tip's pending hide hides neither a newer tip nor the
    // connecting tip, which stays until it is hidden.
    [Fact]
    public void Rules_ATipIsNotHiddenByAnOlderTipsTimer()
    {
        // The tip's object gets a UIPanel next to UITip, and one frame runs before the first tip
        // is shown.
        GameObject go = new GameObject("UITip");
        go.AddComponent<UIPanel>();
        UITip tip = go.AddComponent<UITip>();
        EngineHost.Frame();
        tip.ShowTip("一");
        // Tip one at 0 s, tip two at 2 s, check at 3.5 s: tip one's three seconds ended at 3 s,
        // but tip two's run to 5 s, so the object must still be active.
        Frames(2);
        tip.ShowTip("二");
        Frames(1.5);
        Assert.True(go.activeSelf);
        // Connecting tip at 3.5 s, check at 5.5 s: tip two's hide was due at 5 s, yet the
        // connecting tip must still be shown.
        tip.ShowConnectSever("三");
        Frames(2);
        Assert.True(go.activeSelf);
    }

    // The engine's frame loop for SECONDS.
    static void Frames(double seconds)
    {
        // Runs a frame about every 30 ms until the wall-clock time has passed, so timers read from
        // frame time see real elapsed seconds.
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            EngineHost.Frame();
            Thread.Sleep(30);
        }
    }

    // A wrapper whose widget list holds an empty slot sizes itself from the rest.
    [Fact]
    public void Rules_AWrapperSkipsAnEmptyWidgetSlot()
    {
        // The object is inactive, so the engine does not wake the added components, and
        // OnSizeChanged is called directly.
        GameObject go = new GameObject("Wrapper");
        go.SetActive(false);
        UIWrapper wrapper = go.AddComponent<UIWrapper>();
        wrapper.Wrapper = go.AddComponent<UIWidget>();
        // The null slot is the case under test; sizing must skip it instead of reading it.
        wrapper.Widgets.Add(null);
        wrapper.OnSizeChanged();
        // The expected width comes from the wrapper's own minimum width and horizontal padding,
        // less 20, so the check holds whatever values those fields have.
        Assert.Equal(wrapper.MinWidth + wrapper.PaddingHorizontal - 20, wrapper.Wrapper.width);
    }
}
