//金额变动 服务器返回,backbag协议的新成就成功时候的数值
public class InputInfo
{
    public int money;

    public int level;

    public int givetype;

    /// <summary>
    /// givevalue and coin are 64-bit, unlike the int fields.
    /// </summary>
    public long givevalue;

    public long coin;

    public int descindex;
}
