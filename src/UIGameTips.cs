/*
 * Controls the table's status messages. There is one centered text tip chosen by an option code, a
 * banner for players not in the current hand, and per-seat badges whose objects live on
 * UIUserInfo. ShowCenterTip swaps the label text and widens its background to fit. ShowPlayerTips
 * turns on a seat's grab-banker, ready or finished badge, and the Hide methods and Clear turn them
 * off. Start runs only for the first instance and must finish before any of these are called,
 * since it finds every label and sprite they use.
 */
using UnityEngine;

public class UIGameTips : MonoBehaviour {

	public static UIGameTips Self = null;
	
	private GameObject objTip;
	private UILabel lbTip;
	
	private UILabel lbNameTip;

	private UISprite spTipBg;

	private GameObject NotInGameTips;
	private UISprite NotInGameTipsSprite;
	
	// Use this for initialization
	void Start () {
		if(Self==null)
		{
			Self = this;
			
			objTip = transform.Find("Bg").gameObject;
			
			lbTip = objTip.transform.Find("Label").GetComponent<UILabel>();
			
			// Nested name label under the tip text, shown only with option 2.
			lbNameTip = Utility.FindChild(lbTip,"Label").GetComponent<UILabel>();
			lbNameTip.gameObject.SetActive(false);

			spTipBg = transform.Find("Bg").GetComponent<UISprite>();

			NotInGameTips = transform.Find ("NotInGameTips").gameObject;
			NotInGameTipsSprite = NotInGameTips.GetComponent<UISprite>();
			NotInGameTips.SetActive(false);
		
			HideCenterTip();
		}
	}
	
	#region 游戏一局结束，要清除提示
	public void Clear()
	{
		HideNotInGameTips ();
		HideAllPlayerTip(true);
		
		lbTip.text = string.Empty;
		HideCenterTip();
	}
	#endregion

	public void ShowNotInGameTips()
	{
		NotInGameTips.SetActive (true);
		// Spectators in U_STATE_SIDE see one sprite; any other state sees the other.
		if (Desk.Me.playState.playState == UserState.U_STATE_SIDE) {
			NotInGameTipsSprite.spriteName = "icon_g_nzzpg";
		} else {
			NotInGameTipsSprite.spriteName = "icon_g_ddxyj";
		}
	}

	public void HideNotInGameTips()
	{
		NotInGameTips.SetActive (false);
	}

	/// <summary>
	/// Hides the center tip.
	/// </summary>
	public void HideCenterTip()
	{
		objTip.SetActive(false);
	}

	/// <summary>
	/// Hides the player tip.
	/// </summary>
	/// <param name="playerIndex">Player index.</param>
	public void HidePlayerTip(byte playerIndex)
	{
		// Out-of-range indices are ignored; each seat has three badges to switch off.
		if(playerIndex<Desk.maxPlayerCount && playerIndex>=0)
		{
			UIUserInfo.Self.objGetBankerTip[playerIndex].SetActive(false);

			UIUserInfo.Self.objPrepareTip[playerIndex].SetActive(false);
			
			UIUserInfo.Self.spFinish[playerIndex].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the all player tip.
	/// </summary>
	/// <param name="includeMe">If set to <c>true</c> include me.</param>
	public void HideAllPlayerTip(bool includeMe)
	{
		print ("隐藏所有玩家提示");
		byte index;
		if(includeMe)
		{
			index = 0;
		}
		else
		{
			// Starting at 1 leaves seat 0, marked as this client's, untouched.
			index = 1; //不影响到自己的
		}
		
		for(byte i=index;i<Desk.maxPlayerCount;i++)
		{
			HidePlayerTip(i);
		}
	}

	public string GetCurTip()
	{
		return lbTip.text;
	}
	
	/// <summary>
	/// Shows the center tip.
	/// </summary>
	/// <param name="opt">Opt.</param>
	public void ShowCenterTip(byte opt)
	{
		// Codes 0 to 17 show the tip; any other code returns early, leaving the label and its
		// visibility as they were.
		if(opt<18 && opt>=0)
		{
			objTip.SetActive(true);
		}
		else
		{
			return;
		}

		print ("ShowCenterTip opt:" + opt);
		print ("ShowCenterTip curTip:" + lbTip.text);
		// The name label is hidden for every code and only case 2 turns it back on.
		lbNameTip.gameObject.SetActive(false);
		switch(opt)
		{
		case 15:
			lbTip.text = GameString.cnString.Tp_wait;
			break;
		case 16:
			lbTip.text = GameString.cnString.WaitBanker;
			break;
		case 17:
			lbTip.text = GameString.cnString.waitOtherXz;
			break;
		case 0:
			lbTip.text = GameString.cnString.pleaseReady;
			break;
		case 1:
			lbTip.text = GameString.cnString.pleaseReady2;
			break;
		case 2:
			string tip=GameString.cnString.waitStart;
			// Fills the #name placeholder with the owner name stripped of trailing NUL characters,
			// while the nested label gets the name unstripped.
			tip=tip.Replace("#name",GameModel.Self.ownerName.TrimEnd('\0'));
			lbTip.text = tip;
			lbNameTip.text = GameModel.Self.ownerName;
			lbNameTip.gameObject.SetActive(true);
			break;
		case 3:
			lbTip.text = GameString.cnString.getBanker;
			break;
		case 4:
			lbTip.text = GameString.cnString.PublicBanker;
			break;
		case 5:
			lbTip.text = GameString.cnString.RandomBanker;
			break;
		case 6:
			lbTip.text = GameString.cnString.waitXz;
			break;
		case 7:
			lbTip.text = GameString.cnString.bet;
			break;
		case 8:
			lbTip.text = GameString.cnString.showPattern;
			break;
		case 9:
			lbTip.text = GameString.cnString.waitShuNiu;
			break;
		case 10:
			lbTip.text = GameString.cnString.begin_bipai;
			break;
		case 11:
			lbTip.text = GameString.cnString.look;
			break;
		case 12:
			lbTip.text = GameString.cnString.findDesk;
			break;
		case 13:
			lbTip.text = GameString.cnString.waitNextTurn;
			break;
		case 14:
			lbTip.text = GameString.cnString.ready_next_game;
			break;
		default:
			print("ShowCenterTip opt有误:" + opt);
			break;
		}
		// The background follows the text with 150 pixels of margin, so a 300-pixel label gives a
		// 450-pixel background.
		spTipBg.width = lbTip.width + 150;
	}
	
	/// <summary>
	/// Shows the player tips.
	/// </summary>
	/// <param name="playerIndex">Index.玩家编号</param>
	/// <param name="opt">Type.</param>
	public void ShowPlayerTips(byte playerIndex,byte opt)
	{
		print("showPlayerTips playerIndex:" + playerIndex + " opt:" + opt);
		// Indices above 6 are rejected with an error log.
		if(playerIndex<0 || playerIndex>6)
		{
			Debug.LogError("UIGameTips::ShowPlayerTips 玩家索引号有误 playerIndex:" + playerIndex);
			return;
		}
		
		switch(opt)
		{
		// Codes 0 to 4 set the grab-banker badge: 0 for not grabbing, 2 to 4 for the multiplied
		// grabs, and 1 for a plain grab whose sprite depends on whether the table type is
		// SHAI_ZI_NIU_NIU. Code 5 shows ready and 6 shows finished.
		case 0:
			UIUserInfo.Self.objGetBankerTip[playerIndex].SetActive(true);
			UIUserInfo.Self.spGetBankerTip[playerIndex].spriteName = "buqiang";
			break;
		case 1:
			UIUserInfo.Self.objGetBankerTip[playerIndex].SetActive(true);
			if(Desk.Playtype != (int)DeskType.SHAI_ZI_NIU_NIU)
			{
				UIUserInfo.Self.spGetBankerTip[playerIndex].spriteName = "qiangzhuang";
			}
			else
			{
				UIUserInfo.Self.spGetBankerTip[playerIndex].spriteName = "qiang_x1";
			}
			break;
		case 2:
			UIUserInfo.Self.objGetBankerTip[playerIndex].SetActive(true);
			UIUserInfo.Self.spGetBankerTip[playerIndex].spriteName = "qiang_x2";
			break;
		case 3:
			UIUserInfo.Self.objGetBankerTip[playerIndex].SetActive(true);
			UIUserInfo.Self.spGetBankerTip[playerIndex].spriteName = "qiang_x3";
			break;
		case 4:
			UIUserInfo.Self.objGetBankerTip[playerIndex].SetActive(true);
			UIUserInfo.Self.spGetBankerTip[playerIndex].spriteName = "qiang_x4";
			break;
		case 5:
			UIUserInfo.Self.objPrepareTip[playerIndex].SetActive(true);
			UIUserInfo.Self.spPrepareTip[playerIndex].spriteName = "zhunbei";
			break;
		case 6:
			UIUserInfo.Self.spFinish[playerIndex].gameObject.SetActive(true);
			break;
		default:
			// Any other code hides every seat's badges, this client's included.
			HideAllPlayerTip(true);
			break;
		}
		// Both badge sprites are resized to their current sprite after every call, whichever one
		// changed.
		UIUserInfo.Self.spGetBankerTip[playerIndex].MakePixelPerfect();
		UIUserInfo.Self.spPrepareTip[playerIndex].MakePixelPerfect();
	}
}
