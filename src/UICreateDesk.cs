/*
 * Runs the dialog for creating a room. Start looks up the option toggles, sends every toggle click
 * to ToggleOnClick and hides the dialog. Show loads the room configuration from the server only
 * while GameSDK.lsDefault is empty. The loaded '#'-separated option strings are stored in GameSDK,
 * split into local lists, and the defaults are chosen through ToggleOnClick. ToggleOnClick keeps
 * one choice per option group and records its index. The create button checks FangCard against the
 * diamond cost of the chosen round count, posts the chosen values, and on success sends the
 * returned room key through MessageLogic.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UICreateDesk : MonoBehaviour 
{
	/// <summary>
	/// Assigned in the private constructor, so it points to the instance built most recently.
	/// </summary>
	public static UICreateDesk Self;// 自身模式为单例

	GameObject btnOk;
	GameObject btnClose;

	LoadWaitMsg _UILoadWait;
	/// <summary>
	/// Start looks up this many children for each group: 3 base scores, 2 round counts, 4 banker
	/// rules and 2 rate types.
	/// </summary>
	UIToggle[] togDifen = new UIToggle[3];
	UIToggle[] togJushu = new UIToggle[2];
	UIToggle[] togBankerRule = new UIToggle[4];//局域，轮庄，叫庄，固定庄
	UIToggle[] togRateType = new UIToggle[2];
	UILabel[] lbJushu = new UILabel[2];
	UILabel[] lbYuanbao = new UILabel[2];
	UILabel[] lbRate = new UILabel[2];

	/// <summary>
	/// Filled by SetDefaultDeskConfig. The index fields below choose entries from these lists when
	/// a room is created.
	/// </summary>
	List<string> lsDifen = new List<string>();
	List<string> lsJushu = new List<string>();
	List<string> lsYuanbao = new List<string>();
	List<string> lsRateTypeArray = new List<string>();
	List<string> lsIpLimit = new List<string>();
	List<string> lsBankerArray = new List<string>();
	List<string> lsPayType = new List<string>();

	Color32 selectedColor=new  Color32(255,109,21,255);
	Color32 normalColor = new Color32(125,47,0,255);

	/// <summary>
	/// Set by ToggleOnClick and read by CreatVIPDesk.
	/// </summary>
	int difenIndex;
	int	jushuIndex;
	int rateIndex;
	int bankerIndex;
	/// <summary>
	/// ToggleOnClick always sets this together with jushuIndex, which pairs each round count with
	/// its cost.
	/// </summary>
	int yuanbaoIndex;

	bool isIpLimit;
	UILabel lbIp;

	private UICreateDesk()
	{
		Self = this;
	}

	bool isInit;
	public void Start () 
	{
		if(!isInit)
		{
			isInit = true;
			btnOk = transform.FindChild("BtnCreat").gameObject;
			btnClose =transform.FindChild("BtnClose").gameObject;
			_UILoadWait = transform.FindChild("LoadWait").GetComponent<LoadWaitMsg>();
			_UILoadWait.Init();
			GameObject goBg = transform.FindChild("Bg").gameObject;
			// One loop covers both togJushu and togRateType because each has two entries.
			for(int i=0;i<2;i++)
			{
				togJushu[i] = transform.FindChild("Jushu/jushu"+i).GetComponent<UIToggle>();
				togRateType[i] = transform.FindChild("RateRule/rate"+i).GetComponent<UIToggle>();
				lbJushu[i]  = transform.FindChild("Jushu/jushu"+i+"/Label").GetComponent<UILabel>();
				lbYuanbao[i] =transform.FindChild("Jushu/jushu"+i+"/yuanbao").GetComponent<UILabel>();
				UIEventListener.Get(togRateType[i].gameObject).onClick = ToggleOnClick;
				UIEventListener.Get(togJushu[i].gameObject).onClick =ToggleOnClick;
			}

			for(int i=0;i<togDifen.Length;i++)
			{
				togDifen[i] = transform.Find("Difen/difen"+i).GetComponent<UIToggle>();
				UIEventListener.Get(togDifen[i].gameObject).onClick =ToggleOnClick;
			}
			for(int i=0;i<togBankerRule.Length;i++)
			{
				togBankerRule[i] =transform.FindChild("BankerRule/rule"+i).GetComponent<UIToggle>();
				UIEventListener.Get(togBankerRule[i].gameObject).onClick =ToggleOnClick;
			}

			UIEventListener.Get(btnOk).onClick = CreatDeskOnClick;
			UIEventListener.Get(btnClose).onClick=CloseOnClick;
			// The dialog starts hidden until Show is called.
			Hide();
		}

	}

	public void Show()
	{
		gameObject.SetActive(true);
		// After one successful load, later calls to Show keep the current toggle choices and do
		// not fetch again.
		if (string.IsNullOrEmpty(GameSDK.lsDefault))
		{
			LoadDeskConfig();
		}
	}
	
	
	#region 获取房间默认配置相关函数
	public void Hide()
	{
		// Stopping coroutines cancels any pending request, so a reply that arrives after the
		// dialog closes is dropped.
		StopAllCoroutines();
		isIpLimit = false;
		_UILoadWait.HideUI();
		transform.gameObject.SetActive(false);
	}

	void LoadDeskConfig()
	{
		// The callback runs if the wait of 15 runs out. It stops the request and shows a message
		// whose confirmation closes the dialog.
		_UILoadWait.ShowWaitingMsg(string.Empty, 15, () => 
		                           {
			StopAllCoroutines();
			_UILoadWait.HideUI();
			//顶着创建界面弹出对话框，直接消除当前界面
			UIMsgBox.ShowMsgBox("[7D2F00FF]读取配置失败[-]", ()=>
			                    {
				Hide();
			});
		});
		StartCoroutine(LoadDeskConfigIE());
	}
	IEnumerator LoadDeskConfigIE()
	{
		WWWForm form = new WWWForm();
		print("GameId:"+GameConfig.GameId);
		form.AddField("gameid", GameConfig.GameId);
		WWW www = new WWW(GameConfig.URL_InitDeskConfig, form);
		print (GameConfig.URL_InitDeskConfig);
		yield return www;
		_UILoadWait.HideUI();
		Debug.Log (string.Format("LoadDeskConfig:{0}",www.text));
		if (!string.IsNullOrEmpty(www.text))
		{
			JsonData jsdArray = JsonMapper.ToObject(www.text);
			string result = jsdArray["result"].ToString();
			if (result.Equals("200"))
			{
				JsonData jsdList = jsdArray["record"];
				// If record is missing or empty, no defaults are set and the dialog stays open
				// with nothing selected.
				if (jsdList != null && jsdList.IsArray && jsdList.Count > 0)
				{
					for(int i = 0;i<jsdList.Count;i++)
					{
						JsonData jsd = jsdList[i];
						string playType = jsd["type"].ToString();
						// Only type 6 is stored, with its type, which is what gets sent when
						// creating.
						if(int.Parse(playType) ==6)
						{
							GameSDK.playType = playType;
							GameSDK.lsDifen = jsd["args1"].ToString();
							GameSDK.lsJushu = jsd["args2"].ToString();
							GameSDK.lsYuanbao = jsd["args3"].ToString();								
							GameSDK.lsBankerType = jsd["args4"].ToString();
							GameSDK.lsRateType = jsd["args5"].ToString();
							GameSDK.lsDefault = jsd["args6"].ToString();
						}else
						{
							Debug.LogError("请求创建配置出错 type:"+playType);
						}
					}
					// Runs once after the loop, using the values of the last type 6 record.
					SetDefaultDeskConfig();
				}
			}
			else
			{
				Hide();
				UIMsgBox.ShowMsgBox("[7D2F00FF]读取房间配置失败[-]");
			}
		}
		else
		{
			Debug.LogError(string.Format("请求创建配置出错 :{0}",www.error));
			Hide();
			UIMsgBox.ShowMsgBox("[7D2F00FF]读取房间配置失败[-]");
		}
	}

	void SetDefaultDeskConfig()
	{
		// Each option string is split on '#', so "1#2#5" becomes ["1","2","5"].
		string[] temlsDifen = GameSDK.lsDifen.Split('#');
		for(int i = 0;i< temlsDifen.Length;i++){
			lsDifen.Add (temlsDifen[i]);
		}
		string[] temlsJushu = GameSDK.lsJushu.Split('#');
		for(int i = 0;i< temlsJushu.Length;i++){
			lsJushu.Add (temlsJushu[i]);
		}
		string[] temlsYuanbao = GameSDK.lsYuanbao.Split('#');
		for(int i = 0;i< temlsYuanbao.Length;i++){
			lsYuanbao.Add (temlsYuanbao[i]);
		}
		string[] temlsRateArray = GameSDK.lsRateType.Split('#');
		for(int i = 0;i< temlsRateArray.Length;i++){
			lsRateTypeArray.Add (temlsRateArray[i]);
		}

		string[] lsBankerArr = GameSDK.lsBankerType.Split('#');
		for(int i = 0;i< lsBankerArr.Length;i++){
			lsBankerArray.Add (lsBankerArr[i]);
		}
		///默认值：#$底注$#局数#庄#倍率#ip
		string[] lsDefaultV = GameSDK.lsDefault.Split('#');
		// Needs more than five parts. For example, "#2#8#0#1#0" splits into ["", "2", "8", "0",
		// "1", "0"]: "2" is looked up in lsDifen, "8" in lsJushu, and 1 and 0 are used directly as
		// the banker and rate indices.
		if (lsDefaultV.Length > 5)
		{				
			string defaultDifen = lsDefaultV[1];
			difenIndex = GetIndexByList(defaultDifen,lsDifen);
			ToggleOnClick(togDifen[difenIndex].gameObject);			
			
			string defaultJushu = lsDefaultV[2];
			jushuIndex = GetIndexByList(defaultJushu,lsJushu);
			for(int i=0;i<togDifen.Length;i++){
				// Each base-score label shows the value and twice the value, so "5" becomes
				// "5/10". lsDifen needs at least as many entries as togDifen.
				Utility.FindChild(togDifen[i],"Label").GetComponent<UILabel>().text = lsDifen[i]+"/"+(int.Parse(lsDifen[i])*2);
			}
			
			for(int i=0;i<lbJushu.Length;i++){
				// Both round toggles are cleared first, and only rows backed by lsJushu get text
				// and can be chosen.
				togJushu[i].GetComponent<UIToggle>().value = false;
				if (i < lsJushu.Count)
				{
					lbJushu[i].text = string.Format("{0}局",lsJushu[i]);
					lbYuanbao[i].text =string.Format("({0}个钻石)",lsYuanbao[i]);
					if(jushuIndex == i){
						ToggleOnClick(togJushu[i].gameObject);
					}
				}
			}					
			
			string defaultBanker = lsDefaultV[4];
			bankerIndex = int.Parse(defaultBanker);
			ToggleOnClick(togBankerRule[bankerIndex].gameObject);		
			
			string defaultRate = lsDefaultV[5];
			rateIndex = int.Parse(defaultRate);
			ToggleOnClick(togRateType[rateIndex].gameObject);
		}
	}
	/// <summary>
	/// Returns the first matching position. If nothing matches, or the list is empty, it falls back
	/// to 0.
	/// </summary>
	int GetIndexByList(string str, List<string> strList)
	{
		for(int i=0;i<strList.Count;i++){
			if (str.Equals(strList[i])){
				return i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// 选项卡点击事件
	/// </summary>
	/// <param name="go">Go.</param>
	void ToggleOnClick(GameObject go)
	{
		//局数
		for(int i=0;i<togJushu.Length;i++)
		{
			if(go == togJushu[i].gameObject)
			{
				for(int j=0;j<togJushu.Length;j++){
					togJushu[j].value =false;
					Utility.FindChild(togJushu[j],"Label").GetComponent<UILabel>().color = normalColor;
					Utility.FindChild(togJushu[j],"yuanbao").GetComponent<UILabel>().color = normalColor;
				}
				togJushu[i].value = true;
				Utility.FindChild(togJushu[i],"Label").GetComponent<UILabel>().color =selectedColor;
				Utility.FindChild(togJushu[i],"yuanbao").GetComponent<UILabel>().color =selectedColor;
				jushuIndex =i;
				yuanbaoIndex =i;
			}
		}
		//底分
		for(int i=0;i<togDifen.Length;i++)
		{
			if ( go == togDifen[i].gameObject)
			{
				for(int j=0;j<togDifen.Length;j++)
				{
					togDifen[j].value =false;
					Utility.FindChild(togDifen[j],"Label").GetComponent<UILabel>().color = normalColor;
				}
				togDifen[i].value =true;
				Utility.FindChild(togDifen[i],"Label").GetComponent<UILabel>().color =selectedColor;
				difenIndex = i;
			}
		}
		//倍率
		for(int i=0;i<togRateType.Length;i++)
		{
			if ( go == togRateType[i].gameObject){
				for(int j=0;j<togRateType.Length;j++){
					togRateType[j].value =false;
					Utility.FindChild(togRateType[j],"Label/Label").GetComponent<UILabel>().color = normalColor;
				}
				togRateType[i].value =true;
				Utility.FindChild(togRateType[i],"Label/Label").GetComponent<UILabel>().color =selectedColor;
				rateIndex =i;
			}
		}
		//庄家
		for(int i=0;i<togBankerRule.Length;i++)
		{
			if ( go == togBankerRule[i].gameObject)
			{
				for(int j=0;j<togBankerRule.Length;j++)
				{
					togBankerRule[j].value =false;
					Utility.FindChild(togBankerRule[j],"Label").GetComponent<UILabel>().color = normalColor;
				}
				togBankerRule[i].value =true;
				Utility.FindChild(togBankerRule[i],"Label").GetComponent<UILabel>().color =selectedColor;
				bankerIndex =i;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// 创建房间按钮响应
	/// </summary>
	/// <param name="go">Go.</param>
	void CreatDeskOnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
		// Example: the chosen round count costs "3" and FangCard is 2, so the dialog hides and the
		// message's confirmation opens the shop.
		if ( Desk.Me.FangCard >= int.Parse(lsYuanbao[jushuIndex]))
		{
			// A timeout also stops waiting for the reply, so a late reply joins no room.
			_UILoadWait.ShowWaitingMsg(string.Empty, 15, () =>
			                           {
				StopAllCoroutines();
				UIMsgBox.ShowMsgBox("[7D2F00FF]网络连接异常，无法创建房间。请检查网络连接[-]");
				_UILoadWait.HideUI();
			});
			StartCoroutine(CreatVIPDesk());
		}
		else
		{
			Hide();
			UIMsgBox.ShowMsgBox("[7D2F00FF]您当前钻石不足，无法创建房间。[-]",()=>
			                    {
				UIShop.Self.Show();
			});
		}
	}

	IEnumerator CreatVIPDesk()
	{
		WWWForm form = new WWWForm();
		form.AddField("gameid", GameConfig.GameId);
		// The user id comes from GameSDK.GetUid applied to the stored userid.
		form.AddField("username", GameSDK.GetUid(MessageLogic.MyGameInfo.userid));
		form.AddField("groupid", "0");
		form.AddField("tableName", "0");
		form.AddField("bnear","0");
		print("牛牛类型#选庄类型#倍率类型#底分#局数#钻石#支付类型#ip限制");
		// Sends the option values taken from the lists, not the indices, followed by the fixed
		// values 1 and 0.
		string formValues = string.Format("{0}#{1}#{2}#{3}#{4}#{5}#{6}#{7}",
		                                  GameSDK.playType, lsBankerArray[bankerIndex],lsRateTypeArray[rateIndex],
		                                  lsDifen[difenIndex], lsJushu[jushuIndex], lsYuanbao[yuanbaoIndex],
		                                  1,0);
		print(formValues);
		form.AddField("arguments",formValues);
		WWW www = new WWW(GameConfig.URL_CreatDesk, form);
		yield return www;
		_UILoadWait.HideUI();
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(string.Format("CreatVIPDesk Error :{0}",www.text));
			UIMsgBox.ShowMsgBox("[7D2F00FF]网络连接异常，无法创建房间。请检查网络连接[-]");
		}
		else
		{
			Debug.Log(string.Format("CreatVIPDesk result={0}",www.text));
			JsonData jsdArray = JsonMapper.ToObject(www.text);
			string result = jsdArray["result"].ToString();
			if (result.Equals("200"))
			{
				JsonData jsdList = jsdArray["record"];
				// record holds the room key, and the rate is passed to UIPatternTip as an int. Any
				// other result code leaves the dialog open without a message.
				string key = jsdList.ToString();
				MessageLogic.SendMsg_2_106(key);
				UIPatternTip.Self.SetRate(int.Parse(lsRateTypeArray[rateIndex]));
			}else if (result.Equals("90003")){
				UIMsgBox.ShowMsgBox("[7D2F00FF]您创建的牌桌数量已达上限。[-]");
				Hide();
			}else if (result.Equals("90004")){
				UIMsgBox.ShowMsgBox("[7D2F00FF]服务器即将进行维护，请您稍事休息。[-]");
				Hide();
			}
		}
	}


	/// <summary>
	/// Plays the click sound and hides, which also cancels any pending request.
	/// </summary>
	void CloseOnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
		Hide();
	}
	
}
