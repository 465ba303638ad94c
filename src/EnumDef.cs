/// <summary>
/// 倒计时的操作类型 (UITimeCount.RunClock 的 opt)
/// </summary>
public static class EnumDef
{
    public const byte SET_TIME_OPERATE_QIANGZHUANG = 1;
    public const byte SET_TIME_OPERATE_BET = 2;
    public const byte SET_TYTE_OPERARE_ADDPOKER = 3;
}
