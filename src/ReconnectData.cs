using System.Collections.Generic;

/// <summary>
/// 4-2 进入游戏/断线重连时每个座位的数据
/// </summary>
public class ReconnectData
{
    public byte siteId = 255;
    // 只有牌桌状态 > 10 时才换算
    public byte playerIndex = 255;
    public long curScore;
    public long bet;
    public long realWin;
    // 牌型 (Paitype 的值), 255 为无牌型
    public byte pokerType;
    // 牌值, <= 0 为背面
    public List<int> pokerValue = new List<int>();
    public UserState playState;
    // 255 为还没抢庄, 否则是抢庄倍数
    public byte getBanker = 255;
    public bool hadShowPoker;
}
