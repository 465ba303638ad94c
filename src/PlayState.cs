/// <summary>
/// 玩家状态 (Player.playState). 用引用类型: 3-3 让 Desk.Me 和座位上的玩家共用同一个对象.
/// </summary>
public class PlayState
{
    public UserState playState = UserState.U_STATE_NO;
}
