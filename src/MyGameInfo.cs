/// <summary>
/// 登录账号信息 (MessageLogic.MyGameInfo)
/// </summary>
public class MyGameInfo
{
    public string userid = string.Empty;
    // 32 位时视为已经 MD5 过的密码
    public string pwd = string.Empty;
    public string nick = string.Empty;
    public int sp;
    public int token;
    public int uid;
    public bool IsLogin;
    // 绑定的代理 id, 0 为未绑定
    public long agentId;

    /// <summary>
    /// Returns every field to the value a new object starts with, including agentId 0 (unbound) and
    /// IsLogin false, so a cleared instance and a fresh one look the same.
    /// </summary>
    public void Clear()
    {
        userid = string.Empty;
        pwd = string.Empty;
        nick = string.Empty;
        sp = 0;
        token = 0;
        uid = 0;
        IsLogin = false;
        agentId = 0;
    }
}
