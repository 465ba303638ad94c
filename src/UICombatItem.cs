/*
 * Draws one saved match record as a row of player slots and handles that row's Detail and Share
 * buttons. Init looks up the child widgets once, hooks up both buttons and then clears the row, so
 * it must run before anything else here uses the labels. SetCombatItemData keeps the record in
 * _itemData and offlineKey, fills the slots with the local player in slot 0, and marks the highest
 * and lowest scores. Detail rebuilds names and scores from the shown labels and passes them with
 * offlineKey to onClickItem. Share turns _itemData into the end-count list, shows the UIEndCount
 * panel and starts a capture.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICombatItem : MonoBehaviour {

	/// <summary>
	/// Holds the state last set through Visible, whose setter also switches the GameObject on or
	/// off.
	/// </summary>
	private bool visible;
	/// <summary>
	/// Stays empty until a record is set; OnClickDetail does nothing while it is empty.
	/// </summary>
	private string offlineKey;
	/// <summary>
	/// Guards the one-time child lookup, so calling Init again only runs Clear.
	/// </summary>
	private bool isInit;
	
	private UILabel dateLabel;
	private UILabel lbPlayType;
	private UILabel ownerLabel;
	private UISprite spBigBg;
	/// <summary>
	/// Each per-slot array has Desk.maxPlayerCount entries, and Init fills entry i from the child
	/// named "Item"+i.
	/// </summary>
	private GameObject[] objItems =new GameObject[Desk.maxPlayerCount];
	private UILabel[] nickLabels = new UILabel[Desk.maxPlayerCount];
	private UILabel[] scoreLabels = new UILabel[Desk.maxPlayerCount];
	private UILabel[] uidLabels = new UILabel[Desk.maxPlayerCount];
	private UISprite[] spAchievement = new UISprite[Desk.maxPlayerCount]; //成就
	private UISprite[] spBg = new UISprite[Desk.maxPlayerCount];
	private UITexture[] texHead = new UITexture[Desk.maxPlayerCount];

	/// <summary>
	/// Scores of zero or more use cWin; negative scores use cLose.
	/// </summary>
	private Color cWin =new Color32(166,10,07,255);
	private Color cLose = new Color32(010,114,10,230);

	private int halfHeightBg = 253;//当玩家是4个人时候的高度显示
	private int fullHeightBg = 442;//当玩家是6个人时候的高度显示

	private CombateItemData _itemData;

#region  属性信息
	public bool Visible
	{
		get{ return visible; }
		set{ visible=value;gameObject.SetActive(visible);}
	}
#endregion
	public ClickItem onClickItem;

	public void Init()
	{
		if(!isInit)
		{
			isInit=true;
			Transform header = transform.FindChild("header");
			GameObject btnShare=header.Find("Share").gameObject;
			GameObject btnClick=header.Find("Detail").gameObject;
			dateLabel = header.Find("Date").GetComponent<UILabel>();
			ownerLabel =header.Find("Owner").GetComponent<UILabel>();
			lbPlayType = header.Find("PlayType").GetComponent<UILabel>();
			spBigBg = transform.Find("Bg").GetComponent<UISprite>();

			for(int i=0;i<nickLabels.Length;i++)
			{
				objItems[i] = transform.FindChild("Item"+i).gameObject;
				nickLabels[i]=Utility.FindChild(objItems[i],"Name/Label").GetComponent<UILabel>();
				scoreLabels[i]= Utility.FindChild(objItems[i],"Score/Label").GetComponent<UILabel>();
				uidLabels[i]=Utility.FindChild(objItems[i],"ID/Label").GetComponent<UILabel>();
				spBg[i] =Utility.FindChild(objItems[i],"Bg").GetComponent<UISprite>();
				spAchievement[i] = Utility.FindChild(objItems[i],"Nick").GetComponent<UISprite>();
				texHead[i]= Utility.FindChild(objItems[i],"Head").GetComponent<UITexture>();
				objItems[i].SetActive(false);
			}
			UIEventListener.Get(btnShare).onClick=OnClickShare;
			UIEventListener.Get(btnClick).onClick=OnClickDetail;
		}
		// Runs on every Init, so a reused row starts hidden and empty.
		Clear();
	}

	void Clear()
	{
		_itemData=null;
		offlineKey=string.Empty;
		dateLabel.text = string.Empty;
		ownerLabel.text =string.Empty;
		for(int i=0;i<nickLabels.Length;i++)
		{
			nickLabels[i].text=string.Empty;
			scoreLabels[i].text=string.Empty;
			uidLabels[i].text=string.Empty;
			objItems[i].SetActive(false);
			spAchievement[i].gameObject.SetActive(false);
		}
		// Clear also hides the shared end-count panel that OnClickShare may have opened.
		UIEndCount.Self.Hide();
		Visible=false;
	}

	public void SetCombatItemData(CombateItemData data)
	{
		Visible=true;
		_itemData=data;
		dateLabel.text=_itemData.date;
		// playType must parse as a byte, or byte.Parse throws.
		lbPlayType.text = PlayTypeName.GetTypeName(byte.Parse(_itemData.playType));
		ownerLabel.text = string.Format("{0}创建的房间(房号:{1})",_itemData.ownerName,_itemData.tableKey);
		offlineKey = _itemData.offlinekey;

		bool hasSelf = System.Array.IndexOf(_itemData.uids, Desk.Me.Uid.ToString()) >= 0;
		// True once slot 0 is no longer held for the local player, from the start when the record
		// does not hold them.
		bool isSelfShow=!hasSelf;//第一个位置是否需要显示自己的位置
		long max = 0;
		long min = 0;

		// Up to 4 players uses the short background (253); 5 or 6 use the tall one (442).
		if(data.playerNum <= 4)
		{
			spBigBg.height = halfHeightBg;
		}else
		{
			spBigBg.height = fullHeightBg;
		}

		// Slot 0 is kept for the local player. Until the local player is seen, others go to i+1;
		// after that they go to i. A record without the local player keeps no slot, so all go to i.
		for(int i=0;i<nickLabels.Length;i++)
		{
			// A null score marks an empty seat; Clear has already hidden that seat's slot.
			if (_itemData.scores[i] == null) {
				continue;
			}
			if(i<nickLabels.Length)
			{
				// Zero counts as a win. For example "20" shows "+20" in cWin, "0" shows "+0" in
				// cWin, and "-15" shows "-15" in cLose.
				bool isWin = long.Parse(_itemData.scores[i])>=0?true:false;
				if(_itemData.uids[i]==Desk.Me.Uid.ToString())
				{
					nickLabels[0].text=_itemData.names[i];
					scoreLabels[0].text=(isWin?"+":string.Empty)+_itemData.scores[i];
					scoreLabels[0].color=isWin?cWin:cLose;
					uidLabels[0].text=_itemData.uids[i];
					spBg[0].spriteName="report_Self";
					texHead[0].mainTexture= ImageFactory.Self.GetCacheImage(int.Parse(_itemData.uids[i]));
					objItems[0].SetActive(true);
					isSelfShow=true;
				}else
				{
					// Example: uids [A, Me, B]. hasSelf is true, so isSelfShow starts false. A at
					// i=0 goes to slot 1, Me goes to slot 0, and B at i=2 goes to slot 2.
					int index = isSelfShow?i:i+1;
					nickLabels[index].text = _itemData.names[i];
					scoreLabels[index].text=(isWin?"+":string.Empty)+_itemData.scores[i];
					scoreLabels[index].color=isWin?cWin:cLose;
					uidLabels[index].text=_itemData.uids[i];
					spBg[index].spriteName="report_Normal";
					texHead[index].mainTexture= ImageFactory.Self.GetCacheImage(int.Parse(_itemData.uids[i]));
					objItems[index].SetActive(true);
				}
				// Clear has already hidden every row's badge; the badges below are shown by display
				// index.
				spAchievement[i].gameObject.SetActive(false);
				// max and min both start at 0. For scores 30, -10, -20 this gives max 30 and min
				// -20. If every score is positive, min stays 0 and no score matches it.
				long score = long.Parse(_itemData.scores[i]);
				if(score > max) //大赢家
				{
					max=score;
				}

				if(score < min) //土豪
				{
					min =score;
				}
			}
		}

		// max and min are equal only when every present score is 0, and then no badges are shown.
		if(max!=min)
		{
			// Resets the flag and repeats the first loop's slot mapping, so each badge lands on
			// the slot filled for that player.
			isSelfShow=!hasSelf;
			for(int i=0;i<nickLabels.Length;i++)
			{
				int index = isSelfShow?i:i+1;
				if(_itemData.uids[i] == Desk.Me.Uid.ToString())
				{
					index=0;
				}
				// Matches by comparing decimal text, so players tied at the highest score all get
				// the badge.
				if(_itemData.scores[i] == max.ToString())
				{
					spBg[index].spriteName=_itemData.uids[i] == Desk.Me.Uid.ToString()?"report_SelfBiggestWinner":"report_BiggestWinner";
					spAchievement[index].spriteName="icon_dayinjia";
					spAchievement[index].gameObject.SetActive(true);
				}
				if(_itemData.scores[i] == min.ToString())
				{
					spBg[index].spriteName=_itemData.uids[i] == Desk.Me.Uid.ToString()?"report_SelfBiggestWinner":"report_BiggestWinner";
					spAchievement[index].spriteName="icon_tuhao";
					spAchievement[index].gameObject.SetActive(true);
				}
				if(_itemData.uids[i]==Desk.Me.Uid.ToString())
				{
					isSelfShow=true;
				}
			}
		}
	}

	/// <summary>
	/// Uses the labels currently on screen, not _itemData, so each score keeps its "+" prefix.
	/// </summary>
	void OnClickDetail(GameObject go)
	{
		if (string.IsNullOrEmpty(offlineKey)) {
			return;
		}
		CombateItemData detailData  =new CombateItemData();
		// Without a row of the local player no column is kept for them, so rows are copied in place.
		bool isSelfShow = System.Array.FindIndex(nickLabels, l => l.text.Equals(Desk.Me.Nick)) < 0;
		for(int i=0;i<scoreLabels.Length;i++)
		{
			int index = isSelfShow?i:i+1;
			if (nickLabels[i].text.Equals(Desk.Me.Nick)){
				isSelfShow=true;
				detailData.names[0]=nickLabels[i].text;
				detailData.scores[0]= scoreLabels[i].text;
			}
			detailData.names[index]=nickLabels[i].text;
			detailData.scores[index]= scoreLabels[i].text;
		}
		// If no handler is attached, the built data is dropped.
		if (onClickItem != null) {
			onClickItem(offlineKey,detailData);
		}
	}

	/// <summary>
	/// Needs SetCombatItemData to have run first, because it parses playType, difen and rounds from
	/// _itemData.
	/// </summary>
	void OnClickShare(GameObject go)
	{
		List<UIEndCount.EndCountDataInHall> lsEndCountData = GetHallShareDataList();
		byte byType = byte.Parse(_itemData.playType);
		int diFen = int.Parse(_itemData.difen);
		int round = int.Parse(_itemData.rounds);
		UIEndCount.Self.SetEndCountInHall(_itemData.tableKey, byType, diFen, round, lsEndCountData);
		UIEndCount.Self.Show(true);
		UICaptureShare.Self.CaptureShare(false);
	}

	/// <summary>
	/// Skips seats with empty names, and parses each uid as int and each score as long.
	/// </summary>
	List<UIEndCount.EndCountDataInHall> GetHallShareDataList()
	{
		long max = 0;
		long min = 0;
		List<UIEndCount.EndCountDataInHall> lsEndCountData = new List<UIEndCount.EndCountDataInHall>();
		for(int i=0;i<Desk.maxPlayerCount;i++)
		{
			if(Utility.IsNullOrEmpty(_itemData.names[i])){
				continue;
			}
			UIEndCount.EndCountDataInHall newData = new UIEndCount.EndCountDataInHall();
			newData.nick = _itemData.names[i];
			newData.uid = int.Parse(_itemData.uids[i]);
			newData.score = long.Parse(_itemData.scores[i]);
			lsEndCountData.Add(newData);
			if (newData.score > max)
			{
				max = newData.score;
			}
			if (newData.score < min)
			{
				min = newData.score;
			}
		}

		///设置大赢家,大输家
		if (max != min)
		{
			for (int i = 0; i < lsEndCountData.Count; i++)
			{
				if (lsEndCountData[i].score == max)
				{
					lsEndCountData[i].isBiggestWinnerOrLoser = 1;
				}

				if (lsEndCountData[i].score == min)
				{
					lsEndCountData[i].isBiggestWinnerOrLoser = 2;
				}
			}
		}
		return lsEndCountData;
	}
}

/// <summary>
/// A record in text form that UICombatItem parses where needed. The arrays are indexed by seat, and
/// playerNum chooses the background height.
/// </summary>
public class CombateItemData
{
	public string offlinekey;
	public string date;
	public string ownerName;
	public string tableKey;
	public string playType;
	public string difen;
	public string rounds;
	public int playerNum;
	//[0]:自己,【1】 自动下家 【2】下家的下家 【3】 自动上家 【4】 上家的上家
	public string[] names = new string[Desk.maxPlayerCount];
	public string[] uids = new string[Desk.maxPlayerCount];
	public string[] scores = new string[Desk.maxPlayerCount];
	public byte[] siteIds= new byte[Desk.maxPlayerCount];
}
