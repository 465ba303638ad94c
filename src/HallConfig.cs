/*
 * Fixed limits on table size and static switches for optional hall panels.
 */
using UnityEngine;



public class HallConfig  {
	public const int DESK_MINNUM= 2;//牌桌可选择总人数（最小值只能为2）
	public const int DESK_MAXNUM= 6;//牌桌可选择总人数（最大值只能为6）
	public static bool UIFrmChat_Enable =true;//是否显示活动
	public static bool UIFrmChatBtns_Enable =true;//是否显示聊天按钮
	public static bool UIFrmTimePrize_Enable =false;//是否显示转盘
}
