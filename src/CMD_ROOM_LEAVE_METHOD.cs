/// <summary>
/// 2-11 房间操作的 opt: 游戏中离开即申请离开房间, 与其他离开房间的调用一样是 2
/// </summary>
public enum CMD_ROOM_LEAVE_METHOD : byte
{
    APPLY_CLOSE_ROOM = 2
}
