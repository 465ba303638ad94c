/*
 * Turns server notifications about one desk into table display updates, working through UI
 * singletons, the shared static Desk state and follow-up messages sent via GameMsg. Start
 * registers the first instance as Self and subscribes it to MessageLogic events for players
 * entering, leaving or changing. The public G_ methods each move the display on by one stage of a
 * round. G_Reconnect instead rebuilds the whole view from a snapshot of every seat. bankerIndex is
 * written by G_ConfirmBanker and read by the reconnect, bet, spread-bet and end-of-game code to
 * tell the banker's seat apart. lsShowPokerSort is the list that G_ShowPokerSort replays when
 * given no index, and the end-of-game callback clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameRun : MonoBehaviour
{
    [HideInInspector]
    public bool isLook;
    [HideInInspector]
    public int currGameState = 1;
    /// <summary>
    /// curJushu and totalJushu are only compared here: G_GameEndCount shows tip 10 and starts a
    /// 15-second clock only while curJushu &lt; totalJushu, and G_Ready treats curJushu == 0 as the
    /// case before any round.
    /// </summary>
    public int curJushu;
    public int totalJushu;
    public bool isPlayback;
    /// <summary>
    /// 255 stands for no banker yet. The range check in G_Reconnect filters it out because 255 is
    /// never below Desk.maxPlayerCount there, and the SHAI_ZI_NIU_NIU reconnect branch tests it
    /// directly as 0xff.
    /// </summary>
    private byte _bankerIndex = 255;
    [HideInInspector]
    public int curSelectedLookDeskId = int.MaxValue;
    /// <summary>
    /// Replayed in reverse order by IE_ShowPokerSort, reading each entry's playerIndex and pattern,
    /// then emptied at the end of the end-of-game callback so the next round starts with an empty
    /// list.
    /// </summary>
    public List<ShowPokerData> lsShowPokerSort = new List<ShowPokerData>();
    /// <summary>
    /// Holds the first GameRun to run Start; callers elsewhere in this file reach UI panels the
    /// same way, through a static Self.
    /// </summary>
    public static GameRun Self = null;

    /// <summary>
    /// Every write is printed to the log, so banker changes can be traced; the setter does not
    /// check that the value is a valid seat.
    /// </summary>
    public byte bankerIndex
    {
        get
        {
            return _bankerIndex;
        }
        set
        {
            print("设置庄家索引号bankerIndex:" + value);
            _bankerIndex = value;
        }
    }

    /// <summary>
    /// Only the first instance sets Self, initialises GameString and subscribes, so each
    /// MessageLogic event reaches one handler, not one per instance.
    /// </summary>
    void Start()
    {
        if (Self == null)
        {
            Self = this;
            GameString.Init();

            MessageLogic.event_Desk += MessageLogic_event_Desk;
            MessageLogic.event_DeskPlayerChangeInfo += MessageLogic_event_DeskPlayerChangeInfo;
        }
    }

    /// <summary>
    /// Type 20 enters and type 21 leaves the desk; every other type refreshes the user info panel
    /// for that player index.
    /// </summary>
    private void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
    {
        switch (type)
        {
            case 20:
                {
                    enterDesk(p);
                    break;
                }
            case 21:
                {
                    exitDesk(p);
                    break;
                }
            default:
                {
                    // ShowUserInfo is a coroutine, started here as in enterDesk.
                    StartCoroutine(UIUserInfo.Self.ShowUserInfo(p.PlayerIndex));
                    break;
                }
        }
    }

    private void MessageLogic_event_Desk(int type, string desc)
    {
        Debug.Log("DeskEvent:" + type);
        switch (type)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            default:
                break;
        }
    }

    private void backToHall()
    {
        MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
    }

    /// <summary>
    /// Runs ShowUserInfo as a coroutine on this MonoBehaviour, so it keeps running across frames
    /// while this object stays active.
    /// </summary>
    private void enterDesk(Player p)
    {
        StartCoroutine(UIUserInfo.Self.ShowUserInfo(p.PlayerIndex));
    }

    private void exitDesk(Player p)
    {
        print("exitDesk::p.PlayerIndex:" + p.PlayerIndex);
        // Indexes 0 to 5 have a seat panel and tip to hide.
        if (p.PlayerIndex < Desk.maxPlayerCount)
        {
            UIUserInfo.Self.HidePlayer(p.PlayerIndex);
            UIGameTips.Self.HidePlayerTip(p.PlayerIndex);
        }
    }

    private void myExitDesk()
    {
        UITimeCount.Self.HideClock();
        UIUserInfo.Self.HideBanker();
        UIGameTips.Self.HideCenterTip();
        UIGameTips.Self.HideAllPlayerTip(true);
        UIPoker.Self.Init();
        UIChip.Self.Init();
    }

    #region 服务器通知
    ///<summary>
    /// timeCount  如果桌子状态为D_STATE_WAIT_START 时该时间为<br />
    /// --如果等待下一局标志为true ,则时间为等待下一局倒计时时间<br />
    /// --如果没有在等待下一局 ,则为加入等待队列到服务之间的时间差<br />
    /// betChose 当前状态为D_STATE_WAIT_XIAZHU(下注状态)时,该参数值才有效<br />备选下注积分<br />
    /// data 数据包<br />
    public void G_Reconnect(byte timeCount,List<long> betChose,List<ReconnectData> data,bool isAllPlayerOpen)
    {
        //保证数组最大索引号为5
        if (Desk.Me.playState.playState > UserState.U_STATE_LOOKON)       
            Desk.Me.PlayerIndex = 0;

        // Filled while walking data and read by the state switch afterwards: isMeGetBanker and
        // isMeBet are matched by player index, hadShow by the local site id.
        bool isMeGetBanker = false;
        bool isMeBet = false;
        bool hadShow = false;

        print("G_Reconnect 当前桌子状态:" + Desk.DeskState);

        //隐藏所有玩家状态
        UIGameTips.Self.HideAllPlayerTip(true);
        UIGameTips.Self.HideCenterTip();

        //计时器
        if (timeCount > 0 && timeCount < 200)
        {
            // Only timeCount values from 1 to 199 restart the clock; 0 and 200 to 255 leave it as
            // it was.
            UITimeCount.Self.RunClock(timeCount, 0);
        }


        if (bankerIndex >= 0 && bankerIndex < Desk.maxPlayerCount)
        {
            UIUserInfo.Self.ReconnectShowBanker(bankerIndex);
        }

        // Each entry describes one seat. Display calls use its playerIndex, while the Player
        // lookup and the messages sent use its siteId.
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].siteId == Desk.Me.Siteid)
            {
                hadShow = data[i].hadShowPoker;
            }
            // When no player matches the site id, its state and m_Coin0 stay unchanged, but the
            // coin, chip and card display calls below still run for that playerIndex.
            Player player = Desk.GetPlayerBySiteId(data[i].siteId);
            if (player != null)
            {
                player.playState.playState = data[i].playState;
                player.m_Coin0 = data[i].curScore;
            }
            UIUserInfo.Self.updatePlayerCurrentCoin(data[i].playerIndex, data[i].curScore);
            UIChip.Self.SetFinalChip(data[i].playerIndex, data[i].curScore);
            // A positive bet restores the stake on the table. The coin balance is then rebuilt
            // according to how far the round had gone when the connection dropped.
            if (data[i].bet > 0)
            {
                if (data[i].playerIndex == Desk.Me.PlayerIndex)
                {
                    isMeBet = true;
                }
                //飞筹码
                UIChip.Self.ReconnectShowBet(data[i].playerIndex, data[i].bet);
                //断线的时候先下注，后洗牌
                if (Desk.DeskState == DeskState.D_STATE_WAIT_XIAZHU || Desk.DeskState == DeskState.D_STATE_WAIT_XIAZHU_OK)
                {
                    // While betting is still open only the stake is off the balance: with 1000
                    // coins and a bet of 100, the seat shows 900.
                    Desk.GetPlayerByPlayerIndex(data[i].playerIndex).m_Coin[Room.currRoomInfo.coinType] -= data[i].bet;
                    GameMsg.Self.SendMsg_4_18(data[i].siteId);
                }
                else if (Desk.DeskState >= DeskState.D_STATE_WAIT_SENDPOKER && (int)Desk.DeskState <= 37)
                {
                    // Once dealing has begun, the winnings not yet shown are also backed out:
                    // curScore 1200, realWin 300 and bet 100 give 1200 - 300 - 100 = 800.
                    Desk.GetPlayerByPlayerIndex(data[i].playerIndex).m_Coin[Room.currRoomInfo.coinType] = data[i].curScore - data[i].realWin - data[i].bet;
                    if (Desk.DeskState == DeskState.D_STATE_WAIT_LIANGPAI || Desk.DeskState == DeskState.D_STATE_WAIT_LIANGPAI_OK)
                    {
                        // In the LIANGPAI states, only a seat whose first card value is non-zero
                        // has SendMsg_4_25 sent with its site id.
                        if (data[i].pokerValue.Count > 0 && data[i].pokerValue[0] > 0)
                        {
                            GameMsg.Self.SendMsg_4_25(data[i].siteId);
                        }
                    }
                }
                else if (Desk.DeskState >= DeskState.D_STATE_WAIT_BIPAI)
                {
                    Desk.GetPlayerByPlayerIndex(data[i].playerIndex).m_Coin[Room.currRoomInfo.coinType] = data[i].curScore;
                }
            }
            // Cards are redrawn only before GAMEOVER. SHAI_ZI_NIU_NIU desks wait for states past
            // 16, while other play types start at D_STATE_WAIT_SENDPOKER.
            if (Desk.DeskState < DeskState.D_STATE_GAMEOVER)
            {
                // 豆筛子的时候牌的显示
                if ((Desk.Playtype != (int)DeskType.SHAI_ZI_NIU_NIU && Desk.DeskState >= DeskState.D_STATE_WAIT_SENDPOKER) || (Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU && (int)Desk.DeskState > 16))
                {
                    // An empty list or a first value of 0 counts as no known cards, and the seat
                    // then falls to the face-down branch below.
                    if (data[i].pokerValue.Count > 0 && data[i].pokerValue[0] > 0)
                    {
                        byte pattern = data[i].pokerType;
                        // The server's pattern is kept only for a full five-card hand: with three
                        // values, 255 is passed instead.
                        if (data[i].pokerValue.Count != 5)
                        {
                            pattern = 255;
                        }
                        UIPoker.Self.ShowPokerValue(data[i].playerIndex, pattern, data[i].pokerValue, true, isAllPlayerOpen, true, data[i].hadShowPoker);
                        // Index 0 is the one the local player takes when its state is past
                        // U_STATE_LOOKON, so the rub panel receives the local hand, as in
                        // G_SendPoker.
                        if (data[i].playerIndex == 0)
                        {
                            UIRubPoker2.Self.SetValue(data[i].pokerValue);
                        }
                    }
                    else if (data[i].playState >= UserState.U_STATE_QIANGZHUANG)
                    {
                        // Seats without card values but past U_STATE_QIANGZHUANG show backs.
                        // SHAI_ZI_NIU_NIU uses UNOPEN while there is no banker or betting has not
                        // closed, and UNSURE afterwards; other play types always use UNSURE.
                        if (Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU)
                        {
                            if (bankerIndex == 0xff)
                            {
                                UIPoker.Self.ShowPoker(data[i].playerIndex, (byte)EPokerPattern.UNOPEN);
                            }
                            else
                            {
                                if (Desk.DeskState <= DeskState.D_STATE_WAIT_XIAZHU_OK)
                                {
                                    UIPoker.Self.ShowPoker(data[i].playerIndex, (byte)EPokerPattern.UNOPEN);
                                }
                                else
                                {
                                    UIPoker.Self.ShowPoker(data[i].playerIndex, (byte)EPokerPattern.UNSURE);
                                }
                            }
                        }
                        else
                        {
                            UIPoker.Self.ShowPoker(data[i].playerIndex, (byte)EPokerPattern.UNSURE);
                        }
                    }
                }
            }
            // realWin is redrawn for every seat from D_STATE_WAIT_BIPAI on, with 0L as the third
            // argument.
            if (Desk.DeskState >= DeskState.D_STATE_WAIT_BIPAI)
            {
                UIChip.Self.ReconnectShowRealWin(data[i].playerIndex, data[i].realWin, 0L);
            }
            // During QIANGZHUANG, a getBanker value of 255 means the seat has not chosen, so it
            // gets no tip; any other value is shown as that seat's tip.
            if (Desk.DeskState == DeskState.D_STATE_WAIT_QIANGZHUANG)
            {
                //是否是自己抢庄
                if (data[i].getBanker != 255)
                {
                    print(data[i].playerIndex + " " + Desk.Me.PlayerIndex + " " + data[i].siteId);
                    if (data[i].playerIndex == Desk.Me.PlayerIndex)
                    {
                        isMeGetBanker = true;
                    }
                    print((player != null ? player.Nick : "") + "玩家抢了 " + data[i].getBanker + "倍");
                    UIGameTips.Self.ShowPlayerTips(data[i].playerIndex, data[i].getBanker);
                }
            }
            // The banker's rate stays visible on SHAI_ZI_NIU_NIU desks once the QIANGZHUANG state
            // is over.
            if (bankerIndex == data[i].playerIndex && Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU && Desk.DeskState > DeskState.D_STATE_WAIT_QIANGZHUANG)
            {
                UIUserInfo.Self.SetGetBankerRate(bankerIndex, data[i].getBanker);
                UIUserInfo.Self.SetBankerRateVisiable(true, bankerIndex);
            }
        }

        // With every seat drawn, this picks the centre tip and buttons for the desk state, and
        // sends the acknowledgement message that belongs to some states.
        switch (Desk.DeskState)
        {
            case DeskState.D_STATE_WAIT_START:
                {
                    UIGameTips.Self.ShowCenterTip(2);
                }
                break;
            case DeskState.D_STATE_GAMEIN:
                {
                    break;
                }
            case DeskState.D_STATE_WAIT_GAME_OK:
                {
                    GameMsg.Self.SendMsg_4_10();
                }
                break;
            case DeskState.D_STATE_WAIT_QIANGZHUANG:
                {
                    // If the local player has not chosen yet, G_GetBanker reopens the choice
                    // panel. Otherwise only the tip is shown and the clock restarts, here with no
                    // timeCount range check.
                    if (!isMeGetBanker)
                    {
                        G_GetBanker(timeCount);
                    }
                    else
                    {
                        if (Desk.Me.playState.playState > UserState.U_STATE_QIANGZHUANG)
                        {
                            UIGameTips.Self.ShowCenterTip(3);
                        }
                        else
                        {
                            UIGameTips.Self.ShowCenterTip(16);
                        }
                        UITimeCount.Self.RunClock(timeCount, 0);
                    }
                }
                break;
            case DeskState.D_STATE_WAIT_ZHUANGJIA_OK:
                {
                    GameMsg.Self.SendMsg_4_16();
                }
                break;
            case DeskState.D_STATE_WAIT_XIAZHU:
                {
                    GameMsg.Self.SendMsg_4_10();
                    if (Desk.Me.playState.playState > UserState.U_STATE_QIANGZHUANG)
                    {
                        UIGameTips.Self.ShowCenterTip(7);
                    }
                    else
                    {
                        UIGameTips.Self.ShowCenterTip(17);
                    }
                    // The bet buttons come back only when the server sent a choice list with a
                    // positive first entry and the local player has not bet and is not the banker.
                    if (betChose.Count > 0 && betChose[0] > 0 && !isMeBet && bankerIndex != Desk.Me.PlayerIndex)
                    {
                        UIBet.Self.SetBtn(betChose);
                    }
                    // This comes after the tip 7 or 17 above, so the banker sees tip 6 in its
                    // place.
                    if (bankerIndex == Desk.Me.PlayerIndex)
                    {
                        UIGameTips.Self.ShowCenterTip(6);
                    }
                }
                break;
            case DeskState.D_STATE_WAIT_XIAZHU_OK:
                {

                }
                break;
            case DeskState.D_STATE_WAIT_FAPAI_OK:
                {
                    GameMsg.Self.SendMsg_4_22();
                }
                break;
            case DeskState.D_STATE_WAIT_LIANGPAI:
                {
                    // A local hand already shown gets tip 9. A player who has not shown and is
                    // past QIANGZHUANG gets the rub button and tip 8; watchers get neither.
                    if (hadShow)
                    {
                        UIGameTips.Self.ShowCenterTip(9);
                    }
                    else if (Desk.Me.playState.playState > UserState.U_STATE_QIANGZHUANG)
                    {
                        BtnRubPoker.Self.Show();
                        UIGameTips.Self.ShowCenterTip(8);
                    }
                }
                break;
            case DeskState.D_STATE_WAIT_LIANGPAI_OK:
                {
                }
                break;
            case DeskState.D_STATE_WAIT_BIPAI:
                {
                    GameMsg.Self.SendMsg_4_28();
                }
                break;
            case DeskState.D_STATE_GAMEOVER:
                {
                    // Anyone not yet ready after a round gets tip 14 and the ready button; a ready
                    // player only loses the not-in-game tips.
                    if (Desk.Me.playState.playState != UserState.U_STATE_READY)
                    {
                        UIGameTips.Self.ShowCenterTip(14);
                        UIStart.Self.ShowBtnReady();
                    }
                    else
                    {
                        UIGameTips.Self.HideNotInGameTips();
                    }
                }
                break;
            default:
                break;
        }

        // This runs after the switch, so U_STATE_SIDE hides any button the switch above had just
        // shown.
        if (Desk.Me.playState.playState == UserState.U_STATE_SIDE)
        {
            HideAllButton();
        }
    }

    public void G_WaitStart(byte timeCount,List<ReconnectData> data)
    {
        print("G_WaitStart");
        UIGameTips.Self.ShowCenterTip(2);
        // A timeCount of 0 leaves the clock off while tip 2 is still shown.
        if (timeCount > 0)
        {
            UITimeCount.Self.RunClock(timeCount, 0);
        }
        var activePlayers = Desk.GetAllActivePlayer();
        for (int i = 0; i < activePlayers.Count; i++)
        {
            print("players[" + i + "].PlayerIndex:" + activePlayers[i].PlayerIndex + " playState:" + activePlayers[i].playState.playState);
            // Replays the ready tip for players already marked ready, using opt 20.
            if (activePlayers[i].playState.playState == UserState.U_STATE_READY)
            {
                G_Ready(activePlayers[i].PlayerIndex, 20);
            }
        }
    }

    /// <summary>
    /// Always restarts the clock with timeCount; G_ShowBeginBtn is called only when the local state
    /// is U_STATE_BIPAI.
    /// </summary>
    public void G_TimeCountStart(byte timeCount)
    {
        UITimeCount.Self.RunClock(timeCount, 0);
        print("playState:" + Desk.Me.playState.playState);
        if (Desk.Me.playState.playState == UserState.U_STATE_BIPAI)
        {
            G_ShowBeginBtn();
        }

    }

    public void G_Ready(byte playerIndex, byte opt)
    {
        // Only opt 20 updates the display; the replay in G_WaitStart passes it too.
        if (opt == 20)
        {
            // Hiding the ready button only for the local index lets other seats' ready events
            // update just their tips.
            if (playerIndex == Desk.Me.PlayerIndex)
            {
                UIStart.Self.HideBtnReady();
            }
            UIGameTips.Self.ShowPlayerTips(playerIndex, 5);
            // Only index 0 changes the centre tip. Inside a running game it shows tip 13 with the
            // not-in-game tips; otherwise it shows tip 2 to a non-owner before the first round,
            // tip 1 in later rounds, and nothing to the owner before the first round.
            if (playerIndex == 0)
            {
                if (Desk.DeskState >= DeskState.D_STATE_WAIT_START && Desk.DeskState < DeskState.D_STATE_GAMEOVER)
                {
                    UIGameTips.Self.ShowCenterTip(13);
                    UIGameTips.Self.ShowNotInGameTips();
                }
                else
                {
                    if (Self.curJushu == 0)
                    {
                        if (!Desk.Me.isOwner)
                        {
                            UIGameTips.Self.ShowCenterTip(2);
                        }
                    }
                    else
                    {
                        UIGameTips.Self.ShowCenterTip(1);
                    }
                    UIGameTips.Self.HideNotInGameTips();
                }
            }
        }
    }

    /// <summary>
    /// Only state 1 marks the seat disconnected; any other value clears the mark.
    /// </summary>
    public void G_Disconnect(byte playerIndex, byte state)
    {
        UIDisconnection.Self.SetDisconnect(playerIndex, state == 1);
    }

    /// <summary>
    /// Clears the previous round's clock, tips and share button first. A local player past
    /// U_STATE_LOOKON becomes a player who cannot leave but can dismiss; anyone else becomes a
    /// watcher with tip 11 and the opposite menu settings.
    /// </summary>
    public void G_GameStart(string hashvalue)
    {

        UITimeCount.Self.HideClock();
        UIGameTips.Self.HideAllPlayerTip(true);
        UIGameTips.Self.HideCenterTip();
        UIStart.Self.HideBtnShare();
        if (Desk.Me.playState.playState > UserState.U_STATE_LOOKON)
        {
            Desk.Me.State = MeState.P_STATE_GAME;
            UIMenu.Self.SetLeaveClickable(false);
            UIMenu.Self.SetDismissClickable(true);
        }
        else
        {
            Desk.Me.State = MeState.P_STATE_LOOK_ON;
            UIGameTips.Self.ShowCenterTip(11);
            UIGameTips.Self.ShowNotInGameTips();
            UIMenu.Self.SetLeaveClickable(true);
            UIMenu.Self.SetDismissClickable(false);
        }
        SoundHelper.Self.PlayOneShot("gamestart", SoundType.deskSound, 0);
        UIStart.Self.StartGameAnimation(1);

    }

    ///<summary>
    /// timeCount  抢庄的倒计时<br />
    /// 开始抢庄时，服务器会发出这个消息，提示玩家进行抢庄操作，另外这个消息会触发timeCount发送开始倒计时消息<br />
    public void G_GetBanker(byte timeCount)
    {
        UITimeCount.Self.RunClock(timeCount, EnumDef.SET_TIME_OPERATE_QIANGZHUANG);
        if (Desk.Me.playState.playState >= UserState.U_STATE_QIANGZHUANG)
        {
            UIGameTips.Self.ShowCenterTip(3);
            if (Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU)
            {
                UIGetBanker2.Self.Show();
            }
            else
            {
                UIGetBanker.Self.Show();
            }
        }
        else
        {
            UIGameTips.Self.ShowCenterTip(16);
        }
    }

    ///<summary>
    /// playerIndex 庄家索引号  type 0 玩家抢庄, 1 系统默认抢庄, 2用户轮庄<br />
    /// 庄家确阿恩定<br />
    public void G_ConfirmBanker(byte playerIndex, byte type)
    {
        UIGameTips.Self.HideAllPlayerTip(true);
        bankerIndex = playerIndex;
        UITimeCount.Self.HideClock();
        UIUserInfo.Self.ShowBanker(playerIndex, type);
        UIGetBanker.Self.Hide();
        UIGetBanker2.Self.Hide();
        if (type == 0)
        {
            UIGameTips.Self.ShowCenterTip(4);
        }
        else if (type == 2)
        {
            UIGameTips.Self.ShowCenterTip(5);
        }
        else
        {
        }
    }

    ///<summary>
    /// timeCount 下注倒计时<br />
    /// coins 下注的积分列表，可以通过可视化界面进行参数策划<br />
    public void G_Bet(byte timeCount, List<long> coins)
    {
        UIGameTips.Self.HideAllPlayerTip(true);
        UITimeCount.Self.RunClock(timeCount, EnumDef.SET_TIME_OPERATE_BET);
        UIUserInfo.Self.HideWhoBecomeBankerTip();
        print("G_Bet playState:" + Desk.Me.playState);
        if (Desk.Me.playState.playState > UserState.U_STATE_LOOKON)
        {
            if (bankerIndex == 0)
            {
                UIGameTips.Self.ShowCenterTip(6);
            }
            else
            {

                UIBet.Self.SetBtn(coins);
                UIGameTips.Self.ShowCenterTip(7);
            }
        }
        else
        {
            UIGameTips.Self.ShowCenterTip(17);
        }
    }


    /// <summary>
    /// 广播别的玩家下注
    /// <param name="playerIndex">下注筹码玩家</param>
    /// <param name="betChip">玩家下注金币</param>
    public void G_SpreadBet(byte playerIndex, long betChip)
    {
        print("G_SpreadBet playerIndex:" + playerIndex + " bankerIndex:" + bankerIndex + " betChip:" + betChip);
        if (playerIndex != bankerIndex)
        {
            if (Desk.GetMyIndex() == playerIndex)
            {
                UIBet.Self.HideBtn();
                UIGameTips.Self.ShowCenterTip(17);
            }
            UIChip.Self.FromFaceToBet(playerIndex, betChip);
        }
    }

    ///<summary>
    /// myPokers 自己的玩家牌<br />
    /// currPlayer 在牌局内的玩家<br />
    /// pokerNum  牌副数<br />
    public void G_SendPoker(List<int> myPokers, List<byte> currPlayer, byte pokerNum)
    {
        UITimeCount.Self.HideClock();
        UIBet.Self.HideBtn();
        UIGameTips.Self.HideAllPlayerTip(true);

        UIPoker.Self.StartSendPoker(myPokers, currPlayer, pokerNum);
        UIRubPoker2.Self.SetValue(myPokers);
    }

    /// <summary>
    /// 摊牌 
    /// <param name="djstime">倒计时</param>
    public void G_ShowPoker(byte djstime)
    {
        UITimeCount.Self.RunClock(djstime, EnumDef.SET_TYTE_OPERARE_ADDPOKER);
        if ((int)Desk.Me.playState.playState > 37)
        {
            BtnRubPoker.Self.Show();
            UIGameTips.Self.ShowCenterTip(8);
        }
        else
        {
            UIGameTips.Self.ShowCenterTip(9);
        }
    }

    /// <summary>
    /// 玩家摊牌
    /// <param name="playerIndex">索引号</param>
    /// <param name="pokerPattern">牌类型</param>
    /// <param name="pokerValues">玩家的牌值</param>
    public void G_SpreadShowPoker(byte playerIndex, byte pokerPattern, List<int> pokerValues)
    {
        if (playerIndex == Desk.Me.PlayerIndex)
        {
            UIGameTips.Self.ShowCenterTip(9);
            UIPoker.Self.ResetHandPokerPosition(playerIndex);
            UICommitPoker.Self.Hide();
            BtnRubPoker.Self.Hide();
        }
        UIPoker.Self.ShowPokerValue(playerIndex, pokerPattern, pokerValues, true, true, false, true);

    }

    /// <summary>
    /// With the default 255 the whole stored list is replayed; otherwise one seat is revealed. The
    /// sound name is built from the pattern and sex, for example pattern 7 with Sex 2 gives
    /// "niu_7_girl" and any other Sex gives "niu_7_boy".
    /// </summary>
    public void G_ShowPokerSort(byte playerIndex = 255)
    {
        print("G_ShowPokerSort");
        if (playerIndex == 255)
        {
            StartCoroutine(IE_ShowPokerSort(lsShowPokerSort));
        }
        else
        {
            // The pattern is read before TurnPoker so the position and the sound use the value
            // held before the turn.
            byte pattern = UIPoker.Self.GetPattern(playerIndex);
            UIPoker.Self.TurnPoker(playerIndex);
            UIPoker.Self.ShowPokerPattern(playerIndex);
            UIPoker.Self.SetPokerPosition(playerIndex, pattern);
            SoundHelper.Self.PlayOneShot("niu_" + pattern + (Desk.Players[playerIndex].Sex == 2 ? "_girl" : "_boy"), SoundType.playerSound, 0);
        }

    }


    /// <summary>
    /// Walks the list from last to first, waiting one second after each seat: three entries reveal
    /// indexes 2, 1 and 0 over about three seconds.
    /// </summary>
    IEnumerator IE_ShowPokerSort(List<ShowPokerData> lsSort)
    {
        for (int i = lsSort.Count - 1; i >= 0; i--)
        {
            print("IE_ShowPokerSort:" + lsSort[i].playerIndex);
            UIPoker.Self.TurnPoker(lsSort[i].playerIndex);
            UIPoker.Self.ShowPokerPattern(lsSort[i].playerIndex);
            UIPoker.Self.SetPokerPosition(lsSort[i].playerIndex, lsSort[i].pattern);
            SoundHelper.Self.PlayOneShot("niu_" + lsSort[i].pattern + (Desk.Players[lsSort[i].playerIndex].Sex == 2 ? "_girl" : "_boy"), SoundType.playerSound, 0);
            yield return new WaitForSeconds(1f);
        }

    }

    ///<summary>
    /// bankSiteId 庄家座位号索引<br />
    /// timeCount 倒计时<br />
    /// datas 结算数据集<br />
    public IEnumerator G_GameEndCount(byte bankSiteId, byte timeCount, List<CountData> datas)
    {
        UITimeCount.Self.HideClock();
        if (curJushu < totalJushu)
        {
            UIGameTips.Self.ShowCenterTip(10);
        }
        UICommitPoker.Self.Hide();
        UIGameTips.Self.HideAllPlayerTip(true);
        List<byte> winnerIndex = new List<byte>();
        List<byte> loserIndex = new List<byte>();

        //正常结算显示庄家牌
        if (Desk.Me.PlayerIndex != bankerIndex && !GameModel.Self.hadShowBankerPoker)
        {
            // The local banker's own cards are already visible, and GameModel's flag prevents a
            // second reveal.
            G_ShowPokerSort(bankerIndex);
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < datas.Count; i++)
        {
            UIChip.Self.SetFinalChip(datas[i].playerindex, datas[i].currcoin);
            // Seats are sorted by the sign of wincoin; a seat with 0 is in neither list.
            if (datas[i].wincoin > 0)
            {
                winnerIndex.Add(datas[i].playerindex);
            }
            else if (datas[i].wincoin < 0)
            {
                loserIndex.Add(datas[i].playerindex);
            }
        }
        SoundHelper.Self.PlaySound("flyGold", SoundType.deskSound);
        // Runs when the fly-chip animation ends. It marks the desk GAMEOVER and every in-game
        // player U_STATE_OVER, and starts a 15-second clock with tip 14 only while rounds remain.
        System.Action callback = delegate
        {
            print("结算动画的回调");
            GameMsg.Self.SendMsg_4_28();
            if (curJushu < totalJushu)
            {
                UITimeCount.Self.RunClock(15, 0);
                UIGameTips.Self.ShowCenterTip(14);
            }
            else
            {
                UIGameTips.Self.HideCenterTip();
            }
            Desk.DeskState = DeskState.D_STATE_GAMEOVER;
            foreach (Player player in Desk.GetAllInGamePlayer())
            {
                player.playState.playState = UserState.U_STATE_OVER;
            }

            if ((int)Desk.Me.playState.playState > 5)
            {
                G_ShowBeginBtn();
            }

            SoundHelper.Self.StopSound(SoundType.deskSound);
            // The win or lose sound follows this program's own entry of datas; a watcher, who has
            // none, takes the first entry, so the list must not be empty when this runs.
            CountData own = datas.Find(d => d.playerindex == Desk.Me.PlayerIndex) ?? datas[0];
            if (own.wincoin >= 0)
            {
                SoundHelper.Self.PlaySound("gameWin", SoundType.effectSound);
            }
            else
            {
                SoundHelper.Self.PlaySound("gameLose", SoundType.effectSound);
            }
            // Clearing here keeps the next round's default G_ShowPokerSort from replaying this
            // round's seats.
            lsShowPokerSort.Clear();
        };

        // The four play types listed use the same animation. Any other Playtype starts no
        // animation, so the callback and its state changes never run.
        if (Desk.Playtype == (int)DeskType.QIANG_ZHUANG_NIU_NIU)
        {
            UIChip.Self.QiangZhuangFlyChip(winnerIndex, loserIndex, bankSiteId, datas, callback);
        }
        else if (Desk.Playtype == (int)DeskType.BASE_ON_ZHUANGJIA_NIU_NIU)
        {
            UIChip.Self.QiangZhuangFlyChip(winnerIndex, loserIndex, bankSiteId, datas, callback);
        }
        else if (Desk.Playtype == (int)DeskType.FREE_QIANG_ZHUANG_NIUNIU)
        {
            UIChip.Self.QiangZhuangFlyChip(winnerIndex, loserIndex, bankSiteId, datas, callback);
        }
        else if (Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU)
        {
            UIChip.Self.QiangZhuangFlyChip(winnerIndex, loserIndex, bankSiteId, datas, callback);

        }
    }


    /// <summary>
    /// Returns the table to empty and hides every button. bankerIndex keeps its value; only
    /// G_ConfirmBanker changes it in this class.
    /// </summary>
    public void G_Reset()
    {
        print("重置");
        UITimeCount.Self.HideClock();
        UIPoker.Self.Init();
        UIChip.Self.Init();
        UIUserInfo.Self.HideBanker();
        UIUserInfo.Self.SetBankerRateVisiable(false, 255);
        UIRubPoker2.Self.Clear();
        UIGameTips.Self.HideAllPlayerTip(true);
        HideAllButton();
    }

    /// <summary>
    /// 显示开始按钮
    /// </summary>
    public void G_ShowBeginBtn()
    {
    }
    #endregion

    /// <summary>
    /// Shared by G_Reset and by G_Reconnect's U_STATE_SIDE case, so both close the same set of
    /// start, choice, bet, commit and rub controls.
    /// </summary>
    public void HideAllButton()
    {
        UIStart.Self.Hide();
        UIGetBanker.Self.Hide();
        UIGetBanker2.Self.Hide();
        UIBet.Self.HideBtn();
        UICommitPoker.Self.Hide();
        BtnRubPoker.Self.Hide();
    }
}
