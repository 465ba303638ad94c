/*
 * Handles one command group (command 4) of the game's network protocol for a card table: it builds
 * and sends the client's requests and decodes the server's replies and broadcasts for that group.
 * Start subscribes DealGameMsg to MessageLogic.event_MessageArrivaled, which drops every other
 * command and routes each sub-command to its DealMsg_4_n handler. Each handler reads its fields in
 * the exact wire order, updates the shared Desk, GameModel and GameRun state, and drives the UI
 * singletons. Show-card broadcasts (4_25) are queued and replayed half a second apart by a
 * coroutine, which acknowledges each one. The compare-cards message (4_28) flushes that queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Unity component and process-wide access point for this message group; the static instance is
/// only valid after Start has run on the first instance.
/// </summary>
public class GameMsg : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// Backing field for Self; it stays null until the first instance runs Start and is never reset
    /// in OnDestroy.
    /// </summary>
    private static GameMsg self = null;

    public static GameMsg Self
    {
        get
        {
            return self;
        }
    }

    #endregion

    /// <summary>
    /// The first instance to start claims the singleton slot. A second instance leaves self
    /// unchanged but still subscribes its own handler to incoming messages.
    /// </summary>
    void Start()
    {
        if (self == null)
        {
            self = this;
        }

        //接受消息处理消息函数
        MessageLogic.event_MessageArrivaled += DealGameMsg;
    }

    /// <summary>
    /// Unsubscribing here matches the subscription made in Start, so a destroyed component is no
    /// longer called from the static event.
    /// </summary>
    void OnDestroy()
    {
        MessageLogic.event_MessageArrivaled -= DealGameMsg;
    }

    /// <summary>
    /// Any message whose command is not 4 returns at once. Sub-commands with no case in the switch
    /// below fall into default and are ignored without reading any data.
    /// </summary>
    private void DealGameMsg(MessageDate msg)
    {
        if (msg.MessageCmd != 4)
        {
            return;
        }

        switch (msg.MessageSCmd)
        {
            case 1:
                DealMsg_4_1(msg);
                break;
            case 2:
                DealMsg_4_2(msg);
                break;
            case 5:
                DealMsg_4_5(msg);
                break;
            case 7:
                DealMsg_4_7(msg);
                break;
            case 9:
                DealMsg_4_9(msg);
                break;
            case 10:
                DealMsg_4_10(msg);
                break;
            case 14:
                DealMsg_4_14(msg);
                break;
            case 15:
                DealMsg_4_15(msg);
                break;
            case 16:
                DealMsg_4_16(msg);
                break;
            case 17:
                DealMsg_4_17(msg);
                break;
            case 18:
                DealMsg_4_18(msg);
                break;
            case 22:
                DealMsg_4_22(msg);
                break;
            case 24:
                DealMsg_4_24(msg);
                break;
            case 25:
                DealMsg_4_25(msg);
                break;
            case 27:
                DealMsg_4_27(msg);
                break;
            case 28:
                DealMsg_4_28(msg);
                break;
            case 30:
                DealMsg_4_30(msg);
                break;
            case 40:
                DealMsg_4_40(msg);
                break;
            case 41:
                DealMsg_4_41(msg);
                break;
            case 50:
                DealMsg_4_50(msg);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every send method follows the same pattern: a new MessageDate, a header of command 4 plus
    /// the sub-command, a payload written in wire order, then MessageManage.SendMessage.
    /// </summary>
    public void SendMsg_4_1()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 1);

        // GetSeed builds a 12-character random string here; the payload that goes on the wire is
        // the single byte 20.
        string seed = GetSeed();
        msg.WriteDate((byte)20);

        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_2()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 2);

        msg.WriteDate((byte)1);

        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_9()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 9);

        msg.WriteDate((byte)1); 

        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_10()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 10);

        msg.WriteDate((byte)1); 

        MessageManage.SendMessage(msg);
    }

    /// <summary>
    /// The payload is two bytes: the local player's server seat id from Desk, followed by the
    /// isBank value exactly as the caller passed it.
    /// </summary>
    public void SendMsg_4_14(byte isBank)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 14);

        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);
        msg.WriteDate(isBank);

        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_16()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 16);

        msg.WriteDate((byte)1); 

        MessageManage.SendMessage(msg);
    }

    /// <summary>
    /// The payload is the local seat id byte followed by the bet amount as a long, so the bet is
    /// written in the 64-bit form that the bet-related handlers read with ReadInt64.
    /// </summary>
    public void SendMsg_4_17(long betChip)
    {
        print("SendMsg_4_17 betChip:" + betChip);
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 17);

        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);
        msg.WriteDate(betChip);

        MessageManage.SendMessage(msg);
    }

    /// <summary>
    /// The seat id is supplied by the caller instead of being taken from Desk, so any seat can be
    /// named.
    /// </summary>
    public void SendMsg_4_18(byte siteId)
    {
        print("SendMsg_4_18:" + siteId);
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 18);
        
        msg.WriteDate(siteId);
        
        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_22()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 22);

        msg.WriteDate((byte)1);  // always: 1

        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_24()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 24);

        byte siteId = Desk.GetMySiteID();
        msg.WriteDate(siteId);

        MessageManage.SendMessage(msg);
    }

    /// <summary>
    /// Called by the show-card queue once a broadcast has been replayed and its delay has passed.
    /// It echoes the seat id taken from that broadcast.
    /// </summary>
    public void SendMsg_4_25(byte siteId)
    {
        print("亮牌动画完成 SendMsg_4_25:" + siteId);
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 25);

        msg.WriteDate(siteId);

        MessageManage.SendMessage(msg);
    }

    public void SendMsg_4_27()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 27);

        msg.WriteDate((byte)1);  // always: 1

        MessageManage.SendMessage(msg);
    }

    // 请求加入房间
    public void SendMsg_4_28()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 28);

        msg.WriteDate((byte)1);  // always: 1

        MessageManage.SendMessage(msg);
    }

    // 申请解散
    public void SendMsg_4_40()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 40);

        msg.WriteDate((byte)1);  // always: 1

        MessageManage.SendMessage(msg);
    }

    //同意解散
    public void SendMsg_4_41(byte opt)
    {
        // The opt byte comes from the caller and is sent unchanged as the whole payload.
        print("响应解散 SendMsg_4_41 opt:" + opt);
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 41);

        msg.WriteDate(opt);

        MessageManage.SendMessage(msg);
    }

    #region Deal Msg

    //准备
    private void DealMsg_4_1(MessageDate msg)
    {
        // The broadcast holds the seat id and the option byte. The player is marked READY before
        // GameRun.G_Ready is called with the local index and the raw option.
        byte serverSiteId = msg.ReadByte();
        byte opt = msg.ReadByte();
        print("<color=#00FFFF>广播玩家准备信息 DealMsg_4_1 serverSiteId:"+serverSiteId+" opt:"+opt+"</color>");

        byte index = Desk.GetPlayerIndexBySiteId(serverSiteId);
        Player player = Desk.GetPlayerBySiteId(serverSiteId);
        player.playState.playState = UserState.U_STATE_READY;
        GameRun.Self.G_Ready(index, opt);
    }

    //进入游戏
    private void DealMsg_4_2(MessageDate msg)
    {
        // A full table snapshot starts a fresh view, so any show-card broadcasts still queued from
        // earlier are dropped before parsing begins.
        if(msgList_4_25 != null)
        {
            msgList_4_25.Clear();
        }

        // The fields below must be read in exactly this order because MessageDate is consumed
        // sequentially. The table key is a fixed 6-byte UTF-8 field whose trailing NUL padding is
        // trimmed.
        byte deskState = msg.ReadByte();
        byte playType = msg.ReadByte();
        byte coinType = msg.ReadByte();
        string tableKey = msg.ReadUTf8String(6).TrimEnd('\0');
        byte curTurnNum = msg.ReadByte();
        byte totalTurnNum = msg.ReadByte();
        int baseRate = msg.ReadInt32();
        byte coinRate = msg.ReadByte();
        byte timeCount = msg.ReadByte();
        byte bankerSiteId = msg.ReadByte();
        
        UIGameTips.Self.Clear();

        if ((DeskState)deskState > DeskState.D_STATE_WAIT_QIANGZHUANG)
        {
            if (playType == 0)
            {
                //此时游戏已经开始，不是有人中途加入游戏
                //这时候服务器可能发的庄家id为255，不一定牌局里已经有庄了
                if (bankerSiteId == 255)
                {
                    Desk.Players[6].Enable = true;
                }
            }
        }
        // The banker index is first resolved from the seat id and then replaced by 255 in two
        // cases: while the table waits for the banker bidding, and at or after game over when
        // playType is 0. The value 255 matches what the server sends for the banker seat when no
        // banker is given.
        GameRun.Self.bankerIndex = Desk.GetPlayerIndexBySiteId(bankerSiteId);
        if ((DeskState)deskState == DeskState.D_STATE_WAIT_QIANGZHUANG)
        {
            GameRun.Self.bankerIndex = 255;
        }
        if ((DeskState)deskState >= DeskState.D_STATE_GAMEOVER && playType == 0)
        {
            GameRun.Self.bankerIndex = 255;
        }

        // A count byte is followed by that many Int64 totals. They are collected in wire order and
        // handed to G_Reconnect.
        byte totalInGamePlayerNum = msg.ReadByte();
        List<long> allWinScore = new List<long>();
        for (int i = 0; i < totalInGamePlayerNum; i++)
        {
            allWinScore.Add(msg.ReadInt64());
        }

        // A destroySiteId of 255 means no dismissal vote is open; the check near the end of this
        // method relies on that. optPlayerNum is a bitmask, and each set bit in the low six
        // positions adds that bit's position. For example, a mask of 5 (binary 101) yields
        // positions 0 and 2.
        byte destroySiteId = msg.ReadByte();
        byte optPlayerNum = msg.ReadByte();
        List<byte> destroyPlayerIndex = new List<byte>();
        byte[] destroyFlag = new byte[6] { 1, 2, 4, 8, 16, 32 };
        for (byte i = 0; i < destroyFlag.Length; i++)
        {
            if (((byte)(destroyFlag[i] & optPlayerNum)) > 0)
            {
                destroyPlayerIndex.Add(i);
            }
        }

        int ownerUid = msg.ReadInt32();
        // The owner nickname is a fixed 36-byte field; like the table key, its NUL padding is
        // trimmed.
        string ownerNick = msg.ReadUTf8String(36).TrimEnd('\0');

        GameModel.Self.ownerUid = ownerUid;
        GameModel.Self.ownerName = ownerNick;
        // Ownership is decided by comparing the local uid with the owner uid just read. The flag
        // is rewritten on every snapshot, so a change of owner is picked up.
        if (Desk.Me.Uid == ownerUid)
        {
            Desk.Me.isOwner = true;
        }
        else
        {
            Desk.Me.isOwner = false;
        }

        // Each player record is read in this order: seat, total score, card pattern, a count of
        // Int32 card values, state, bet, round win, banker-bid byte and a shown-cards byte. A
        // shown-cards byte of exactly 1 counts as shown.
        byte playerNum = msg.ReadByte();
        List<ReconnectData> reconnectData = new List<ReconnectData>();
        bool isInGame = true;

        #region 战绩查看处理
        GameModel.Self.inGameIndexs.Clear();
        #endregion

        print(string.Format("<color=#00FFFF>进入游戏 DealMsg_4_2 deskstate:{0} playType:{1} coinType:{2} tableKey:{3} turnNum:{4} rateType:{5} timeCount:{6} bankerSiteId:{7} bet0: playerNum:{8}</color>",(DeskState)deskState,playType,coinType,tableKey,curTurnNum,coinRate,timeCount,bankerSiteId,playerNum));
        byte readyNum = 0;
        for (int i = 0; i < playerNum; i++)
        {
            ReconnectData data = new ReconnectData();
            byte serverSiteId = msg.ReadByte();
            long score = msg.ReadInt64();
            byte pokerType = msg.ReadByte();
            byte pokerValueNum = msg.ReadByte();
            List<int> pokerValues = new List<int>();
            string pokerValuesText = string.Empty;
            for (int j = 0; j < pokerValueNum; j++)
            {
                int v = msg.ReadInt32();
                pokerValuesText += v.ToString()+",";
                pokerValues.Add(v);
            }
            byte playerState = msg.ReadByte();
            long bet = msg.ReadInt64();
            long realWin = msg.ReadInt64();
            byte isBank = msg.ReadByte();
            byte hadShowPoker = msg.ReadByte();
            data.siteId = serverSiteId;
            data.curScore = score;
            data.pokerType = pokerType;
            data.pokerValue = pokerValues;
            data.playState = (UserState)playerState;
            data.bet = bet;
            data.realWin = realWin;
            data.getBanker = isBank;
            data.hadShowPoker = hadShowPoker == 1;
            
            // readyNum counts the records whose state is READY. Later it decides whether the
            // owner's start button becomes clickable.
            if(data.playState == UserState.U_STATE_READY)
            {
                readyNum += 1;
            }

            print("解析重连玩家数据：siteId= "+serverSiteId+"  有几张牌："+pokerValueNum+"牌值："+pokerValuesText+"本局输赢："+realWin+"本局下注："+bet+"抢庄："+isBank+"总输赢："+score);

            // A local player index is resolved, and the record is added to GameModel.inGameIndexs,
            // only when the raw desk state is above 10. The same threshold picks the reconnect
            // path below, so a waiting table leaves playerIndex unset.
            if (deskState > 10)
            {
                data.playerIndex = Desk.GetPlayerIndexBySiteId(data.siteId);

                #region 战绩查看处理
                GameModel.Self.inGameIndexs.Add(data.playerIndex);
                #endregion
            }

            reconnectData.Add(data);
        }
        // Desk, room and model fields are applied only after every record has been parsed.
        // playType 3 sets openNumWhileSendPoker to 4, and every other play type sets it to 0.
        // lastBankerIndex stores the banker index after the 255 overrides above.
        Desk.DeskState = (DeskState)deskState;
        Room.currRoomInfo.roomPlayType = playType;
        Desk.Playtype = playType;
        UIGlobal.openNumWhileSendPoker = playType == 3 ? 4 : 0;
        Desk.CoinRate = coinRate;
        Room.currRoomInfo.coinType = coinType;
        Desk.BaseRate = baseRate;
        Desk.TableKey = tableKey;
        GameModel.Self.lastBankerIndex = GameRun.Self.bankerIndex;
        GameModel.Self.hadShowBankerPoker = false;
        GameModel.Self.isAllPlayerShowPoker = false;
        GameModel.Self.hadShowPokerPlayerNum = 0;
        GameModel.Self.playerNum = playerNum;
        // G_Reset runs before the round counters and top-bar texts are set, so those values are
        // not cleared after they are applied.
        GameRun.Self.G_Reset();
        GameRun.Self.curJushu = curTurnNum;
        GameRun.Self.totalJushu = totalTurnNum;
        UITopInfo.Self.SetTurn(curTurnNum);
        UITopInfo.Self.SetPlayType(playType);
        UITopInfo.Self.SetDeskId(tableKey);
        UITopInfo.Self.SetDijin(baseRate.ToString());
        UITopInfo.Self.SetJuhao(string.Empty);
        UIPatternTip.Self.SetRate(coinRate);
        UIStart.Self.HideBtnShare();
        UIRubPoker2.Self.Hide2();
        UIDismiss.Self.Hide();

        // isInGame compares the raw desk state byte with 37 and is passed to G_Reconnect.
        if ((byte)Desk.DeskState >= 37)
        {
            isInGame = true;
        }
        else
        {
            isInGame = false;
        }
        
        // 是否重连
        if (deskState > 10)
        {
            // In the reconnect path, leaving is allowed only when the local player's state is
            // below BEGIN and the game is not over; in that case a not-in-game tip is shown.
            // Otherwise the leave button is disabled.
            GameRun.Self.G_Reconnect(timeCount, allWinScore, reconnectData, isInGame);

            if (Desk.Me.playState.playState < UserState.U_STATE_BEGIN && Desk.DeskState != DeskState.D_STATE_GAMEOVER)
            {
                UIMenu.Self.SetLeaveClickable(true);
                UIGameTips.Self.ShowNotInGameTips();
            }
            else
            {
                UIMenu.Self.SetLeaveClickable(false);
            }
        }
        else
        {
            GameRun.Self.G_WaitStart(timeCount, reconnectData);
        }

        // This runs after the reconnect branch, so for the owner in playType 2 it overrides
        // whatever that branch set for the leave button.
        if (Desk.Me.isOwner && Desk.Playtype == 2)
        {
            UIMenu.Self.SetLeaveClickable(false);
        }

        // Before the first round (curJushu 0) the owner gets the start and share buttons. Start is
        // made clickable only when the snapshot showed at least two READY players.
        if (Desk.Me.isOwner && GameRun.Self.curJushu == 0)
        {
            UIGameTips.Self.HideCenterTip();
            UIStart.Self.ShowBtnStart();
            UIStart.Self.ShowBtnShare();
           
			if (readyNum >= 2)
            {
                UIStart.Self.SetBtnStartClickable(true);    
            }
        }

        // This restores an open dismissal vote. The requester's light and each mask position are
        // turned on. Each bit position from the mask is passed to GetPlayerIndexBySiteId as a seat
        // id. If the requester's seat cannot be resolved to a player, the panel is not shown.
        if (destroySiteId != 255)
        {
            print("打开申请解散的界面:"+optPlayerNum+"_"+destroyPlayerIndex.Count);
            Player destroyer = Desk.GetPlayerBySiteId(destroySiteId);
            if (destroyer != null)
            {
                UIDismiss.Self.Show();
                UIDismiss.Self.InitLight(destroyer.Nick,timeCount);
                UIDismiss.Self.SetLight(destroyer.PlayerIndex, true);
                destroyPlayerIndex.ForEach(delegate(byte site)
                                                    {
                                                        UIDismiss.Self.SetLight(Desk.GetPlayerIndexBySiteId(site),true);
                                                    });
            }
        }
    }

    // 服务器的广播
    private void DealMsg_4_5(MessageDate msg)
    {
        // This message carries no payload. It shows center tip 14 and the ready button.
        print("开始准备下一局");
        UIGameTips.Self.ShowCenterTip(14);
        UIStart.Self.ShowBtnReady();
    }

    // 客户端断线重连服务器告诉客户端
    private void DealMsg_4_7(MessageDate msg)
    {
        // The seat id is converted to a local index. The raw state byte is passed unchanged to
        // GameRun.G_Disconnect.
        byte serverSiteId = msg.ReadByte();
        byte state = msg.ReadByte();

        print("<color=#00FFFF>广播玩家状态更新 DealMsg_4_7 serverSiteId:"+ serverSiteId + " state:"+ state + "</color>");

        byte index = Desk.GetPlayerIndexBySiteId(serverSiteId);
        GameRun.Self.G_Disconnect(index, state);
    }

    // 开始游戏
    private void DealMsg_4_9(MessageDate msg)
    {
        // A result of 0 means success and starts the start animation. Any other value is looked up
        // in ErrorCode for a message box, and the start button comes back when that box is closed
        // so the owner can try again.
        byte opt= msg.ReadByte();
        if (opt == 0)
        {
            print("游戏开始成功");
            UIStart.Self.StartGameAnimation(1);
        }
        else
        {
            Debug.LogError("游戏开始失败 ret:"+opt);
            UIMsgBox.ShowMsgBox("[7D2F00FF]" + ErrorCode.GetErrorCode(opt) + "[-]", () =>
                                                        {
                                                           UIStart.Self.ShowBtnStart();
                                                        });
        }
    }

    //牌局开始
    private void DealMsg_4_10(MessageDate msg)
    {
        // The round-start message carries a 15-byte round number and a 128-byte hash string, both
        // NUL-trimmed, followed by two Int32 turn counters and a list of state and seat byte
        // pairs.
        byte opt = msg.ReadByte();
        string juhao = msg.ReadUTf8String(15).TrimEnd('\0');
        string hashValue = msg.ReadUTf8String(128).TrimEnd('\0');
        int curTurn= msg.ReadInt32();
        int totalTurn = msg.ReadInt32();
        byte playerNum = msg.ReadByte();

        // inGameIndexs is rebuilt from the list below. Every listed seat is forced to IN_GAME
        // whatever state byte the server sent.
        GameModel.Self.inGameIndexs.Clear();

        print("<color=#00FFFF>游戏正式开始 DealMsg_4_10 opt:" + opt + " juhao:"+ juhao + " hashValue:"+ hashValue + " curTurn:"+ curTurn +" totalTurn:"+ totalTurn + " playerNum:"+ playerNum + "</color>"); 
        for (byte i = 0; i < playerNum; i++)
        {
            byte playerState = msg.ReadByte();
            byte serverSiteId = msg.ReadByte();
            Player player = Desk.GetPlayerBySiteId(serverSiteId);
            player.playState.playState = UserState.U_STATE_IN_GAME;
            GameModel.Self.inGameIndexs.Add(player.PlayerIndex);
            print("<color=#00FFFF>     游戏正式开始 DealMsg_4_10 i:"+i+" playerState:"+playerState+" serverSiteId:"+serverSiteId+"</color>");
        }

        GameModel.Self.hadShowBankerPoker = false;
        GameModel.Self.hadShowPokerPlayerNum = 0;
        GameModel.Self.playerNum = playerNum;
        Desk.DeskState = DeskState.D_STATE_GAMEIN;

        // If the server lists no players, the count falls back to all active players on the desk,
        // and each of them is marked IN_GAME.
        if (GameModel.Self.playerNum == 0)
        {
            List<Player> playerList = Desk.GetAllActivePlayer();
            GameModel.Self.playerNum = playerList.Count;
            for (int i = 0; i < playerList.Count; i++)
            {
                playerList[i].playState.playState = UserState.U_STATE_IN_GAME;
            }
        }

        // G_Reset runs before the turn and round labels are updated and before G_GameStart
        // receives the hash string.
        GameRun.Self.G_Reset();
        UITopInfo.Self.SetTurn((byte)curTurn);
        UITopInfo.Self.SetJuhao(juhao);
        UIStart.Self.HideBtnShare();
        GameRun.Self.G_GameStart(hashValue);
    }

    // 通知客户端，服务器开始确定庄家
    private void DealMsg_4_14(MessageDate msg)
    {
        // This handler and the phase handlers that follow share one pattern: set the desk phase,
        // then move every in-game player whose state is above LOOKON into the matching player
        // phase. Onlookers keep their state. Here the phase is banker bidding, and timeCount is
        // the countdown passed to G_GetBanker.
        byte opt = msg.ReadByte();
        byte timeCount = msg.ReadByte();
        print("<color=#00FFFF>开始抢庄 DealMsg_4_14 opt:" + opt + " timeCount:"+ timeCount + "</color>");
        Desk.DeskState = DeskState.D_STATE_WAIT_QIANGZHUANG;
        List<Player> playerList = Desk.GetAllInGamePlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if(playerList[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                playerList[i].playState.playState = UserState.U_STATE_QIANGZHUANG;
            }
        }
        GameRun.Self.G_GetBanker(timeCount);
    }

    // 通知客户端换庄家成功
    private void DealMsg_4_15(MessageDate msg)
    {
        // The bid result is shown in three places: the player tip, the banker-bid marker and the
        // bid rate. Each receives the same opt byte.
        byte serverSiteId = msg.ReadByte();
        byte opt = msg.ReadByte();
        print("<color=#00FFFF>抢庄广播 DealMsg_4_15 serverSiteId:" + serverSiteId + " opt:"+ opt + "</color>");
        byte serverIndex = Desk.GetPlayerIndexBySiteId(serverSiteId);
        UIGameTips.Self.ShowPlayerTips(serverIndex, opt);
        UIUserInfo.Self.SetIsGetBanker(serverIndex, opt);
        UIUserInfo.Self.SetGetBankerRate(serverIndex, opt);
    }

    // 通知客户端，庄家是谁
    private void DealMsg_4_16(MessageDate msg)
    {
        // A banker seat of 255 (byte.MaxValue) is logged as an error, and the method returns
        // before the type byte is read, so no phase change happens.
        byte bankerSiteId = msg.ReadByte();
        if (bankerSiteId == byte.MaxValue)
        {
            Debug.LogError("确定庄家 bankerServerSiteId有误:" + bankerSiteId);
            return;
        }

        byte type = msg.ReadByte();
        print("<color=#00FFFF>确定庄家 DealMsg_4_16 serverSiteId:" + bankerSiteId + " type:" + type + "</color>");
        byte serverIndex = Desk.GetPlayerIndexBySiteId(bankerSiteId);
        Desk.DeskState = DeskState.D_STATE_WAIT_ZHUANGJIA_OK;
        List<Player> playerList = Desk.GetAllInGamePlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                playerList[i].playState.playState = UserState.U_STATE_WAIT_ZHUANGJIA_OK;
            }
        }
        GameRun.Self.G_ConfirmBanker(serverIndex, type);
    }

    // 通知客户端，开始下注
    private void DealMsg_4_17(MessageDate msg)
    {
        // A countdown byte is followed by a count byte and that many Int64 bet options. These are
        // copied into a List in wire order for G_Bet. A count of 0 gives an empty list.
        byte timeCount = msg.ReadByte();
        byte betNum = msg.ReadByte();
        long[] betValue = new long[betNum];
        for (int i = 0; i < betNum; i++)
        {
            betValue[i] = msg.ReadInt64();
        }

        print("<color=#00FFFF>开始下注 DealMsg_4_17 timeCount:" + timeCount+ " betNum:" + betNum  + " </color>");
        for (int i = 0; i < betNum; i++)
        {
            print("<color=#00FFFF>      开始下注 DealMsg_4_17 bet"+i+":"+betValue[i]+" </color>");
        }

        List<long> bets = new List<long>();
        for (int i = 0; i < betValue.Length; i++)
        {
            bets.Add(betValue[i]);
        }
        Desk.DeskState = DeskState.D_STATE_WAIT_XIAZHU;

        List<Player> playerList = Desk.GetAllInGamePlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                playerList[i].playState.playState = UserState.U_STATE_XIAZHU;
            }
        }
        GameRun.Self.G_Bet(timeCount, bets);
    }

    // 下注广播
    private void DealMsg_4_18(MessageDate msg)
    {
        // The remaining chip value is read only to keep the stream position and is logged. Only
        // the local player's own bet moves the desk to WAIT_XIAZHU_OK; other players' bets only
        // spread the bet display.
        byte siteId = msg.ReadByte();
        long betChip = msg.ReadInt64();
        long leftChip = msg.ReadInt64(); 
        print("<color=#00FFFF>下注广播 DealMsg_4_18 serverSiteId:" + siteId + " betCoin:" + betChip + " curScore:"+ leftChip + "</color>");
        byte index = Desk.GetPlayerIndexBySiteId(siteId);
        if (index == Desk.GetMyIndex())
        {
            Desk.DeskState = DeskState.D_STATE_WAIT_XIAZHU_OK;
        }

        //1.改变玩家筹码值
        //2.设置当前下注值，更新面板数据
        GameRun.Self.G_SpreadBet(index, betChip);
    }

    // 开始发牌
    private void DealMsg_4_22(MessageDate msg)
    {
        // Card values of 0 or less are left out of the list. The unfiltered pokerNum is still
        // passed to G_SendPoker. For example, values 12, 0, 0 give a one-card list with pokerNum
        // 3.
        List<int> pokerValues = new List<int>();
        List<byte> seats = new List<byte>();
        byte pokerNum = msg.ReadByte();
        string debug = "<color=#00FFFF>发牌 DealMsg_4_22 myPokerNum:" + pokerNum + " myPokerValues:";
        for (int i = 0; i < pokerNum; i++)
        {
            int  value = msg.ReadInt32();
            if (value > 0)
            {
                pokerValues.Add(value);
            }
            debug += " "+value;
        }
        print(debug + "</color>");

        byte players = msg.ReadByte();

        debug = "<color=#00FFFF>发牌 DealMsg_4_22 playerNum:" + players;
        // The seat list is turned into local indexes in wire order. These tell G_SendPoker which
        // seats receive cards.
        for (int i = 0; i < players; i++)
        {
            byte siteId = msg.ReadByte();
            byte index = Desk.GetPlayerIndexBySiteId(siteId);
            seats.Add(index);
            print("<color=#00FFFF>    player" + i + " serverSiteId:" + siteId+"</color>");
        }
        print(debug + "</color>");

        Desk.DeskState = DeskState.D_STATE_WAIT_FAPAI_OK;
        List<Player> playerList = Desk.GetAllInGamePlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                playerList[i].playState.playState = UserState.U_STATE_WAIT_FAPAI_OK;
            }
        }

        if (GameRun.Self.isLook)
        {//观察者居然会收到这个消息，加个屏蔽
            pokerValues.Clear();
        }

        GameRun.Self.G_SendPoker(pokerValues, seats, pokerNum);
    }

    /// <summary>
    /// The show-card countdown moves eligible players into the LIANGPAI phase and hides every
    /// player tip before G_ShowPoker starts the timer.
    /// </summary>
    private void DealMsg_4_24(MessageDate msg)
    {
        byte timeCount = msg.ReadByte();
        print("<color=#00FFFF>亮牌倒计时 DealMsg_4_24 timeCount:" + timeCount + "</color>");
        Desk.DeskState = DeskState.D_STATE_WAIT_LIANGPAI;
        List<Player> playerList = Desk.GetAllInGamePlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                playerList[i].playState.playState = UserState.U_STATE_LIANGPAI;
            }
        }

        UIGameTips.Self.HideAllPlayerTip(true);
        
          GameRun.Self.G_ShowPoker(timeCount);
    }

    /// <summary>
    /// FIFO of pending show-card broadcasts. The head stays in the list while it is being replayed,
    /// so the list is empty only when no replay is running.
    /// </summary>
    private List<MessageDate> msgList_4_25;//亮牌消息缓存列表
    /// <summary>
    /// The coroutine is started only when this message makes the list exactly one long. Messages
    /// that arrive while a replay is running just wait in line. The list is created on first use.
    /// </summary>
    private void DealMsg_4_25(MessageDate msg)
    {
        if (msgList_4_25 == null)
        {
            msgList_4_25 = new List<MessageDate>();
        }
        msgList_4_25.Add(msg);
        if (msgList_4_25.Count == 1)
        {
            StartCoroutine(DealMsg_4_25_Queue());
        }
        
    }

    /// <summary>
    /// Each pass replays the head message, waits 0.5 seconds, removes the head and then
    /// acknowledges with SendMsg_4_25. If the seat was the local player's and the rub-card panel is
    /// still active, that panel is timed out. The loop ends when the list is empty or has been set
    /// to null.
    /// </summary>
    private IEnumerator DealMsg_4_25_Queue()
    {
        while (msgList_4_25 != null && msgList_4_25.Count > 0)
        {
            MessageDate msg = msgList_4_25[0];
            byte serverSiteId = RealDealMsg_4_25(msg);
            yield return new WaitForSeconds(0.5f);

            if (msgList_4_25 != null && msgList_4_25.Count > 0)
            {
                msgList_4_25.RemoveAt(0);
            }

            SendMsg_4_25(serverSiteId);
            byte index = Desk.GetPlayerIndexBySiteId(serverSiteId);
            if (Desk.Me.PlayerIndex == index && UIRubPoker2.Self.gameObject.activeSelf)
            {
                UIRubPoker2.Self.OnTimeout();
            }
        }
    }

    //通知客户端玩家亮牌
    private byte RealDealMsg_4_25(MessageDate msg)
    {
        // The shown-card counter goes up before the message is read. When it reaches
        // GameModel.playerNum, all players count as shown; for example, with playerNum 4 the
        // fourth broadcast sets the flag. Exactly five Int32 card values follow the seat and the
        // pattern byte.
        GameModel.Self.hadShowPokerPlayerNum += 1;
        if (GameModel.Self.hadShowPokerPlayerNum >= GameModel.Self.playerNum)
        {
            GameModel.Self.isAllPlayerShowPoker = true;
        }
        else
        {
            GameModel.Self.isAllPlayerShowPoker = false;
        }
        byte serverSiteId = msg.ReadByte();
        byte pokerPattern = msg.ReadByte();
        List<int> poker = new List<int>();

        string debug = "<color=#00FFFF>广播亮牌 DealMsg_4_25 serverSiteId:" + serverSiteId + " pokerPattern:" + pokerPattern + " pokerValue:";
        for (int i = 0; i < 5; i++)
        {
            int pokerValue = msg.ReadInt32();

            poker.Add(pokerValue);
            debug += " " + pokerValue;
        }
        print(debug + "</color>");
        
        byte index = Desk.GetPlayerIndexBySiteId(serverSiteId);
        if (index == Desk.GetMyIndex())
        {
            Desk.DeskState = DeskState.D_STATE_WAIT_LIANGPAI_OK;
        }

        GameRun.Self.G_SpreadShowPoker(index, pokerPattern, poker);

        return serverSiteId;
    }

    //通知客户端比牌排序
   private void DealMsg_4_27(MessageDate msg)
    {
        // Seats are read in the server's comparison order and mapped to local indexes; only the
        // seat ids are logged.
        byte playerNum = msg.ReadByte();
        List<byte> indexList = new List<byte>();
       string debug ="<color=#00FFFF>亮牌顺序 DealMsg_4_27 playerNum:"+playerNum;
        for (int i = 0; i < playerNum; i++)
        {
            byte serverSiteId = msg.ReadByte();
            byte index = Desk.GetPlayerIndexBySiteId(serverSiteId);
            indexList.Add(index);
            debug += " serverSiteId"+i+":"+serverSiteId ;
        }
        print(debug);
    }

    // 通知客户端，开始比牌
    private void DealMsg_4_28(MessageDate msg)
	{
        // Before the results are read, queued show-card messages are flushed. The head was already
        // replayed when it was taken, so it is dropped, and the rest are replayed at once with no
        // delay and no acknowledgement. A list of exactly one message is simply cleared.
        StopCoroutine("DealMsg_4_25_Queue");
        if (msgList_4_25 != null)
        {
            if (msgList_4_25.Count > 1)
            {
                msgList_4_25.RemoveAt(0);//第一个可以忽略
                msgList_4_25.ForEach(new System.Action<MessageDate>(delegate(MessageDate data)
                {
                    RealDealMsg_4_25(data);
                }));
            }
            msgList_4_25.Clear();
        }

        byte bankServerSiteId = msg.ReadByte();
        byte timeCount = msg.ReadByte();
        byte playerNum = msg.ReadByte();

        List<CountData> cdList = new List<CountData>();
        print("<color=#00FFFF>开始比牌 DealMsg_4_28 bankServerSiteId:" + bankServerSiteId + " timeCount:" + timeCount + " playerNum:" + playerNum + "</color>");
        // Each result row is a seat, the round win and the current coins. iswin is 3 for a
        // positive win, 2 for a loss and 1 for zero. iszj is 1 only for the banker seat.
        for (int i = 0; i < playerNum; i++)
        {
            byte siteId = msg.ReadByte();
            long wincoin = msg.ReadInt64();
            long currcoin = msg.ReadInt64();
            CountData cd = new CountData();
            cd.iszj = (byte)(siteId == bankServerSiteId ? 1 : 0);
            cd.iswin = wincoin > 0 ? (byte)3 : (wincoin < 0 ? (byte)2 : (byte)1);
            cd.playerindex = Desk.GetPlayerIndexBySiteId(siteId);
            cd.wincoin = wincoin;
            cd.currcoin = currcoin;
            cdList.Add(cd);
            print("<color=#00FFFF>     开始比牌 DealMsg_4_28 serverSiteId:"+siteId + " realWin:"+wincoin + " leftChip:"+currcoin + "</color>");
        }
        Desk.DeskState = DeskState.D_STATE_WAIT_BIPAI;
        List<Player> playerList = Desk.GetAllInGamePlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                playerList[i].playState.playState = UserState.U_STATE_BIPAI;
            }
        }

        // The settlement sequence runs as a coroutine on this component and receives the banker's
        // local index, the countdown and the result rows.
        StartCoroutine(GameRun.Self.G_GameEndCount(Desk.GetPlayerIndexBySiteId(bankServerSiteId), timeCount, cdList));
    }

    // 通知客户端积分更新了，有list
    private void DealMsg_4_30(MessageDate msg)
    {
        // A count byte is followed by seat and Int64 score pairs. They are consumed in wire order
        // and only logged.
        int playerNum = msg.ReadByte();
        print("<color=#00FFFF>更新玩家积分 DealMsg_4_30 playerNum:" + playerNum + "</color>");
        for (byte i = 0; i < playerNum; i++)
        {
            byte serverSiteId = msg.ReadByte();
            long score = msg.ReadInt64();

            print("<color=#00FFFF>     DealMsg_4_30 serverSiteId:" + serverSiteId + " score:" + score + "</color>");
        }
    }

    //申请解散
    private void DealMsg_4_40(MessageDate msg)
    {
        byte siteId= msg.ReadByte();
        byte timeCount = msg.ReadByte();
    }

    //响应解散
    private void DealMsg_4_41(MessageDate msg)
    {
        byte opt = msg.ReadByte();
    }

    // 结算
    private void DealMsg_4_50(MessageDate msg)
    {
        // The final settlement holds a dismiss flag, two Int32 turn counts and, for each played
        // turn, a turn number and a count-prefixed list of seat and Int64 score pairs. A negative
        // turn count is logged and aborts before any UI change.
        print(Utility.Array2String(msg.MessageValue));

        byte destroyFlag = msg.ReadByte();
        int realTurnNum = msg.ReadInt32();
        int totalTurnNum = msg.ReadInt32();

        print("<color=#00FFFF>结算 DealMsg_4_50 realTurnNum:" + realTurnNum + " totalTurnNum:" + totalTurnNum + " </color>");

        if (realTurnNum < 0)
        {
            Debug.LogError("结算 DealMsg_4_50 realTurnNum有误:" + realTurnNum);
            return;
        }

        List<List<UIEndCount.EndCountData>> endCountData = new List<List<UIEndCount.EndCountData>>();
        #region 战绩查看相关
        List<byte> playersSite = new List<byte>();
        #endregion
        for (int i = 0; i < realTurnNum; i++)
        {
            int curTurn = msg.ReadInt32();

            endCountData.Add(new List<UIEndCount.EndCountData>());

            byte playerNum = msg.ReadByte();
            print("<color=#00FFFF>      结算 DealMsg_4_50 curTurn:" + curTurn + " playerNum:" + playerNum + "</color>");
            for (int j = 0; j < playerNum; j++)
            {
                byte serverSiteId = msg.ReadByte();
                long score = msg.ReadInt64();

                UIEndCount.EndCountData data = new UIEndCount.EndCountData();
                data.siteId = serverSiteId;
                data.score = score;
                endCountData[i].Add(data);

                #region 战绩查看
                // playersSite gathers each distinct seat id across all turns, in the order first
                // seen.
                if (!playersSite.Exists(delegate(byte a)
                                                          {
                                                              return a == serverSiteId;
                                                          }))
                {
                    playersSite.Add(serverSiteId);
                }
                #endregion

                print("<color=#00FFFF>              结算 DealMsg_4_50 siteId:" + serverSiteId + " score:" + score + " </color>");
            }

            // Only the last turn's rows are ranked. Both extremes start at 0, so a score marks a
            // winner only if it is positive and a loser only if it is negative. For example,
            // scores 30, -10 and -20 mark 30 with 1 and -20 with 2; ties share the mark. If max
            // equals min, nobody is marked.
            if(i == realTurnNum - 1)
            {
                long maxScore = 0, minScore = 0;
                for (int j = 0; j < playerNum; j++)
                {
                    if (endCountData[i][j].score > maxScore)
                    {
                        maxScore = endCountData[i][j].score;
                    }
                    if (endCountData[i][j].score < minScore)
                    {
                        minScore = endCountData[i][j].score;
                    }
                }
                print("结算 DealMsg_4_50 tempH:" + maxScore + " tempL:" + minScore);
                if(maxScore != minScore)
                {
                    for (int j = 0; j < playerNum; j++)
                    {
                        if (endCountData[i][j].score == maxScore)
                        {
                            endCountData[i][j].isBiggestWinnerOrLoser = 1;
                        }
                        if (endCountData[i][j].score == minScore)
                        {
                            endCountData[i][j].isBiggestWinnerOrLoser = 2;
                        }
                    }
                }
            }
        }

        //投票解散房间，游戏结束
        if (destroyFlag == 1)
        {
            // A dismiss flag of 1 means the room ended by vote. The dismissal panel and tips are
            // hidden, the report button is shown, leaving is enabled and dismissing is disabled.
            if (GameRun.Self.isLook)
            {
                UIUserInfo.Self.HideSeat(100);
            }
            UIDismiss.Self.Hide();
            UIGameTips.Self.HideAllPlayerTip(true);
            UIGameTips.Self.HideCenterTip();
            UIStart.Self.ShowBtnShowReport();
            UIMenu.Self.SetLeaveClickable(true);

            UIMenu.Self.SetDismissClickable(false);
        }

        print("realTurnNum:"+realTurnNum);
        // The desk is set to GAMEOVER whether or not the room was dismissed, before the end-count
        // panel is filled.
        Desk.DeskState = DeskState.D_STATE_GAMEOVER;

        // With at least one played turn, the panel shows the last turn's rows. With zero turns, a
        // row with score 0 and no mark is built for each active player instead.
        if (realTurnNum > 0)
        {
            UIEndCount.Self.SetEndCount(endCountData[realTurnNum - 1],realTurnNum);
        }
        else
        {
            // 没有牌局就解散房间，会收到0条牌局，UI显示清空
            List<Player> players = Desk.GetAllActivePlayer();
            List<UIEndCount.EndCountData> list = new List<UIEndCount.EndCountData>();
            UIEndCount.EndCountData data = null;
            players.ForEach(delegate(Player player)
            {
                data = new UIEndCount.EndCountData();
                data.score = 0;
                data.siteId = player.Siteid;
                data.isBiggestWinnerOrLoser = 0;
                list.Add(data);
            });
            UIEndCount.Self.SetEndCount(list, realTurnNum);
        }
    }

    #endregion

    #region Other

    /// <summary>
    /// Builds a 12-character string in which each character is drawn with UnityEngine.Random from a
    /// pool of the ten digits followed by the uppercase Latin letters.
    /// </summary>
    private string GetSeed()
    {
        string code = string.Empty;
        string codeSerial = "1234567890" + "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        for (int i = 0; i < 12; i++)
        {
            code += codeSerial[UnityEngine.Random.Range(0, codeSerial.Length - 1)];
        }
        return code;
    }

    #endregion

}
