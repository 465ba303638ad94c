/*
 * Runs the room-dismiss vote panel. InitLight fills a slot per active player, marks everyone as
 * waiting and starts a countdown. SetLight records each vote as it arrives, and the buttons send
 * this client's agree or disagree. Update drives the countdown from real time and votes agree
 * automatically when it reaches zero, unless this client already disagreed. Show and Hide both go
 * through Reset, which returns the slots to their loading state and hides the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDismiss : MonoBehaviour
{
	public class DismissPlayer
	{
		public GameObject obj;
		public UITexture texHead;
		public UILabel lbName;

		public GameObject objAgree;
		public GameObject objDisagree;
		public GameObject objWaiting;

		public DismissPlayer(){

		}

		/// <summary>
		/// 0 shows waiting, 1 shows agreed and every other value shows disagreed; SetLight only
		/// passes 1 or 2.
		/// </summary>
		public void SetOpt(int index){
			if (index == 0) {
				//等待选择
				objWaiting.SetActive(true);
				objAgree.SetActive(false);
				objDisagree.SetActive(false);
			} else if (index == 1) {
				//选择同意
				objWaiting.SetActive(false);
				objAgree.SetActive(true);
				objDisagree.SetActive(false);
			} else {
				//选择不同意
				objWaiting.SetActive(false);
				objAgree.SetActive(false);
				objDisagree.SetActive(true);
			}
		}
	}
	
	private GameObject btnAgree;
	private GameObject btnDisagree;
	private GameObject objTimecount;
	private UILabel lbSponsor;
	private UIGrid gd;
	private UILabel lbLeftTime;
	private UISprite spLeftTime;
	
	private float endTime;
	private float _leftTime;
	
	DismissPlayer[] players = new DismissPlayer[Desk.maxPlayerCount];
	private GameObject[] objPlayers = new GameObject[Desk.maxPlayerCount];
	/// <summary>
	/// True means no countdown is running; InitLight clears it to start one, a disagree vote sets
	/// it, and Update does nothing while it is set.
	/// </summary>
	bool isOpted = true;
	
	/// <summary>
	/// Full pixel width of the countdown bar, reached when leftTime equals totalTime.
	/// </summary>
	private float foregroundWidth = 662f;
	private float totalTime = 60; //总的时间
	
	private UIDismiss () {
		Self = this;
	}

	public static UIDismiss Self {
		get;
		private set;
	}

	private float leftTime
	{
		get{
			return _leftTime;
		}
		// Every write refreshes the label, truncated to whole seconds, and scales the bar: 30 of
		// 60 seconds gives 662 * 0.5 = 331 pixels. The zero check keeps the ratio from dividing by
		// zero.
		set {
			_leftTime = value;
			lbLeftTime.text = "(" + ((int)_leftTime).ToString() + ")";

			if (totalTime != 0)
			{
				spLeftTime.width = (int)(foregroundWidth * (_leftTime / totalTime));
			}
		}
	}
	
	void Start () {
		btnAgree = transform.Find ("BtnAgree").gameObject;
		btnDisagree = transform.Find ("BtnDisagree").gameObject;

		lbSponsor = transform.Find ("Center/Who/Label").GetComponent<UILabel> ();
		objTimecount = transform.Find ("Center/Timecount").gameObject;
		
		gd = transform.Find ("Center/Player").GetComponent<UIGrid>();
		
		Transform gdTrans = gd.transform;
		for (int i = 0; i < players.Length; i++) {

			players[i] = new DismissPlayer();

			Transform trans = gdTrans.Find("Player" + i);

			players[i].obj = trans.gameObject;
			players[i].texHead = trans.Find("Head").GetComponent<UITexture>();
			players[i].lbName = trans.Find("Name").GetComponent<UILabel>();
			
			players[i].objAgree = trans.Find("OptAgree").gameObject;
			players[i].objDisagree = trans.Find("OptDisagree").gameObject;
			players[i].objWaiting = trans.Find("OptWaiting").gameObject;
		}

		for (int i = 0; i < objPlayers.Length; i++) {
			objPlayers[i] = gd.transform.Find("Player" + i).gameObject;
		}
		
		lbLeftTime = transform.Find ("BtnAgree/TimeLabel").GetComponent<UILabel> ();
		spLeftTime = transform.Find ("Center/Timecount/Background/Foreground").GetComponent<UISprite> ();
		
		UIEventListener.Get (btnAgree).onClick = this.OnClick;
		UIEventListener.Get (btnDisagree).onClick = this.OnClick;

		SetTimecount (false);

		// Hide runs Reset, which uses every reference found above, so it has to stay last.
		Hide ();
	}

	void Update () {
		if(isOpted)
		{
			return;
		}
		
		// When time runs out before a disagree vote, this client votes agree on its own, once, then
		// stops the countdown.
		if(leftTime<=0f)
		{
			OnClick(btnAgree);
			isOpted = true;
		}
		else
		{
			// Measured against the deadline set in InitLight with realtimeSinceStartup, so the
			// count follows wall time and ignores Time.timeScale.
			leftTime = endTime - Time.realtimeSinceStartup;
		}
	}
	
	void OnClick(GameObject go)
	{
		if(go==btnAgree)
		{
			SoundHelper.Self.PlayOneShot("btnclick",SoundType.uiSound,0);
			// Sends 1 for agree and 0 for disagree; only disagree stops the countdown here.
			MessageLogic.SendMsg_3_73(1);
		}
		else if(go==btnDisagree)
		{
			SoundHelper.Self.PlayOneShot("btnclick",SoundType.uiSound,0);
			MessageLogic.SendMsg_3_73(0);
			isOpted = true;
		}
	}

	#region 显示或隐藏自己
	public void Show(){
		Reset ();
		gameObject.SetActive (true);
	}
	
	public void Hide(){
		Reset ();
		gameObject.SetActive (false);
	}
	#endregion

	public void InitLight(string sponsor, int timeCount){
		lbSponsor.text = sponsor;

		List<Player> arrayDisplayPlayer = Desk.GetAllActivePlayer ();
		print ("显示现有的人数" + arrayDisplayPlayer.Count);
		for (int i = 0; i < arrayDisplayPlayer.Count; i++){
			// Slots are addressed by each player's PlayerIndex, not by position in the list, so
			// seats without a player stay hidden from Reset.
			players[arrayDisplayPlayer[i].PlayerIndex].obj.SetActive(true);
			players[arrayDisplayPlayer[i].PlayerIndex].lbName.text = Utility.CutString(arrayDisplayPlayer[i].Nick,8,"...");
			players[arrayDisplayPlayer[i].PlayerIndex].SetOpt(0);
			players[arrayDisplayPlayer[i].PlayerIndex].texHead.mainTexture = ImageFactory.Self.GetCacheImage(arrayDisplayPlayer[i].Uid);
		}
		
		// leftTime is seeded with the full count because Reset left it at 0, and Update would
		// otherwise vote agree on the first frame.
		endTime = Time.realtimeSinceStartup + timeCount;
		leftTime = timeCount;
		
		isOpted = false;

		SetTimecount (true);

		gd.Reposition ();
	}

	public void SetLight(byte index, bool isAgree){
		players[index].SetOpt (isAgree?1:2);
		print ("同意或者解散：" + index);

		// When this client's own vote comes back, both vote buttons are hidden until Reset shows
		// them again.
		if (index == Desk.Me.PlayerIndex) {
			btnAgree.SetActive(false);
			btnDisagree.SetActive(false);
		}
	}

	/// <summary>
	/// Reset this instance. 重置（隐藏除自己以外所有玩家信息，重新开始倒计时）
	/// </summary>
	public void Reset(){
		// Every slot, this client's included, goes back to the default head, loading name and
		// waiting state, and is hidden; InitLight re-enables the ones in use.
		for (int i = 0; i < players.Length; i++) {
			players[i].texHead.mainTexture = Resources.Load<Texture2D>("Head/hp_default");
			players[i].lbName.text = "加载中...";
			players[i].SetOpt(0);
			objPlayers[i].SetActive(false);
			players[i].obj.SetActive (false);
		}
		totalTime = 60;
		leftTime = 0;

		btnAgree.SetActive (true);
		btnDisagree.SetActive (true);

		SetTimecount (false);
	}
	
	private void SetTimecount(bool isShow){
		objTimecount.SetActive (isShow);
	}
}
