namespace Util
{
    /// <summary>
    /// 3-10 聊天的 type1
    /// </summary>
    public enum Type_Control : byte
    {
        TYPE_SYSTEM = 1,
        TYPE_CHAT = 3
    }

    /// <summary>
    /// 3-10 聊天的 type2: 2 表情, 3 短语 (1 为道具)
    /// </summary>
    public enum Type_Chat : byte
    {
        TYPE_EXPRESSION = 2,
        TYPE_TEXT_DUANYU = 3,
        TYPE_ROLL = 4
    }

    /// <summary>
    /// 旧聊天面板发送文字时的 type2
    /// </summary>
    public enum MessageChatType : byte
    {
        Desk_Player = 5
    }

    /// <summary>
    /// 房间道具, 0 号为鸡蛋
    /// </summary>
    public enum GameTool
    {
        Egg = 0,
        Heart = 1,
        Beaker = 2
    }
}
