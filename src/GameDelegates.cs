/// <summary>
/// 消息和界面回调用到的委托
/// </summary>
public delegate void Event_MessageArrivaled(MessageDate msg);

/// <summary>
/// MessageManage raises this with 1 when the current socket fails or the peer closes it;
/// CloseSocket called on purpose does not raise it.
/// </summary>
public delegate void Event_Socket_Close(int type);

public delegate void Event_Login(int ret, Player p, string desc);

public delegate void Event_LoginGame(int ret, Player p);

public delegate void Event_BeginLogin();

public delegate void Event_ConnectResult(bool connected, int type);

/// <summary>
/// Type of Desk.event_Desk; the player-change events use Event_Player_Change below instead.
/// </summary>
public delegate void Event_Desk(int type, string desc);

// type: 20 进桌, 21 离桌, 其他为刷新
public delegate void Event_Player_Change(Player p, int type);

public delegate void Event_Chat(int type1, int type2, byte playerIndex, string str);

public delegate void Event_RollChat(int type1, int type2, byte range, string msg);

// 道具(礼物): 与 UIChat2.SendTool 的参数相同
public delegate void Event_Chat_Tool(int type1, int type2, int toolId, int sendSiteId, int toSiteId);

public delegate void Event_SetSound(int type, bool onOff, float value);

public delegate void Event_SetColor(int type, int value);

public delegate void Event_SwitchChange(int id, bool val);

public delegate void ClickItem(string offlineKey, CombateItemData data);
