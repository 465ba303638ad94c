/// <summary>
/// 4-28 结算时每个玩家的数据
/// </summary>
public class CountData
{
    // 1 为庄家
    public byte iszj;
    // 3 赢, 2 输, 1 平
    public byte iswin;
    public byte playerindex = 255;
    public long wincoin;
    public long currcoin;
}
