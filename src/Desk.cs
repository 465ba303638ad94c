/*
 * Holds one table's state in statics: the local player Me, seven Player slots (client positions
 * 0..5 plus a spare), and the room parameters. Update_deskPlayer applies a seat-flag list and
 * raises event_DeskPlayerChangeInfo with 20 for each occupied slot and 21 for each emptied one.
 * The lookups convert between server seat numbers, client positions and uids by scanning slots
 * 0..5, and give 255 or null when nothing matches. Clear resets the table but keeps the same Me
 * object.
 */
using System.Collections.Generic;

/// <summary>
/// 牌桌数据: 本地玩家 Me, 各客户端位置上的玩家 Players (0 号位是自己), 以及牌桌参数.
/// 服务器座位号 siteId 与客户端位置 playerIndex 在这里互相换算, 255 表示没有.
/// </summary>
public static class Desk
{
    /// <summary>
    /// Every loop here stops at this count, so slot 6 is reached only through
    /// GetPlayerByPlayerIndex, which checks against Players.Length instead.
    /// </summary>
    public const int maxPlayerCount = 6;

    public static event Event_Desk event_Desk;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;

    public static Player Me;
    // 0..5 为座位; 6 号位只在没有庄家时由 4-2 启用
    public static Player[] Players = new Player[maxPlayerCount + 1];

    public static DeskState DeskState = DeskState.D_STATE_WAIT_START;
    public static int Playtype = 0;
    public static string TableKey = string.Empty;
    public static byte PayType = 0;
    public static int BaseRate = 0;
    public static byte CoinRate = 0;
    public static long InitialValue = 0;

    static Desk()
    {
        // Fills Me and every slot before first use, so the lookups never meet a null slot.
        InitDeskPlayer();
    }

    public static void InitDeskPlayer()
    {
        // Me is created once and kept afterwards, so its uid and other login fields survive Clear.
        if (Me == null)
        {
            Me = new Player();
        }
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i] = new Player();
        }
    }

    /// <summary>
    /// 清空牌桌, Me 的登录信息保留, 只清掉座位相关的状态.
    /// </summary>
    public static void Clear()
    {
        InitDeskPlayer();
        DeskState = DeskState.D_STATE_WAIT_START;
        Playtype = 0;
        TableKey = string.Empty;
        PayType = 0;
        BaseRate = 0;
        CoinRate = 0;
        InitialValue = 0;

        Me.Siteid = 255;
        Me.PlayerIndex = 255;
        Me.Enable = false;
        Me.isOwner = false;
        Me.IsReConnect = false;
        // A fresh PlayState, so Me no longer shares a state object with any seat.
        Me.playState = new PlayState();
    }

    /// <summary>
    /// 3-3 玩家列表刷新. flags[i] 为 true 的位置有人: 设置位置和 Enable, 发 20 (进桌).
    /// 列表是整桌的玩家, 所以之前在座但这次没有出现的玩家已离桌: 清空该位置, 发 21 (离桌).
    /// 全部为 false 时不动任何位置.
    /// </summary>
    public static void Update_deskPlayer(bool[] flags)
    {
        bool hasPlayer = false;
        for (int i = 0; i < flags.Length && i < maxPlayerCount; i++)
        {
            if (flags[i])
            {
                hasPlayer = true;
            }
        }
        if (!hasPlayer)
        {
            return;
        }

        for (int i = 0; i < maxPlayerCount; i++)
        {
            Player p = Players[i];
            // A flag array shorter than six leaves the missing positions treated as empty.
            if (i < flags.Length && flags[i])
            {
                p.PlayerIndex = (byte)i;
                p.Enable = true;
                // Me is found by uid: if slot 2 holds Me's uid, Me.PlayerIndex becomes 2.
                if (p.m_Uid == Me.m_Uid)
                {
                    Me.PlayerIndex = (byte)i;
                    Me.Enable = true;
                }
                // Raised for every flagged slot, including players who were already seated.
                PlayerChange(p, 20);
            }
            else if (p.Enable)
            {
                // The slot gets a blank Player first, but the handler still receives the old
                // object with the departed player's data.
                Players[i] = new Player();
                PlayerChange(p, 21);
            }
        }
    }

    static void PlayerChange(Player p, int type)
    {
        if (event_DeskPlayerChangeInfo != null)
        {
            event_DeskPlayerChangeInfo(p, type);
        }
    }

    /// <summary>
    /// 服务器座位号 -> 客户端位置, 没有该座位的玩家时返回 255
    /// </summary>
    public static byte GetPlayerIndexBySiteId(byte siteId)
    {
        // Needed because empty slots also carry Siteid 255; without it, 255 would match the first
        // empty slot.
        if (siteId == 255)
        {
            return 255;
        }
        for (int i = 0; i < maxPlayerCount; i++)
        {
            if (Players[i].Siteid == siteId)
            {
                return (byte)i;
            }
        }
        return 255;
    }

    public static byte GetSiteIdByPlayerIndex(byte playerIndex)
    {
        if (playerIndex >= maxPlayerCount)
        {
            return 255;
        }
        return Players[playerIndex].Siteid;
    }

    /// <summary>
    /// 新来的玩家所在的客户端位置: 以自己的座位为 0 号位旋转; 自己没有座位时按座位号.
    /// </summary>
    public static int GetSiteIndexBySiteId(byte siteId)
    {
        if (siteId >= maxPlayerCount)
        {
            return -1;
        }
        if (Me.Siteid >= maxPlayerCount)
        {
            return siteId;
        }
        // Rotates so Me sits at 0. Adding six keeps the left side non-negative, since C# % keeps
        // the sign. Example: Me.Siteid 4 and siteId 1 give (1 - 4 + 6) % 6 = 3.
        return (siteId - Me.Siteid + maxPlayerCount) % maxPlayerCount;
    }

    /// <summary>
    /// 已在座的玩家的客户端位置, 不在座返回 byte.MaxValue
    /// </summary>
    public static byte IfPlayerSitted(int uid)
    {
        for (int i = 0; i < maxPlayerCount; i++)
        {
            // The Enable check stops cleared slots, whose uid is 0, from matching a uid of 0.
            if (Players[i].Enable && Players[i].m_Uid == uid)
            {
                return (byte)i;
            }
        }
        return byte.MaxValue;
    }

    public static Player GetPlayerByUid(int uid)
    {
        byte index = IfPlayerSitted(uid);
        if (index == byte.MaxValue)
        {
            return null;
        }
        return Players[index];
    }

    public static Player GetPlayerBySiteId(byte siteId)
    {
        byte index = GetPlayerIndexBySiteId(siteId);
        if (index == 255)
        {
            return null;
        }
        return Players[index];
    }

    public static Player GetPlayerByPlayerIndex(byte playerIndex)
    {
        // Checked against Players.Length, so index 6 returns the spare slot, unlike the other
        // lookups.
        if (playerIndex >= Players.Length)
        {
            return null;
        }
        return Players[playerIndex];
    }

    /// <summary>
    /// 在座的玩家 (0..5 号位)
    /// </summary>
    public static List<Player> GetAllActivePlayer()
    {
        List<Player> list = new List<Player>();
        for (int i = 0; i < maxPlayerCount; i++)
        {
            if (Players[i].Enable)
            {
                list.Add(Players[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// 参与本局的玩家: 在座且状态高于旁观 (U_STATE_LOOKON)
    /// </summary>
    public static List<Player> GetAllInGamePlayer()
    {
        List<Player> list = new List<Player>();
        for (int i = 0; i < maxPlayerCount; i++)
        {
            // Compares the enum byte values: READY (3) and LOOKON (20) are left out, while IN_GAME
            // (31) is kept.
            if (Players[i].Enable && Players[i].playState.playState > UserState.U_STATE_LOOKON)
            {
                list.Add(Players[i]);
            }
        }
        return list;
    }

    public static byte GetMyIndex()
    {
        return Me.PlayerIndex;
    }

    public static byte GetMySiteID()
    {
        return Me.Siteid;
    }
}
