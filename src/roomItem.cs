/*
 * Shows one room row in a list. Init finds its labels and buttons once and clears the row.
 * SetDeskInfo fills it from a DeskInfo and makes it visible. Tapping the row and the observe
 * button both send SendMsg_2_106 with the room id, while the invite button builds a share text for
 * a WeChat invite.
 */
using UnityEngine;

public class roomItem : MonoBehaviour
{
	private UILabel roomidLabel;
	private UILabel difenLabel;
	private UILabel jushuLabel;
	private UILabel numLabel;
	private GameObject btnInvite;
	private GameObject btnObserve;
	private GameObject btnRoom;

	private bool isInit;
	private string roomid;
	private string difen;
	private string jushu;
	private int playtype;
	private string paytype;
	private string num;
	private byte _rateType;

	/// <summary>
	/// The text setters write straight to labels, so Init must run before any of them is set.
	/// </summary>
	public string RoomID
	{
		get { return roomid; }
		set
		{
			roomid = value;
			roomidLabel.text = roomid;
		}
	}

	public string DiFen
	{
		get { return difen; }
		set
		{
			difen = value;
			difenLabel.text = difen;
		}
	}

	public string JuShu
	{
		get { return jushu; }
		set
		{
			jushu = value;
			jushuLabel.text = jushu;
		}
	}

	public int PlayType
	{
		get { return playtype; }
		set { playtype = value; }
	}

	public string PayType
	{
		get { return paytype; }
		set { paytype = value; }
	}

	public string Num
	{
		get { return num; }
		set
		{
			num = value;
			numLabel.text = num + "/" + Desk.maxPlayerCount;
			// num must parse as an integer. Below Desk.maxPlayerCount the invite button shows,
			// otherwise the observe button does. Example with a maximum of 4: "3" shows 3/4 and
			// the invite button.
			if (int.Parse(num) < Desk.maxPlayerCount)
			{
				btnInvite.SetActive(true);
				btnObserve.SetActive(false);
			}
			else
			{
				btnInvite.SetActive(false);
				btnObserve.SetActive(true);
			}
		}
	}

	public byte rateType
	{
		get { return _rateType; }
		set { _rateType = value; }
	}

	private bool visible;
	public bool Visible
	{
		get { return visible; }
		set
		{
			visible = value;
			gameObject.SetActive(visible);
		}
	}

	public void Init()
	{
		if (!isInit)
		{
			isInit = true;
			btnRoom = transform.gameObject;
			roomidLabel = transform.FindChild("roomid").GetComponent<UILabel>();
			difenLabel = transform.FindChild("difen").GetComponent<UILabel>();
			jushuLabel = transform.FindChild("jushu").GetComponent<UILabel>();
			numLabel = transform.FindChild("num").GetComponent<UILabel>();
			btnInvite = transform.FindChild("btnInvite").gameObject;
			btnObserve = transform.FindChild("btnObserve").gameObject;

			btnInvite.SetActive(false);
			btnObserve.SetActive(false);
			UIEventListener.Get(btnRoom).onClick = ClickRoomItem;
			UIEventListener.Get(btnInvite).onClick = ClickInvite;
			UIEventListener.Get(btnObserve).onClick = ClickObserve;
		}
		// Runs on every Init, so initialising a row again also empties and hides it.
		Clear();
	}

	/// <summary>
	/// 加入房间
	/// </summary>
	private void ClickRoomItem(GameObject go)
	{
		MessageLogic.SendMsg_2_106(RoomID);
	}

	/// <summary>
	/// 邀请好友
	/// </summary>
	private void ClickInvite(GameObject go)
	{
		string str = "底分：{0}，{1}局，{2}，{3}。让我们斗起来！";
		string type = UIGlobal.GetWordByPlayType(this.PlayType);
		// A rateType of 0 picks the first rate text; any other value picks the second.
		string rateStr = rateType == 0 ? "牛牛4倍" : "牛牛3倍";
		// DiFen must parse as a byte (0 to 255). The doubled value is an int, so "5" becomes 5/10
		// and "200" becomes 200/400.
		string diFen = DiFen + "/" + (byte.Parse(DiFen) * 2).ToString();
        string msg = string.Format(str, diFen, JuShu, type, rateStr);
		GameBridge.Instance.InviteWeChatFriends(msg, RoomID);
	}

	/// <summary>
	/// 观看
	/// </summary>
	private void ClickObserve(GameObject go)
	{
		MessageLogic.SendMsg_2_106(RoomID);
	}

	public void SetDeskInfo(DeskInfo info)
	{
		RoomID = info.tabkey;
		DiFen = info.difen;
		JuShu = info.jushu;
		Num = info.num;
		this.PlayType = info.playType;
		PayType = info.payType;
		rateType = info.rateType;
		Visible = true;
	}

	private void Clear()
	{
		RoomID = string.Empty;
		DiFen = string.Empty;
		JuShu = string.Empty;
		// "0" keeps the int.Parse in Num valid while the row is empty.
		Num = "0";
		this.PlayType = 4;
		PayType = "1";
        Visible = false;
	}

	public class DeskInfo
	{
		public string tabkey;
		public string difen;
		public string jushu;
		public string num;             //人数
		public int playType;
		public string payType;
        public byte rateType;       //牛牛倍率
	}
}
