/*
 * Push-to-talk voice chat for a desk, built on the YunvaIM SDK and living on a GameObject with a
 * BtnStartRecord child. Enter subscribes to channel messages and logs in through a coroutine that
 * waits for any pending login, initialises the SDK once and calls YunVaOnLogin; the login
 * callbacks then join the desk channel, and failed logins or channel joins retry after one second.
 * Pressing the button records to a file; releasing it stops, and if the press lasted over a second
 * and ended over the button, the file is sent on ChannelWildcard. Incoming messages are queued,
 * and Update plays them one at a time through HandleMessage; isProcessing and message mark the one
 * in progress until HandleCompleted. Game sound channels 1 and 2 are muted while recording or
 * playing and restored from PlayerPrefs afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.IO;

/* ============================================================
 * 文件名:voice.cs
 * 命名空间:无 
 * 描述:该类是语音系统的管理类，主要用于完成语音系统的大部分功能
 * 创建时间:2014/7/4 16:19:25
   ============================================================*/
public class Voice : MonoBehaviour
{
    #region/*常量*/
    public const int MAX_TIME = 10;
    /// <summary>
    /// 频道ID
    /// </summary>
    public const int DEFAULT_CHANNEL = 0;
    /// <summary>
    /// 应用ID
    /// </summary>
    public const uint YUNVA_APPID = 0; // YOUR_YUNVA_APPID
    const string voiceUidPrefix = "NiuNiu";
    #endregion
    #region/*变量*/

    /// <summary>
    /// True from StartRecordSpeak until StopRecordSpeak; while set, Update only adds to recordTime
    /// and OnPress refuses a second start.
    /// </summary>
    bool isStartVoice = false;
    /// <summary>
    /// Blocks OnPress while a stop request is pending. It is cleared by StopRecordResponse, by
    /// RevertSending five seconds later, by a too-short recording, and by Enter and LoginOut.
    /// </summary>
    bool isStopRecord = false;
    /// <summary>
    /// Set on release when the pointer is still over the button; StopRecordResponse sends only if
    /// it is set, and SendVoice clears it.
    /// </summary>
    bool willSendVoice = false;

    /// <summary>
    /// isProcessing and message mark the queued notification being downloaded or played;
    /// HandleCompleted clears both.
    /// </summary>
    bool isProcessing = false;
    YunvaIM.ImChannelMessageNotify message = null;
    Queue<YunvaIM.ImChannelMessageNotify> messageQueue = new Queue<YunvaIM.ImChannelMessageNotify>();

    /// <summary>
    /// True between the YunVaOnLogin call and OnLoginResult, so a second LoginYunva waits instead
    /// of logging in twice.
    /// </summary>
    bool isWaitLoginYunva = false;

    float recordTime = 0;

    /// <summary>
    /// realtimeSinceStartup of the last accepted press; -1 means none yet, so the first press skips
    /// the one-second cooldown.
    /// </summary>
    float lastSendTime = -1;
    int lastPlayerIdx = -1;

    #endregion
    #region/*属性*/

    /// <summary>
    /// Set in Awake; null until a Voice has woken.
    /// </summary>
    public static Voice Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// True after a successful OnLoginResult; cleared by a failed login or by LogoutYunva.
    /// </summary>
    public bool IsLogin
    {
        get;
        private set;
    }
    /// <summary>
    /// Channel and ChannelWildcard hold the last values passed to LoginChannel; SendVoice sends on
    /// ChannelWildcard.
    /// </summary>
    public string ChannelWildcard
    {
        get;
        private set;
    }
    public int Channel
    {
        get;
        private set;
    }

    /// <summary>
    /// True only after OnLoginChannelResult reports success; OnPress ignores the button until then.
    /// </summary>
    public bool IsLoginChannel
    {
        get;
        private set;
    }
    #endregion
    #region/*公共*/

    public static string ZeroChannel = Math.Abs(0.ToString().GetHashCode()).ToString();

    // 用于测试UID-yunvauid数据
    public static Dictionary<string, string> YunvaUserIds = new Dictionary<string, string>();
    #endregion

    #region Unity函数

    private void Awake()
    {
        // Registers this as Instance, routes the button's press events to OnPress, and sets the
        // folder for recordings and downloads. Listeners of type UIVoice are removed before the
        // network-state and reconnect listeners are added. The button stays hidden until a login
        // or reconnect shows it.
        Voice.Instance = this;
        IsLogin = false;
        IsLoginChannel = false;
        btnStartRecord = transform.Find("BtnStartRecord").gameObject;
        UIEventListener.Get(btnStartRecord).onPress = OnPress;
        Path = Application.persistentDataPath;

        YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.YvLog_setLogLevel(3);

        YunvaIM.EventListenerManager.RemoveAllByType(typeof(UIVoice));
        YunvaIM.EventListenerManager.AddListener(YunvaIM.ProtocolEnum.IM_NET_STATE_NOTIFY, OnNetWorkStateNotify);
        YunvaIM.EventListenerManager.AddListener(YunvaIM.ProtocolEnum.IM_RECONNECTION_NOTIFY, OnReconnectNotify);
        HideBtn();
    }

    /// <summary>
    /// 提供了流畅登陆,快速断线重连的功能
    /// </summary>
    public void Enter(string channel)
    {
        // Clears any stop lock left from a previous desk, and stores the channel that serves as
        // the wildcard for LoginOfflineChannel and as the prefix of downloaded file names.
        isStopRecord = false;
        YunvaChannel = channel;
        Debug.Log("UIVoice channel=" + channel);
        // Removing before adding keeps a single subscription when Enter is called again, so each
        // message is queued once.
        YunvaIM.EventListenerManager.RemoveListener(YunvaIM.ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
        YunvaIM.EventListenerManager.AddListener(YunvaIM.ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
        // The voice service user id is voiceUidPrefix followed by the game uid, so it does not collide with
        // ids from other apps.
        LoginYunva(voiceUidPrefix + Desk.Me.Uid.ToString(), Desk.Me.Nick);

    }
    /// <summary>
    /// 该事件由SDK底层库触发
    /// 当用户网络状态恢复正常 SDK会发送该事件 此时恢复录音按钮的显示
    /// 同时重新登录频道 恢复用户的语音连接
    /// </summary>
    /// <param name="arg"></param>
    private void OnReconnectNotify(object arg)
    {
        YunvaIM.ImReconnectionNotify notify = arg as YunvaIM.ImReconnectionNotify;
        // The button reappears first. Only a non-spectator whose connection was marked lost
        // rejoins the channel, and isConnect is set before LoginOfflineChannel so a repeated
        // notify does not rejoin again.
        ShowBtn();
        if (!GameRun.Self.isLook && !isConnect)
        {
            isConnect = true;
            LoginOfflineChannel();
        }
    }

    /// <summary>
    /// 如果观看的玩家则隐藏语音系统
    /// </summary>
    public void ShowBtn()
    {
        // Spectators (isLook) never see the record button; HideBtn has no such check.
        if (!GameRun.Self.isLook)
        {
            btnStartRecord.SetActive(true);
        }

    }

    public void HideBtn()
    {
        btnStartRecord.SetActive(false);
    }
    /// <summary>
    /// 每局结算界面退出后调用
    /// </summary>
    public void LoginOut()
    {
        // Unsubscribing first stops new messages. StopPlayRecord may put the message being played
        // back at the queue front, and the Clear then drops it. Login and channel flags are kept,
        // so the next Enter only rejoins a channel.
        YunvaIM.EventListenerManager.RemoveListener(YunvaIM.ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
        StopPlayRecord();
        messageQueue.Clear();
        HideBtn();
        isStopRecord = false;
    }
    #endregion

    #region 按下，松开录音按钮

    void OnPress(GameObject go, bool state)
    {
        if ((go == btnStartRecord) && IsLoginChannel && !isStopRecord)
        {
            if (state)
            {
                if (isStartVoice)
                {
                    Debug.Log("UIVoice已经在录音了");
                    return;
                }
                // Uses the realtime clock, which timeScale does not affect, and requires one
                // second since the last accepted press. Example: a press at 10.0 s is accepted,
                // one at 10.6 s is refused, and one at 11.1 s is accepted.
                if ((lastSendTime > 0) && (Time.realtimeSinceStartup - lastSendTime < 1))
                {
                    Debug.Log("UIVoice CD中不允许录音");
                    return;
                }
                lastSendTime = Time.realtimeSinceStartup;
                StartRecordSpeak();
            }
            else
            {
                // A release with no recording in progress, such as after a refused press, is
                // ignored.
                if (!isStartVoice)
                {
                    Debug.Log("UIVoice已经停止录音了");
                    return;
                }
                StopRecordSpeak();
            }
        }
    }
    #endregion

    #region 自动处理消息队列
    void Update()
    {
        // While recording, the held time is counted and incoming messages wait in the queue. One
        // queued message is taken at a time, once the previous one has finished.
        if (isStartVoice)
        {
            recordTime += Time.deltaTime;
            return;
        }
        if (isProcessing)
        {
            return;
        }
        if (messageQueue.Count > 0)
        {
            YunvaIM.ImChannelMessageNotify notify = messageQueue.Dequeue();
            try
            {
                HandleMessage(notify);
            }
            catch (Exception ex)
            {
                // An exception while handling still marks the message complete, so isProcessing
                // does not stay set and the queue keeps draining.
                HandleCompleted();
                Debug.Log("处理消息失败:" + ex);
            }

        }
    }
    #endregion

    #region Yunva登陆
    /// <summary>
    /// 登陆结果处理
    /// </summary>
    public void OnLoginResult(ImThirdLoginResp resp)
    {
        // Clears the pending flag first so a waiting LoginYunvaWithWait coroutine can proceed.
        // Success only marks the login and shows the button; the channel join comes from
        // OnChannelResult or from a later LoginYunva.
        isWaitLoginYunva = false;
        if (resp != null && resp.result == 0)
        {
            isConnect = true;
            IsLogin = true;
            ShowBtn();
        }
        else
        {
            // A null resp means InitYunva failed. Any failure hides the button and retries Relogin
            // after a second, with no limit on attempts.
            string wrongLog = null;
            if (resp != null)
            {
                wrongLog = "result=" + resp.result + ",msg=" + resp.msg + "," + resp.thirdUserId;
            }
            Debug.Log("yunva登录失败:" + IsLogin + "," + wrongLog);
            HideBtn();
            IsLogin = false;
            Invoke("Relogin", 1);
        }
    }

    public void Relogin()
    {
        // Uses the same voice uid form as Enter.
        LoginYunva(voiceUidPrefix + Desk.Me.Uid.ToString(), Desk.Me.Nick);
    }

    public void OnChannelResult(YunvaIM.ImChannelLoginResp resp)
    {
        // The response is not inspected; the desk channel is joined in either case.
        LoginOfflineChannel();
    }

    public void ReloginChannel()
    {
        LoginOfflineChannel();
    }
    /// <summary>
    /// 登陆Yunva;Uid:用户Uid
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="nick"></param>
    public void LoginYunva(string uid, string nick)
    {
        Debug.Log("登陆yunva:" + uid + "," + nick);
        this.StartCoroutine(LoginYunvaWithWait(uid, nick));
    }
    IEnumerator LoginYunvaWithWait(string uid, string nick)
    {
        // Waits one frame at a time while another login is pending.
        while (isWaitLoginYunva)
        {
            yield return null;
        }
        // When already logged in, only the desk channel is joined, so switching desks does not log
        // in again.
        if (IsLogin)
        {
            Debug.Log("||Yunva判断是不是同一个频道");
            LoginOfflineChannel();
        }
        else if (!InitYunva())
        {
            OnLoginResult(null);
        }
        else
        {
            // Marked pending before the SDK call, and OnLoginResult clears it. The user is sent as
            // JSON holding the nickname and uid.
            isWaitLoginYunva = true;
            YYUser user = new YYUser();
            user.nickname = nick;
            user.uid = uid;
            string jsonUser = LitJson.JsonMapper.ToJson(user);
            YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.YunVaOnLogin(jsonUser, "1", new string[] { "0x002" }, 0, OnLoginResult, OnChannelResult);
        }
    }
    public bool InitYunva()
    {
        // Initialises once; later calls return the cached result until LogoutYunva clears it. A
        // YunVa_Init result of 0 counts as success.
        if (yunvaIsInit)
            return true;
        int result = YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.YunVa_Init(DEFAULT_CHANNEL, YUNVA_APPID, Path, false, false);
        yunvaIsInit = result == 0;
        return yunvaIsInit;
    }
    public void LogoutYunva()
    {
        // Only resets local flags, so the next LoginYunva goes through InitYunva and YunVaOnLogin
        // again; no SDK call is made here.
        if (!IsLogin)
            return;
        IsLogin = false;
        IsLoginChannel = false;
        yunvaIsInit = false;
    }
    #endregion

    #region 收到语音消息回调
    void OnChannelMessageNotify(object resp)
    {
        YunvaIM.ImChannelMessageNotify notify = resp as YunvaIM.ImChannelMessageNotify;
        // Every notification is queued for Update to handle in arrival order.
        messageQueue.Enqueue(notify);
        ChatItem ci = new ChatItem();
        ci.Duration = Convert.ToInt32(notify.voiceDuration);
        ci.Type = ChatItem.ChatType_Voice;
        ci.Nick = notify.nickname;
        // The path uses the same channel-plus-hash name that HandleMessage downloads to.
        ci.Path = string.Format("{0}/{1}.amr", Path, YunvaChannel + string.Empty + Math.Abs(notify.messageBody.GetHashCode()));
        ci.Url = notify.messageBody;
        ci.Uid = Convert.ToInt32(notify.userId);
    }
    #endregion

    #region 监听连接监听回调

    //网络连接回调
    void OnNetWorkStateNotify(object arg)
    {
        YunvaIM.ImNetStateNotify notify = arg as YunvaIM.ImNetStateNotify;
        if (notify != null)
        {
            if (notify.netState == YunvaIM.YvNetState.YV_NET_ANORMAL)
            {
                isConnect = false;
                ShowToast("语音服务器已断开,正在重连,请稍候");
            }
        }
        HideBtn();
    }
    #endregion

    #region 消息处理

    public void HandleMessage(YunvaIM.ImChannelMessageNotify notify)
    {
        // message and isProcessing are set first, so Update waits and StopPlayRecord can requeue
        // this message if a recording starts.
        message = notify;
        isProcessing = true;
        if (notify != null)
        {

            // ext1 is parsed as a game uid and matched against m_Uid below; a non-numeric ext1
            // throws here, and Update's catch turns that into HandleCompleted.
            int uid = Convert.ToInt32(notify.ext1);//Uid 是Guid[是1001开始的]
            byte index = 255;
            Debug.LogError("HandleMessage:uid=" + uid + " ,notify.ext1 =" + notify.ext1);
           
            // Any other message type is completed at once without playing.
            if (notify.messageType == 1)//1:语音消息
            {
                // The file name is the channel followed by the absolute hash of the message URL,
                // matching the path built in OnChannelMessageNotify.
                string fileName = YunvaChannel + string.Empty + Math.Abs(notify.messageBody.GetHashCode());
                string filePath = string.Format("{0}/{1}.amr", Path, fileName);

                // voiceDuration is divided by 1000 here: "3500" gives 3.
                int duration = Convert.ToInt32(notify.voiceDuration) / 1000;


                // 255 stays as the not-found mark when no enabled player in the first
                // Desk.maxPlayerCount seats has this uid; the message is then completed without a
                // download.
                index = 255;
                for (byte i = 0; i < Desk.maxPlayerCount; ++i)
                {
                    if (Desk.Players[i] != null)
                    {
                        if (Desk.Players[i].m_Uid == uid &&
                        Desk.Players[i].Enable == true)
                        {
                            index = i;
                            break;
                        }
                    }
                }
                Debug.LogError("HandleMessage:uid=" + uid + ",index=" + index);
                if (index != 255)
                {
                    // Download and play are chained through callbacks. A successful download mutes
                    // channels 1 and 2 and starts playback, whose end calls OnPlayRecord; a failed
                    // download completes the message so the queue moves on.
                    YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.DownLoadFileRequest(notify.messageBody, filePath, fileName,
                        new Action<YunvaIM.ImDownLoadFileResp>(dResp =>
                        {
                            if (dResp.result == 0)
                            {
                                MessageLogic.OnGameSoundSet(1, true, 0);
                                MessageLogic.OnGameSoundSet(2, true, 0);
                                YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.RecordStartPlayRequest(filePath, notify.messageBody, filePath, OnPlayRecord);
                            }
                            else
                            {
                                HandleCompleted();
                            }
                        })
                     );
                }
                else
                {
                    HandleCompleted();
                }
            }
            else
            {
                HandleCompleted();
            }
            Debug.Log("接收到频道消息:" + notify.messageType + "," + notify.attach + "," + notify.channel + ",notify.ext1=" + notify.ext1 +
                "notify.ext2=" + notify.ext2 + "," + notify.messageBody + "," +
                notify.nickname + "," + notify.shield + "," + notify.userId + ","
                + notify.voiceDuration + "," + notify.wildcard);

        }
        else
        {
            HandleCompleted();
        }

    }

    private void OnPlayRecord(YunvaIM.ImRecordFinishPlayResp resp)
    {
        Debug.Log("========voice finish play callback：result=" + resp.result + ",ext=" + resp.ext + ",describute=" + resp.describe);
        // Completes the message and restores sound. Channel 2 gets NIUNIU_BGMUSIC when
        // IsBackSoundOpen is 1, and channel 1 gets NIUNIU_SOUNDEFFECT when IsOptSoundOpen is 1;
        // otherwise each is set to 0.
        HandleCompleted();
        MessageLogic.OnGameSoundSet(2, true, PlayerPrefs.GetInt("IsBackSoundOpen") == 1 ? PlayerPrefs.GetFloat("NIUNIU_BGMUSIC") : 0);
        MessageLogic.OnGameSoundSet(1, true, PlayerPrefs.GetInt("IsOptSoundOpen") == 1 ? PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT") : 0);
    }
    #endregion

    #region 登陆语音聊天频道
    public void LoginOfflineChannel()
    {
        LoginChannel(DEFAULT_CHANNEL, YunvaChannel);//每个桌子ID不一样 房间ID也不一样
    }
    /// <summary>
    /// 通过通配符 通过频道登录
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="wildCard"></param>
    public void LoginChannel(int channel, string wildCard)
    {
        // Stored before the request, so SendVoice uses this wildcard even while the join is still
        // pending.
        Channel = channel;
        ChannelWildcard = wildCard;
        YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.LoginChannel(channel, wildCard, OnLoginChannelResult);//登录语音系统
    }

    /// <summary>
    /// 登陆语音聊天频道结果反馈
    /// </summary>
    public void OnLoginChannelResult(YunvaIM.ImChannelMotifyResp resp)
    {
        // A failure keeps the button hidden and retries every second through ReloginChannel until
        // a join succeeds.
        if (resp.result == 0)
        {
            IsLoginChannel = true;
            ShowBtn();
        }
        else
        {
            HideBtn();
            IsLoginChannel = false;
            Invoke("ReloginChannel", 1);
        }
    }
    #endregion

    #region 录音与发送
    /// <summary>
    /// Enter sets YunvaChannel. Path is persistentDataPath from Awake and holds both recordings and
    /// downloads. isConnect turns false on a network drop, so OnReconnectNotify knows to rejoin.
    /// </summary>
    private string YunvaChannel;
    private string Path;
    private bool yunvaIsInit = false;
    private bool isConnect = false;
    public void StartRecordSpeak()
    {
        recordTime = 0;
        isStartVoice = true;
        // Each recording gets its own file named by DateTime.Now.ToFileTime(), a count of
        // 100-nanosecond intervals, so names differ between presses. Both sound channels are then
        // muted, and StopPlayRecord interrupts any playing message and puts it back at the queue
        // front.
        string path = string.Format("{0}/{1}.amr", Path, DateTime.Now.ToFileTime());
        YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.RecordStartRequest(path, 0, String.Empty);
        MessageLogic.OnGameSoundSet(1, true, 0);
        MessageLogic.OnGameSoundSet(2, true, 0);
        StopPlayRecord();
    }

    public void StopRecordSpeak()
    {
        willSendVoice = UICamera.hoveredObject == btnStartRecord;//鼠标悬停位置停留在录音系统的按钮上则发送录音
        isStartVoice = false;
        MessageLogic.OnGameSoundSet(2, true, PlayerPrefs.GetInt("IsBackSoundOpen") == 1 ? PlayerPrefs.GetFloat("NIUNIU_BGMUSIC") : 0);
        MessageLogic.OnGameSoundSet(1, true, PlayerPrefs.GetInt("IsOptSoundOpen") == 1 ? PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT") : 0);
        // Cancels an earlier RevertSending, so its timer cannot clear the lock set below for this
        // recording.
        CancelInvoke("RevertSending");
        // recordTime counts the held time in Update; it is reset here and in StartRecordSpeak.
        if (recordTime > 1)//大于1秒的录音才能发送出去
        {
            // Blocks new presses until StopRecordResponse arrives, or until five seconds pass and
            // RevertSending lifts the lock. Example: a 0.8 s hold shows the too-short toast and
            // sends nothing.
            isStopRecord = true;
            Invoke("RevertSending", 5);
            YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.RecordStopRequest(StopRecordResponse, null, null);
        }
        else
        {
            isStopRecord = false;
            ShowToast("录音时间太短");
        }
        recordTime = 0;
    }

    private void StopRecordResponse(YunvaIM.ImRecordStopResp data)
    {
        // The response lifts the lock early and cancels the timeout. The voice is sent only when
        // the SDK returned a file and the release happened over the button.
        CancelInvoke("RevertSending");
        isStopRecord = false;
        if (!string.IsNullOrEmpty(data.strfilepath) && willSendVoice)
        {
            SendVoice(data.strfilepath, int.Parse(data.time.ToString()));
        }
    }

    public void SendVoice(string path, int time)
    {
        // Cleared first, so a later stop response cannot send again without a new release over the
        // button. This is the second length check, now on the SDK-reported time: at 1000 or more
        // the file goes out on ChannelWildcard, with the local player's uid among the arguments.
        willSendVoice = false;
        if (time >= 1000)
        {
            YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.SendChannelVoiceMessage(
                path,
                time,
                ChannelWildcard,
                path,
                OnSendChannelVoiceMessage,
                Desk.Me.Uid.ToString(),
                path);
        }
        else
        {
            ShowToast("录音时间太短");
        }
    }

    private void RevertSending()
    {
        isStopRecord = false;
    }
    #endregion


    #region 发送语音结果反馈
    private void OnSendChannelVoiceMessage(YunvaIM.ImChannelSendMsgResp resp)
    {
        // The send sound plays only on success; failures are silent.
        if (resp.result == 0)
            SoundHelper.Self.PlaySound("sendVol", SoundType.uiSound);
    }
    #endregion

    #region 停止播放录音
    public void StopPlayRecord()
    {
        // Does nothing unless logged in and a message is in progress.
        if (!IsLogin)
            return;
        if (isProcessing)
        {
            if (message != null)
            {
                //插队
                YunvaIM.ImChannelMessageNotify[] arr = messageQueue.ToArray();
                messageQueue.Clear();
                messageQueue.Enqueue(message);
                if (arr != null)
                    for (int i = 0; i < arr.Length; i++)
                    {
                        YunvaIM.ImChannelMessageNotify m = arr[i];
                        if (!messageQueue.Contains(m))
                            messageQueue.Enqueue(m);
                        else
                            Debug.Log("messageQueue中已经有该条消息了:" + m.ext1 + "," + m.ext2);
                    }
            }
            YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.RecordStopPlayRequest();
            HandleCompleted();
        }
    }
    #endregion

    #region 消息完成反馈
    void HandleCompleted()
    {
        // Clearing both lets Update take the next queued message on a later frame.
        message = null;
        isProcessing = false;
    }

    /// <summary>
    /// 显示土司
    /// </summary>
    /// <param name="text"></param>
    void ShowToast(string text)
    {
    }
    #endregion

    #region 测试部分代码

    bool toggleTest = false;
    bool testPressed = false;

    /// <summary>
    /// ContextMenu puts these methods on the component's menu in the Unity inspector.
    /// </summary>
    [ContextMenu("toggle语音")]
    public void TestToggleVoice()
    {
        testPressed = !testPressed;
    }

    [ContextMenu("toggle测试")]
    public void TestToggleTest()
    {
        // Forces IsLoginChannel, so the button works without a real channel join.
        IsLoginChannel = true;
        toggleTest = !toggleTest;
        SoundHelper.Self.PlaySound("sent_message", SoundType.effectSound);
    }

    [ContextMenu("播放语音测试")]
    public void TestPlayVoice()
    {
        Player p = Desk.Players[0];
        p.Siteid = 0;
        p.m_Uid = 0;

        // Needs at least four non-null seats; seat i gets site id i and uid i.
        for (int i = 0; i < 4; ++i)
        {
            Desk.Players[i].Siteid = (byte)(i);
            Desk.Players[i].m_Uid = i;
        }
    }

    #endregion

    #region private
    GameObject btnStartRecord;
    #endregion
    #region 自定义语音聊天数据类
    /// <summary>
    /// Plain data for one chat entry. Type holds one of the ChatType constants, and for voice, Path
    /// and Url give the local file and the message URL.
    /// </summary>
    public class ChatItem
    {
        /// <summary>
        /// 文字聊天
        /// </summary>
        public const int ChatType_Text = 1;
        public const int ChatType_Voice = 2;
        public const int ChatType_Expression = 3;
        /// <summary>
        /// 文字转语音聊天
        /// </summary>
        public const int ChatType_SpeachText = 4;

        public string Nick;
        public string Text;
        public int Type;
        public int Duration;
        public string Path;
        public string Url;
        public int Uid;

        public override string ToString()
        {
            return string.Format("Duration: {0}, Nick: {1}, Path: {2}, Text: {3}, Type: {4}, Uid: {5}, Url: {6}", Duration, Nick, Path, Text, Type, Uid, Url);
        }
    }
    #endregion
}
