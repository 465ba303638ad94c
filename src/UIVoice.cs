/*
 * Push-to-talk voice chat for a game table, built on the YunvaIM SDK. Enter signs the local player
 * in with a prefixed uid, then joins a channel named by the channel string. Login and channel
 * failures retry after one second, and a channel login with no callback within 15 seconds forces a
 * fresh init and login. Pressing the record button starts recording, a mic animation and a
 * MAX_TIME countdown; releasing or timing out stops it, and the clip is sent only if the finger
 * stayed on the button. Incoming channel messages are queued and handled one at a time in Update:
 * each is downloaded, played with game sound muted, then released by HandleCompleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using YunvaIM;
using System.IO;
using LitJson;
using System;

public class UIVoice : MonoBehaviour
{
    /// <summary>
    /// Channel string; it is the wildcard for LoginOfflineChannel and the prefix of local .amr file
    /// names (channel followed by uid).
    /// </summary>
    string YunvaChannel;
    public bool IsLogin { get; private set; }
    public string ChannelWildcard { get; private set; }
    public int Channel { get; private set; }
    public bool IsLoginChannel { get; private set; }
    /// <summary>
    /// Seconds a recording may last before CreateCountDown stops it on its own.
    /// </summary>
    public const int MAX_TIME = 10;
    public const int DEFAULT_CHANNEL = 0;
    public const uint YUNVA_APPID = 1000805;
    string Path;

    /// <summary>
    /// One speaking indicator per seat, indexed by seat number and filled from the children
    /// "Voice0", "Voice1" and so on in Awake.
    /// </summary>
    GameObject[] playerVoices = new GameObject[Desk.maxPlayerCount];
    /// <summary>
    /// Sized by MaxMicAnimate, which is a compile-time constant, so declaring it below is fine;
    /// Awake fills this array in reverse order.
    /// </summary>
    GameObject[] voiceAnimateObjects = new GameObject[MaxMicAnimate];
    const int MaxMicAnimate = 9;
    bool isStartVoice = false;
    bool isStopRecord = false;		// 停止录音后 有个延迟

    GameObject voiceAnimateGo;
    UISprite voiceIconMicSprite;
    UISprite voiceIconCancelSprite;
    UISprite tipsSprite;
    UIBasicSprite timeCountdownSprite;
    UILabel tipsLabel;
    GameObject voiceMicsGo;
    GameObject recordGo;
    GameObject voicebtnRoot;
    IEnumerator voiceAnimation;
    IEnumerator countDownEnumerator;
    IEnumerator playerVoiceAnimation;
    bool yunvaIsInit = false;
    bool isConnect = false;
    /// <summary>
    /// Notifications queued by OnChannelMessageNotify; Update takes at most one per frame, and only
    /// when nothing is being handled.
    /// </summary>
    Queue<ImChannelMessageNotify> messageQueue = new Queue<ImChannelMessageNotify>();
    /// <summary>
    /// Set by Pause while the player's own sent clip plays back; it stops Update from starting
    /// queued messages.
    /// </summary>
    bool isPause = false;
    /// <summary>
    /// True from HandleMessage until HandleCompleted; while true, Update starts no other message.
    /// </summary>
    bool isProcessing = false;
    /// <summary>
    /// Message now being handled; the download callback compares against it, and StopPlayRecord
    /// puts it back at the head of the queue.
    /// </summary>
    ImChannelMessageNotify message;
    Vector3 curPos = new Vector3();
    /// <summary>
    /// True while a login request is outstanding; LoginYunvaWithWait waits on it so only one login
    /// is in flight, and OnLoginResult clears it.
    /// </summary>
    bool isWaitLoginYunva = false;
    public static string ZeroChannel = Math.Abs(0.ToString().GetHashCode()).ToString();
    public static Dictionary<string, string> YunvaUserIds = new Dictionary<string, string>();
    /// <summary>
    /// Realtime of the last press that started a recording; -1 means none yet, so the first press
    /// is never throttled.
    /// </summary>
    private float lastSendTime = -1;
    /// <summary>
    /// Prefix for the SDK user id: a player uid of 123 is sent as this prefix followed by 123.
    /// </summary>
    const string voiceUidPrefix = "NiuNiu";

    public static UIVoice Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Flat record of one chat entry; Type holds one of the ChatType_ constants, and ToString
    /// formats every field for logging.
    /// </summary>
    public class ChatItem
    {
        public const int ChatType_Text = 1;
        public const int ChatType_Voice = 2;
        public const int ChatType_Expression = 3;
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
            return string.Format("Duration: {0}, Nick: {1}, Path: {2}, Text: {3}, Type: {4}, Uid: {5}, Url: {6}",
                Duration, Nick, Path, Text, Type, Uid, Url);
        }
    }

    /// <summary>
    /// Sets the singleton, then looks up child objects by fixed paths; a missing child throws here.
    /// </summary>
    void Awake()
    {
        UIVoice.Instance = this;
        IsLogin = false;

        IsLoginChannel = false;
        voiceAnimateGo = transform.Find("VoiceAnimate").gameObject;
        voiceIconMicSprite = transform.Find("VoiceAnimate/IconMic").GetComponent<UISprite>();
        voiceIconCancelSprite = transform.Find("VoiceAnimate/IconCancel").GetComponent<UISprite>();
        voiceIconCancelSprite.gameObject.SetActive(false);
        timeCountdownSprite = transform.Find("VoiceAnimate/Countdown").GetComponent<UIBasicSprite>();
        tipsSprite = transform.Find("VoiceAnimate/TipsContainer").GetComponent<UISprite>();
        tipsLabel = transform.Find("VoiceAnimate/TipsContainer/Label").GetComponent<UILabel>();


        voiceMicsGo = transform.Find("VoiceAnimate/Mics").gameObject;
        int micAnimateCount = voiceAnimateObjects.Length;
        for (int i = 0; i < micAnimateCount; i++)
        {
            GameObject go = transform.Find("VoiceAnimate/Mics/Mic0" + (i + 1)).gameObject;
            // Stored in reverse: Mic01 lands at the last index and Mic09 at index 0, so the
            // animation lights Mic09 first.
            voiceAnimateObjects[micAnimateCount - i - 1] = go;
        }

        for (int i = 0; i < playerVoices.Length; i++)
        {
            playerVoices[i] = transform.Find("Voice" + i).gameObject;
            playerVoices[i].SetActive(false);
        }

        voicebtnRoot = transform.Find("VoiceRoot").gameObject;
        recordGo = transform.Find("VoiceRoot/VoiceButton").gameObject;

        UIEventListener.Get(recordGo).onPress = OnPress;
        Path = Application.persistentDataPath;
        // Starts with the overlay, the button and all seat indicators hidden until a login
        // succeeds.
        Hide();
        MonoSingleton<YunVaImSDK>.instance.YvLog_setLogLevel(3);
        EventListenerManager.RemoveAllByType(typeof(UIVoice));
        EventListenerManager.AddListener(ProtocolEnum.IM_NET_STATE_NOTIFY, OnNetWorkStateNotify);
        EventListenerManager.AddListener(ProtocolEnum.IM_RECONNECTION_NOTIFY, OnReconnectNotify);
    }

    /// <summary>
    /// Entry point for a table: stores the channel, registers the message handler and starts the
    /// login.
    /// </summary>
    public void Enter(string channel)
    {
        try
        {
            isStopRecord = false;
            YunvaChannel = channel;
            Debug.Log("UIVoice channel=" + channel);
            // Removing before adding keeps exactly one registration when Enter is called again.
            EventListenerManager.RemoveListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
            EventListenerManager.AddListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
            LoginYunva(voiceUidPrefix + Desk.Me.Uid.ToString(), Desk.Me.Nick);
        }
        catch (Exception e)
        {
            Debug.LogError("UIVoice.Enter:" + e);

        }
    }

    /// <summary>
    /// Rejoins the channel after an SDK reconnect only for a non-spectator in a game scene not
    /// already marked connected; isConnect is set first so repeated notifies do not rejoin twice.
    /// </summary>
    void OnReconnectNotify(object arg)
    {
        ImReconnectionNotify notify = arg as ImReconnectionNotify;
        ShowBtn();
        if (!GameRun.Self.isLook && UIGlobal.IsGameScene() && !isConnect)
        {
            isConnect = true;
            LoginOfflineChannel();
        }
    }

    /// <summary>
    /// Stops only the mic animation; the countdown and any playback keep running.
    /// </summary>
    public void Hide()
    {
        if (voiceAnimation != null)
        {
            StopCoroutine(voiceAnimation);
        }
        voiceAnimateGo.SetActive(false);
        voicebtnRoot.SetActive(false);
        for (int i = 0; i < playerVoices.Length; i++)
        {
            playerVoices[i].SetActive(false);
        }
    }

    /// <summary>
    /// Spectators (isLook) never get the record button.
    /// </summary>
    public void ShowBtn()
    {
        if (!GameRun.Self.isLook)
        {
            voicebtnRoot.SetActive(true);
        }
    }


    /// <summary>
    /// Only one seat indicator runs at a time; a new speaker cancels the previous one.
    /// </summary>
    public void ShowPlayerVoice(byte speakPlayer, float duration)
    {
        HideLastPlayerVoice();

        playerVoiceAnimation = CreatePlayerVoice(speakPlayer, duration);
        StartCoroutine(playerVoiceAnimation);
    }

    public void HideLastPlayerVoice()
    {
        Debug.Log("HideLastPlayerVoice:lastPlayerIdx=" + lastPlayerIdx);
        if (playerVoiceAnimation != null)
        {
            StopCoroutine(playerVoiceAnimation);
            playerVoiceAnimation = null;
        }
        // -1 means no seat is lit.
        if (lastPlayerIdx > -1)
        {
            playerVoices[lastPlayerIdx].SetActive(false);
            lastPlayerIdx = -1;
        }
    }

    int lastPlayerIdx = -1;

    /// <summary>
    /// Seat 255 means no matching seat (HandleMessage's not-found value), so nothing is shown.
    /// </summary>
    IEnumerator CreatePlayerVoice(byte speakPlayer, float duration)
    {
        if (speakPlayer == 255)
        {
            yield break;
        }

        lastPlayerIdx = speakPlayer;

        GameObject playerVoice = playerVoices[speakPlayer];
        playerVoice.SetActive(true);
        GameObject[] mics = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            mics[i] = playerVoice.transform.Find("bg/" + i).gameObject;
            mics[i].SetActive(false);
        }

        float lastTime = Time.time;
        int index = 0;
        // Cycles the three bars, 0.3 s each, subtracting the real elapsed time: a 3 s clip gives
        // about ten steps.
        while (duration > 0)
        {
            mics[index].SetActive(true);
            yield return new WaitForSeconds(0.3f);
            mics[index].SetActive(false);
            index++;
            if (index >= 3)
            {
                index = 0;
            }
            duration -= Time.time - lastTime;
            lastTime = Time.time;
        }
        Debug.Log("CreatePlayerVoice:over===" + lastPlayerIdx);

        playerVoice.SetActive(false);
        playerVoiceAnimation = null;
        lastPlayerIdx = -1;
    }

    /// <summary>
    /// Seconds recorded so far, written by CreateCountDown; StopRecordSpeak compares it with one
    /// second.
    /// </summary>
    float recordTime;

    /// <summary>
    /// Drains the countdown fill from full to empty: after 2.5 s of a 10 s limit the fill is 0.75.
    /// </summary>
    IEnumerator CreateCountDown(float passTime, float totalTime)
    {
        recordTime = 0;
        float leftTime = 1 - passTime / totalTime;
        timeCountdownSprite.fillAmount = leftTime;
        while (passTime < totalTime)
        {
            passTime += Time.deltaTime;
            timeCountdownSprite.fillAmount = 1 - passTime / totalTime;
            recordTime = passTime;
            yield return null;
        }

        // Always true once the loop exits; reaching the limit stops recording as if the button
        // were released, sending only if the finger stayed on the button within 150 pixels.
        if (passTime >= totalTime)
        {
            willSendVoice = IsFingerOnButton();
            StopRecordSpeak();
            if (voiceAnimation != null)
            {
                StopCoroutine(voiceAnimation);
            }
            ResetVoiceAnimation();
        }



        // Cleared so OnPress does not stop a coroutine that has already ended.
        countDownEnumerator = null;
    }

    /// <summary>
    /// 退出语音联机
    /// </summary>
    public void LoginOut()
    {
        // Stops listening and halts playback; StopPlayRecord re-queues the current message, so the
        // queue is cleared after it. The SDK login is kept.
        EventListenerManager.RemoveListener(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, OnChannelMessageNotify);
        StopPlayRecord();
        messageQueue.Clear();
        Hide();

        isStopRecord = false;
    }
    /// <summary>
    /// Send decision taken when recording stops; read by StopRecordResponse and reset by SendVoice.
    /// </summary>
    bool willSendVoice = false;

    /// <summary>
    /// Acts only when the channel is joined and no earlier stop is still waiting on the SDK
    /// (isStopRecord).
    /// </summary>
    void OnPress(GameObject go, bool state)
    {
        if (go == recordGo && IsLoginChannel && !isStopRecord)
        {
            Debug.Log("state =" + state);
            if (state)
            {
                if (isStartVoice)
                {
                    Debug.Log("UIVoice已经在录音了");
                    return;
                }
                // One-second cooldown measured from the last recording start: with a start at
                // 10.0, a press at 10.8 is ignored and one at 11.2 is accepted.
                if (lastSendTime > 0 && Time.realtimeSinceStartup - lastSendTime <= 1)
                {
                    Debug.Log("UIVoice CD中不允许录音");
                    return;
                }
                lastSendTime = Time.realtimeSinceStartup;
                StartRecordSpeak();
                if (voiceAnimation != null)
                {
                    StopCoroutine(voiceAnimation);
                }
                // Restarts the mic animation and the countdown from zero for the new recording.
                voiceAnimation = CreateVoiceAnimation();
                StartCoroutine(voiceAnimation);

                if (countDownEnumerator != null)
                {
                    StopCoroutine(countDownEnumerator);
                }
                countDownEnumerator = CreateCountDown(0, MAX_TIME);
                StartCoroutine(countDownEnumerator);
            }
            else
            {
                Debug.Log(">>>>>>>>>>>>isStartVoice = " + isStartVoice);

                // A release without an active recording, for example after the countdown already
                // stopped it, does nothing.
                if (!isStartVoice)
                {
                    Debug.Log("UIVoice已经停止录音了");
                    return;
                }
                StopRecordSpeak();
                if (voiceAnimation != null)
                {
                    StopCoroutine(voiceAnimation);
                    voiceAnimation = null;
                }

                if (countDownEnumerator != null)
                {
                    StopCoroutine(countDownEnumerator);
                    countDownEnumerator = null;
                }
                ResetVoiceAnimation();
            }
        }
    }


    /// <summary>
    /// Overlay state while the finger stays on the button: mic icon and bars shown.
    /// </summary>
    void ShowMoveTips()
    {
        tipsLabel.text = "手指滑动    取消发送";
        tipsSprite.enabled = false;
        voiceIconMicSprite.gameObject.SetActive(true);
        voiceIconCancelSprite.gameObject.SetActive(false);
        voiceMicsGo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Overlay state once the finger has left: cancel icon shown, bars hidden.
    /// </summary>
    void ShowReleaseTips()
    {
        tipsLabel.text = "松开手指    取消发送";
        tipsSprite.enabled = true;
        voiceIconMicSprite.gameObject.SetActive(false);
        voiceIconCancelSprite.gameObject.SetActive(true);
        voiceMicsGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Vector3.zero means no start point yet; Update captures the first touch while recording.
    /// </summary>
    Vector3 startPos = Vector3.zero;

    /// <summary>
    /// While recording, the frame only tracks the finger and the tips; queued messages wait until
    /// recording ends.
    /// </summary>
    void Update()
    {
        if (isStartVoice)
        {
            if (startPos == Vector3.zero)
            {
                startPos = Input.GetTouch(0).position;
            }
            if (Input.touchCount == 1)
            {
                curPos = Input.GetTouch(0).position;
            }

            // Cancel tips show once the finger leaves the button or moves 150 pixels; a release
            // then cancels the clip.
            if (IsFingerOnButton())
            {
                ShowMoveTips();
            }
            else
            {
                ShowReleaseTips();
            }
            return;
        }
        else
        {
            // Reset so the next recording captures a fresh start point.
            startPos = Vector3.zero;
        }

        if (isProcessing)
        {
            return;
        }

        if (isPause)
        {
            return;
        }

        if (messageQueue.Count > 0)
        {
            ImChannelMessageNotify notify = messageQueue.Dequeue();

            try
            {
                HandleMessage(notify);
            }
            catch (Exception ex)
            {
                // A failed message is marked done so the queue does not stall behind it.
                HandleCompleted();
                Debug.Log("处理消息失败:" + ex);
            }
        }
    }
    /// <summary>
    /// A null response means InitYunva failed; any failure hides the UI and retries Relogin after
    /// one second.
    /// </summary>
    public void OnLoginResult(ImThirdLoginResp resp)
    {
        isWaitLoginYunva = false;
        if (resp != null && resp.result == 0)
        {
            isConnect = true;
            IsLogin = true;
            ShowBtn();
        }
        else
        {
            string wrongLog = null;
            if (resp != null)
            {
                wrongLog = "result=" + resp.result + ",msg=" + resp.msg + "," + resp.thirdUserId;
            }
            Debug.Log("yunva登录失败:" + IsLogin + "," + wrongLog);
            IsLogin = false;
            Hide();
            Invoke("Relogin", 1);
        }
    }

    /// <summary>
    /// Each channel callback from the login call triggers a join of the default channel.
    /// </summary>
    public void OnChannelResult(ImChannelLoginResp resp)
    {
        LoginOfflineChannel();
    }

    /// <summary>
    /// Relogin and ReloginChannel are called by name through Invoke and CancelInvoke, so renaming
    /// them breaks those strings.
    /// </summary>
    public void Relogin()
    {
        LoginYunva(voiceUidPrefix + Desk.Me.Uid.ToString(), Desk.Me.Nick);
    }

    public void ReloginChannel()
    {
        LoginOfflineChannel();
    }

    /// <summary>
    /// 登陆yunva
    /// </summary>
    public void LoginYunva(string uid, string nick)
    {
        Debug.Log("登陆yunva:" + uid + "," + nick);
        StartCoroutine(LoginYunvaWithWait(uid, nick));
    }

    /// <summary>
    /// Waits out a pending login; if already logged in it only rejoins the channel, otherwise it
    /// initialises the SDK and logs in.
    /// </summary>
    private IEnumerator LoginYunvaWithWait(string uid, string nick)
    {
        while (isWaitLoginYunva)
        {
            yield return null;
        }
        if (IsLogin)
        {
            Debug.Log("||Yunva判断是不是同一个频道");
            LoginOfflineChannel();
        }
        else
        {
            if (!InitYunva())
            {
                OnLoginResult(null);
            }
            else
            {
                isWaitLoginYunva = true;
                YYUser user = new YYUser();
                // The prefixed uid fills both the uid and nickname fields of the login user.
                user.uid = user.nickname = uid;
                string jsonUser = JsonMapper.ToJson(user);
                MonoSingleton<YunVaImSDK>.instance.YunVaOnLogin(jsonUser, "1", new string[] { "0x002" }, 0, OnLoginResult, OnChannelResult);
            }
        }
    }

    /// <summary>
    /// 初始化yunva
    /// </summary>
    public bool InitYunva()
    {
        if (yunvaIsInit) return true;
        int ret = MonoSingleton<YunVaImSDK>.instance.YunVa_Init(0, YUNVA_APPID, Path);
        yunvaIsInit = ret == 0;
        return yunvaIsInit;
    }

    /// <summary>
    /// 退出yunva
    /// </summary>
    public void LogoutYunva()
    {
        Hide();
        if (!IsLogin) return;

        IsLogin = false;
        IsLoginChannel = false;
        yunvaIsInit = false;
    }

    /// <summary>
    /// Only queues; handling happens in Update so messages play one after another.
    /// </summary>
    void OnChannelMessageNotify(object resp)
    {
        messageQueue.Enqueue(resp as ImChannelMessageNotify);
    }

    /// <summary>
    /// 断线通知
    /// </summary>
    void OnNetWorkStateNotify(object arg)
    {
        ImNetStateNotify notify = arg as ImNetStateNotify;

        if (notify != null)
        {
            if (notify.netState == YvImNetstate.YVIM_NET_DISCONNECTION)//断开连接
            {
                isConnect = false;
                Hide();

            }
        }
    }

    /// <summary>
    /// 处理频道消息
    /// </summary>
    public void HandleMessage(ImChannelMessageNotify notify)
    {
        message = notify;
        isProcessing = true;
        if (notify != null)
        {
            // ext1 carries the sender's uid; text that is not a number throws here and is caught
            // in Update.
            int uid = Convert.ToInt32(notify.ext1);
            Debug.Log("HandleMessage:uid=" + uid + " ,notify.ext1 =" + notify.ext1 + " ,notify.messageBody =" + notify.messageBody);
            switch (notify.messageType)
            {
                // Type 1 is the voice message handled here; every other type is completed at once.
                case 1:
                    SavePlayerVoices(uid, notify.messageBody);
                    string fileName = YunvaChannel + String.Empty + uid;
                    string filePath = GetPlayerVoicePath(uid);
                    // Milliseconds to whole seconds, truncating: 4500 becomes 4.
                    int duration = Convert.ToInt32(notify.voiceDuration) / 1000;


                    byte speakPlayer = 255;
                    // Finds the seat of an enabled player with this uid; without one the message
                    // is skipped.
                    for (byte i = 0; i < Desk.maxPlayerCount; i++)
                    {
                        if (Desk.Players[i] != null && Desk.Players[i].m_Uid == uid && Desk.Players[i].Enable)
                        {
                            speakPlayer = i;
                            break;
                        }
                    }

                    // The old file for this uid is deleted so the download writes a new copy.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    Debug.Log("HandleMessage:uid=" + uid + ",index=" + speakPlayer);
                    if (speakPlayer != 255)
                    {
                        MonoSingleton<YunVaImSDK>.instance.DownLoadFileRequest(notify.messageBody, filePath, fileName, dResp =>
                        {
                            // A clip put back by StopPlayRecord while it was downloading plays when it
                            // comes round again, not here.
                            if (message != notify)
                            {
                                return;
                            }
                            if (dResp.result == 0)
                            {
                                //声音播放正常
                                MessageLogic.OnGameSoundSet(1, false, 0);
                                MessageLogic.OnGameSoundSet(2, false, 0);
                                ShowPlayerVoice(speakPlayer, duration);
                                MonoSingleton<YunVaImSDK>.instance.
                                    RecordStartPlayRequest(filePath, notify.messageBody, filePath, OnPlayRecord);
                            }
                            else
                            {
                                HandleCompleted();
                            }
                        }
                        );
                    }
                    else
                    {
                        HandleCompleted();
                    }
                    break;
                default:
                    HandleCompleted();
                    break;
            }
            Debug.Log("接收到频道消息:" + notify.messageType + "," + notify.attach + "," + notify.channel + ",notify.ext1=" + notify.ext1
                + "notify.ext2=" + notify.ext2 + "," + notify.messageBody + "," + notify.nickname + "," + notify.shield + "," + notify.userId + "," + notify.voiceDuration + "," + notify.wildcard);
        }
        else
        {
            HandleCompleted();
        }
    }

    /// <summary>
    /// Playback ended: the message is released and volumes come back from PlayerPrefs.
    /// </summary>
    void OnPlayRecord(ImRecordFinishPlayResp resp)//声音回调
    {
        Debug.Log("========voice finish play callback：result=" + resp.result + ",ext=" + resp.ext + ",describute=" + resp.describe);
        HandleCompleted();

        MessageLogic.OnGameSoundSet(2, true, PlayerPrefs.GetFloat("NIUNIU_BGMUSIC"));
        MessageLogic.OnGameSoundSet(1, true, PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT"));
    }

    /// <summary>
    /// Runs 15 s after LoginChannel when no channel callback came; it forces a new init and cancels
    /// pending retries so they do not run alongside the new login.
    /// </summary>
    void ReloginIfNotCallback()
    {
        yunvaIsInit = false;
        CancelInvoke("Relogin");
        CancelInvoke("ReloginChannel");
        CancelInvoke("ReloginIfNotCallback");
        Relogin();
    }
    /// <summary>
    /// 登录离线频道
    /// </summary>
    public void LoginOfflineChannel()
    {
        LoginChannel(DEFAULT_CHANNEL, YunvaChannel);
    }

    /// <summary>
    /// 登录频道
    /// </summary>
    public void LoginChannel(int channel, string wildCard)
    {
        Channel = channel;
        ChannelWildcard = wildCard;
        MonoSingleton<YunVaImSDK>.instance.LoginChannel(channel, wildCard, OnLoginChannelResult);
        Invoke("ReloginIfNotCallback", 15);
    }

    /// <summary>
    /// 登录频道回调
    /// </summary>
    public void OnLoginChannelResult(ImChannelMotifyResp resp)
    {
        CancelInvoke("ReloginIfNotCallback");
        if (resp.result == 0)
        {
            IsLoginChannel = true;
            ShowBtn();
        }
        else
        {
            Hide();
            IsLoginChannel = false;
            Invoke("ReloginChannel", 1);
        }
    }

    /// <summary>
    /// 开始录音
    /// </summary>
    public void StartRecordSpeak()
    {
        recordTime = 0;
        isStartVoice = true;
        MessageLogic.OnGameSoundSet(1, false, 0);
        MessageLogic.OnGameSoundSet(2, false, 0);
        string fileName = YunvaChannel + String.Empty + Desk.Me.Uid;
        string filePath = string.Format("{0}/{1}.amr", Path, fileName);
        MonoSingleton<YunVaImSDK>.instance.RecordStartRequest(filePath, 0, String.Empty);
        voiceAnimateGo.SetActive(true);
        // Any incoming clip is stopped and its message re-queued so it plays after recording.
        StopPlayRecord();
    }

    /// <summary>
    /// The rule of the cancel tips and of sending alike: the finger still on the button and within
    /// 150 pixels of where it went down.
    /// </summary>
    bool IsFingerOnButton()
    {
        return UICamera.selectedObject == recordGo && Vector3.Distance(startPos, curPos) < 150;
    }

    /// <summary>
    /// 停止录音
    /// </summary>
    public void StopRecordSpeak()
    {
        {
            // The send decision is made here, before the SDK's stop callback, by the rule of the
            // cancel tips: the finger still on the button and within 150 pixels.
            willSendVoice = IsFingerOnButton();
            isStartVoice = false;

            Debug.Log(">>>>>>>>>>>>>>>>>>>OnGameSoundSet = " + PlayerPrefs.GetFloat("NIUNIU_BGMUSIC"));


            MessageLogic.OnGameSoundSet(2, true, PlayerPrefs.GetFloat("NIUNIU_BGMUSIC"));

            MessageLogic.OnGameSoundSet(1, true, PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT"));
            voiceAnimateGo.SetActive(false);
            CancelInvoke("RevertSending");
            // A clip over one second blocks new presses until StopRecordResponse runs or
            // RevertSending fires after 5 s.
            if (recordTime > 1)
            {
                isStopRecord = true;
                Invoke("RevertSending", 5);
            }
            else
            {
                isStopRecord = false;
            }
            MonoSingleton<YunVaImSDK>.instance.RecordStopRequest(StopRecordResponse);
            recordTime = 0;
        }
    }



    /// <summary>
    /// 停止录音响应
    /// </summary>
    void StopRecordResponse(ImRecordStopResp data)//结束录音处理
    {  //结束录音回调  // 发语音 + 上传语音

        CancelInvoke("RevertSending");
        isStopRecord = false;
        Debug.Log(">>>>>>>>>>>>>>>>>>>data.strfilepath = " + data.strfilepath);
        if (!string.IsNullOrEmpty(data.strfilepath) && willSendVoice)
        {
            SendVoice(data.strfilepath, int.Parse(data.time.ToString()));
        }
    }

    /// <summary>
    /// Clips shorter than 1000 ms are dropped; willSendVoice is reset either way.
    /// </summary>
    public void SendVoice(string path, int time)
    {
        willSendVoice = false;
        Debug.Log(">>>>>>>>>>>>>>>>>>>time = " + time);
        if (time >= 1000)
        {
            MonoSingleton<YunVaImSDK>.instance.SendChannelVoiceMessage(path, time,
                ChannelWildcard, path, OnSendChannelVoiceMessage, Desk.Me.Uid.ToString(), path);
        }
    }

    /// <summary>
    /// Fallback that unblocks the button if the stop callback never arrives.
    /// </summary>
    void RevertSending()
    {
        isStopRecord = false;
    }


    /// <summary>
    /// 暂停频道消息
    /// </summary>
    public void Pause()
    {
        isPause = true;
        StopPlayRecord();
    }

    /// <summary>
    /// 恢复频道消息
    /// </summary>
    public void Resume()
    {
        isPause = false;
    }

    /// <summary>
    /// After a successful send, incoming messages are paused while the player's own clip is
    /// downloaded and played on seat 0's indicator.
    /// </summary>
    void OnSendChannelVoiceMessage(ImChannelSendMsgResp resp)
    {

        if (resp.result == 0)
        {
            Pause();
            string fileName = YunvaChannel + String.Empty + Desk.Me.Uid;
            string filePath = string.Format("{0}/{1}.amr", Path, fileName);

            MonoSingleton<YunVaImSDK>.instance.DownLoadFileRequest(resp.url, filePath, fileName, dResp =>
            {
                if (dResp.result == 0)//下载声音成功
                {
                    MessageLogic.OnGameSoundSet(1, false, 0);
                    MessageLogic.OnGameSoundSet(2, false, 0);
                    ShowPlayerVoice(0, resp.voiceDurationTime / 1000f);

                    MonoSingleton<YunVaImSDK>.instance.RecordStartPlayRequest(filePath, resp.url, filePath, r =>
                    {
                        MessageLogic.OnGameSoundSet(2, true, PlayerPrefs.GetFloat("NIUNIU_BGMUSIC"));
                        MessageLogic.OnGameSoundSet(1, true, PlayerPrefs.GetFloat("NIUNIU_SOUNDEFFECT"));
                        //声音播放完成之后，再恢复语音播放。
                        Resume();
                        CancelInvoke("Resume");

                    });
                }
                else//下载声音失败
                {
                    Resume();
                    CancelInvoke("Resume");
                }
            });
            SoundHelper.Self.PlaySound("sendVol", SoundType.uiSound);

            // Fallback resume after 13 s, longer than MAX_TIME; the playback and failure paths
            // resume earlier and cancel it.
            Invoke("Resume", 13);
        }
    }

    /// <summary>
    /// 停止播放语音
    /// </summary>
    public void StopPlayRecord()
    {
        if (!IsLogin)
        {
            return;
        }
        if (isProcessing)
        {
            if (message != null)
            {
                var msgs = messageQueue.ToArray();
                messageQueue.Clear();
                messageQueue.Enqueue(message);
                if (msgs != null)
                {
                    foreach (var item in msgs)
                    {
                        if (!messageQueue.Contains(item))
                        {
                            messageQueue.Enqueue(item);
                        }
                        else
                        {
                            Debug.Log("messageQueue中已经有该条消息了:" + item.ext1 + "," + item.ext2);
                        }
                    }
                }
            }
            HideLastPlayerVoice();
            MonoSingleton<YunVaImSDK>.instance.RecordStopPlayRequest();
            // Clearing message here makes a pending download callback for it return without
            // playing.
            HandleCompleted();
        }
    }

    /// <summary>
    /// Frees the queue so Update can start the next message.
    /// </summary>
    void HandleCompleted()
    {
        message = null;
        isProcessing = false;
    }

    /// <summary>
    /// Lights bars one by one every 0.3 s; after the last, all but index 0 go dark, so nine bars
    /// make a 2.7 s cycle.
    /// </summary>
    IEnumerator CreateVoiceAnimation()
    {
        Debug.LogError("创建一个语音录音动画");
        int index = 0;
        while (true)
        {
            int micIndex = index % voiceAnimateObjects.Length;
            voiceAnimateObjects[micIndex].SetActive(true);
            yield return new WaitForSeconds(.3F);

            if (micIndex == voiceAnimateObjects.Length - 1)
            {
                for (int i = 1; i < voiceAnimateObjects.Length; i++)
                {
                    voiceAnimateObjects[i].SetActive(false);
                }
                index = 0;
            }
            else
            {
                index++;
            }
        }
    }

    void ResetVoiceAnimation()
    {
        for (int i = 0; i < voiceAnimateObjects.Length; i++)
        {
            voiceAnimateObjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Latest message body per sender uid, written by SavePlayerVoices.
    /// </summary>
    Dictionary<int, string> playerVoiceList = new Dictionary<int, string>();
    public string GetPlayVoicesUrl(int uid)
    {
        if (playerVoiceList.ContainsKey(uid))
        {
            return playerVoiceList[uid];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Adds or overwrites, so only each uid's latest message is kept.
    /// </summary>
    void SavePlayerVoices(int uid, string msg)
    {
        if (!playerVoiceList.ContainsKey(uid))
        {
            playerVoiceList.Add(uid, msg);
        }
        else
        {
            playerVoiceList[uid] = msg;
        }
    }

    /// <summary>
    /// Afterwards GetPlayVoicesUrl and GetPlayerVoicePath return empty strings.
    /// </summary>
    public void ClearPlayerVoices()
    {
        for (int i = 0; i < playerVoiceList.Count; i++)
        {
            playerVoiceList.Clear();
        }
    }


    /// <summary>
    /// Empty for an unknown uid; otherwise channel "abc" and uid 42 give
    /// persistentDataPath/abc42.amr.
    /// </summary>
    public string GetPlayerVoicePath(int uid)
    {
        if (playerVoiceList.ContainsKey(uid))
        {
            string fileName = YunvaChannel + String.Empty + uid;
            return string.Format("{0}/{1}.amr", Application.persistentDataPath, fileName);
        }
        else
        {
            return string.Empty;
        }
    }

    [ContextMenu("toggle语音")]
    public void TestToggleVoice()
    {
        testPressed = !testPressed;
    }

    bool toggleTest = false;
    /// <summary>
    /// Sets IsLoginChannel so OnPress works without a real channel join.
    /// </summary>
    [ContextMenu("toggle测试")]
    public void TestToggleTest()
    {
        IsLoginChannel = true;
        toggleTest = !toggleTest;
        SoundHelper.Self.PlaySound("sent_message", SoundType.effectSound);
    }

    /// <summary>
    /// Overwrites every seat's Siteid and uid with its index, then lights seat 0 for 3 s; every
    /// Desk.Players entry must be non-null.
    /// </summary>
    [ContextMenu("播放语音测试")]
    public void TestPlayVoice()
    {
        Player local = Desk.Players[0];
        local.Siteid = 0;
        local.m_Uid = 0;
        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            Desk.Players[i].Siteid = (byte)i;
            Desk.Players[i].m_Uid = i;
        }
        ShowPlayerVoice(0, 3);
    }

    bool testPressed = false;
}

/// <summary>
/// Serialised by JsonMapper into the login JSON; both fields are set to the uid before use.
/// </summary>
class YYUser
{
    public string nickname = "1";
    public string uid = "1";
}
