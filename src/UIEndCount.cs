/*
 * Shows the final score sheet after a room ends, either from the live table through SetEndCount or
 * from data handed to SetEndCountInHall. Both fill the header labels, clear the rows, then put
 * this client's row in the first item and the other players in the following items in data order.
 * Show decides whether the share and return buttons appear, and Hide deactivates the panel and
 * clears every row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEndCount : MonoBehaviour
{
	/// <summary>
	/// One row of in-game results, keyed by seat; name and uid are looked up on Desk when the row
	/// is shown.
	/// </summary>
	public class EndCountData{
		public byte siteId;
		public long score;
		public byte isBiggestWinnerOrLoser;
	}

	/// <summary>
	/// One row for the hall view, carrying name and uid itself because no table is looked up.
	/// </summary>
	public class EndCountDataInHall{
		public string nick;
		public int uid;
		public long score;
		public byte isBiggestWinnerOrLoser;
	}

	private UILabel lbRoomNum;
	private UILabel lbPlayType;
	private UILabel lbDifen;
	private UILabel lbTurn;

	private GameObject btnShare;
	private GameObject btnReturn;

	public Camera shareCamera;

	private EndCountItem[] prefabEndCountItem = new EndCountItem[Desk.maxPlayerCount];

	Vector3 vBtnShareLeft = new Vector3 (-183, -289);
	Vector3 vBtnShareCenter = new Vector3 (0, -289);
	
	private UIEndCount () {
		Self = this;
	}
	
	public static UIEndCount Self {
		get;
		private set;
	}
	
	void Start () {
		btnShare = transform.Find ("BtnShare").gameObject;
		btnReturn = transform.Find ("BtnReturn").gameObject;

		Transform tTop = transform.Find ("Top");
		lbRoomNum = tTop.Find ("RoomNum/Label").GetComponent<UILabel> ();
		lbPlayType = tTop.Find ("PlayType/Label").GetComponent<UILabel> ();
		lbDifen = tTop.Find ("Difen/Label").GetComponent<UILabel> ();
		lbTurn = tTop.Find ("TurnNum/Label").GetComponent<UILabel> ();

		for (int i = 0; i < prefabEndCountItem.Length; i++) {
			prefabEndCountItem[i] = transform.Find ("Center/Item" + i).GetComponent<EndCountItem>();
			prefabEndCountItem[i].gameObject.SetActive(false);
		}

		UIEventListener.Get (btnShare).onClick = this.OnClickShare;
		UIEventListener.Get (btnReturn).onClick = this.OnClickReturn;

		Hide ();
	}

	void OnClickShare(GameObject go){
		UICaptureShare.Self.CaptureShare (true);
		SoundHelper.Self.PlayOneShot ("btnclick", SoundType.uiSound, 0);
	}

	void OnClickReturn(GameObject go){
		SoundHelper.Self.PlayOneShot ("btnclick", SoundType.uiSound, 0);
		
		// Asks the server to close the room with APPLY_CLOSE_ROOM and the current room index, then
		// hides the sheet.
		MessageLogic.SendMsg_2_11 ((byte)CMD_ROOM_LEAVE_METHOD.APPLY_CLOSE_ROOM, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
		Hide ();
	}

	void OnClickClose(GameObject go){
		SoundHelper.Self.PlayOneShot ("btnclick", SoundType.uiSound, 0);

		Hide ();
	}

	public void Show(bool isHall = false){
		gameObject.SetActive (true);
		if(isHall)
		{
			btnShare.SetActive(false);
			btnReturn.SetActive(false);
		}else{
			btnShare.SetActive(true);
			btnReturn.SetActive(true);		
		}
	}
	
	public void Hide(){
		gameObject.SetActive (false);

		Clear ();
	}

	public void Clear(){
		for (int i = 0; i < prefabEndCountItem.Length; i++) {
			// The Unity null check skips items that were never found or have been destroyed.
			if(prefabEndCountItem[i]){prefabEndCountItem[i].gameObject.SetActive(false);}
		}
	}

	public void SetEndCount(List<EndCountData> data, int turn){
		Clear ();

		//按钮的显示处理
		btnShare.SetActive (true);
		btnReturn.SetActive (true);

		//分享时，将此相机显示在最顶层
		shareCamera.depth = 6;

		lbRoomNum.text = Desk.TableKey;
		// Play types 0, 1 and 2 map to their own names and any other value falls back to
		// KanZhuang.
		lbPlayType.text = (Desk.Playtype == 0)? PlayTypeName.QiangZhuang : (Desk.Playtype == 1)? PlayTypeName.ShangZhuang : (Desk.Playtype == 2)? PlayTypeName.DingZhuang : PlayTypeName.KanZhuang;
		lbDifen.text = Desk.BaseRate.ToString ();
		lbTurn.text = turn.ToString ();

		bool isMePrefabExist = false;
		for (int i = 0; i < data.Count; i++) {
			// Item 0 is kept for this client. Until its row is reached, the others shift up by
			// one; after it, they use their own position. For rows [A, me, B], A goes to item 1,
			// me to item 0 and B to item 2.
			int index = (isMePrefabExist)? i : i + 1;
			Player p = Desk.GetPlayerBySiteId(data[i].siteId);
			if (p.Uid == Desk.Me.Uid){
				prefabEndCountItem[0].gameObject.SetActive(true);
				prefabEndCountItem[0].SetItem(p.Nick, p.Uid.ToString(),
				                                     data[i].score, data[i].isBiggestWinnerOrLoser);

				isMePrefabExist = true;
			}
			else{
				prefabEndCountItem[index].gameObject.SetActive(true);
				prefabEndCountItem[index].SetItem(p.Nick, p.Uid.ToString(),
				                                     data[i].score, data[i].isBiggestWinnerOrLoser);
			}
		}
	}

	public void SetEndCountInHall(string roomNo, byte playType, int difen, int turn, List<EndCountDataInHall> data){
		Clear ();

		//分享时，将此相机显示在最顶层
		shareCamera.depth = 4;
		
		lbRoomNum.text = roomNo;
		lbPlayType.text = (playType == 0)? PlayTypeName.QiangZhuang : (playType == 1)? PlayTypeName.ShangZhuang : (playType == 2)? PlayTypeName.DingZhuang : PlayTypeName.KanZhuang;
		// The base rate goes through Utility.ToDecimal here, while the in-game sheet prints
		// Desk.BaseRate as it is.
		lbDifen.text = Utility.ToDecimal (difen);
		lbTurn.text = turn.ToString ();

		bool isMePrefabExist = false;
		for (int i = 0; i < data.Count; i++) {
			// Same slot rule as SetEndCount, matching on the row's own uid instead of looking the
			// seat up on Desk.
			int index = (isMePrefabExist)? i : i + 1;
			if (data[i].uid == Desk.Me.Uid){
				prefabEndCountItem[0].gameObject.SetActive(true);
				prefabEndCountItem[0].SetItem(data[i].nick, data[i].uid.ToString(),
				                                    data[i].score, data[i].isBiggestWinnerOrLoser);
				
				isMePrefabExist = true;
			}
			else{
				prefabEndCountItem[index].gameObject.SetActive(true);
				prefabEndCountItem[index].SetItem(data[i].nick, data[i].uid.ToString(),
				                                    data[i].score, data[i].isBiggestWinnerOrLoser);
			}
		}
	}
}
