/*
 * Runs the client's network session as one Unity component that creates itself. It logs in to a
 * login server, moves to the game server with the address and token that server returns, keeps the
 * link alive, and reconnects after a drop or a focus change. The static SendMsg methods pack
 * outgoing requests into MessageDate buffers. Incoming messages come through MessageManage, are
 * routed by command and subcommand in DecodeGameMsg, update the Desk, Room, MyGameInfo and UI
 * singletons, and are raised again through the static events. m_LoginState tracks progress, and
 * the decoders end the wait loops of ConnectLogin and ConnectGame by setting isReceive_1_1 or
 * isReceive_2_1.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;
using ClientSocket;

/// <summary>
/// Holds the static entry points used by UI code together with the state of the connection;
/// instance and Self both refer to the one component built by the static constructor.
/// </summary>
public class MessageLogic : MonoBehaviour
{
	
    #region Define MessageLogic Function Pointer
    /// <summary>
    /// event_RollChat is a plain delegate field rather than an event, so other code in the assembly
    /// can assign or invoke it directly. Each static event below is raised only after a null check,
    /// so having no subscriber is allowed.
    /// </summary>
    internal static Event_RollChat event_RollChat;
    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_Desk event_Desk;
    public static event Event_Chat event_Chat;
    public static event Event_Login event_Login;
    public static event Event_LoginGame event_LoginGame;
    public static event Event_BeginLogin event_BeginLogin;
    public static event Event_ConnectResult event_ConnectResult;
    public static event Event_Socket_Close event_Socket_Close;
    public static event Event_Chat_Tool event_chat_tool;
    public static event Event_SetSound event_SetSound;
    public static event Event_SetColor event_SetColor;
    public static event Event_SwitchChange event_SwitchChange;
    #endregion

    /// <summary>
    /// Set in the instance constructor, so it refers to the component Unity builds when the static
    /// constructor calls AddComponent; ActionLater and CancelActionLater run their coroutines on
    /// it.
    /// </summary>
    public static MessageLogic Self;
    public static MessageLogic instance;
    /// <summary>
    /// Account data for the session: Login_server_sp and OnLogin fill it, ConnectGame reads the
    /// token, uid and credentials for 2-1, and Start_SendReLogin reads it for a delayed relogin.
    /// </summary>
    public static MyGameInfo MyGameInfo = new MyGameInfo();
    #region Private define
    /// <summary>
    /// 0 idle, 1 logging in, 2 login server accepted, 3 in game, 100 failed. Login_server_sp starts
    /// only from 0 or 100, and OnSocket_Close reports close type 2 only in state 3.
    /// </summary>
    private int m_LoginState = 0;
    /// <summary>
    /// Server time from the 100-1 reply. Timer_Onsecond adds one each second only while the value
    /// is positive, so a value of 0 stays 0.
    /// </summary>
    private int Time_Server = 0;
    private bool IsKick = false;
    /// <summary>
    /// Sequence number sent in each heartbeat. It is a UInt16, so incrementing past 65535 wraps it
    /// to 0.
    /// </summary>
    private UInt16 KeepLiveCount = 0;
    /// <summary>
    /// Close type passed from OnSocket_Close to Update, which raises event_Socket_Close once and
    /// resets this to 0.
    /// </summary>
    private int socket_Close_Type = 0;
    /// <summary>
    /// Time.time of the last received message. A value of 0 means nothing has arrived yet and turns
    /// off the 20 s silence check in Timer_Onsecond; ConnectLogin and ConnectGame set it on
    /// connect, so the check counts from there.
    /// </summary>
    private float LastRevMsgTime = 0.0f;
    private int GamePort = 0;
    public static float ConnOutTime = 5f;
    /// <summary>
    /// Two game-server addresses that SetGameIp writes from the 1-1 reply. ConnectLogin and
    /// ReconnectGame use them with GamePort, and Clear empties them.
    /// </summary>
    private string[] GameIP = new string[2];
    /// <summary>
    /// Seconds that ConnectLogin and ConnectGame wait for the 1-1 or 2-1 reply. The wait adds
    /// Time.deltaTime each frame, so it follows scaled game time.
    /// </summary>
    private float SendMsgOutTime = 5f;
    private float disconnectTime = float.MaxValue;
    private bool isSocketError = false;
    /// <summary>
    /// Set when Timer_Onsecond closes the socket for silence, so that close happens only once; it
    /// is reset on each new connection.
    /// </summary>
    private bool isHeatTickClose = false;
    /// <summary>
    /// True when focus came back within 10 s. ReconnectGame then skips its loading message and
    /// clears the flag.
    /// </summary>
    private bool isFocusReconnect = false;
    private float focusLostTime = 0f;
    /// <summary>
    /// Result byte of the last 1-1 reply. ConnectLogin goes on to the game server only for 1 or 2,
    /// and DecodeMsg_1_2 sets it to 0.
    /// </summary>
    private int ret_1_1 = 0;

    /// <summary>
    /// OnLoginGame arms this after every 2-1 reply. While it is set, Timer_Onsecond starts
    /// ReconnectGame when it sees no connection, and clears it so that runs once. ConnectLogin,
    /// ConnectGame, ReconnectGame, Clear and the kick handler DecodeMsg_2_2 also clear it.
    /// </summary>
    private bool checkDisconnect = false;
    public bool CheckDisconnect
    {
        get
        {
            return checkDisconnect;
        }
        set
        {
            checkDisconnect = value;
            UnityEngine.Debug.Log("CheckDisconnect=" + value);
        }
    }
    #endregion

    /// <summary>
    /// Unity calls this when AddComponent builds the component, so Self is set as soon as the
    /// static constructor has run.
    /// </summary>
    private MessageLogic()
    {
        Self = this;
    }

    /// <summary>
    /// Runs on first use of the class and creates a GameObject that carries the single component,
    /// so no scene has to contain it.
    /// </summary>
    static MessageLogic()
    {
        GameObject obj = new GameObject("MessageLogicObj");
        instance = obj.AddComponent<MessageLogic>();
    }

    /// <summary>
    /// Losing focus stores the time. Regaining focus in the game scene closes the socket; if the
    /// second timer runs and CheckDisconnect is set, the next tick reconnects. Example: after 4 s
    /// away isFocusReconnect stays true and the reconnect shows no loading message; after 15 s away
    /// it is cleared and the message shows.
    /// </summary>
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            if (UIGlobal.IsGameScene())
            {
                isFocusReconnect = true;

                if (Time.realtimeSinceStartup - focusLostTime > 10)
                {
                    isFocusReconnect = false;
                }

                CloseSocket();
            }
        }
        else
        {
            focusLostTime = Time.realtimeSinceStartup;
        }
    }

    public static MessageLogic getInstance()
    {
        return instance;
    }

    /// <summary>
    /// Turns off Unity logging, so later Debug.Log and print calls give no output. It also caps the
    /// frame rate at 30, keeps the screen awake, and loads strings and configuration before Start
    /// hooks the network events.
    /// </summary>
    void Awake()
    {
        Debug.logger.logEnabled = false;
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GameString.Init();

        GameConfig.InitGameConfig();
    }

    void Start()
    {
        // Attaches the main thread to the Java VM before any Android calls. It then hooks the
        // network and desk events, whose handlers filter them and forward them to the static
        // events.
        AndroidJNI.AttachCurrentThread();

        MessageManage.event_MessageArrivaled += new Event_MessageArrivaled(this.OnDateArrivaled);
        MessageManage.event_Socket_Close += new Event_Socket_Close(this.OnSocket_Close);

        Desk.event_Desk += new Event_Desk(this.OnDeskChange);
        Desk.event_DeskPlayerChangeInfo += new Event_Player_Change(this.OnDeskPlayerChangeInfo);

        Desk.InitDeskPlayer();
        Time_Server = 0;
    }

    /// <summary>
    /// While connected, each frame lets MessageManage decode received data. A pending socket-close
    /// notice is raised here rather than inside OnSocket_Close.
    /// </summary>
    void Update()
    {
        if (MessageManage.IsConnected)
        {
            MessageManage.pre_Decode();
        }

        if (socket_Close_Type > 0)
        {
            if (event_Socket_Close != null)
            {
                event_Socket_Close(socket_Close_Type);
            }
            socket_Close_Type = 0;
        }
    }

    /// <summary>
    /// OnLoginGame starts this once a second. When connected and nothing has arrived for more than
    /// 20 s, it closes the socket once. When disconnected with CheckDisconnect set, it clears the
    /// flag, closes, stops this timer and starts ReconnectGame. Example: with the last message at
    /// 100 s, the tick at 121 s closes the link, and a later tick starts the reconnect.
    /// </summary>
    void Timer_Onsecond()
    {
        if (Time_Server > 0)
        {
            Time_Server++;
        }

        if (MessageManage.IsConnected)
        {
            if (LastRevMsgTime > 0 && (Time.time - LastRevMsgTime) > 20f && !isHeatTickClose)
            {
                Debug.Log("Timer_Onsecond close");
                isHeatTickClose = true;
                CloseSocket();
            }
        }
        else
        {
            Debug.Log("Timer_Onsecond  IsClose ?" + LastRevMsgTime + "," + (Time.time - LastRevMsgTime > 25.0f) + "," + isHeatTickClose + ",CheckDisconnect=" + CheckDisconnect);
            if (CheckDisconnect)
            {
                isSocketError = false;
                CheckDisconnect = false;
                disconnectTime = Time.time;
                CloseSocket();
                StopTimerOnsecond();
                StartReconnectGame();
            }
        }
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Decodes before forwarding, so subscribers see Desk and Room already updated. Any message, a
    /// heartbeat reply included, resets the silence timer.
    /// </summary>
    void OnDateArrivaled(MessageDate msg)
    {
        DecodeGameMsg(msg);
        LastRevMsgTime = Time.time;
        if (event_MessageArrivaled != null)
        {
            event_MessageArrivaled(msg);
        }
    }

    /// <summary>
    /// Only records the close; Update raises it. Type 2 means the close came in state 3, type 1
    /// means any other state.
    /// </summary>
    void OnSocket_Close(int type)
    {
        socket_Close_Type = 1;
        if (m_LoginState == 3)
        {
            socket_Close_Type = 2;
        }
    }

    /// <summary>
    /// Desk changes are dropped while disconnected and otherwise passed unchanged to event_Desk.
    /// </summary>
    void OnDeskChange(int type, string errDesc)
    {
        if (!MessageManage.IsConnected)
        {
            return;
        }

        if (event_Desk != null)
        {
            event_Desk(type, errDesc);
        }
    }

    /// <summary>
    /// Applies the same filter as OnDeskChange to player changes.
    /// </summary>
    void OnDeskPlayerChangeInfo(Player p, int type)
    {
        if (!MessageManage.IsConnected)
        {
            return;
        }

        if (event_DeskPlayerChangeInfo != null)
        {
            event_DeskPlayerChangeInfo(p, type);
        }
    }

    /// <summary>
    /// Static relays for settings changes, each guarded against having no subscriber.
    /// </summary>
    public static void OnSetChange(int id, bool val)
    {
        if (event_SwitchChange != null)
        {
            event_SwitchChange(id, val);
        }
    }

    public static void OnGameSoundSet(int type, bool On_Off, float value)
    {
        if (event_SetSound != null)
        {
            event_SetSound(type, On_Off, value);
        }
    }

    public static void OnDeskColorSet(int type, int value)
    {
        if (event_SetColor != null)
        {
            event_SetColor(type, value);
        }
    }

    /// <summary>
    /// Calls SendKeepLive at once and then every GameConfig.KeepLiveTime seconds; SendKeepLive
    /// cancels the repeat when the link is gone.
    /// </summary>
    void KeepLive()
    {
        base.InvokeRepeating("SendKeepLive", 0f, GameConfig.KeepLiveTime);
    }

    /// <summary>
    /// Also clears IsKick when it stops, so the kicked flag lasts until the first heartbeat tick
    /// after the close.
    /// </summary>
    void SendKeepLive()
    {
        if (MessageManage.IsConnected)
        {
            SendMsg_KeepLive();
        }
        else
        {
            instance.CancelInvoke("SendKeepLive");
            if (IsKick)
            {
                IsKick = false;
            }
        }
    }

    /// <summary>
    /// Marks the login as failed, which lets Login_server_sp start again.
    /// </summary>
    void LoginFailureCall()
    {
        m_LoginState = 100;
        if (!UIGlobal.IsHallScene())
        {
        }
    }

    /// <summary>
    /// Resets the connection through Clear, then cancels the GameBridge authorization and clears
    /// the visitor account through GameSDK.
    /// </summary>
    public void LogOff()
    {
        Clear();
        GameBridge.Instance.CancelAuthorize();
        GameSDK.ClearVisitorAccount();
    }

    /// <summary>
    /// Stops only the one-second timer; the heartbeat repeat is separate.
    /// </summary>
    public void StopTimerOnsecond()
    {
        base.CancelInvoke("Timer_Onsecond");
    }

    public void StartTimerOnsecond()
    {
        base.InvokeRepeating("Timer_Onsecond", 0f, 1f);
    }

    /// <summary>
    /// Clear resets the connection state to idle (state 0), stops any login, reconnect or delayed
    /// relogin, drops the connecters, closes the socket and stops the second timer. The heartbeat
    /// stops on its own the next time SendKeepLive finds no connection.
    /// </summary>
    public void Clear()
    {
        // Stopping every coroutine on this component also ends ConnectLogin, ConnectGame,
        // ReconnectGame and DelaySendReLogin before they reach their own cleanup. That is why the
        // connecter fields are reset below; their re-entry guards would otherwise block the next
        // attempt.
        StopAllCoroutines();
        m_LoginState = 0;
        Time_Server = 0;
        KeepLiveCount = 0;
        socket_Close_Type = 0;
        LastRevMsgTime = 0;
        for (int i = 0; i < GameIP.Length; i++)
        {
            GameIP[i] = string.Empty;
        }
        GamePort = 0;
        disconnectTime = float.MaxValue;
        isSocketError = false;
        isReceive_1_1 = false;
        isReceive_2_1 = false;
        CheckDisconnect = false;
        loginConnecter = null;
        loginCoroutine = null;
        gameConnecter = null;
        loginCoroutine = null;

        CloseSocket();
        base.CancelInvoke("Timer_Onsecond");
    }

    /// <summary>
    /// Returns the UI panels and desk data to a fresh state. Players[0] is replaced before
    /// Desk.Clear, and 255 in PlayerIndex is the same no-seat marker that Siteid uses.
    /// </summary>
    public void ClearGloble()
    {
        print("ClearGloble");
        UIMsgBox.Hide();
        UIUserInfo.Self.Clear();
        UIGameTips.Self.Clear();
        UIPatternTip.Self.Hide();
        UIDisconnection.Self.HideAll();
        UITopInfo.Self.Clear();
        UIRubPoker2.Self.Clear();
        UIPoker.Self.Init();
        UIChip.Self.Init();
        UIEndCount.Self.Clear();
        GameRun.Self.HideAllButton();
        UIVoice.Instance.ClearPlayerVoices();
        UIChat2.Self.HideDuanyu();
        Room.Clear();
        Desk.Players[0] = new Player();
        Desk.Me.playState.playState = UserState.U_STATE_NO;
        Desk.DeskState = DeskState.D_STATE_WAIT_START;
        Desk.Me.PlayerIndex = 255;
        Desk.Me.Enable = false;
        Desk.Clear();
        GameRun.Self.curSelectedLookDeskId = int.MaxValue;
        GameRun.Self.isLook = false;

        if (GameRun.Self.isPlayback)
        {
            GameRecordDetail.Self.HidePlayback();
            GameRecordDetail.Self.Hide();
        }
    }

    #region MessageManage Control
    /// <summary>
    /// Thin wrappers that route the socket, header setup and sending through MessageManage.
    /// </summary>
    public static void CloseSocket()
    {
        MessageManage.CloseSocket();
    }

    static int SendMessage(MessageDate msg)
    {
        return MessageManage.SendMessage(msg);
    }

    static void InitMessageHead(MessageDate Msg, ushort cmd, ushort scmd)
    {
        MessageManage.InitMessageHead(Msg, cmd, scmd);
    }
    #endregion

    /// <summary>
    /// Logs in with no nickname and the SP from GameConfig, and returns what Login_server_sp
    /// returns.
    /// </summary>
    public int Login_server(string id, string pw)
    {
        return Login_server_sp(id, pw, string.Empty, GameConfig.GameCurrSP);
    }

    static IEnumerator actionLaterCoroutine = null;
    /// <summary>
    /// Only the latest delayed action is tracked. A second call replaces actionLaterCoroutine, so CancelActionLater
    /// stops only the newest one.
    /// </summary>
    public static void ActionLater(float delay, System.Action action)
    {
        actionLaterCoroutine = DelayedAction(delay, action);
        Self.StartCoroutine(actionLaterCoroutine);
    }

    /// <summary>
    /// Waits delay seconds of scaled time, then runs action inside the coroutine.
    /// </summary>
    static IEnumerator DelayedAction(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public static void CancelActionLater()
    {
        if (actionLaterCoroutine != null)
        {
            Self.StopCoroutine(actionLaterCoroutine);
        }
    }

    /// <summary>
    /// Logs in again after t seconds with the account stored in MyGameInfo. The coroutine runs on
    /// instance, so Clear's StopAllCoroutines cancels it.
    /// </summary>
    public static void Start_SendReLogin(float t)
    {
        instance.StartCoroutine(instance.DelaySendReLogin(MyGameInfo.userid, MyGameInfo.pwd, MyGameInfo.nick, MyGameInfo.sp, t));
    }

    IEnumerator DelaySendReLogin(string id, string pw, string nick, int sp, float delTime = 10.0f)
    {
        yield return new WaitForSeconds(delTime);
        Login_server_sp(id, pw, nick, sp);
    }

    /// <summary>
    /// Returns -2 while any state other than 0 or 100 is active, else 0 once the attempt starts;
    /// the outcome arrives later through event_Login, event_LoginGame and the callback. MyGameInfo
    /// is cleared and refilled first because ConnectLogin and ConnectGame read the account from it.
    /// </summary>
    public int Login_server_sp(string id, string pw, string nick, int sp)
    {
        if (m_LoginState != 0 && m_LoginState != 100)
        {
            return -2;
        }

        m_LoginState = 1;
        MyGameInfo.Clear();
        MyGameInfo.userid = id;
        MyGameInfo.pwd = pw;
        MyGameInfo.sp = sp;
        MyGameInfo.nick = nick;

        if (event_BeginLogin != null)
        {
            event_BeginLogin();
        }

        // The callback receives the final connection state. On false it hides the loading view and
        // offers exit or retry, and retry goes through ReconnectLogin.
        ConnectLoginServer((b) =>
        {
            if (!b)
            {
                UILoading.Hide();
                /// 登陆失败
                UIMsgBox.ShowMsgBox("[7D2F00FF]登录失败,请再次尝试.[-]", () =>
                {
                    GameSDK.ExitApp();
                }
                , () =>
                {
                    ReconnectLogin();
                }
                , "退出", "重试");
            }
        });

        Debug.Log(string.Format("Login_server_sp:id = {0},nick = {1},sp = {2}", id, nick, sp));
        return 0;
    }

    /// <summary>
    /// Resets to state 0 and hands over to StartReconnectGame, which does nothing if a connection
    /// already exists.
    /// </summary>
    void ReconnectLogin()
    {
        CloseSocket();
        Debug.Log("ReconnectLogin");
        m_LoginState = 0;
        StartReconnectGame();
    }

    #region Network Connect
    /// <summary>
    /// Each connecter field is non-null only while its coroutine runs, which blocks a second run.
    /// The decoders set the isReceive flags and the wait loops read them.
    /// </summary>
    IEnumerator loginCoroutine = null;
    ServerConnecter loginConnecter = null;
    bool isReceive_1_1 = false;
    ServerConnecter gameConnecter = null;
    bool isReceive_2_1 = false;

    /// <summary>
    /// Stops an earlier login coroutine, then starts a new one with the configured primary and
    /// backup login addresses; the returned Coroutine lets callers yield on it.
    /// </summary>
    Coroutine ConnectLoginServer(System.Action<bool> callback = null)
    {
        if (loginCoroutine != null)
        {
            StopCoroutine(loginCoroutine);
        }

        loginCoroutine = ConnectLogin(GameConfig.LoginIP, GameConfig.LoginIPBak,
                                                GameConfig.LoginPort, callback);

        return StartCoroutine(loginCoroutine);
    }

    /// <summary>
    /// Connects to the login server, sends 1-1 and waits for DecodeMsg_1_1 or DecodeMsg_1_2. For
    /// result 1 or 2 it goes on to ConnectGame with the address and port from that reply and passes
    /// the callback along. loginConnecter holds the connecter, blocks a second run, and is cleared
    /// at the end.
    /// </summary>
    IEnumerator ConnectLogin(List<string> LoginIP, List<string> LoginIpBak, int LoginPort, System.Action<bool> callback = null)
    {
        if (loginConnecter != null)
        {
            Debug.Log("!!!! StartConnectLoginServer  IsConnecting !!!!");
            yield break;
        }

        // Starting from a closed socket with cleared flags stops an old reply or error from ending
        // the new wait early.
        CloseSocket();
        isReceive_1_1 = false;
        CheckDisconnect = false;
        isSocketError = false;

        loginConnecter = new ServerConnecter(LoginIP, LoginIpBak, LoginPort);

        loginConnecter.Connect();

        yield return StartCoroutine(loginConnecter.WaitConnect());

        // WaitConnect only marks the end of the attempt; IsConnected decides whether it succeeded.
        if (MessageManage.IsConnected)
        {
            m_LoginState = 1;

            LastRevMsgTime = Time.time;
            isHeatTickClose = false;
            SendMsg_1_1(MyGameInfo.userid, MyGameInfo.pwd, MyGameInfo.nick,
                                MyGameInfo.sp, GameConfig.GameId, GameConfig.VersionId, (byte)Application.platform);

            float time = 0;
            // Ends on the reply, a socket error, or after SendMsgOutTime seconds. Example: at 30
            // fps with no reply, about 150 frames pass before it gives up.
            while (time < SendMsgOutTime && !isReceive_1_1 && !isSocketError)
            {
                time += Time.deltaTime;
                yield return null;
            }

            if (isReceive_1_1)
            {
                Debug.Log("isReceive_1_1 true ret_1_1:" + ret_1_1);
                // For these results OnLogin has already closed the login socket, so ConnectGame
                // opens a fresh link. Other results, including the 0 set by DecodeMsg_1_2, only
                // close the socket and do not call the callback.
                if (ret_1_1 == 1 || ret_1_1 == 2)
                {
                    yield return StartCoroutine(ConnectGame(GameIP, GamePort, callback));
                }
                else
                {
                    CloseSocket();
                }
            }
            else
            {
                // No reply in time: the socket is closed and the callback gets the resulting
                // state.
                CloseSocket();
                if (null != callback)
                {
                    callback(MessageManage.IsConnected);
                }
            }
        }
        else
        {
            // The connection itself failed, so the state is marked failed and a new login is
            // allowed.
            m_LoginState = 100;
            if (null != callback)
            {
                callback(MessageManage.IsConnected);
            }
        }
        loginConnecter = null;
    }

    /// <summary>
    /// Logs in to the game server with the token and uid that OnLogin stored. The address array is
    /// copied into a list and paired with an empty backup list. Once past the re-entry guard, the
    /// callback is called on every path with IsConnected after any close.
    /// </summary>
    IEnumerator ConnectGame(string[] ip, int sport, System.Action<bool> callback = null)
    {
        if (gameConnecter != null)
        {
            Debug.Log("!!!! StartConnectGameServer  IsConnecting !!!!");
            yield break;
        }

        List<string> ips = new List<string>();

        for (int i = 0; i < ip.Length; i++)
        {
            ips.Add(ip[i]);
        }

        CloseSocket();
        isReceive_2_1 = false;
        CheckDisconnect = false;
        isSocketError = false;

        gameConnecter = new ServerConnecter(ips, new List<string>(), sport);

        gameConnecter.Connect();

        yield return StartCoroutine(gameConnecter.WaitConnect());

        if (MessageManage.IsConnected)
        {
            LastRevMsgTime = Time.time;
            isHeatTickClose = false;
            SendMsg_2_1(MyGameInfo.token, MyGameInfo.uid, MyGameInfo.sp, GameConfig.GameId, MyGameInfo.userid, MyGameInfo.pwd);

            float time = 0;
            // Same wait as in ConnectLogin; DecodeMsg_2_1 ends it by setting isReceive_2_1.
            while (time < SendMsgOutTime && !isReceive_2_1 && !isSocketError)
            {
                time += Time.deltaTime;
                yield return null;
            }

            if (!isReceive_2_1)
            {
                CloseSocket();
            }
        }

        gameConnecter = null;

        if (null != callback)
        {
            callback(MessageManage.IsConnected);
        }
    }

    /// <summary>
    /// Does nothing while connected. Otherwise it replaces any reconnect already running, so only
    /// one is active.
    /// </summary>
    public void StartReconnectGame()
    {
        if (MessageManage.IsConnected)
        {
            return;
        }

        if (ReconnectGameEnumerator != null)
        {
            StopCoroutine(ReconnectGameEnumerator);
        }
        ReconnectGameEnumerator = ReconnectGame();
        StartCoroutine(ReconnectGameEnumerator);
    }

    IEnumerator ReconnectGameEnumerator = null;
    /// <summary>
    /// First tries the known game server with the saved token. It then makes up to five full logins
    /// through ConnectLogin, which goes on to the game server, and gives each up to 2 s of real
    /// time to connect. Example: if every try fails, that is one game attempt and five login
    /// attempts, then a 2 s pause and the retry dialog.
    /// </summary>
    IEnumerator ReconnectGame()
    {
        CheckDisconnect = false;

        if (!isFocusReconnect)
        {
            UILoading.ShowMsg("连接服务器中...");
        }

        isFocusReconnect = false;

        yield return StartCoroutine(ConnectGame(GameIP, GamePort));

        for (int i = 0; i < 5; i++)
        {
            if (!MessageManage.IsConnected)
            {
                Debug.Log("ReconnectGame  " + i + ",Token=" + MessageManage.MessageToken + ",uid=" + MessageManage.MessageUid);

                float time = Time.realtimeSinceStartup;
                yield return StartCoroutine(ConnectLogin(GameConfig.LoginIP, GameConfig.LoginIPBak, GameConfig.LoginPort));

                // ConnectLogin returns as soon as its own steps end; this short wait catches a
                // connection that comes up just after.
                while (!MessageManage.IsConnected && (Time.realtimeSinceStartup - time) < 2f)
                {
                    yield return null;
                }
            }
            else
            {
                break;
            }
        }

        if (!MessageManage.IsConnected)
        {
            yield return new WaitForSeconds(2.0f);
        }

        // The loading view hides on success and on failure. On failure the state goes back to 0,
        // so ReconnectLogin or a new login can start.
        isSocketError = false;
        UILoading.Hide();
        if (!MessageManage.IsConnected)
        {
            m_LoginState = 0;
            UIMsgBox.ShowMsgBox("[7D2F00FF]无法连接服务器,请再次尝试或重新登录[-]", () =>
            {
                GameSDK.ExitApp();
            }
            , () =>
            {
                ReconnectLogin();
            }
            , "退出游戏", "重试");
        }

        ReconnectGameEnumerator = null;
    }
    #endregion

    #region SendMsg
    /// <summary>
    /// Short form with an empty nick and the configured game, version and platform.
    /// </summary>
    public static int SendMsg_1_1(string uname, string pwd, int sp)
    {
        return SendMsg_1_1(uname, pwd, string.Empty, sp, GameConfig.GameId, GameConfig.VersionId, (byte)Application.platform);
    }

    /// <summary>
    /// Builds the 1-1 login request in fixed fields. Returns -1 if the name is over 32 UTF-8 bytes,
    /// -2 if the password is over 32 characters, and otherwise SendMessage's result.
    /// </summary>
    public static int SendMsg_1_1(string uname, string pwd, string nick, int sp, int GameId, int VersionId, byte platform)
    {
        MessageDate Msg = new MessageDate();

        // Names longer than 32 UTF-8 bytes are rejected because each field has 32 bytes.
        if (Encoding.UTF8.GetByteCount(uname) > 32)
        {
            return -1;
        }

        if (pwd.Length > 32)
        {
            return -2;
        }

        InitMessageHead(Msg, 1, 1);
        // Offsets: name 0-31, password 32-63, sp 64-65, nick 66-97, platform 98, game id 99-102,
        // version 103-106, a 1 at 107, three zero bytes at 108-110 and the token offset at
        // 111-114, so MessageSize is 115.
        int tokenoffset = 0;

        int count = 0;

        byte[] myBytes = Encoding.UTF8.GetBytes(uname);
        Array.Copy(myBytes, 0, Msg.MessageValue, count, myBytes.Length);
        // count always moves past a whole field, so a shorter value leaves the rest of its field
        // unwritten.
        count += 32;

        string pwdmd5 = pwd;
        // A 32-character password is sent as it is. Any other non-empty one first goes through
        // MessageDate.JalrevexPwdMd5, and an empty one stays empty.
        if (!pwd.Equals(string.Empty) && pwd.Length != 32)
        {
            pwdmd5 = MessageDate.JalrevexPwdMd5(pwd);
        }

        myBytes = Encoding.UTF8.GetBytes(pwdmd5);
        Array.Copy(myBytes, 0, Msg.MessageValue, count, myBytes.Length);
        count += 32;

        GameZXMath.Short16ToBytes((short)sp, Msg.MessageValue, count);
        count += 2;

        myBytes = Encoding.UTF8.GetBytes(nick);
        int nicklen = myBytes.Length;
        // At most 31 bytes are copied, so this code never writes the last byte of the 32-byte nick
        // field.
        if (nicklen > 31)
        {
            nicklen = 31;
        }
        Array.Copy(myBytes, 0, Msg.MessageValue, count, nicklen);
        count += 32;


        Msg.MessageValue[count] = platform;
        count++;

        GameZXMath.Int32ToBytes(GameId, Msg.MessageValue, count);
        count += 4;

        GameZXMath.Int32ToBytes(VersionId, Msg.MessageValue, count);
        count += 4;

        Msg.MessageValue[count] = 1;
        count += 1;

        /*mac地址*/
        Msg.MessageValue[count] = 0x00;
        count += 1;
        Msg.MessageValue[count] = 0x00;
        count += 1;
        Msg.MessageValue[count] = 0x00;
        count += 1;

        //token数据
        GameZXMath.Int32ToBytes(tokenoffset, Msg.MessageValue, count);
        count += 4;

        Msg.MessageSize = (UInt16)count;
        int isSend = SendMessage(Msg);
        Debug.Log("SendMsg_1_1>uname:" + uname + " nick:" + nick + " sp:" + sp + " gameid:" + GameId + " versionid:" + VersionId + " platform:" + platform + ",isSend=" + isSend);
        return isSend;
    }

    /// <summary>
    /// Sends 1-2 with a single byte 1 as its body.
    /// </summary>
    public static int SendMsg_1_2()
    {
        MessageDate Msg = new MessageDate();

        int count = 0;

        InitMessageHead(Msg, 1, 2);
        Msg.MessageValue[count] = 1;
        count += 1;

        Msg.MessageSize = (UInt16)count;
        return SendMessage(Msg);
    }

    /// <summary>
    /// Builds the 2-1 game login. Offsets: sp 0-3, game id 4-7, name 8-39 with a zero right after
    /// its bytes, password 40-71, ticket 72-75 (always 0) and platform 76, so MessageSize is 77. It
    /// makes the same -1 and -2 checks as SendMsg_1_1.
    /// </summary>
    public static int SendMsg_2_1(Int32 token, Int32 uid, int sp, Int32 gameid, string uname, string pwd)
    {
        print("SendMsg_2_1 token:" + token + " uid:" + uid + " sp:" + sp + " gameid:" + gameid + " uname:" + uname);
        MessageDate Msg = new MessageDate();
        string pwdmd5;
        int count = 0;
        int ticket = 0;
        if (Encoding.UTF8.GetByteCount(uname) > 32)
        {
            return -1;
        }

        if (pwd.Length > 32)
        {
            return -2;
        }

        InitMessageHead(Msg, 2, 1);

        GameZXMath.Int32ToBytes(sp, Msg.MessageValue, count);
        count += 4;

        GameZXMath.Int32ToBytes(gameid, Msg.MessageValue, count);
        count += 4;

        byte[] myBytes = Encoding.UTF8.GetBytes(uname);
        Array.Copy(myBytes, 0, Msg.MessageValue, count, myBytes.Length);
        Msg.MessageValue[count + myBytes.Length] = 0;
        count += 32;

        if (pwd.Length == 32)
        {
            // 已经是MD5加密的
            pwdmd5 = pwd;
            myBytes = Encoding.UTF8.GetBytes(pwdmd5);
        }
        else if (!pwd.Equals(string.Empty))
        {
            pwdmd5 = MessageDate.JalrevexPwdMd5(pwd);
            myBytes = Encoding.UTF8.GetBytes(pwdmd5);
        }
        else
        {
            // 空密码的情况
            myBytes = Encoding.UTF8.GetBytes(pwd);
        }

        Array.Copy(myBytes, 0, Msg.MessageValue, count, myBytes.Length);

        count += 32;

        GameZXMath.Int32ToBytes(ticket, Msg.MessageValue, count);
        count += 4;

        Msg.MessageValue[count] = (byte)Application.platform;
        count++;

        Msg.MessageSize = (UInt16)count;
        return SendMessage(Msg);
    }

    /// <summary>
    /// In the methods built with WriteDate, the order of the calls sets the field order of the
    /// body.
    /// </summary>
    public static int SendMsg_2_3(byte opt, int val)
    {
        MessageDate Msg = new MessageDate();

        InitMessageHead(Msg, 2, 3);
        Msg.WriteDate(opt);
        Msg.WriteDate(val);

        return SendMessage(Msg);
    }

    public static int SendMsg_2_10()
    {
        MessageDate Msg = new MessageDate();

        InitMessageHead(Msg, 2, 10);
        byte platform = 1;
        Msg.WriteDate(platform);

        return SendMessage(Msg);
    }

    /// <summary>
    /// The six-argument form sends createflag 0 and pwd 0.
    /// </summary>
    public static int SendMsg_2_11(byte opt, int roomIndex, int roomId, byte isMatch, byte matchtype, int bsIndex)
    {
        return SendMsg_2_11(opt, roomIndex, roomId, isMatch, matchtype, bsIndex, (byte)0, 0);
    }

    public static int SendMsg_2_11(byte opt, int roomIndex, int roomId, byte isMatch, byte matchtype, int bsIndex, byte createflag, int pwd)
    {
        MessageDate Msg = new MessageDate();

        InitMessageHead(Msg, 2, 11);
        Msg.WriteDate(opt);      //操作
        Msg.WriteDate(roomIndex);      //模式
        Msg.WriteDate(roomId);      //房间ID
        Msg.WriteDate(isMatch);      //比赛标记
        Msg.WriteDate(matchtype);      //比赛类型
        Msg.WriteDate(bsIndex);      //底注索引
        Msg.WriteDate(createflag);      //好友房创建标记
        Msg.WriteDate(pwd);      //好友房密码

        return SendMessage(Msg);
    }

    /// <summary>
    /// Fields go out as type, nick in 32 bytes, sex, then head id, which is not the parameter
    /// order.
    /// </summary>
    public static void SendMsg_2_80(byte type, byte headId, byte sex, string nick)
    {
        print("SendMsg_2_80 type:" + type + " headId:" + headId + " sex:" + sex + " nick:" + nick);
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 2, 80);

        Msg.WriteDate(type);      //修改个人信息的操作类型
        Msg.WriteDate(nick, 32);   //昵称
        Msg.WriteDate(sex);     //性别
        Msg.WriteDate(headId);     //头像ID

        SendMessage(Msg);
    }

    /// <summary>
    /// The length passed for the content is its character count.
    /// </summary>
    public static void SendMsg_2_81(byte type, byte level, string content)
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 2, 81);

        Msg.WriteDate(type);
        Msg.WriteDate(level);
        Msg.WriteDate(content, content.Length);

        SendMessage(Msg);
    }

    /// <summary>
    /// Copies the key's UTF-8 bytes at offset 0 but sets MessageSize to 6, so the body is six bytes
    /// long; DecodeMsg_2_106 reads the table key back as six bytes.
    /// </summary>
    public static void SendMsg_2_106(string key)
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 2, 106);

        int count = 0;

        byte[] myBytes = Encoding.UTF8.GetBytes(key);
        Array.Copy(myBytes, 0, Msg.MessageValue, count, myBytes.Length);
        count += 6;

        Msg.MessageSize = (UInt16)count;
        SendMessage(Msg);
    }
    /// <summary>
    /// Sends 2-107 with an int 0. DecodeMsg_2_106 sends it for an owner of play type 2, and
    /// DecodeMsg_2_107 handles the reply.
    /// </summary>
    public static void SendMsg_2_107()
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 2, 107);

        Msg.WriteDate(0);

        SendMessage(Msg);
    }
    /// <summary>
    /// Shows the loading view before sending; DecodeMsg_2_108 handles the reply.
    /// </summary>
    public static void SendMsg_2_108()
    {
        UILoading.ShowMsg("正在加载...");

        byte opt = 1;   // 请求离桌
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 2, 108);

        Msg.WriteDate(opt);      //操作
        SendMessage(Msg);
    }
    /// <summary>
    /// The reply, handled by DecodeMsg_2_109, updates FangCard.
    /// </summary>
    public static void SendMsg_2_109()
    {
        byte platform = 1;
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 2, 109);

        Msg.WriteDate(platform);
        SendMessage(Msg);
    }
    public static void SendMsg_2_110()
    {
        MessageDate Msg = new MessageDate();

        InitMessageHead(Msg, 2, 110);
        Msg.WriteDate(1);   // 取值无关
        SendMessage(Msg);
    }
    public static void SendMsg_2_111()
    {
        MessageDate Msg = new MessageDate();

        InitMessageHead(Msg, 2, 111);
        Msg.WriteDate(1);// 取值无关
        SendMessage(Msg);
    }
    public static void SendMsg_2_113()
    {
        MessageDate Msg = new MessageDate();

        InitMessageHead(Msg, 2, 113);
        Msg.WriteDate(1);// 取值无关
        SendMessage(Msg);
    }
    /// <summary>
    /// Only the city goes into the message, in a 36-byte field; longitude and latitude are printed
    /// only. SendMyLocation calls this after a 2-1 login.
    /// </summary>
    public void SendMsg_2_118(double longitude, double latitude, string city)
    {
        MessageDate Msg = new MessageDate();

        MessageManage.InitMessageHead(Msg, 2, 118);

        print("SendMsg_2_118 longitude:" + longitude + " latitude:" + latitude + " city:" + city);
        Msg.WriteDate(city, 36);
        MessageManage.SendMessage(Msg);
    }
    public static void SendMsg_3_5(int type)
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 5);
        Msg.WriteDate(type);

        SendMessage(Msg);
    }

    /// <summary>
    /// Short form with dijin 0 and realPwd -1.
    /// </summary>
    public static int SendMsg_3_1(byte opt, int deskid, int pwd, byte playtype, byte min)
    {
        return SendMsg_3_1(opt, deskid, pwd ,(byte)0, playtype, min,-1);
    }

    /// <summary>
    /// Offsets: opt 0, desk id 1-4, pwd 5-8, dijin 9, play type 10, min 11, realPwd 12-15, then the
    /// bytes of GameSDK.GetRandom(12) at 16-27, so MessageSize is 28. Returns 0 whatever
    /// SendMessage returns.
    /// </summary>
    public static int SendMsg_3_1(byte opt, int deskid, int pwd, byte dijin, byte playtype, byte min, int realPwd)
    {
        MessageDate Msg = new MessageDate();

        int count = 0;
        InitMessageHead(Msg, 3, 1);

        Msg.MessageValue[count] = opt;
        count += 1;

        GameZXMath.Int32ToBytes(deskid, Msg.MessageValue, count);
        count += 4;

        GameZXMath.Int32ToBytes(pwd, Msg.MessageValue, count);
        count += 4;

        Msg.MessageValue[count] = dijin;
        count += 1;

        Msg.MessageValue[count] = playtype;
        count += 1;

        Msg.MessageValue[count] = min;
        count += 1;

        GameZXMath.Int32ToBytes(realPwd, Msg.MessageValue, count);
        count += 4;

        byte[] myBytes = Encoding.UTF8.GetBytes(GameSDK.GetRandom(12));
        Array.Copy(myBytes, 0, Msg.MessageValue, count, myBytes.Length);
        count += 12;

        Msg.MessageSize = (UInt16)count;
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// Text form with no item, uids or seat; type1 still decides whether the sender's seat is
    /// added.
    /// </summary>
    public static int SendMsg_3_10(byte type1, byte type2, string chatMsg)
    {
        return SendMsg_3_10(type1, type2, (byte)0, 0, 0, 0, 0, chatMsg);
    }

    /// <summary>
    /// 道具
    /// </summary>
    public static int SendMsg_3_10(int toolId, int sendUid, int toUid, int toSiteId)
    {
        return SendMsg_3_10((byte)3, (byte)3, (byte)0, sendUid, toolId, toUid, toSiteId, string.Empty);
    }

    /// <summary>
    /// Item form with type1 3, so the seat from Players[0] is added; both target fields are 0xFF.
    /// </summary>
    public static void SendMsg_3_10(byte type, int fromID, byte itemIndex)
    {
        SendMsg_3_10((byte)3, type, (byte)0, fromID, itemIndex, 0xFF, 0xFF, string.Empty);
    }

    /**
	 * 1.2a content格式 
		静态表情语音（数量） 
		表情（itemid） 
		语音(int) 类型(byte) 编号(int) 时间(int)
		聊天文本（utf-8编码的字符串）
		文字(utf-8数组，最长128字以内)
	 */
    public static void SendMsg_3_10(byte type1, byte type2, byte range, int fromID, string str, int toid, byte itemId)
    {
        // Unlike the eight-argument form, this takes the seat from Desk.Me and does not set
        // MessageSize by hand.
        print("SendMsg_3_10 type1:" + type1 + " type2:" + type2 + " range:" + range + " fromID:" + fromID + " str:" + str);

        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 10);

        Msg.WriteDate(type1);      //聊天类型
        Msg.WriteDate(type2);      //聊天类型
        Msg.WriteDate(range);      //聊天范围
        Msg.WriteDate(fromID);     //发送者UID

        Msg.WriteDate(toid);
        Msg.WriteDate(itemId);      //道具编号
        Msg.WriteDate(0);      //道具商品id

        byte[] mybyte = Encoding.UTF8.GetBytes(str);
        int strLen = mybyte.Length;

        Msg.WriteDate(strLen);

        if (type1 == 3)
        {
            Msg.WriteDate(Desk.Me.Siteid);
        }

        Msg.WriteDate(mybyte);      //聊天信息

        SendMessage(Msg);
    }

    /// <summary>
    /// 发送聊天消息
    /// </summary>
    public static int SendMsg_3_10(byte type1, byte type2, byte range, int frmID, int effId, int toUid, int toSiteId, string str)
    {
        MessageDate Msg = new MessageDate();

        // count must match the bytes that the WriteDate calls take: 3 bytes, four ints for 16, and
        // the length int for 4, which makes 23, plus one seat byte when type1 is 3. The text is
        // then copied at count. Example: type1 3 with "hi" gives 24 + 2 = 26.
        int count = 0;
        InitMessageHead(Msg, 3, 10);

        Msg.WriteDate(type1);
        count += 1;
        Msg.WriteDate(type2);
        count += 1;
        Msg.WriteDate(range);
        count += 1;
        Msg.WriteDate(frmID);
        count += 4;

        Msg.WriteDate(toUid);
        count += 4;
        Msg.WriteDate(effId);
        count += 4;
        Msg.WriteDate(toSiteId);
        count += 4;

        UInt16 contlength;
        byte[] bytes = Encoding.UTF8.GetBytes(str);
        contlength = (UInt16)bytes.Length;

        Msg.WriteDate((int)contlength);
        count += 4;

        if (type1 == 3)
        {
            Msg.WriteDate(Desk.Players[0].Siteid);
            count += 1;
        }

        Array.Copy(bytes, 0, Msg.MessageValue, count, bytes.Length);
        // The zero written after the text is not counted in MessageSize.
        Msg.MessageValue[count + bytes.Length] = 0;
        count += (ushort)(bytes.Length);

        Msg.MessageSize = (UInt16)count;
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 请求换座
    /// </summary>
    public static int SendMsg_3_11(byte bFinish)
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 11);
        Msg.WriteDate(bFinish);

        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 准备开始
    /// </summary>
    /// <returns></returns>
    public static int SendMsg_3_31()
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 31);
        Msg.WriteDate((byte)1);

        SendMessage(Msg);
        return 0;
    }

    /// <summary>
	/// 玩家报牌
	/// </summary>
	public static int SendMsg_3_32(long cm)
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 32);
        Msg.WriteDate(cm);

        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 解散牌桌
    /// </summary>
    public static int SendMsg_3_72()
    {
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 72);

        byte opt = 1;
        Msg.WriteDate(opt);      //操作标记
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// 响应解散牌桌
    /// </summary>
    public static int SendMsg_3_73(byte opt)
    {
        print("SendMsg_3_73 opt:" + opt);
        MessageDate Msg = new MessageDate();
        InitMessageHead(Msg, 3, 73);

        // 0-同意 1-不同意
        Msg.WriteDate(opt);      //操作标记
        SendMessage(Msg);
        return 0;
    }

    /// <summary>
    /// Writes the 16-bit counter at offset 0 and sends a 4-byte body. The counter goes up whether
    /// or not the send succeeds.
    /// </summary>
    private int SendMsg_KeepLive()
    {
        MessageDate Msg = new MessageDate();
        int count = 0;
        InitMessageHead(Msg, 100, 1);

        GameZXMath.Ushort16ToBytes(KeepLiveCount, Msg.MessageValue, count);
        count += 4;

        Msg.MessageSize = (UInt16)count;
        SendMessage(Msg);
        KeepLiveCount++;

        return 0;
    }
    #endregion

    #region DecodeMsg
    /// <summary>
    /// Routes by command, then subcommand, and ignores unknown pairs. For 100-1, the heartbeat
    /// reply, the first int is skipped and the second becomes Time_Server.
    /// </summary>
    void DecodeGameMsg(MessageDate Msg)
    {
        switch (Msg.MessageCmd)
        {
            case 1:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        DecodeMsg_1_1(Msg);
                        break;
                    case 2:
                        DecodeMsg_1_2(Msg);
                        break;
                }
                break;
            case 2:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        DecodeMsg_2_1(Msg);
                        break;
                    case 2:
                        DecodeMsg_2_2(Msg);
                        break;
                    case 11:
                        DecodeMsg_2_11(Msg);
                        break;
                    case 106:
                        DecodeMsg_2_106(Msg);
                        break;
                    case 107:
                        DecodeMsg_2_107(Msg);
                        break;
                    case 108:
                        DecodeMsg_2_108(Msg);
                        break;
                    case 109:
                        DecodeMsg_2_109(Msg);
                        break;
                    case 110:
                        DecodeMsg_2_110(Msg);
                        break;
                    case 111:
                        DecodeMsg_2_111(Msg);
                        break;
                    case 112:
                        DecodeMsg_2_112(Msg);
                        break;
                    case 113:
                        DecodeMsg_2_113(Msg);
                        break;
                    case 114:
                        DecodeMsg_2_114(Msg);
                        break;
                    case 115:
                        DecodeMsg_2_115(Msg);
                        break;
                    case 116:
                        DecodeMsg_2_116(Msg);
                        break;
                }
                break;
            case 3:
                switch (Msg.MessageSCmd)
                {
                    case 3:
                        DecodeMsg_3_3(Msg);
                        break;
                    case 10:
                        DecodeMsg_3_10(Msg);
                        break;
                    case 72:
                        DecodeMsg_3_72(Msg);
                        break;
                    case 73:
                        DecodeMsg_3_73(Msg);
                        break;
                }
                break;
            case 100:
                switch (Msg.MessageSCmd)
                {
                    case 1:
                        Msg.ReadInt32();
                        Time_Server = Msg.ReadInt32();
                        break;
                    default:
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Results 1 and 2 count as success. The player data goes into MyGameInfo, is saved through
    /// GameSDK only when uid is over 10000, and is handed to MessageManage; the login socket closes
    /// so ConnectLogin can open the game link. Any other result marks failure, and event_Login
    /// fires in both cases.
    /// </summary>
    void OnLogin(int ret, Player p, string desc)
    {
        if (ret == 1 || ret == 2)
        {
            m_LoginState = 2;
            MyGameInfo.nick = p.Nick;
            MyGameInfo.token = p.Token;
            MyGameInfo.uid = p.Uid;
            MyGameInfo.IsLogin = true;
            MyGameInfo.sp = p.sp;

            if (MyGameInfo.uid > 10000)
            {
                GameSDK.SavePlayerInfo(GameConfig.GameId, MyGameInfo.userid, MyGameInfo.pwd, MyGameInfo.sp);
            }
            MessageManage.SetMessageToken(p.Token);
            MessageManage.SetMessageUid(p.Uid);

            CloseSocket();
        }
        else
        {
            m_LoginState = 100;
        }

        if (event_Login != null)
        {
            event_Login(ret, p, desc);
        }

        Debug.Log("OnLogin--->ret = " + ret + ",MyGameInfo.token = " + MyGameInfo.token + ",MyGameInfo.uid = "
                            + MyGameInfo.uid + ",MyGameInfo.IsLogin = " + MyGameInfo.IsLogin + ",MyGameInfo.nick = " + MyGameInfo.nick + ",MyGameInfo.sp = " + MyGameInfo.sp);
    }

    /// <summary>
    /// Converts each address int with GameZXMath.IP2String into the matching GameIP slot;
    /// DecodeMsg_1_1 passes two.
    /// </summary>
    void SetGameIp(int[] gameIps)
    {
        for (int i = 0; i < gameIps.Length; i++)
        {
            GameIP[i] = GameZXMath.IP2String(gameIps[i]);
            Debug.Log("LoadGameScreen:GameIP[" + i + "] = " + GameIP[i]);
        }
    }

    /// <summary>
    /// event_LoginGame fires before the state changes. On 1 it sets state 3, sends a heartbeat at
    /// once, and starts the one-second timer and the repeating heartbeat. CheckDisconnect is armed
    /// for every result, but it acts only while Timer_Onsecond runs.
    /// </summary>
    void OnLoginGame(int ret, Player logMyinfo)
    {
        if (event_LoginGame != null)
        {
            event_LoginGame(ret, logMyinfo);
        }

        if (ret == 1)
        {
            m_LoginState = 3;
            logMyinfo.LoginState = 2;
            SendMsg_KeepLive();
            base.InvokeRepeating("Timer_Onsecond", 0f, 1f);
            KeepLive();
        }
        else
        {
            m_LoginState = 100;
        }

        CheckDisconnect = true;

        Debug.Log("OnLoginGame :ret = " + ret);
    }

    /// <summary>
    /// Reply to 1-1. The flag and ret_1_1 are set first, so ConnectLogin's wait sees the result.
    /// Every field must be read in the server's order, even when its value is dropped, because each
    /// read moves the cursor.
    /// </summary>
    void DecodeMsg_1_1(MessageDate Msg)
    {
        isReceive_1_1 = true;

        Desk.Me.Clear();
        Player p = Desk.Me;

        string des = string.Empty;

        byte ret = Msg.ReadByte();
        ret_1_1 = ret;

        if (ret == 1 || ret == 2)
        {
            // Connected
            p.Gameid = Msg.ReadInt32();
            p.Token = Msg.ReadInt32();
            p.Nick = Msg.ReadUTf8String(32);
            p.m_Uid = Msg.ReadInt32();
            p.m_Coin0 = Msg.ReadInt64();
            p.m_Coin1 = Msg.ReadInt64();
            p.m_Coin2 = Msg.ReadInt64();
            p.m_Coin3 = Msg.ReadInt64();
            p.m_Coin4 = Msg.ReadInt64();
            p.m_Coin5 = Msg.ReadInt64();
            p.m_Coin6 = Msg.ReadInt64();
            p.HeadId = Msg.ReadInt32();
            p.Sex = Msg.ReadByte();
            p.Title = Msg.ReadInt32();
            p.chatLevel = Msg.ReadInt32();
            p.playerType = Msg.ReadInt32();
            p.WinNum = Msg.ReadInt64();
            p.LoseNum = Msg.ReadInt64();

            int vidListNum = Msg.ReadInt32();
            int activityNum = Msg.ReadInt32();

            p.DiBao = Msg.ReadInt64();
            int alertCount = Msg.ReadInt32();

            int[] maintainIps = new int[2];
            maintainIps[0] = Msg.ReadInt32();
            maintainIps[1] = Msg.ReadInt32();

            SetGameIp(maintainIps);

            GamePort = Msg.ReadInt32();

            int screenHeight = Msg.ReadInt32();
            byte winSelect = Msg.ReadByte();
            byte winScale = Msg.ReadByte();

            // A value of 0 or above 100 becomes 100. Example: 0 gives 100, 150 gives 100, 60 stays
            // 60.
            if (winSelect <= 0 || winSelect > 100)
                winSelect = 100;

            if (winScale <= 0 || winScale > 100)
                winScale = 100;

            byte ScreenAddH = Msg.ReadByte();   // 屏幕增加高度
            byte resver = Msg.ReadByte();
            for (int j = 0; j < 14; j++)
            {
                Msg.ReadByte();
            }

            // When this flag is 1, nine more bytes follow (int, byte, int) and are read past.
            byte have101 = Msg.ReadByte();  //存在101协议
            if (have101 == 1)
            {
                int groupId = Msg.ReadInt32();
                byte tittipendent = Msg.ReadByte();
                int rows = Msg.ReadInt32();
            }

            p.sp = Msg.ReadByte();

            int _tips_ver = Msg.ReadInt32();
            int _tips_count = Msg.ReadByte();
            List<InputInfo> _tipsin = new List<InputInfo>();
            // Each entry takes 13 bytes: 2 + 1 + 1 + 4 + 4 + 1.
            for (int i = 0; i < _tips_count; i++)
            {
                InputInfo _info = new InputInfo();
                _info.money = Msg.ReadInt16();
                _info.level = Msg.ReadByte();
                _info.givetype = Msg.ReadByte();
                _info.givevalue = Msg.ReadInt32();
                _info.coin = Msg.ReadInt32();
                _info.descindex = Msg.ReadByte();

                _tipsin.Add(_info);
            }

            // The token becomes four bytes through GameZXMath.Int32ToBytes; bytes 0, 1 and 3 are
            // inverted, byte 2 is kept, and BitConverter reads the result back. Example: 01 02 03
            // 04 becomes FE FD 03 FB. The changed token goes to MessageManage here and into
            // MyGameInfo through OnLogin, and SendMsg_2_1 sends it.
            byte[] bytes = new byte[4];
            GameZXMath.Int32ToBytes(p.Token, bytes);
            bytes[0] = (byte)~bytes[0];
            bytes[1] = (byte)~bytes[1];
            bytes[3] = (byte)~bytes[3];
            p.Token = BitConverter.ToInt32(bytes, 0);

            MessageManage.SetMessageToken(p.Token);
            MessageManage.SetMessageUid(p.Uid);
        }
        else if (ret == 7 || ret == 100)
        {
            des = Msg.ReadString(Encoding.UTF8);
        }

        Debug.Log("ret=" + ret + " gameid=" + p.Gameid + " uid=" + p.Uid + " gameport=" + GamePort + " nick=" + p.Nick + " des=" + des);

        OnLogin(ret, p, des);
    }

    void DecodeMsg_1_2(MessageDate Msg)
    {
        // The byte at MessageValue[2] is read directly as the wait in seconds, from 0 to 255.
        // Example: 30 schedules the relogin in 30 s.
        int waitTime = Msg.MessageValue[2];
        // This answers the 1-1 and ends ConnectLogin's wait without going on to the game server.
        // The socket is closed before the delayed relogin is scheduled, and state 100 lets the
        // delayed Login_server_sp go ahead.
        isReceive_1_1 = true;
        ret_1_1 = 0;
        m_LoginState = 100;
        CloseSocket();
        Start_SendReLogin(waitTime);
        Debug.Log(" rev 1-2 cmd waitTime=" + waitTime + "  ==" + Time.time);
    }

    /// <summary>
    /// Reply to 2-1. Setting isReceive_2_1 ends ConnectGame's wait.
    /// </summary>
    void DecodeMsg_2_1(MessageDate Msg)
    {
        UILoading.Hide();
        isReceive_2_1 = true;
        Player p = Desk.Me;

        byte ret = Msg.ReadByte();
        Debug.Log("DecodeMsg_2_1:ret=" + ret);
        if (ret == 1)
        {
            p.Token = Msg.ReadInt32();
            string nick = Msg.ReadUTf8String(32);
            p.m_Uid = Msg.ReadInt32();
            p.HeadId = Msg.ReadInt32();
            p.Sex = Msg.ReadByte();
            p.m_Coin0 = Msg.ReadInt64();
            p.m_Coin1 = Msg.ReadInt64();
            p.m_Coin2 = Msg.ReadInt64();
            p.m_Coin3 = Msg.ReadInt64();
            p.m_Coin4 = Msg.ReadInt64();
            p.m_Coin5 = Msg.ReadInt64();
            p.m_Coin6 = Msg.ReadInt64();
            p.FangCard = Msg.ReadInt64();
            MyGameInfo.agentId = Msg.ReadInt64();
            p.Ip = Msg.ReadInt32();
            p.WinNum = Msg.ReadInt64();
            p.LoseNum = Msg.ReadInt64();
            long yesterdayChips = Msg.ReadInt64();
            long paymentTotalMoney = Msg.ReadInt64();

            p.GameWinNum = Msg.ReadInt32();
            p.GameLoseNum = Msg.ReadInt32();
            int Title = Msg.ReadInt32();
            p.chatLevel = Msg.ReadInt32();
            p.playerType = Msg.ReadInt32();
            p.Siteid = Msg.ReadByte();	//进牌桌时,表明当前所在座位
            p.Deskid = Msg.ReadInt32();
            // Desk id 0 means the player is not at a table, so the seat becomes 255, the no-seat
            // marker.
            if (p.Deskid == 0)
            {
                p.Siteid = 255;
            }
            p.RoomIndex = Msg.ReadInt32();
            // IsFull is true when this byte is 0.
            p.IsFull = Msg.ReadByte() == 0;
            byte playType = Msg.ReadByte();
            string str = Msg.ReadUTf8String(19);

            p.RegisterTime = Msg.ReadInt32();
            p.LoginCity = Msg.ReadUTf8String(36).TrimEnd((char)0);

            p.Enable = false;

            Debug.Log(string.Format("<color=#00FFFF>DecodeMsg_2_1:Deskid = {0},RoomIndex = {1},FangCard = {2},AgendId={3}</color>", p.Deskid,
                p.RoomIndex, p.FangCard, MyGameInfo.agentId));

            print("<color=#00FFFF>DecodeMsg_2_1 RegisterTime:" + p.RegisterTime + " chatLevel:" + p.chatLevel + " LoginCity:" + p.LoginCity + "</color>");
            SendMyLocation();
            // A nonzero desk id means the player is still at a table: room info, seat and desk
            // state are restored, marked as a reconnection, and the game view shows.
            if (p.Deskid > 0)
            {
                Room.currRoomInfo.roomPlayType = playType;
                Room.currRoomInfo.roomIndex = p.RoomIndex;
                p.IsReConnect = true;
                Desk.Players[0].IsReConnect = true;
                Desk.Players[0].Siteid = Desk.Me.Siteid;
                Desk.Players[0].PlayerIndex = 0;
                Desk.DeskState = DeskState.D_STATE_GAMEIN;
                UIGlobal.ShowGame();
            }
        }
        // OnLoginGame runs for every result, success or not.
        OnLoginGame(ret, p);

        Debug.Log("DecodeMsg_2_1 : deskid=" + p.Deskid);
    }

    /// <summary>
    /// mylocation is split as longitude|latitude|city. If splitting or parsing fails, the value is
    /// cleared, so the next login does not try it again.
    /// </summary>
    void SendMyLocation()
    {
        if (!string.IsNullOrEmpty(Desk.Me.mylocation))
        {
            try
            {
                string[] locs = Desk.Me.mylocation.Split('|');
                double longitude = double.Parse(locs[0]);
                double latitude = double.Parse(locs[1]);
                string city = locs[2];
                SendMsg_2_118(longitude, latitude, city);
            }
            catch (Exception e)
            {
                Desk.Me.mylocation = string.Empty;
            }
        }
    }

    /// <summary>
    /// Reply to 2-11. isLook is cleared first and set again only for operation 3. Operations 1 and
    /// 3 carry room data, and 2 clears the local seat and shows the hall. A result other than 1
    /// clears the desk id and shows the error text.
    /// </summary>
    void DecodeMsg_2_11(MessageDate Msg)
    {
        int ret = Msg.ReadByte();
        print("DecodeMsg_2_11 ret:" + ret);
        byte optType = 0;
        GameRun.Self.isLook = false;
        if (ret == 1)
        {
            optType = Msg.ReadByte();
            print("DecodeMsg_2_11 opt:" + optType);
            if (optType == 1 || optType == 3)
            {
                Room.currRoomInfo.roomIndex = Msg.ReadInt32();
                Room.currRoomInfo.matchType = Msg.ReadByte();
                Room.currRoomInfo.bsIndex = Msg.ReadInt32();
                Room.currRoomInfo.matchId = Msg.ReadInt32();
                Room.currRoomInfo.coinType = Msg.ReadByte();

                Room.currRoomInfo.roomPlayType = Msg.ReadByte();
                Room.currRoomInfo.diJin = Msg.ReadInt32();

                byte isMatch = Msg.ReadByte();  // 是否是赛事
                byte createflag = Msg.ReadByte();  // 是否创建好友房
                int pwd = Msg.ReadInt32();
                print("DecodeMsg_2_11 roomIndex:" + Room.currRoomInfo.roomIndex + " matchType:" + Room.currRoomInfo.matchType + " bsIndex:" + Room.currRoomInfo.bsIndex
                    + " matchId:" + Room.currRoomInfo.matchId + " coinType:" + Room.currRoomInfo.coinType + " roomPlayType:" + Room.currRoomInfo.roomPlayType
                    + " diJin:" + Room.currRoomInfo.diJin + " isMatch:" + isMatch + " flag:" + createflag + " pwd:" + pwd);
                if (optType == 3)
                {
                    GameRun.Self.isLook = true;
                }
            }
            else if (optType == 2)
            {
                //清楚玩家数据
                Desk.Players[0] = new Player();
                Desk.Players[0].PlayerIndex = 0;
                Desk.Me.playState.playState = UserState.U_STATE_NO;
                Desk.Me.PlayerIndex = 255;
                Desk.Me.Siteid = 255;
                //清除观察相关数据
                GameRun.Self.curSelectedLookDeskId = int.MaxValue;
                UIGlobal.ShowHall();
            }
        }
        else
        {
            Desk.Me.Deskid = 0;
            UIMsgBox.ShowMsgBox("[7D2F00FF]" + ErrorCode.GetErrorCode(ret) + "[-]", null);
        }
    }

    /// <summary>
    /// The server reports that the account logged in elsewhere. CheckDisconnect is cleared before
    /// the close so Timer_Onsecond does not reconnect; IsKick stays set until SendKeepLive stops.
    /// </summary>
    void DecodeMsg_2_2(MessageDate Msg)
    {
        IsKick = true;
        CheckDisconnect = false;
        CloseSocket();
        GameBridge.Instance.CancelAuthorize();
        GameSDK.ClearVisitorAccount();
        UIMsgBox.ShowMsgBox("[7D2F00FF]您的账号在其他地方登录，请注意您的账号安全[-]", () =>
        {
            Application.Quit();
        });
    }

    /// <summary>
    /// Reply to entering a table; result 0 means success. The player always enters as a watcher
    /// (isLook, U_STATE_SIDE) and sits down through 2-107.
    /// </summary>
    void DecodeMsg_2_106(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        Debug.Log("<color=#00FFFF>DecodeMsg_2_106 进入房间 ret : " + ret + "</color>");

        if (ret == 0)
        {
            byte siteId = Msg.ReadByte();
            byte playType = Msg.ReadByte();
            int base_rate = Msg.ReadInt32();
            byte isOwner = Msg.ReadByte();

            // This value is replaced below by comparing the owner uid with the player's own uid,
            // and that comparison decides.
            Desk.Me.isOwner = isOwner == 1;

            Room.currRoomInfo.roomIndex = Msg.ReadInt32();
            Desk.TableKey = Msg.ReadUTf8String(6);
            Desk.PayType = Msg.ReadByte();
            GameRun.Self.totalJushu = Msg.ReadInt32();
            byte canSitDown = Msg.ReadByte();
            byte rateType = Msg.ReadByte(); // 底注类型
            int ownerUid = Msg.ReadInt32();
            string ownerName = Msg.ReadUTf8String(36).TrimEnd('\0');
            GameModel.Self.ownerUid = ownerUid;
            GameModel.Self.ownerName = ownerName;
            //创建者是否是自己
            if (Desk.Me.Uid == ownerUid)
            {
                Desk.Me.isOwner = true;
            }
            else
            {
                Desk.Me.isOwner = false;
            }

            Debug.Log("      <color=#00FFFF>siteId:" + siteId + " playtype:" + playType + " dijin:" + base_rate + " isOwner:" + isOwner +
                        " roomIndex:" + Room.currRoomInfo.roomIndex + " TableKey:" + Desk.TableKey + " PayType:" + Desk.PayType +
                        " TotalJuShu:" + GameRun.Self.totalJushu + " canSitDown:" + canSitDown + " rateType:" + rateType + " </color>");

            GameRun.Self.isLook = true;
            Desk.Me.Siteid = siteId;
            Desk.Me.playState.playState = UserState.U_STATE_SIDE;
            Room.currRoomInfo.roomPlayType = playType;
            Desk.Playtype = playType;
            // 明牌抢庄 deals four cards face up before the grab.
            UIGlobal.openNumWhileSendPoker = playType == 3 ? 4 : 0;
            Desk.BaseRate = base_rate;

            UITopInfo.Self.SetDeskId(Desk.TableKey);
            UITopInfo.Self.SetTurn(0);
            UITopInfo.Self.SetPlayType(playType);
            UITopInfo.Self.SetDijin(base_rate.ToString());

            UIStart.Self.ShowBtnShare();
            UIStart.Self.SetBtnStartClickable(false);

            if (Desk.Me.isOwner)
            {
                UIGameTips.Self.ShowCenterTip(15);
            }
            else
            {
                UIGameTips.Self.ShowCenterTip(11);
            }

            UIChat2.Self.ShowChatBtn(false);
            UIPatternTip.Self.SetRate(rateType);
            Desk.CoinRate = rateType;

            UIGlobal.HideHall();
            UIGlobal.ShowGame();            

            // canSitDown 0 shows the seats through ShowSeat(100).
            if (canSitDown == 0)
            {
                UIUserInfo.Self.ShowSeat(100);
            }
            UIMenu.Self.SetLeaveClickable(true);
            if (Desk.Me.isOwner)
            {
                UIStart.Self.ShowBtnStart();
                UIUserInfo.Self.SetBtnSeatPosition(false);
                UIMenu.Self.SetDismissClickable(true);

                // For play type 2 the owner is seated at once with 2-107 and cannot leave.
                if (playType == 2)
                {
                    UIMenu.Self.SetLeaveClickable(false);
                    UIUserInfo.Self.HideSeat(100);
                    SendMsg_2_107();
                }
            }
            else
            {
                UIUserInfo.Self.SetBtnSeatPosition(true);
                UIMenu.Self.SetDismissClickable(false);
            }

            if (Desk.DeskState > DeskState.D_STATE_GAMEIN)
            {
                //游戏已经开始
                UIGameTips.Self.ShowCenterTip(11);
                UIGameTips.Self.ShowNotInGameTips();
            }
        }
        else
        {
            // Errors go to the join dialog when it is open. Otherwise a message box shows
            // ErrorCode's text, or the numeric code if there is no text.
            if (UIJoinDesk.Self.gameObject.activeSelf)
            {
                UIJoinDesk.Self.ShowJoinError(ret);
            }
            else
            {
                string msg = ErrorCode.GetErrorCode(ret);
                if (Utility.IsNullOrEmpty(msg) || msg.Equals(string.Empty))
                {
                    UIMsgBox.ShowMsgBox("[7D2F00FF]坐下失败,错误码:" + ret + "[-]", null);
                }
                else
                {
                    UIMsgBox.ShowMsgBox("[7D2F00FF]" + msg + "[-]", null);
                }
            }
        }
    }

    /// <summary>
    /// Reply to the sit request. On 0 the player becomes Players[0] with index 0 and state
    /// U_STATE_IN_DESK, joins voice for the table key, and sends 4-1 unless a round is running.
    /// Each known error code has its own message, and 139 opens the shop after the box.
    /// </summary>
    void DecodeMsg_2_107(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        byte siteId = Msg.ReadByte();
        Debug.Log("<color=#00FFFF>DecodeMsg_2_107 牌桌坐下 ret:" + ret + " siteId:" + siteId + "</color>");

        UITip.Self.Hide();
        if (ret == 0)
        {
            GameRun.Self.isLook = false;
            SoundHelper.Self.PlayOneShot("sit", SoundType.deskSound, 0);// 坐下音效
            Desk.Me.Siteid = siteId;
            Desk.Players[0] = Desk.Me;
            Desk.Me.PlayerIndex = 0;
            Desk.Me.playState.playState = UserState.U_STATE_IN_DESK;
            UIUserInfo.Self.HideSeat(100);
            UIVoice.Instance.Enter(Desk.TableKey);
            ///牌桌中的文字聊天 按钮显示
            UIChat2.Self.ShowChatBtn(true);

            // Running here means past D_STATE_GAMEIN but not D_STATE_GAMEOVER.
            if (Desk.DeskState > DeskState.D_STATE_GAMEIN && Desk.DeskState != DeskState.D_STATE_GAMEOVER)
            {
                //游戏已经开始
                UIGameTips.Self.ShowCenterTip(13);
                UIGameTips.Self.ShowNotInGameTips();
            }
            else
            {
                GameMsg.Self.SendMsg_4_1();
                UIGameTips.Self.HideNotInGameTips();
            }
        }
        else if (ret == 40)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]此座位已有玩家，请重新选择。[-]", null);
        }
        else if (ret == 41)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]您已在牌桌上。[-]", null);
        }
        else if (ret == 61)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]错误的座位号。[-]", null);
        }
        else if (ret == 67)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]该牌桌不存在。[-]", null);
        }
        else if (ret == 138)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]IP相似或地理位置太近的玩家无法进入同一个牌桌。[-]", null);
        }
        else if (ret == 139)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]您的钻石不足，请前往充值。[-]", () =>
            {
                UIShop.Self.Show();
            });
        }
        else
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]坐下失败,错误码:" + ret + "[-]", null);
        }
    }

    void DecodeMsg_2_108(MessageDate Msg)
    {

        byte ret = Msg.ReadByte();
        Debug.Log("<color=#00FFFF>DecodeMsg_2_108 离桌 ret : " + ret + "</color>");

        // On success the desk players are updated with every flag false, then 2-11 asks to close
        // the room for the current room index.
        if (ret == 0)
        {
            bool[] updateInfo = new bool[Desk.maxPlayerCount];
            Desk.Update_deskPlayer(updateInfo);
            SendMsg_2_11((byte)CMD_ROOM_LEAVE_METHOD.APPLY_CLOSE_ROOM, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
        }
    }
    /// <summary>
    /// 请求房卡
    /// </summary>
    void DecodeMsg_2_109(MessageDate Msg)
    {
        // Stores the new FangCard count and refreshes the hall, reloading its data only if it is
        // showing.
        Int64 fangka = Msg.ReadInt64();
        print("<color=#00FFFF>DecodeMsg_2_109 请求房卡(钻石) fangka:" + fangka + "</color>");

        Desk.Me.FangCard = fangka;

        UIHall.Self.UpdateYuanBao();
        if (UIHall.Self.gameObject.activeSelf)
        {
            UIHall.Self.LoadInitData(false);
        }
    }
    /// <summary>
    /// 上分
    /// </summary>
    void DecodeMsg_2_110(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();

        Debug.Log("DecodeMsg_2_110 ret : " + ret);
    }
    /// <summary>
    /// 下分
    /// </summary>
    void DecodeMsg_2_111(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        Debug.Log("DecodeMsg_2_111 ret : " + ret);
    }
    /// <summary>
    /// 结算用户评级(新版客户端取消)
    /// </summary>
    void DecodeMsg_2_112(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        Debug.Log("DecodeMsg_2_112 ret : " + ret);
    }
    /// <summary>
    /// 上分测试(废弃)
    /// </summary>
    void DecodeMsg_2_113(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        Debug.Log("DecodeMsg_2_113 ret : " + ret);
    }
    /// <summary>
    /// 同IP检测
    /// </summary>
    void DecodeMsg_2_114(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        // The records are only read past to keep the cursor aligned; each takes 37 bytes: 4 + 1 +
        // 32.
        if (ret == 0)
        {
            byte flag61 = Msg.ReadByte();    // -61标记，1-有-61的坐位
            byte flaghint = Msg.ReadByte();  // 坐下提示信息，0-有提示信息
            byte showover17 = Msg.ReadByte();    // 同IP是否显示17以下的玩家
            byte sum = Msg.ReadByte();   // 个数

            for (int i = 0; i < sum; i++)
            {
                int vuid = Msg.ReadInt32();
                byte siteid = Msg.ReadByte();
                byte playerindex = Desk.GetPlayerIndexBySiteId(siteid);
                string optstr = Msg.ReadUTf8String(32);
            }
        }
        Debug.Log("DecodeMsg_2_114 ret : " + ret);
    }
    void DecodeMsg_2_115(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        int uid = Msg.ReadInt32();
        int index = Msg.ReadInt32();
        Debug.Log("DecodeMsg_2_115 ret : " + ret + " ,uid : " + uid + " ,index : " + index);
    }

    void DecodeMsg_2_116(MessageDate Msg)
    {
        int len = Msg.ReadInt32();
        // Settings are read only when the count is 1, and only InitialValue is kept.
        if (len == 1)
        {
            byte switchtype = Msg.ReadByte();
            byte paytype = Msg.ReadByte();
            byte begintype = Msg.ReadByte();
            byte coincalctype = Msg.ReadByte();
            Desk.InitialValue = Msg.ReadInt64();
            int awardpool = Msg.ReadInt32();
            byte calcclear = Msg.ReadByte();
        }
    }

    void DecodeMsg_2_117(MessageDate Msg)
    {
        byte ret = Msg.ReadByte();
        Debug.Log("DecodeMsg_2_117 ret : " + ret);
    }
    
    /// <summary>
    /// 收到玩家聊天信息
    /// </summary>
    void DecodeMsg_3_10(MessageDate msg)
    {
        // Fields are read in order before any check. The text length is then checked against the
        // buffer size, and a negative or larger length drops the message.
        int type1 = msg.ReadByte();      //chat_msg.chatType(byte):聊天类型
        int type2 = msg.ReadByte();      //chat_msg.type2(byte):聊天类型2
        byte range = msg.ReadByte();      //1-表示对自己发表情，2-表示传播给自己可见一个方向的玩家，3-传播给自己可见4个方向的玩家
        int fromID = msg.ReadInt32();     //chat_msg.fromUID 发送者的id

        int toid = msg.ReadInt32();
        byte itemIndex = msg.ReadByte();      //道具编号
        int uindex = msg.ReadInt32();
        int strlen = msg.ReadInt32();      //聊天信息长
        if (strlen < 0 || strlen > msg.MessageValue.Length)
        {
            return;
        }
        byte siteId = 255;
        byte playerIndex = 255;
        // For text chat the sender's seat is looked up by uid. Chat from a uid that is not at the
        // table (a watcher, a player who has left) has no seat to show on and is dropped.
        if (type1 == 3) //文字
        {
            Player player = Desk.GetPlayerByUid(fromID);
            if (player == null)
            {
                return;
            }
            siteId = player.Siteid;
            playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
        }

        string effstr = msg.ReadUTf8String(strlen);
        print("type1:" + type1 + " type2:" + type2 + " range:" + range + " fromID:" + fromID + " toId:" + toid + " itemIndex:" + itemIndex + " uindex:" + uindex + " strlen:" + strlen
            + " siteId:" + siteId + " playerIndex:" + playerIndex + " chat:" + effstr);
        // type2 2 and 3 show in UIChat2 at the seat, which stays 255 unless type1 is 3. type2 1 is
        // an item from one player to another; the player's own echoes and unknown uids are
        // ignored. type2 5 goes to event_Chat, and other types are not shown.
        if (type2 == 2)
        {
            UIChat2.Self.ChatInfo(3, 2, siteId, itemIndex);
        }
        else if (type2 == 1)
        {
            if (fromID == Desk.Me.Uid)
            {
                return;
            }
            if (Desk.GetPlayerByUid(fromID) == null || Desk.GetPlayerByUid(toid) == null)
            {
                return;
            }
            byte operIndex = Desk.GetPlayerByUid(fromID).PlayerIndex;
            byte beOperIndex = Desk.GetPlayerByUid(toid).PlayerIndex;
            UIUserInfo.Self.UseRoomItem(operIndex, beOperIndex, itemIndex);

        }
        else if (type2 == 3)
        {
            UIChat2.Self.ChatInfo(3, 3, siteId, itemIndex);
        }
        else if (type2 == 5 && event_Chat != null)
        {
            // UIChat's phrases travel as text (MessageChatType.Desk_Player); its DeskChat shows them as a phrase.
            event_Chat(type1, 3, playerIndex, effstr);
        }
    }
    /// <summary>
	/// 返回对应页码的玩家列表信息，并刷新玩家列表
	/// </summary>
	void DecodeMsg_3_3(MessageDate Msg)
    {
        // Fills desk slots from one page of the player list. All fields of a record are read
        // before any bounds check, so a skipped record keeps the cursor aligned. The slot is 0 for
        // the player, the current index for a uid already seated, and otherwise the index for its
        // seat id. Example: a record with the player's uid goes to slot 0 whatever its seat id.
        Player[] p = Desk.Players;

        byte totalNum = Msg.ReadByte();
        byte curPage = Msg.ReadByte();
        byte allNum = Msg.ReadByte();
        byte curNum = Msg.ReadByte();
        print("<color=#00FFFF> DecodeMsg_3_3 刷新玩家 totalpagenum:" + totalNum + " curpage:" + curPage + " allnum:" + allNum + " curnum:" + curNum + "</color>");
        if (curNum > 0)
        {
            int[] slots = new int[Desk.maxPlayerCount];
            bool[] updateInfo = new bool[Desk.maxPlayerCount];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i] = 255;
                updateInfo[i] = false;
            }
            for (int i = 0; i < curNum; i++)
            {
                byte siteId = Msg.ReadByte();
                int uid = Msg.ReadInt32();
                string nick = Msg.ReadUTf8String(32).TrimEnd((char)0);
                int ip = Msg.ReadInt32();
                long fangka = Msg.ReadInt64();
                UserState ustate = (UserState)Msg.ReadByte();
                int registerTime = Msg.ReadInt32();
                int GameWinNum = Msg.ReadInt32();
                int GameLoseNum = Msg.ReadInt32();
                int chatLevel = Msg.ReadInt32();
                string MylocationInfo = Msg.ReadUTf8String(36);
                byte sex = Msg.ReadByte();
                if (siteId >= Desk.maxPlayerCount || i >= slots.Length)
                {
                    continue;
                }
                print("k:" + i + " siteId:" + siteId + " uid:" + uid);
                // byte.MaxValue from IfPlayerSitted is taken to mean the uid is not seated yet, so
                // the seat id chooses the slot instead.
                byte seatIndex = Desk.IfPlayerSitted(uid);
                if (uid == Desk.Me.Uid)
                {
                    slots[i] = 0;
                }
                else if (seatIndex == byte.MaxValue)
                {
                    slots[i] = Desk.GetSiteIndexBySiteId(siteId);
                }
                else
                {
                    slots[i] = seatIndex;
                }
                print("tempIndex" + i + " :" + slots[i]);
                // slots hold ints, so an index from either lookup that falls outside the arrays is
                // caught here before use.
                if (slots[i] < 0 || slots[i] >= p.Length || slots[i] >= updateInfo.Length)
                {
                    continue;
                }
                Debug.Log("     <color=#00FFFF>Siteid:" + siteId + " Uid:" + uid + " nick:" + nick + " ip:" + ip +
                                                    " coin0:" + fangka + " playState:" + ustate + " RegisterTime:" + registerTime +
                                                    " GameWinNum:" + GameWinNum + " GameLoseNum:" + GameLoseNum + " chatLevel:" + chatLevel +
                                                    " LoginCity:" + MylocationInfo.TrimEnd((char)0) + " sex:" + sex + "</color>");
                p[slots[i]].Siteid = siteId;
                p[slots[i]].m_Uid = uid;
                p[slots[i]].Nick = nick;
                p[slots[i]].Ip = ip;
                p[slots[i]].m_Coin0 = fangka;
                p[slots[i]].playState.playState = ustate;
                // Ready players get tip 5 at their slot.
                if (ustate == UserState.U_STATE_READY)
                    UIGameTips.Self.ShowPlayerTips(Convert.ToByte(slots[i]), 5);
                p[slots[i]].GameWinNum = GameWinNum;
                p[slots[i]].GameLoseNum = GameLoseNum;
                p[slots[i]].chatLevel = chatLevel;
                p[slots[i]].LoginCity = MylocationInfo;
                p[slots[i]].RegisterTime = registerTime;
                p[slots[i]].Sex = sex;
                if (p[slots[i]].m_Uid == Desk.Me.m_Uid)
                {
                    Desk.Me.playState = p[slots[i]].playState;
                }
                // Update_deskPlayer refreshes only the slots marked here.
                updateInfo[slots[i]] = true;
            }
            Desk.Update_deskPlayer(updateInfo);
        }
    }
    /// <summary>
    /// 解散牌桌
    /// </summary>
    void DecodeMsg_3_72(MessageDate Msg)
    {
        // Result 0 is a dismiss request, which shows the panel and lights the requester for seated
        // players but not watchers. Result 1 means the owner dismissed the room before the game
        // started, which returns to the hall.
        byte ret = Msg.ReadByte();
        byte playerindex = Desk.GetPlayerIndexBySiteId(Msg.ReadByte());
        string nick = Msg.ReadUTf8String(32).TrimEnd((char)0);
        int leftTime = Msg.ReadInt32();
        Debug.Log("<color=#00FFFF>申请解散 DecodeMsg_3_72 ret:" + ret + " playerindex:" + playerindex + " nick:" + nick + " leftTime:" + leftTime + "</color>");
        if (ret == 0)
        {
            if (!GameRun.Self.isLook)
            {
                UIDismiss.Self.Show();
                UIDismiss.Self.InitLight(nick, leftTime);
                UIDismiss.Self.SetLight(playerindex, true);
            }
        }
        else if (ret == 1)
        {
            Debug.Log("游戏未开始解散成功");
            UIMsgBox.ShowMsgBox("[7D2F00FF]房主已经解散房间，牌局未开始不扣钻石。[-]", () =>
            {
                UIGlobal.ShowHall();
            });
        }
    }
    /// <summary>
    /// 响应解散牌桌
    /// </summary>
    void DecodeMsg_3_73(MessageDate Msg)
    {
        // Result 0: a player refused, so the countdown restarts and the panel hides. 1: one vote,
        // lit for seated players. 2 and 3: the vote passed and the desk ends as D_STATE_GAMEOVER.
        // 4 and 5: automatic dismissals, back to the hall. 6: the room ends after this round and
        // isGameOverDismiss is set.
        byte ret = Msg.ReadByte();
        if (ret == 0)
        {
            byte serverSiteId = Msg.ReadByte();
            int CountDown = Msg.ReadByte();
            UITimeCount.Self.RunClock((byte)CountDown);
            UIDismiss.Self.Hide();
            string nick = Desk.GetPlayerBySiteId(serverSiteId).Nick;
            UIMsgBox.ShowMsgBox("[7D2F00FF]玩家[-] [3B5CAEFF]" + nick + "[-] [7D2F00FF]拒绝解散，游戏继续[-]", null);
            return;
        }
        else if (ret == 1)
        {
            byte siteId = Msg.ReadByte();
            byte playerindex = Desk.GetPlayerIndexBySiteId(siteId);
            if (!GameRun.Self.isLook)
                UIDismiss.Self.SetLight(playerindex, ret == 1);

            Debug.Log("<color=#00FFFF>响应申请解散 DecodeMsg_3_73 ret:" + ret + " serverSiteId:" + siteId + "</color>");
        }
        else if (ret == 2 || ret == 3)
        {
            if (!GameRun.Self.isLook)
            {
                GameRun.Self.HideAllButton();
                UIDismiss.Self.Hide();
                UIStart.Self.ShowBtnShowReport();
                Desk.DeskState = DeskState.D_STATE_GAMEOVER;

                UIMsgBox.ShowMsgBox("[7D2F00FF]申请解散房间提议通过，房间立即解散。[-]", () =>
                {
                });
            }
        }
        else if (ret == 4)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]15分钟内未开始游戏，房间自动解散。[-]", () =>
            {
                UIGlobal.ShowHall();
            });
        }
        else if (ret == 5)
        {
            UIMsgBox.ShowMsgBox("[7D2F00FF]24小时内牌局未结束，房间自动解散。[-]", () =>
            {
                UIGlobal.ShowHall();
            });
        }
        else if (ret == 6)
        {
            UIDismiss.Self.Hide();
            GameModel.Self.isGameOverDismiss = true;
            UIMsgBox.ShowMsgBox("[7D2F00FF]本局结束后，房间自动解散。[-]");
        }
    }
    #endregion
}
