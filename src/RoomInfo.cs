/// <summary>
/// 房间信息 (2-11, 2-106, 4-2 写入)
/// </summary>
public class RoomInfo
{
    public int roomIndex;
    public byte matchType;
    public int bsIndex;
    public int matchId;
    // 货币类型, 即 Player.m_Coin 的下标
    public byte coinType;
    public byte roomPlayType;
    public int diJin;
}
