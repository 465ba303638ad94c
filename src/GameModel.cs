/*
 * Holds the state of the current round in one lazily created instance: player and shown-hand
 * counts, flags, participating seats, the room owner and the last banker index. reset returns all
 * of it to the starting values.
 */
using System.Collections.Generic;

public class GameModel
{

    static GameModel _self;

    public static GameModel Self
    {
        get
        {
            if (_self == null)
            {
                _self = new GameModel();

            }
            return _self;
        }
    }


    /// <summary>
    /// Starts at 255, the largest byte value, and reset restores that value.
    /// </summary>
    public byte lastBankerIndex = 255;

    /// <summary>
    /// 玩家数
    /// </summary>
    public int playerNum;
    /// <summary>
    /// 亮牌数
    /// </summary>
    public int hadShowPokerPlayerNum;
    /// <summary>
    /// 是否全场亮牌
    /// </summary>
    public bool isAllPlayerShowPoker;
    /// <summary>
    /// 庄是否亮牌
    /// </summary>
    internal bool hadShowBankerPoker;
    /// <summary>
    /// 是否游戏结束解散
    /// </summary>
    public bool isGameOverDismiss;
    /// <summary>
    /// 存放此局参加的玩家
    /// </summary>
    public List<byte> inGameIndexs = new List<byte>();
    /// <summary>
    /// 4人桌房主
    /// </summary>
    public int ownerUid;
    public string ownerName;

    public void reset()
    {
        hadShowBankerPoker = false;
        isAllPlayerShowPoker = false;
        ownerUid = 0;
        ownerName = string.Empty;
        playerNum = 0;
        hadShowPokerPlayerNum = 0;
        isGameOverDismiss = false;
        lastBankerIndex = 255;
        // Clear keeps the same list instance, so references held elsewhere see it empty.
        inGameIndexs.Clear();
    }
}
