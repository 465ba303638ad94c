/// <summary>
/// UIGlobal.MyGameInfo 的类型. 该字段没有被使用, 账号信息都在 MessageLogic.MyGameInfo.
/// </summary>
public class MyInifo
{
}
