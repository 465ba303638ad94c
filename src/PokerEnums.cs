/// <summary>
/// 牛牛牌型, 与服务器的牌型字节相同: 0 无牛, 1..9 牛一..牛九, 10 牛牛, 大于 10 为特殊牌型
/// </summary>
public enum Paitype : byte
{
    NONE = 0,
    NIU1 = 1,
    NIU2 = 2,
    NIU3 = 3,
    NIU4 = 4,
    NIU5 = 5,
    NIU6 = 6,
    NIU7 = 7,
    NIU8 = 8,
    NIU9 = 9,
    NIUNIU = 10,
    YINNIU = 11,
    JINNIU = 12,
    BOOMNIU = 13,
    FIVENIU = 14
}

/// <summary>
/// 牌的选中标记, 默认 NONE
/// </summary>
public enum PaiChecktype
{
    NONE = 0,
    TIMCHECK = 1
}

/// <summary>
/// 重连时未亮的牌显示几张 (UIPoker.ShowPoker 的 pokerNum, 不超过 5)
/// </summary>
public enum EPokerPattern : byte
{
    UNOPEN = 4,
    UNSURE = 5
}
