/*
 * Drives the table's bottom button panel: start, ready, show report, share and back to hall. Awake
 * looks up the five child buttons, sends every click to one OnClick handler and hides them all.
 * Game logic then calls the Show and Hide methods to pick which buttons each phase displays.
 * Clicks lead to outgoing messages through GameMsg and MessageLogic, or into other panels reached
 * through their static Self fields. StartGameAnimation sets the desk state first and then runs a
 * coroutine that sends its message and hides the panel.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 开始按钮界面
/// </summary>
public class UIStart : MonoBehaviour
{
    /// <summary>
    /// Assigned in the constructor, so the most recently constructed instance is the one other
    /// scripts reach.
    /// </summary>
    public static UIStart Self;

    GameObject btnStart;
    GameObject btnReady;
    GameObject btnShowReport;
    GameObject btnShare;
    GameObject btnBackToHall;

    UIStart()
    {
        Self = this;
    }

    void Awake()
    {
        // Each child must exist with exactly this name; a missing one makes .gameObject throw, and
        // Awake stops before any click handler is wired.
        btnStart = transform.Find("BtnStart").gameObject;
        btnReady = transform.FindChild("BtnReady").gameObject;
        btnShowReport = transform.FindChild("BtnShowReport").gameObject;
        btnShare = transform.FindChild("BtnShare").gameObject;
        btnBackToHall = transform.FindChild("BtnBackToHall").gameObject;
        // All five buttons share one handler, and OnClick tells them apart by comparing the sender
        // with these stored references.
        UIEventListener.Get(btnStart).onClick = OnClick;
        UIEventListener.Get(btnReady).onClick = OnClick;
        UIEventListener.Get(btnShowReport).onClick = OnClick;
        UIEventListener.Get(btnShare).onClick = OnClick;
        UIEventListener.Get(btnBackToHall).onClick = OnClick;
        // Every button starts hidden, and callers show the ones the current phase needs.
        Hide();
        HideBtnStart();
    }

    void OnClick(GameObject go)
    {
        // The click sound plays before dispatch, so it sounds for any sender, even one that
        // matches no branch.
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        if (go == btnReady)
        {
            OnClickReady();
        }
        else if (go == btnShowReport)
        {
            OnClickShowReport();
        }
        else if (go == btnStart)
        {
            GameMsg.Self.SendMsg_4_9();
        }
        else if (go == btnBackToHall)
        {
            // Asks to leave with the apply-close method for the current room index; the four
            // remaining arguments are zero.
            MessageLogic.SendMsg_2_11((byte)CMD_ROOM_LEAVE_METHOD.APPLY_CLOSE_ROOM, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
        }
        else if (go == btnShare)
        {
            // Placeholders are {0} base stake, {1} total rounds, {2} play type name and {3} rate
            // text; with BaseRate 5 the stake part reads "5/10".
            string desc = "底分：{0}，{1}局，{2}，{3}。让我们斗起来！";
            string playtype = UIGlobal.GetWordByPlayType(Desk.Playtype);
            // A CoinRate of 0 selects the 4x text, and any other value selects the 3x text.
            string coinRate = Desk.CoinRate == 0 ? "牛牛4倍" : "牛牛3倍";
            string dijin = Desk.BaseRate + "/" + (Desk.BaseRate * 2);
            string shareContent = string.Format(desc, dijin, GameRun.Self.totalJushu, playtype, coinRate);
            GameBridge.Instance.InviteWeChatFriends(shareContent, Desk.TableKey);
        }
    }

    public void OnClickReady()
    {
        // Hides every button, resets round state through G_Reset and then sends the ready message;
        // AutoReady takes this same path.
        Hide();
        GameRun.Self.G_Reset();
        GameMsg.Self.SendMsg_4_1();
    }

    public void OnClickShowReport()
    {
        // The countdown is stopped before the end-of-round panel opens, so it never stays visible
        // over that panel.
        UITimeCount.Self.HideClock();
        UIEndCount.Self.Show(false);
    }

    /// <summary>
    /// 设置开始按钮是否可点击
    /// </summary>
    /// <param name="isClickable"></param>
    public void SetBtnStartClickable(bool isClickable)
    {
        print("SetBtnStartClickable isClickable:" + isClickable);
        // Turning off the collider is what blocks clicks; the colour change only gives the
        // disabled look, using the UIButton's disabledColor and returning to white on enable.
        if (isClickable)
        {
            btnStart.GetComponent<BoxCollider>().enabled = true;
            btnStart.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            btnStart.GetComponent<BoxCollider>().enabled = false;
            btnStart.GetComponent<UISprite>().color = btnStart.GetComponent<UIButton>().disabledColor;
        }
    }

    /// <summary>
    ///  显示准备按钮
    /// </summary>
    public void ShowBtnReady()
    {
        // Spectators, flagged by isLook, never get the ready button.
        if (GameRun.Self.isLook)
        {
            return;
        }

        btnReady.SetActive(true);
        UIGameTips.Self.HideNotInGameTips();
    }

    /// <summary>
    /// 隐藏准备按钮
    /// </summary>
    public void HideBtnReady()
    {
        btnReady.SetActive(false);
    }

    /// <summary>
    /// 显示回合报告按钮
    /// </summary>
    public void ShowBtnShowReport()
    {
        UIGameTips.Self.HideCenterTip();
        UITimeCount.Self.HideClock();
        // In the report phase ready and share are hidden and back to hall is always shown.
        btnReady.SetActive(false);
        btnBackToHall.SetActive(true);
        btnShare.SetActive(false);
        // Players without a seat at the table have no round to report, so the back button moves
        // to the center alone.
        if (Desk.Me.playState.playState < UserState.U_STATE_IN_DESK)
        {
            btnShowReport.SetActive(false);
            // An x of 0 centres the back button alone, while 105 shifts it right to make room for
            // the report button.
            btnBackToHall.transform.localPosition = new Vector3(0f, -86.2f);
        }
        else
        {
            btnShowReport.SetActive(true);
            btnBackToHall.transform.localPosition = new Vector3(105f, -86.2f);
        }
    }

    /// <summary>
    /// 显示开始按钮
    /// </summary>
    public void ShowBtnStart()
    {
        // 旁观者开局不允许点击开始
        if (GameRun.Self.isLook && (!Desk.Me.isOwner))
        {
            return;
        }

        btnStart.SetActive(true);
        // The start button appears unclickable until a caller passes true to SetBtnStartClickable;
        // the seat button moves with false here and back with true in HideBtnStart.
        SetBtnStartClickable(false);
        UIUserInfo.Self.SetBtnSeatPosition(false);
    }

    public void ShowBtnShare()
    {
        btnShare.SetActive(true);
    }

    public void HideBtnShare()
    {
        btnShare.SetActive(false);
    }

    /// <summary>
    /// 设置开始按钮为居中或偏左
    /// </summary>
    /// <param name="isToCenter"></param>
    public void SetBtnStartPosition(bool isToCenter)
    {
        if (isToCenter)
        {
            // iTween moves the button over 1 second with no delay; the centred spot is x 0 and the
            // left spot is x -124, both at y -160.
            iTween.moveTo(btnStart, 1f, 0f, new Vector3(0, -160f, 0));
        }
        else
        {
            iTween.moveTo(btnStart, 1f, 0f, new Vector3(-124, -160f, 0));
        }
    }

    public void Hide()
    {
        btnReady.SetActive(false);
        btnShowReport.SetActive(false);
        HideBtnStart();
        btnShare.SetActive(false);
        btnBackToHall.SetActive(false);
    }

    public void HideBtnStart()
    {
        btnStart.SetActive(false);
        // The null guard lets this run while UIUserInfo.Self is not set, such as when it is called
        // from Awake.
        if (UIUserInfo.Self)
        {
            UIUserInfo.Self.SetBtnSeatPosition(true);
        }
    }

    public void AutoReady()
    {
        OnClickReady();
    }

    public void ShowBtnBackToHall()
    {
        btnBackToHall.SetActive(true);
    }

    public void HideBtnBackToHall()
    {
        btnBackToHall.SetActive(false);
    }

    public void StartGameAnimation(byte ret)
    {
        // The desk state is set before the coroutine starts, so it is already in place when the
        // message goes out.
        Desk.DeskState = DeskState.D_STATE_WAIT_GAME_OK;
        StartCoroutine(Msg_4_10_Animation(ret));
    }

    public IEnumerator Msg_4_10_Animation(byte ret)
    {
        // The coroutine sends, hides and ends within the frame it starts.
        GameMsg.Self.SendMsg_4_10();
        Hide();
        yield break;
    }
}
