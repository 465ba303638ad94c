/*
 * Drives the login screen. It looks up its NGUI widgets once and keeps both login buttons hidden
 * until the version check hands control back through VersionCtrl.Self.onFinishCheck. It then shows
 * either the visitor button or the WeChat button, depending on GameConfig.ActiveApplePay. Logins
 * go through MessageLogic.instance.Login_server, either automatically with a stored visitor
 * account or from a button click. The result comes back through four static MessageLogic events,
 * subscribed in Start and removed in OnDestroy. A successful game login with no desk opens the
 * hall.
 */
using UnityEngine;
using System;

public class UILoginView : MonoBehaviour
{
    /// <summary>
    /// Set by the constructor, so it refers to the last instance created.
    /// </summary>
    public static UILoginView Self;
    private GameObject wechatBtn;
    private GameObject visitorBtn;
    private GameObject statementBtn;
    private UIToggle statementToggle;
    private GameObject statementPanel;
    private UIScrollView scrollview;
    private UILabel versionLabel;

    private bool isInit;
    /// <summary>
    /// Fixed guest number for visitor login. Only values from 1000 to 9999 are used; anything else
    /// falls back to a random number.
    /// </summary>
    public int testNo = 0;

    private UILoginView()
    {
        Self = this;
    }

    public void Start()
    {
        // Lookups and wiring run only once. A later Start on the same component only refreshes the
        // version text below.
        if (!isInit)
        {
            isInit = true;
            versionLabel = transform.FindChild("BottomAnchor/versionLabel").GetComponent<UILabel>();
            wechatBtn = transform.FindChild("wechatBtn").gameObject;
            visitorBtn = transform.FindChild("visitorBtn").gameObject;
            var stateBtn = transform.FindChild("BottomAnchor/stateBtn");
            statementBtn = stateBtn.gameObject;
            statementToggle = stateBtn.GetComponent<UIToggle>();
            // Clicking the text opens the agreement panel, while the toggle itself records whether
            // the user agreed.
            var label = stateBtn.FindChild("Label").gameObject;
            statementPanel = transform.FindChild("Statement").gameObject;
            var stateCloseBtn = transform.FindChild("Statement/BtnClose").gameObject;

            scrollview = transform.FindChild("Statement/ScrollView").GetComponent<UIScrollView>();

            UIEventListener.Get(wechatBtn).onClick = ClickWechatLogin;
            UIEventListener.Get(visitorBtn).onClick = ClickVisitorLogin;
            UIEventListener.Get(label).onClick = ClickStatementLabel;
            UIEventListener.Get(stateCloseBtn).onClick = ClickCloseStatement;

            // These static subscriptions outlive the component unless OnDestroy removes them, so
            // each one added here has a matching removal there.
            MessageLogic.event_BeginLogin += new Event_BeginLogin(MessageLogic_event_BeginLogin);
            MessageLogic.event_ConnectResult += new Event_ConnectResult(MessageLogic_event_ConnectResult);
            MessageLogic.event_Login += new Event_Login(MessageLogic_event_Login);
            MessageLogic.event_LoginGame += new Event_LoginGame(MessageLogic_event_LoginGame);

            // Needs VersionCtrl.Self to exist already. When VersionCtrl skips its check, it calls
            // back after a short delay, which leaves time for this assignment.
            VersionCtrl.Self.onFinishCheck = new OnFinishCheck(this.OnFinishCheck);

            //初始化默认平台信息
            wechatBtn.SetActive(false);
            visitorBtn.SetActive(false);
        }

        //描述版本信息
        versionLabel.text = string.Format("v{0}", GameConfig.AppVersion);
    }

    private void OnFinishCheck()
    {
        ShowLoginView(true);
    }

    #region 显示

    public void ShowLoginView(bool autoLogin)
    {
        ShowLoginBtn();

        if (autoLogin)
        {
            //自动登录
            string[] visitor = GameSDK.GetVisitorAccount();
            // string.Empty.Equals(null) returns false, so a null name gets past the first test
            // without an exception and is caught by the second. With no stored account nothing
            // happens, and the user picks a button.
            if (!string.Empty.Equals(visitor[0]) && visitor[0] != null)
            {
                MessageLogic.instance.Login_server(visitor[0], visitor[1]);
                return;
            }
        }
    }

    public void ShowLoginBtn()
    {
        print("GameConfig.ActiveApplePay:" + GameConfig.ActiveApplePay);

        visitorBtn.SetActive(true);

        // Only one button ends up visible: the visitor button when ActiveApplePay is true, the
        // WeChat button otherwise.
        visitorBtn.SetActive(GameConfig.ActiveApplePay);
        wechatBtn.SetActive(!GameConfig.ActiveApplePay);
    }

    #endregion

    #region 事件
    /// <summary>
    /// 点击微信登录
    /// </summary>
    /// <param name="obj"></param>
    private void ClickWechatLogin(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        // Login is refused until the agreement toggle is on; the message box asks the user to
        // accept the agreement first.
        if (!statementToggle.value)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]请确认并同意用户协议![-]");
            return;
        }
        GameBridge.Instance.WeChatLogin();
    }
    /// <summary>
    /// 点击游客登录
    /// </summary>
    /// <param name="obj"></param>
    private void ClickVisitorLogin(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

        string username;
        // Example: testNo 1234 gives guest-30000001234. Random.Range with int arguments excludes
        // the upper bound, so random names end in 1000 to 9998.
        if (testNo >= 1000 && testNo < 10000)
        {
            username = "guest-3000000" + testNo;
        }
        else
        {
            username = "guest-3000000" + UnityEngine.Random.Range(1000, 9999);
        }
        string password = "YOUR_TEST_PASSWORD";
        MessageLogic.instance.Login_server(username, password);        //游客登录
    }
    /// <summary>
    /// 点击声明
    /// </summary>
    /// <param name="obj"></param>
    private void ClickStatementLabel(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        statementPanel.SetActive(true);
        // Puts the agreement text back at its start each time the panel opens.
        scrollview.ResetPosition();
    }
    /// <summary>
    /// 点击声明关闭
    /// </summary>
    /// <param name="obj"></param>
    private void ClickCloseStatement(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        statementPanel.SetActive(false);
    }
    #endregion

    #region 登录回调

    private void MessageLogic_event_BeginLogin()
    {
        UILoading.ShowMsg("正在登录...");
    }

    private void MessageLogic_event_ConnectResult(bool connected, int type)
    {
        // Only a failed connection hides the loading overlay here. On success it stays up until a
        // login event hides it.
        if (!connected)
        {
            UILoading.Hide();
        }
    }

    private void MessageLogic_event_Login(int ret, Player p, string desc)
    {
        // Codes 1 and 2 leave the loading overlay showing. Codes 3, 4 and 7 show a failure with
        // the numeric code, 5 and 6 report a wrong username or password, and 100 shows the
        // server's desc text. Other codes are ignored.
        switch (ret)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                UILoading.Hide();
                UIMsgBox.ShowMsgBox("[7D2F00FF]登录失败 ! 错误码:" + ret + "[-]");
                break;
            case 4:
                UILoading.Hide();
                UIMsgBox.ShowMsgBox("[7D2F00FF]登录失败 ! 错误码:" + ret + "[-]");
                break;
            case 5:
            case 6:
                UILoading.Hide();
                UIMsgBox.ShowMsgBox("[7D2F00FF]用户名或密码不正确[-]");
                break;
            case 7:
                UILoading.Hide();
                UIMsgBox.ShowMsgBox("[7D2F00FF]登录失败 ! 错误码:" + ret + "[-]");
                break;
            case 100:
                UILoading.Hide();
                UIMsgBox.ShowMsgBox("[7D2F00FF]" + desc + "[-]");
                break;
            default:
                break;
        }
    }

    private void MessageLogic_event_LoginGame(int ret, Player p)
    {
        UILoading.Hide();
        // Only ret 1 with Deskid zero or below opens the hall; every other result just drops the
        // overlay.
        if (ret == 1)
        {
            if (p.Deskid <= 0)
            {
                UIGlobal.ShowHall();
            }
        }
    }

    #endregion

    void OnDestroy()
    {
        // A new delegate for the same method and target removes the one added in Start.
        MessageLogic.event_Login -= new Event_Login(MessageLogic_event_Login);
        MessageLogic.event_LoginGame -= new Event_LoginGame(MessageLogic_event_LoginGame);
        MessageLogic.event_ConnectResult -= new Event_ConnectResult(MessageLogic_event_ConnectResult);
        MessageLogic.event_BeginLogin -= new Event_BeginLogin(MessageLogic_event_BeginLogin);
    }


    #region 测试
    string guestNoText = string.Empty;

    private void OnGUI()
    {
    }

    private void showTest()
    {
        if (GUI.Button(new Rect(0, 0, 100, 50), "Login"))
        {
            int number;
            int.TryParse(guestNoText, out number);
            // A number from 1000 to 9999 is printed and then still used by the login call below.
            // An empty field logs in as a random guest. Any other text is appended to the name as
            // it is.
            if (number > 999 && number < 10000)
            {
                print(guestNoText);
            }
            else if (guestNoText == string.Empty)
            {
                string username = "guest-3000000" + UnityEngine.Random.Range(1000, 9999);
                string password = "YOUR_TEST_PASSWORD";
                MessageLogic.instance.Login_server(username, password);        //游客登录
                return;
            }

            login("guest-3000000" + guestNoText);
            guestNoText = string.Empty;
        }
        guestNoText = GUI.TextArea(new Rect(100, 0, 90, 50), guestNoText);

        // Button i logs in as guest-30000004870 through guest-30000004875.
        for (int i = 0; i < 6; i++)
            if (GUI.Button(new Rect(200 + i * 60, 0, 50, 30), "487" + i))
            {
                login("guest-3000000487" + i);
            }
    }

    private void login(string username)
    {
        MessageLogic.instance.Login_server(username, "YOUR_TEST_PASSWORD");        //游客登录
    }
    #endregion
}
