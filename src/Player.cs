/// <summary>
/// 玩家信息. PlayerIndex 是客户端位置 (0..5), Siteid 是服务器座位号, 255 都表示没有座位.
/// m_Coin0..m_Coin6 与 m_Coin[n] 是同一份数据, 按货币类型 (Room.currRoomInfo.coinType) 取.
/// </summary>
public class Player
{
    public PlayState playState;
    public MeState State;

    public byte PlayerIndex;
    public byte Siteid;
    public int m_Uid;
    public string Nick;
    public int Token;
    public int Gameid;
    public int HeadId;
    public int Title;
    public int playerType;
    public int chatLevel;
    public byte Sex;
    public byte sp;

    /// <summary>
    /// Seven currency slots, indexed by coin type; m_Coin0..m_Coin6 read and write these same
    /// entries.
    /// </summary>
    public long[] m_Coin = new long[7];
    public long WinNum;
    public long LoseNum;
    public long DiBao;
    public long FangCard;

    public int Ip;
    public int Deskid;
    public int RoomIndex;
    public bool IsFull;
    public int RegisterTime;
    public string LoginCity;
    // 设备定位 "经度|纬度|城市", 登录前由 GameBridge 写入, Clear 不清除
    public string mylocation = string.Empty;
    public int GameWinNum;
    public int GameLoseNum;
    /// <summary>
    /// Marks an occupied slot; Desk's active-player lists and uid lookups only count enabled slots.
    /// </summary>
    public bool Enable;
    public bool IsReConnect;
    public bool isOwner;
    public int LoginState;

    public Player()
    {
        // Defaults live only in Clear; mylocation keeps its initializer because Clear does not
        // touch it.
        Clear();
    }

    public int Uid
    {
        get { return m_Uid; }
    }

    /// <summary>
    /// 座位面板上显示的短昵称
    /// </summary>
    public string shortNick
    {
        // Drops trailing zero characters first, then ToSave and CutString(8, "...") shape the
        // text; Nick is empty rather than null after Clear.
        get { return Nick.TrimEnd('\0').ToSave().CutString(8, "..."); }
    }

    public long m_Coin0 { get { return m_Coin[0]; } set { m_Coin[0] = value; } }
    public long m_Coin1 { get { return m_Coin[1]; } set { m_Coin[1] = value; } }
    public long m_Coin2 { get { return m_Coin[2]; } set { m_Coin[2] = value; } }
    public long m_Coin3 { get { return m_Coin[3]; } set { m_Coin[3] = value; } }
    public long m_Coin4 { get { return m_Coin[4]; } set { m_Coin[4] = value; } }
    public long m_Coin5 { get { return m_Coin[5]; } set { m_Coin[5] = value; } }
    public long m_Coin6 { get { return m_Coin[6]; } set { m_Coin[6] = value; } }

    public long GetCoin(byte coinType)
    {
        // Out-of-range types give 0 instead of throwing: coin type 7 returns 0, while 6 returns
        // m_Coin[6].
        if (coinType >= m_Coin.Length)
        {
            return 0;
        }
        return m_Coin[coinType];
    }

    /// <summary>
    /// 恢复成新建玩家的默认值 (定位 mylocation 除外)
    /// </summary>
    public void Clear()
    {
        // A new object, so any PlayState shared with another Player is left behind.
        playState = new PlayState();
        State = MeState.P_STATE_LOOK_ON;
        // 255 for both numbers means no seat, which Desk's seat lookups treat as not found.
        PlayerIndex = 255;
        Siteid = 255;
        m_Uid = 0;
        Nick = string.Empty;
        Token = 0;
        Gameid = 0;
        HeadId = 0;
        Title = 0;
        playerType = 0;
        chatLevel = 0;
        Sex = 0;
        sp = 0;
        // Zeroed in place, so the array itself and anything holding it stay the same.
        for (int i = 0; i < m_Coin.Length; i++)
        {
            m_Coin[i] = 0;
        }
        WinNum = 0;
        LoseNum = 0;
        DiBao = 0;
        FangCard = 0;
        Ip = 0;
        Deskid = 0;
        // The only field reset to -1 instead of 0.
        RoomIndex = -1;
        IsFull = false;
        RegisterTime = 0;
        LoginCity = string.Empty;
        GameWinNum = 0;
        GameLoseNum = 0;
        Enable = false;
        IsReConnect = false;
        isOwner = false;
        LoginState = 0;
    }
}
