/*
 * Checks the shop, the recharge history and the agent panel in two ways: by driving hall clients
 * and reading their screen dumps, and by building single UI components in the test process and
 * reading their labels directly. Client tests open the shop from the hall's diamond frame and wait
 * for the last goods price as the sign that the list has loaded. Buy places one order and returns
 * once the wait spinner is gone. Orders placed here stay unpaid, so the diamond count does not
 * change and the history rows read as awaiting payment. The component test sets a static agent id
 * and clears it right after use, since that value is shared by the whole process.
 */
using UnityEngine;
using Xunit;

// Jobs 11-13: the shop, the recharge history and the agent panel, against the stand-in server; payment stays unpaid.
public class ShopTests
{
    /// <summary>
    /// The hall's diamond count; Guest waits for it as the sign that the hall is up.
    /// </summary>
    const string Diamonds = "UI_Hall/TopAnchor/Top/userInfo/kuang/Yuanbao";
    /// <summary>
    /// Every goods row is a clone under this path; a click picks one row by appending #index.
    /// </summary>
    const string Goods = "Global/UIShop/Content1/ScrollView/Grid/Item1(Clone)";
    const string Records = "Global/UIShop/Content2/ScrollView";
    const string Agent = "UI_Hall/UIAgent/";
    const string Spinner = "Global/UILoading/Bg/Label \"请稍后...\"";

    // A fresh guest (the server's released version is lower than the client's) in the hall.
    static Client Guest()
    {
        Backend.Ensure();
        Client p = Client.Guest();
        p.WaitFor(Diamonds);
        return p;
    }

    // Buys the goods row INDEX from the hall: the order is placed, the pay call answers well before the spinner's
    // 30 s timeout, and the hall's diamond label is re-read; returns the hall screen.
    static string Buy(Client p, int index)
    {
        // The diamond frame opens the shop. 328元 is the last row's price, so waiting for it means
        // every row is there before one is clicked.
        p.Do("click UI_Hall/TopAnchor/Top/userInfo/kuang");
        p.WaitFor("\"328元\"");
        p.Do("click " + Goods + "#" + index + "/Button");
        // The returned screen is the one on which the spinner is gone, waited for up to 10.
        return p.WaitGone(Spinner, 10);
    }

    [Fact]
    public void Job11_ShopShowsGoods_BuyingWithoutAgentOffersBind_AndPaysUnpaid()
    {
        // The chat-app login: buying needs a bound agent, so the bind offer comes first.
        Backend.Ensure("--released-version 1.0.0");
        using (Client p = new Client())
        {
            p.WaitFor("UI_Login/wechatBtn");
            p.Do("click UI_Login/BottomAnchor/stateBtn", "click UI_Login/wechatBtn");
            // The diamond line before buying, compared after the skip to show that the unpaid
            // order added nothing.
            string before = Client.Line(p.WaitFor(Diamonds), Diamonds);
            p.Do("click UI_Hall/TopAnchor/Top/userInfo/kuang");
            string shop = p.WaitFor("\"328元\"");
            string[] amounts = { "6", "12", "30", "68", "128", "328" };
            // Six price labels, one per amount below. No row has a gift (Zeng) part, since this
            // account has no agent.
            Assert.Equal(6, Client.Count(shop, "/Button/Price "));
            foreach (string a in amounts)
            {
                Assert.Contains(Goods + "/Bg/HowMany/Label \"" + a + "\"", shop);
                Assert.Contains(Goods + "/Button/Price \"" + a + "元\"", shop);
            }
            Assert.DoesNotContain("/Zeng/", shop);

            // Row #1 is the 12元 row. With no bound agent the click opens the bind offer, priced
            // ¥12 for 12 diamonds, instead of paying.
            p.Do("click " + Goods + "#1/Button");
            string offer = p.WaitFor("Global/UIBindAgent/Content1/SkipButton");
            Assert.Contains("Global/UIBindAgent/Content1/Content/rmb \"¥12 =\"", offer);
            Assert.Contains("Global/UIBindAgent/Content1/Content/coin0 \"12\"", offer);
            Assert.DoesNotContain("Global/UIShop/", offer);

            // Skipping the offer still places the order; the spinner then goes and the hall's
            // diamond line is unchanged.
            p.Do("click Global/UIBindAgent/Content1/SkipButton");
            string hall = p.WaitGone(Spinner, 10);
            Assert.DoesNotContain("Global/UIBindAgent/", hall);
            Assert.Equal(before, Client.Line(hall, Diamonds));

            // The 0.5 wait lets the shop open before its second tab, the history, is clicked.
            p.Do("click UI_Hall/TopAnchor/Top/userInfo/kuang", "wait 0.5", "click Global/UIShop/tab2/Sprite");
            string records = p.WaitFor(Records);
            // Line returns the first matching line, which is the newest and only row here: 12,
            // unpaid.
            Assert.Equal(Records + "/Grid/Item2(Clone)/Amount \"12\"", Client.Line(records, "/Amount"));
            Assert.Equal(Records + "/Grid/Item2(Clone)/Status \"待支付\"", Client.Line(records, "/Status"));
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job12_RechargeHistory_ListsUnpaidOrders_PagesOnDrag()
    {
        using (Client p = Guest())
        {
            // i % 6 buys rows 0-5 and then 0, 1, 2: nine orders, two each of rows 0, 1 and 2 and
            // one of each other row.
            for (int i = 0; i < 9; i++)
            {
                Buy(p, i % 6);
            }
            p.Do("click UI_Hall/TopAnchor/Top/userInfo/kuang", "wait 0.5", "click Global/UIShop/tab2/Sprite");
            string page1 = p.WaitFor(Records);
            // The first page holds eight of the nine orders, all unpaid and none with an agent.
            Assert.Equal(8, Client.Count(page1, "/Status \"待支付\""));
            Assert.Equal(8, Client.Count(page1, "/ProxyId \"未绑定\""));
            // Newest first: the ninth order was the 30-diamond row, 30元.
            Assert.EndsWith("/Amount \"30\"", Client.Line(page1, "/Amount"));
            Assert.EndsWith("/Price \"30\"", Client.Line(page1, "/Price"));

            // Dragging the list up by 300 loads the next page, which adds the one older order;
            // both 6元 rows are then on the screen.
            p.Do("drag " + Records + " 0 300");
            string page2 = p.WaitFor(s => Client.Count(s, "/Status ") == 9, "screen never showed 9 rows", 10);
            Assert.Equal(9, Client.Count(page2, "/Status \"待支付\""));
            Assert.Equal(2, Client.Count(page2, "/Amount \"6\""));
            // A second drag after the last page adds no row.
            p.Do("drag " + Records + " 0 300", "wait 0.5");
            Assert.Equal(9, Client.Count(p.Screen(), "/Status "));
            Assert.Equal("", p.Errors);
        }
    }

    [Fact]
    public void Job13_BindAgent_AndApplyToBeOne()
    {
        string data;
        using (Client p = Guest())
        {
            // Keeps the first client's data path so that a second client can come back as the same
            // guest.
            data = p.DataPath;
            p.Do("click UI_Hall/TopAnchor/Top/menus/BtnDaili");
            p.WaitFor(Agent + "bindContent/NowBind");
            // With the input empty, the bind click shows no error and the button stays.
            p.Do("click " + Agent + "bindContent/NowBind", "wait 0.5");
            string screen = p.Screen();
            Assert.DoesNotContain("errorLabel", screen);
            Assert.Contains(Agent + "bindContent/NowBind", screen);

            // 4242 is an agent id the server does not know; 1002 is one it does.
            p.Do("type " + Agent + "bindContent/Input 4242", "click " + Agent + "bindContent/NowBind");
            p.WaitFor("bindContent/errorLabel \"未查询到您输入的代理ID，请重新输入！\"");
            p.Do("type " + Agent + "bindContent/Input 1002", "click " + Agent + "bindContent/NowBind");
            screen = p.WaitFor("bindContent/errorLabel \"绑定成功！\"");
            Assert.Contains(Agent + "bindContent/Input <input: 1002>", screen);
            Assert.DoesNotContain("NowBind", screen);
            // Once bound, the input takes no typing: the attempt leaves 1002 in place and records
            // a not-clickable error.
            p.Do("type " + Agent + "bindContent/Input 1003");
            Assert.Contains(Agent + "bindContent/Input <input: 1002>", p.Screen());
            Assert.Contains("not clickable", p.Errors);

            // Submitting with every field empty fails on the name first. A full form is accepted
            // and its fields are cleared, as the empty name input shows.
            p.Do("click " + Agent + "tab/apply", "click " + Agent + "applyContent/NowApply");
            p.WaitFor("applyContent/errorLabel \"姓名不可为空！\"");
            p.Do("type " + Agent + "applyContent/input_name 张三", "type " + Agent + "applyContent/input_mobile 13800000000",
                "type " + Agent + "applyContent/input_idcard 110101199001011234", "type " + Agent + "applyContent/input_qq 10001",
                "type " + Agent + "applyContent/input_wechat wx10001", "type " + Agent + "applyContent/input_desc 想做代理",
                "click " + Agent + "applyContent/NowApply");
            screen = p.WaitFor("applyContent/errorLabel \"已提交申请信息，请等待审核！\"");
            Assert.Contains(Agent + "applyContent/input_name <input: >", screen);
        }
        // The binding is the server's: the next session of the same guest shows it as bound.
        using (Client p = new Client(data))
        {
            p.WaitFor(Diamonds);
            p.Do("click UI_Hall/TopAnchor/Top/menus/BtnDaili");
            string screen = p.WaitFor(Agent + "bindContent/Input <input: 1002>");
            Assert.DoesNotContain("NowBind", screen);
        }
    }

    // The agent panel opened before it was ever active (so before its Start) sets itself up and stays open.
    [Fact]
    public void Rules_TheAgentPanelOpensBeforeItsFirstFrame()
    {
        // The object is inactive before the component is added, so UIAgent is shown before any
        // frame has run. A new object has no children, so bindContent must come from UIAgent's own
        // setup.
        GameObject go = new GameObject("UIAgent");
        go.SetActive(false);
        go.AddComponent<UIAgent>();
        UIAgent.Self.Show();
        // After one frame, both the panel object and its bind page must be active.
        EngineHost.Frame();
        Assert.True(go.activeSelf);
        Assert.True(go.transform.Find("bindContent").gameObject.activeSelf);
    }

    // The row texts that the stand-in's orders (always unpaid, whole prices, no gift without an agent) do not reach.
    [Fact]
    public void Rules_OrderStatusTexts_AndGoodsRows()
    {
        // texts[i] is the Status text expected for statuses[i].
        string[] texts = { "已支付", "等待发货", "支付失败" };
        int[] statuses = { 1, 2, 3 };
        for (int i = 0; i < statuses.Length; i++)
        {
            UIRechageRecordItem row = new GameObject("Item2").AddComponent<UIRechageRecordItem>();
            UIShop.RechageRecordItem item = new UIShop.RechageRecordItem();
            item.tradeno = "NN1";
            item.amount = "6";
            item.coin = 650;
            item.pagentid = 1002;
            item.order_status = statuses[i];
            item.dtime = "2024-01-01 10:00";
            // Each row shows the order's amount, not its coin count, as Price, and its agent id as
            // ProxyId.
            row.Set(item, true);
            Assert.Equal(texts[i], row.transform.Find("Status").GetComponent<UILabel>().text);
            Assert.Equal("6", row.transform.Find("Price").GetComponent<UILabel>().text);
            Assert.Equal("1002", row.transform.Find("ProxyId").GetComponent<UILabel>().text);
        }

        UIShop.RechageGoodItem goods = new UIShop.RechageGoodItem();
        goods.name = "30钻石";
        // Price is in hundredths: 650 shows as 6.5元.
        goods.price = 650;
        goods.zengSong = 3;
        UIRechageGoodItem goodsRow = new GameObject("Item1").AddComponent<UIRechageGoodItem>();
        // Index 7 gives the icon icon_Diomoand6 that is checked below.
        goodsRow.Index = 7;
        // The gift part shows only when an agent is bound. The static id is set for Set alone and
        // cleared before the asserts, so a failing assert cannot leave it set for later code.
        MessageLogic.MyGameInfo.agentId = 1002;
        goodsRow.Set(goods);
        MessageLogic.MyGameInfo.agentId = 0;
        Assert.Equal("6.5元", goodsRow.transform.Find("Button/Price").GetComponent<UILabel>().text);
        Assert.Equal("icon_Diomoand6", goodsRow.transform.Find("Bg/Icon").GetComponent<UISprite>().spriteName);
        Assert.True(goodsRow.transform.Find("Zeng").gameObject.activeSelf);
        Assert.Equal("3", goodsRow.transform.Find("Zeng/Label/Label").GetComponent<UILabel>().text);
    }
}
