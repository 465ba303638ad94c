/*
 * Drives the lobby screen. Start looks up the NGUI widgets once, wires every top-menu and center
 * button to a handler, and subscribes to MessageLogic.event_LoginGame, which OnDestroy removes
 * again. LoadInitData and LoadHallData fill in the player's profile and request the scrolling
 * notice and the desk list over HTTP in coroutines. Desk rows are kept in a pool of roomItem
 * objects that only grows, and each reply rebinds that pool. While the last reply held desks,
 * Update asks for the list again every loopGapTime seconds; it also closes the drop-down menu on
 * outside presses and offers to exit on Escape.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UIHall : MonoBehaviour {
	/// <summary>
	/// Set from the constructor so other panels can reach the lobby instance; the most recently
	/// constructed instance is the one stored.
	/// </summary>
	public static UIHall Self;

	/// <summary>
	/// Guards the public Start so widget lookup and event subscription run only once even if Start
	/// is called again.
	/// </summary>
	private bool isInit;

	private UITexture texHeadImage;
	private UISprite spSex;
	private UILabel lbNick;
	private UILabel lbId;
	private UILabel lbYuanbao;

	private GameObject objDropMenuPanel;

	private GameObject pfRoomItem;
	private UIRollText _UIRollText;
	private GameObject objEmptyTips;
	private UIScrollView svRoom;
	private Transform tfRoom;

	/// <summary>
	/// True only while the last desk-list reply held at least one desk; Update polls only then, and
	/// LoadInitData clears it before making a fresh request.
	/// </summary>
	private bool isLoopLoadRoomList;
	/// <summary>
	/// Seconds accumulated since the last poll; reset to 0 on each poll and in LoadInitData.
	/// </summary>
	private float loadTimer;
    
	private readonly float loopGapTime = 15f;//循环启动的间隔时间

	/// <summary>
	/// Nick colour used when Desk.Me.chatLevel is negative; otherwise cNormalName is used.
	/// </summary>
	private Color32 cRedName = new Color32(255,0,0,255);
	private Color32 cNormalName = new Color32(244,226,201,255);

	/// <summary>
	/// 保存房间列表
	/// </summary>
	private List<roomItem> lsItems = new List<roomItem>();


	private UIHall()
	{
		Self = this;
	}

	public void Start ()
    {
		if(!isInit)
        {
			isInit = true;
			InitTopInfo();
			InitCenterInfo();
			
			// Paired with the unsubscribe in OnDestroy; without it the static event would keep
			// calling this handler after the lobby is destroyed.
			MessageLogic.event_LoginGame += MessageLogic_event_LoginGame;
		
		}
	}

	/**
	 * 初始化上方的信息 公告 头像 昵称 元宝
	 */
	private void InitTopInfo()
    {
		// Paths are resolved relative to this object; a missing child makes FindChild return null
		// and the next member access throw, which stops the rest of setup.
		Transform tfTop = transform.FindChild("TopAnchor/Top");

		//滚动公告
		_UIRollText = tfTop.FindChild("rollText").GetComponent<UIRollText>();
		_UIRollText.Init();
		//头像 昵称 元宝
		Transform tfUserInfo = tfTop.FindChild("userInfo");
		Transform tfHeadKuang = tfUserInfo.FindChild("headkuang");
		texHeadImage = tfHeadKuang.FindChild("Head").GetComponent<UITexture>();
		spSex = tfUserInfo.FindChild("Sex").GetComponent<UISprite>();
		lbNick = tfUserInfo.FindChild("Name").GetComponent<UILabel>();
		lbId = tfUserInfo.FindChild("ID").GetComponent<UILabel>();
		
		Transform tfYuanbao = tfUserInfo.FindChild("kuang");
		lbYuanbao = tfYuanbao.FindChild("Yuanbao").GetComponent<UILabel>();
		
		//玩家个人信息面板和购物面板
		UIEventListener.Get(tfHeadKuang.gameObject).onClick = btnUserInfoOnClick;
		UIEventListener.Get(tfYuanbao.gameObject).onClick = btnShoppingOnClick;
		
		//功能菜单
		Transform tfMenus = tfTop.FindChild("menus");
		GameObject btnDaili = tfMenus.FindChild("BtnDaili").gameObject;
		GameObject btnRecord = tfMenus.FindChild("BtnRecord").gameObject;
		GameObject btnMessage = tfMenus.FindChild("BtnMessage").gameObject;
		GameObject btnShare = tfMenus.FindChild("BtnShare").gameObject;
		GameObject btnMenu = tfMenus.FindChild("BtnMenu").gameObject;
		
		Transform tfMenu = tfMenus.FindChild("Menu");
		objDropMenuPanel = tfMenu.gameObject;
		// The menu starts hidden; BtnDropMenuOnClick toggles it, and Update or the menu's own
		// buttons close it.
		objDropMenuPanel.SetActive(false);
		GameObject btnRule = tfMenu.FindChild("BtnRule").gameObject;
		GameObject btnkefu = tfMenu.FindChild("Btnkefu").gameObject;
		GameObject btnSet = tfMenu.FindChild("BtnSet").gameObject;
		GameObject btnExit = tfMenu.FindChild("BtnExit").gameObject;

		UIEventListener.Get(btnDaili).onClick = btnDailiOnClick;
		UIEventListener.Get(btnRecord).onClick = btnRecordOnClick;
		UIEventListener.Get(btnMessage).onClick = btnMessageOnClick;
		UIEventListener.Get(btnShare).onClick = btnShareOnClick;
		UIEventListener.Get(btnMenu).onClick = BtnDropMenuOnClick;
		UIEventListener.Get(btnRule).onClick = btnRuleOnClick;
		UIEventListener.Get(btnkefu).onClick = BtnFankuiOnClick;
		UIEventListener.Get(btnSet).onClick = btnSetOnClick;
		UIEventListener.Get(btnExit).onClick = btnExitOnClick;
	}

	/**
	 * 初始化中间创建房间，加入房间，房间列表
	 */
	private void InitCenterInfo()
    {
		Transform tfCenter = transform.FindChild("Center");
		
		GameObject btnCreateDesk = tfCenter.FindChild("CreatDesk").gameObject;
		GameObject btnJoinDesk = tfCenter.FindChild("JoinDesk").gameObject;
		UIEventListener.Get(btnCreateDesk).onClick = CreateDeskOnClick;
		UIEventListener.Get(btnJoinDesk).onClick = JoinDeskOnClick;
		
		Transform tfRoomList = tfCenter.FindChild("RoomList");	
	
		Transform tfScrollView = tfRoomList.FindChild("ScrollView");
		svRoom =  tfScrollView.GetComponent<UIScrollView>();
		tfRoom = tfScrollView.FindChild("Grid");
		// Template row cloned by InitDeskItemList; the clones are parented to the Grid, not to
		// RoomList.
		pfRoomItem = tfRoomList.FindChild("roomItem").gameObject;
		objEmptyTips = tfRoomList.FindChild("emptyTip").gameObject;
	}

	private void Update()
    {
		//打开面板时预先检测一次，解决首次点击面板不关闭问题
		if (Input.GetMouseButtonDown(0))
        {
			// When nothing is hovered, the selected object is checked instead.
			GameObject hoverobj = UICamera.hoveredObject;
            if (hoverobj == null)
            {
                hoverobj = UICamera.selectedObject;
            }
			// Any press that lands off an object tagged dropMenu hides the menu, so the menu's
			// parts need that tag to keep it open when pressed.
			if(hoverobj == null || hoverobj.tag !="dropMenu")
            {
				objDropMenuPanel.SetActive(false);
			}
		}
		//刷新房间列表
		if(isLoopLoadRoomList)
        {
			loadTimer += Time.deltaTime;
			// Example: at 60 fps deltaTime is about 0.0167, so roughly 900 frames pass before a
			// reload. The timer restarts at 0 rather than carrying over the remainder.
			if(loadTimer >= loopGapTime)
			{
				loadTimer = 0;
				LoadRoomList();
			}
		}

		//处理 ESC按键 退出游戏
		if(Input.GetKeyDown(KeyCode.Escape))
        {
            // GameSDK.ExitApp is passed to the box as a callback; btnExitOnClick shows the same
            // prompt.
            UIMsgBox.ShowMsgBox("[7D2F00FF]是否要退出游戏？[-]",null,GameSDK.ExitApp,"取消","确定");
       }
	}

	// 加载数据
	/// <summary>
	/// 加载网络数据
    /// isRecon 断线重连时不加载滚动条消息
	/// </summary>
	public void LoadInitData(bool IsRecon)
    {
		// Polling is turned off first so that the reply to the request below decides whether it
		// resumes; a failed request leaves it off.
		isLoopLoadRoomList = false;//停止加载房间列表
		loadTimer = 0;

		ShowUserInfo ();
		LoadRoomList ();
		//断线重连模式下不需要加载滚动条消息
		if (!IsRecon)
        {
			LoadRollInfo ();
		}
	}
	/// <summary>
	/// 设置头像，昵称，金豆
	/// </summary>
	private void ShowUserInfo()
    {
		// Sex values below 2 show the male icon, and 2 or more show the female icon.
		spSex.spriteName = Desk.Me.Sex < 2 ? "icon_man":"icon_woman";
		lbNick.text = Desk.Me.Nick;
		lbNick.color = (Desk.Me.chatLevel < 0) ? cRedName : cNormalName;
		lbId.text = Desk.Me.Uid.ToString();
		lbYuanbao.text = Desk.Me.FangCard.ToString();
		// Shows whatever head image is cached right now, then starts a download whose callback
		// reads the cache again once the download finishes.
		texHeadImage.mainTexture = ImageFactory.Self.GetCacheImage(Desk.Me.m_Uid);
		ImageFactory.Self.DownloadImage(Desk.Me.m_Uid,SetImageCallBack);
	}
	//更新元宝
	public void UpdateYuanBao()
    {
		// Refreshes only the currency label; call it after Desk.Me.FangCard changes.
		lbYuanbao.text = Desk.Me.FangCard.ToString();
	}

	/// <summary>
	/// Download callback; reads the cache again so the downloaded image replaces the one
	/// ShowUserInfo set.
	/// </summary>
	private void SetImageCallBack()
    {
		texHeadImage.mainTexture=ImageFactory.Self.GetCacheImage(Desk.Me.Uid);
	}
	/// <summary>
	/// 显示大厅数据
	/// </summary>
	public void LoadHallData()
    {
		// Unlike LoadInitData, this neither refreshes the profile nor resets the polling state.
		LoadRollInfo();
		LoadRoomList ();
	}
	#region 加载滚动条消息
	/// <summary>
	/// 加载滚动条消息
	/// </summary>
	private void LoadRollInfo()
    {
		StartCoroutine (RequestRollInfo());
	}
	
	/// <summary>
	/// 获取公告
	/// </summary>
	IEnumerator RequestRollInfo()
    {
		// The signature is the MD5 of gameid, timestamp and GameConfig.Md5Key joined in that
		// order. For example, gameid "7" at timestamp 1200 hashes "71200" followed by the key.
		int timestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
		string key = timestamp + GameConfig.Md5Key;
		string gameid = GameConfig.GameId.ToString();
		string sign = GameSDK.Md5(gameid + key);
		
		string url = GameConfig.URL_GET_SCROLL_MESSAGE + "?gameid=" + gameid
				   + "&timestamp=" + timestamp + "&sign=" + sign;
		print("滚动信息 RequestRollInfo url:" + url);
		// The URL is escaped before sending; on error the message is logged and the notice bar is
		// left unchanged.
		WWW www = new WWW(Uri.EscapeUriString(url));
		yield return www;
        if (www.error == null)
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                JsonData jsdArray = JsonMapper.ToObject(www.text);
                JsonData resultCode = jsdArray["result"];
                // int.Parse throws if result is not numeric, which ends the coroutine without
                // showing anything.
                if (resultCode != null && int.Parse(resultCode.ToString()) == 200)
                {
                    JsonData data = jsdArray["data"];
                    if (data.IsArray && data.Count > 0)
                    {
                        // Only the first notice's context field is added to the roll text.
                        string content = data[0]["context"].ToString();
                        _UIRollText.AddText(content, true);
                    }
                }
            }
		}
		else
        {
			Debug.LogError("滚动信息错误 " + www.error);
		}
	}
	#endregion

	#region 加载房间列表
	/// <summary>
	/// 加载房间列表
	/// </summary>
	private void LoadRoomList()
    {
		// Each call starts its own request; if several overlap, each reply rebinds the list in the
		// order the replies arrive.
		StartCoroutine(RequestRoomList());
	}
	
	/// <summary>
	/// 请求房间列表
	/// </summary>
	/// <returns>The room list.</returns>
	IEnumerator RequestRoomList()
    {
        // Always asks for page 1 of type 1, so the list holds only what that page returns.
        var wwwForm = new WWWForm();
        wwwForm.AddField("username", GameSDK.GetUid(MessageLogic.MyGameInfo.userid));
        wwwForm.AddField("gameid", GameConfig.GameId);
        wwwForm.AddField("type", 1);
        wwwForm.AddField("page", 1);

        var www = new WWW(GameConfig.URL_GetDeskList, wwwForm);
        yield return www;
    
        Debug.Log("请求房间列表 :" + www.text);
        // Success is judged from the body alone; an empty body falls through to the empty-list
        // handling at the end.
        if (!string.IsNullOrEmpty(www.text))
        {
            var jsdArray = JsonMapper.ToObject(www.text);
            var result = jsdArray["result"].ToString();
            if (result.Equals("200") && GameSDK.Has(jsdArray, "record"))
            {
                var jsdList = jsdArray["record"];
                if (jsdList != null && jsdList.Count > 0)
                {
                    isLoopLoadRoomList = true;
                    
                    List<roomItem.DeskInfo> roomDataList = new List<roomItem.DeskInfo>();
                    for (int i = 0; i < jsdList.Count; i++)
                    {
                        var jsd = jsdList[i];
                        var deskdata = new roomItem.DeskInfo();                        
                        deskdata.tabkey = jsd["tabkey"].ToString();
                        deskdata.num = jsd["pnum"].ToString();

                        // arguments is a '#'-separated string that must have at least seven
                        // fields; fields 1, 2, 3, 4 and 6 are read. For example, "x#3#1#10#8#y#2"
                        // gives playType 3, rateType 1, difen "10", jushu "8" and payType "2".
                        // With fewer fields, or a rateType outside 0–255, this throws and ends the
                        // coroutine before the list changes.
                        string[] args =jsd["arguments"].ToString().Split('#');

                        deskdata.rateType = byte.Parse(args[2]);
                        deskdata.difen = args[3];
                        deskdata.jushu = args[4];
                        deskdata.payType = args[6];

                        var playtype = args[1];                     
                        if (!string.IsNullOrEmpty(playtype))
                        {
                            // An empty field 1 leaves playType at its default value.
                            deskdata.playType = int.Parse(playtype);
                        }
                        roomDataList.Add(deskdata);
                    }
                    SetRoomList(roomDataList);
                    // Skips the empty-list fallback below.
                    yield break;
                }
            }
        }

        //请求失败或者返回空列表
        for (var i = 0; i < lsItems.Count; i++)
        {
            // Rows are hidden rather than destroyed so the pool can be reused when desks come
            // back; isLoopLoadRoomList is left as it was.
            lsItems[i].Visible = false;
        }
        objEmptyTips.SetActive(true);
    }
    
    /// <summary>
    /// 设置房间列表
    /// </summary>
    private void SetRoomList(List<roomItem.DeskInfo> deskDataList)
    {
        // Binds the pool to the reply: missing rows are created first, then rows 0 to count-1
        // receive desk data, and any surplus rows are reset with Init.
        var num = deskDataList.Count;

        if (num == 0)
        {
            for (var i = 0; i < lsItems.Count; i++)
            {
                lsItems[i].Visible = false;
            }
            objEmptyTips.SetActive(true);
            isLoopLoadRoomList = false;
            return;
        }

        objEmptyTips.SetActive(false);
        isLoopLoadRoomList = true;
		// Negative when the pool is larger than the reply, in which case InitDeskItemList adds
		// nothing. For example, 3 pooled rows and 5 desks give 2, which adds rows at y -240 and
		// -320.
		var itemNum = deskDataList.Count - lsItems.Count;
		InitDeskItemList(itemNum);
        for (var i = 0; i < lsItems.Count; i++)
        {
            if (i < deskDataList.Count)
            {
                var deskData = deskDataList[i];
                lsItems[i].SetDeskInfo(deskData);
            }
            else
            {
                lsItems[i].Init();
            }
        }

		// The scroll view is reset whenever the reply size differs from the pool size, whether the
		// list grows or shrinks.
		if (itemNum != 0)
        {
			svRoom.ResetPosition();
		}
	}
	
	/// <summary>
	/// 初始化房间列表
	/// </summary>
	private void InitDeskItemList(int itemNum)
    {
		int curItemNum = lsItems.Count;
		for(int i=0;i<itemNum;i++)
        {
			GameObject objRoomItem = GameObject.Instantiate(pfRoomItem);
			objRoomItem.transform.parent = tfRoom;
			// Rows are spaced 80 units apart going down, and the index continues from the existing
			// count so new rows follow the old ones.
			objRoomItem.transform.localPosition = new Vector3(0,-80*(curItemNum + i),0);
			objRoomItem.transform.localScale = Vector3.one;

			roomItem script = objRoomItem.GetComponent<roomItem>();
			script.Init();
			lsItems.Add(script);
		}
	}
	#endregion

	/// <summary>
	/// 断线重连，不做任何操作
	/// </summary>
	void MessageLogic_event_LoginGame(int ret, Player p)
    {
		// Hides the loading indicator whatever the result.
		UILoading.Hide ();
		if (ret == 1)
        {
			if (p.Deskid > 0)
            {
			}
		}
	}
	
	/// <summary>
	/// 点击创建房间按钮
	/// </summary>
	private void CreateDeskOnClick(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
		UICreateDesk.Self.Show ();
	}
	
	/// <summary>
	/// 点击加入房间按钮
	/// </summary>
	private void JoinDeskOnClick(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

			UIJoinDesk.Self.Show ();
	}
	
	/// <summary>
	/// 点击打开玩家信息界面
	/// </summary>
	private void btnUserInfoOnClick(GameObject obj)
    {
		UIPlayerInfo.Self.Show ();
	}
	
	/// <summary>
	/// 点击打开购钻界面
	/// </summary>
	private void btnShoppingOnClick(GameObject obj)
    {
		UIShop.Self.Show ();
	}
	
	/// <summary>
	/// 点击代理按钮
	/// </summary>
	private void btnDailiOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIAgent.Self.Show();
	}
	
	/// <summary>
	/// 点击战绩按钮
	/// </summary>
	private void btnRecordOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIReport.Self.Show();
	}
	
	/// <summary>
	/// 点击消息按钮
	/// </summary>
	private void btnMessageOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIMail.Self.Show();
	}
	
	/// <summary>
	/// 点击分享按钮
	/// </summary>
	private void btnShareOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIShare.Self.Show ();
	}
	
	/// <summary>
	/// 点击菜单按钮
	/// </summary>
	private void BtnDropMenuOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		// Toggles rather than opens, so a second press closes the menu.
		objDropMenuPanel.SetActive (!objDropMenuPanel.activeSelf);
	}
	
	/// <summary>
	/// 点击游戏规则按钮
	/// </summary>
	private void btnRuleOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIRule.Self.Show ();
		// Each menu item closes the drop-down after opening its panel.
		objDropMenuPanel.SetActive (false);
	}
	
	/// <summary>
	/// 点击客服反馈按钮
	/// </summary>
	private void BtnFankuiOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIFeedback.Self.Show ();
		objDropMenuPanel.SetActive(false);
	}

	/// <summary>
	/// 点击设置按钮
	/// </summary>
	private void btnSetOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		UIGameSet.Self.Show ();
		objDropMenuPanel.SetActive(false);
	}
	
	/// <summary>
	/// 点击退出按钮
	/// </summary>
	private void btnExitOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		objDropMenuPanel.SetActive(false);
        UIMsgBox.ShowMsgBox("[7D2F00FF]是否要退出游戏？[-]",null, GameSDK.ExitApp,"取消","确定");
	}

    

    /// <summary>
	/// 关闭所有窗口
	/// </summary>
	public void HideAll()
	{
		// Every panel is reached through its static Self, so each one must already exist when this
		// is called.
		UICreateDesk.Self.Hide ();
		UIJoinDesk.Self.Hide ();
		UIPlayerInfo.Self.Hide ();
		UIShop.Self.Hide ();
		UIAgent.Self.Hide ();
		UIReport.Self.Hide ();
		UIMail.Self.Hide ();
		UIShare.Self.Hide ();
		UIRule.Self.Hide ();
		UIFeedback.Self.Hide ();
		UIGameSet.Self.Hide ();

	}

	void OnDestroy()
	{
		// Stops pending notice and desk-list requests so their replies never reach widgets after
		// destruction.
		StopAllCoroutines();
		MessageLogic.event_LoginGame -= MessageLogic_event_LoginGame;
	}
}
