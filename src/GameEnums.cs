/// <summary>
/// 牌桌状态 (4-2 的 deskState 字节). 10 及以下为第一局开始前的空闲状态 (不命名):
/// 4-2 中 > 10 走断线重连, 19 为还没有庄家, >= 37 全部亮牌, 43 为结束.
/// </summary>
public enum DeskState : byte
{
    D_STATE_WAIT_START = 11,
    D_STATE_GAMEIN = 12,
    D_STATE_WAIT_GAME_OK = 13,
    D_STATE_WAIT_QIANGZHUANG = 19,
    D_STATE_WAIT_ZHUANGJIA_OK = 22,
    D_STATE_WAIT_XIAZHU = 25,
    D_STATE_WAIT_XIAZHU_OK = 28,
    D_STATE_WAIT_SENDPOKER = 31,
    D_STATE_WAIT_FAPAI_OK = 33,
    D_STATE_WAIT_LIANGPAI = 35,
    D_STATE_WAIT_LIANGPAI_OK = 36,
    D_STATE_WAIT_BIPAI = 38,
    D_STATE_GAMEOVER = 43
}

/// <summary>
/// 玩家状态 (3-3 的 ustate, 4-2 的 playerState). 本局中的状态都 >= 30 (> 20 才会被推进),
/// 旁观 LOOKON 在它们之下, 结束 OVER 在 5 和 20 之间, 亮牌 LIANGPAI > 37.
/// </summary>
public enum UserState : byte
{
    U_STATE_NO = 0,
    U_STATE_SIDE = 1,
    U_STATE_IN_DESK = 2,
    U_STATE_READY = 3,
    U_STATE_OVER = 6,
    U_STATE_LOOKON = 20,
    U_STATE_BEGIN = 30,
    U_STATE_IN_GAME = 31,
    U_STATE_QIANGZHUANG = 32,
    U_STATE_WAIT_ZHUANGJIA_OK = 33,
    U_STATE_XIAZHU = 34,
    U_STATE_WAIT_FAPAI_OK = 35,
    U_STATE_LIANGPAI = 38,
    U_STATE_BIPAI = 39
}

/// <summary>
/// 本地玩家本局是参与还是旁观 (Desk.Me.State)
/// </summary>
public enum MeState
{
    P_STATE_GAME,
    P_STATE_LOOK_ON
}

/// <summary>
/// 玩法 (Desk.Playtype): 0 自由抢庄, 1 牛牛上庄, 2 固定庄家, 3 明牌抢庄
/// </summary>
public enum DeskType : byte
{
    QIANG_ZHUANG_NIU_NIU = 0,
    BASE_ON_ZHUANGJIA_NIU_NIU = 1,
    FREE_QIANG_ZHUANG_NIUNIU = 2,
    SHAI_ZI_NIU_NIU = 3
}

/// <summary>
/// 战绩回放的货币类型, Gold 显示试玩标记
/// </summary>
public enum CoinType : byte
{
    Gold = 1
}
