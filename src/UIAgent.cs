/*
 * Drives two UI pieces. MsgItem is a message entry whose text setters also lay out its time and
 * author labels. UIAgent is an agent panel with a bind tab and an apply tab, reached through
 * UIAgent.Self. UIAgent looks up its child widgets once in Start, wires the click handlers, and
 * then stays hidden until Show. Each tab posts a WWWForm from a coroutine, shows a waiting overlay
 * meanwhile, and turns the server's data.code reply into a short tip on an error label. A
 * successful bind writes the agent ID into MessageLogic.MyGameInfo, and UpdateBindState reads it
 * back to lock the input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

/// <summary>
/// Init must run before any property setter, because the setters write to labels that only Init
/// looks up.
/// </summary>
public class MsgItem : MonoBehaviour
{
	private string title;
	private string time;
	private string content;
	private bool visible;
	
	private UILabel titleLabel;
	private UILabel contentLabel;
	private UILabel timeLabel;
	private UILabel authorLabel;

	private bool isInit = false;
	/// <summary>
	/// Starting local position of the time label, captured once in Init; the content setter offsets
	/// both lower labels from it.
	/// </summary>
	private Vector3 defaultPos;

	public string MsgTitle
	{
		get{ return title;}
		set
		{
			title = value;
			titleLabel.text = title;
		}
	}
	public string MsgTime
	{
		get{ return time;}
		set
		{
			time = value;
			if(!string.IsNullOrEmpty(time))
			{
			}
		}
	}
	public string MsgContent
	{
		get{ return content;}
		set
		{
			content = value;
			
			// The stored content keeps the markers, while the label shows a line break for [ENTER]
			// and two full-width spaces for [TAB].
			string newContent=content.Replace("[ENTER]","\n");
			
			newContent=newContent.Replace("[TAB]","　　");
			contentLabel.text = newContent;
			
			// Moves the time label down by the content label's height and the author label a
			// further 50 units. For example, a defaultPos y of -40 and a height of 120 put time at
			// -160 and author at -210.
			timeLabel.transform.localPosition = new Vector3(defaultPos.x, defaultPos.y-contentLabel.height, 0);
			authorLabel.transform.localPosition = new Vector3(defaultPos.x, defaultPos.y-contentLabel.height-50, 0);
			authorLabel.text = string.Empty;
		}
	}
	public bool Visible
	{
		get{ return visible;}
		set
		{
			visible = value;
			gameObject.SetActive(visible);
		}
	}
	
	public void Init()
	{
		// Child lookup runs only once, and every call resets the fields, so Init can be called
		// again to reuse the item.
		if(!isInit)
		{
			isInit = true;
			contentLabel = transform.Find("content").GetComponent<UILabel>();
			titleLabel = transform.Find("title").GetComponent<UILabel>();
			authorLabel = transform.Find("author").GetComponent<UILabel>();
			timeLabel = transform.Find("time").GetComponent<UILabel>();
			defaultPos = timeLabel.transform.localPosition;
		}
		// Clear goes through the setters, so it also lays out empty content and deactivates the
		// item.
		Clear();
	}

	private void Clear()
	{
		MsgTime=string.Empty;
		MsgTitle=string.Empty;
		MsgContent=string.Empty;
		Visible = false;
	}
}




public class UIAgent : MonoBehaviour
{
	/// <summary>
	/// Assigned in the constructor so other code can reach this panel without holding a reference.
	/// </summary>
	public static UIAgent Self; 
	private LoadWaitMsg _UILoadWait;
	
	private UISprite spBind;
	private UISprite spApply;
	private UILabel lbBindTip;
	private UILabel lbBindError;
	private UILabel lbApplyError;
	
	private GameObject objBindPanel;
	private GameObject objApplyPanel;
	private GameObject btnBind;
	private GameObject btnBinded;
	private GameObject objDesc1;
	private GameObject objDesc2;
	
	private UIInput ipAgent;
	private UIInput ipName;
	private UIInput ipMobile;
	private UIInput ipIdcard;
	private UIInput ipWechat;
	private UIInput ipQQ;
	private UIInput ipDesc;

	/// <summary>
	/// Guards Start so that Show can call it again without repeating the child lookups or rewiring
	/// the handlers.
	/// </summary>
	private bool isInit=false;
	
	private void InitTab()
	{
		Transform tab = this.transform.FindChild("tab");
		this.spBind = tab.FindChild("bind").GetComponent<UISprite>();
		this.spApply = tab.FindChild("apply").GetComponent<UISprite>();
		
		GameObject btnBack = this.transform.FindChild("backBtn").gameObject;
		UIEventListener.Get(btnBack).onClick = CloseAgentPanel;
		
		UIEventListener.Get(this.spBind.gameObject).onClick = this.ShowBindPanel;
		UIEventListener.Get(this.spApply.gameObject).onClick = this.ShowApplyPanel;
	}
	
	private void InitBindContent()
	{
		Transform bindPanel = this.transform.FindChild("bindContent");
		this.objBindPanel = bindPanel.gameObject;
		this.objDesc1 = bindPanel.Find("desc").gameObject;
		this.objDesc2 = bindPanel.Find("desc2").gameObject;
		this.lbBindTip = bindPanel.FindChild("tip").GetComponent<UILabel>();
		this.lbBindError = bindPanel.FindChild("errorLabel").GetComponent<UILabel>();
		
		this.ipAgent = bindPanel.FindChild("Input").GetComponent<UIInput>();
		
		this.btnBind = bindPanel.FindChild("NowBind").gameObject;
		this.btnBinded = bindPanel.FindChild("Binded").gameObject;
		
		UIEventListener.Get(this.btnBind).onClick = SubmitBindAgentId;

		// Both content panels start inactive; the tab handlers decide which one is shown.
		bindPanel.gameObject.SetActive(false);
	}
	
	private void InitApplyContent()
	{
		Transform applyPanel = this.transform.FindChild("applyContent");
		this.objApplyPanel = applyPanel.gameObject;
		this.lbApplyError = applyPanel.FindChild("errorLabel").GetComponent<UILabel>();
		this.ipName = applyPanel.FindChild("input_name").GetComponent<UIInput>();
		this.ipMobile = applyPanel.FindChild("input_mobile").GetComponent<UIInput>();
		this.ipIdcard = applyPanel.FindChild("input_idcard").GetComponent<UIInput>();
		this.ipWechat = applyPanel.FindChild("input_wechat").GetComponent<UIInput>();
		this.ipQQ = applyPanel.FindChild("input_qq").GetComponent<UIInput>();
		this.ipDesc = applyPanel.FindChild("input_desc").GetComponent<UIInput>();
		
		GameObject btnApply = applyPanel.FindChild("NowApply").gameObject;
		UIEventListener.Get(btnApply).onClick = SubmitApplyAgent;
		
		applyPanel.gameObject.SetActive(false);
	}
	
	private UIAgent()
	{
		Self = this;
	}
	
	public void Start()
	{
		if(!isInit)
		{
			isInit = true;
			
			InitTab();
			InitBindContent();
			InitApplyContent();
			
			_UILoadWait=this.transform.FindChild("LoadWait").GetComponent<LoadWaitMsg>();
			_UILoadWait.Init();
			
			// Hide runs only after the overlay lookup above, because it calls into _UILoadWait.
			Hide();
		}
	}

	public void Show()
	{
		// A panel that was never active has not run Start yet; it sets itself up first.
		Start();
		this.gameObject.SetActive(true);
		this.ShowBindPanel(this.spBind.gameObject);
		
		// Exactly one of the two description objects is active, chosen by
		// GameConfig.ActiveApplePay.
		this.objDesc1.SetActive(!GameConfig.ActiveApplePay);
		this.objDesc2.SetActive(GameConfig.ActiveApplePay);
	}

	public void Hide()
	{
		// Stopping coroutines cancels pending requests and tip timers, so a late reply cannot
		// update a closed panel. The error labels are then hidden here because the stopped tip
		// coroutines never reach their own hide step.
		this.StopAllCoroutines();
		_UILoadWait.HideUI();
		
		this.lbBindError.gameObject.SetActive(false);
		this.lbApplyError.gameObject.SetActive(false);
		
		this.transform.gameObject.SetActive(false);
	}
	
	private void CloseAgentPanel(GameObject obj)
	{
		Hide();
	}
	
	private void ShowBindPanel(GameObject obj)
	{
		// Refreshed before the early return, so the bind state is current even when the bind tab
		// is already open.
		this.UpdateBindState();
		if(this.objBindPanel.activeSelf)
		{
			return;
		}
		this.objBindPanel.SetActive(true);
		this.objApplyPanel.SetActive(false);
	}
	
	private void ShowApplyPanel(GameObject obj)
	{	
		if(this.objApplyPanel.activeSelf)
		{
			return;
		}
		this.objApplyPanel.SetActive(true);
		this.objBindPanel.SetActive(false);
	}
	
	private void UpdateBindState()
	{
		// An agentId of 0 means no agent is bound: the input takes clicks, is empty, and the bind
		// button shows. With 1234, the input shows "1234", its collider is off so it can't be
		// edited, and the bound marker replaces the button.
		long value = MessageLogic.MyGameInfo.agentId;
		
		this.ipAgent.GetComponent<BoxCollider>().enabled= value==0;
		this.ipAgent.value = value!=0 ? value.ToString() : string.Empty;
		
		this.btnBinded.SetActive(value!=0);
		this.btnBind.SetActive(value==0);
	}
	
	private void SubmitBindAgentId(GameObject obj)
	{
		SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0.0f);
	
		string agentId = this.ipAgent.value;
		// Empty input returns silently, after the click sound and with no tip.
		if(string.IsNullOrEmpty(agentId))
		{
			return;
		}
		
		// The overlay gets a 15 second limit and no timeout callback, unlike the apply flow.
		this._UILoadWait.ShowWaitingMsg(string.Empty,15.0f,null);
		string userName = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
		int curTimestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
		int gameid = GameConfig.GameId;
		// The sign is the MD5 of username, agent ID, timestamp and GameConfig.Md5Key joined as
		// text. For example, "u1", "88" and 1000 hash "u1881000" followed by the key. The form
		// sends the same timestamp value that went into the hash.
		string rawUrl = userName + agentId + curTimestamp + GameConfig.Md5Key;
		
		string signCode = GameSDK.Md5(rawUrl);
		WWWForm form = new WWWForm();
		form.AddField("username", userName);
		form.AddField("agentid", agentId);
		form.AddField("timestamp", curTimestamp);
		form.AddField("sign", signCode);
		StartCoroutine(this.SubmitBindAgentIE(GameConfig.URL_INSERT_AGENT, form));
	}
	
	private IEnumerator SubmitBindAgentIE(string url ,WWWForm form)
	{
		WWW www = new WWW(url, form);
		// Yields until the request finishes; the overlay is then hidden whether or not the request
		// failed.
		yield return www;
		Debug.Log("SubmitAgent result=" + www.text);
			
		this._UILoadWait.HideUI();
		if(!string.IsNullOrEmpty(www.error))
		{
			StartCoroutine(ShowTips(this.lbBindError, "绑定失败！"));
		}
		else
		{
			var json = JsonMapper.ToObject(www.text);
		
			if(GameSDK.Has(json,"data"))
			{
				JsonData data = json["data"];
				
				// The code is compared as text, so each case lists it as a string.
				string code = data["code"].ToString();
				switch (code)
				{
					case "10000": // 绑定成功
						StartCoroutine(ShowTips(this.lbBindError, "绑定成功！"));
						// The stored agent ID is parsed from the input field, which must hold
						// integer text here. UpdateBindState then locks the field with that value.
						MessageLogic.MyGameInfo.agentId = int.Parse(this.ipAgent.value);
						UpdateBindState();
		        		MessageLogic.SendMsg_2_109();
					break;
					
					case "10001": // 绑定失败
						StartCoroutine(ShowTips(this.lbBindError, "绑定失败！"));
					break;
					
					case "30001": // 已经绑定
						StartCoroutine(ShowTips(this.lbBindError, "您已经绑定代理了！"));
					break;
					
					case "30002": // 代理ID不存在
						StartCoroutine(ShowTips(this.lbBindError, "未查询到您输入的代理ID，请重新输入！"));
					break;

					default:
						StartCoroutine(ShowTips(this.lbBindError, "绑定失败！"));
					break;
				}
			}
			else
			{	
				StartCoroutine(ShowTips(this.lbBindError, "绑定失败！"));
			}
		}
	}

	
	private void SubmitApplyAgent(GameObject obj)
	{
		// Fields are checked in this order, and only the first empty one is reported. Nothing is
		// sent until all six hold text.
		string true_name = this.ipName.value;
		if(string.IsNullOrEmpty(true_name))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "姓名不可为空！"));
			return;
		}
		
		string mobile = this.ipMobile.value;
		if(string.IsNullOrEmpty(mobile))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "手机号码不可为空！"));
			return;
		}
		
		string idcard = this.ipIdcard.value;
		if(string.IsNullOrEmpty(idcard))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "身份证号不可为空！"));
			return;
		}
		
		string qq = this.ipQQ.value;
		if(string.IsNullOrEmpty(qq))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "QQ号不可为空！"));
			return;
		}
		
		string weixin = this.ipWechat.value;
		if(string.IsNullOrEmpty(weixin))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "微信号不可为空！"));
			return;
		}
		
		string description = this.ipDesc.value;
		if(string.IsNullOrEmpty(description))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "申请说明不可为空！"));
			return;
		}
		// Unlike the bind flow, this passes a callback that shows a timeout tip on the apply error
		// label.
		_UILoadWait.ShowWaitingMsg(string.Empty,15.0f, ()=>{
			StartCoroutine(ShowTips(this.lbApplyError, "提交申请超时！"));
		});
		
		string userName = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
		// The application form carries no sign or timestamp.
		WWWForm form = new WWWForm();
		form.AddField("username", userName);
		form.AddField("true_name", true_name);
		form.AddField("mobile", mobile);
		form.AddField("idcard", idcard);
		form.AddField("qq", qq);
		form.AddField("weixin", weixin);
		form.AddField("description", description);
		StartCoroutine(this.SubmitApplyAgentIE(GameConfig.URL_APPLY_AGENT, form));
	}
	
	private IEnumerator SubmitApplyAgentIE(string url ,WWWForm form)
	{
		WWW www = new WWW(url, form);
		yield return www;
		Debug.Log("SubmitApplyAgentIE result=" + www.text);
		this._UILoadWait.HideUI();
		
		if(!string.IsNullOrEmpty(www.error))
		{
			StartCoroutine(ShowTips(this.lbApplyError, "提交申请失败！"));
		}
		else
		{
			var json = JsonMapper.ToObject(www.text);
			if(GameSDK.Has(json,"data"))
			{
				JsonData data = json["data"];
				string code = data["code"].ToString();
				switch (code)
				{
					case "10000": // 申请成功
						StartCoroutine(ShowTips(this.lbApplyError, "已提交申请信息，请等待审核！"));
						// Success clears all six inputs, leaving the form empty for another
						// application.
						UpdateApplyState();
					break;
					
					case "10001": //失败
						StartCoroutine(ShowTips(this.lbApplyError,"提交申请失败！"));
					break;

					default:
						StartCoroutine(ShowTips(this.lbApplyError, "提交申请失败！"));
					break;
				}
			}
			else
			{	
				StartCoroutine(ShowTips(this.lbApplyError, "提交申请失败！"));
			}
		}
	}
	
	private void UpdateApplyState()
	{
		this.ipName.value = string.Empty;
		this.ipMobile.value = string.Empty;
		this.ipIdcard.value = string.Empty;
		this.ipWechat.value = string.Empty;
		this.ipQQ.value = string.Empty;
		this.ipDesc.value = string.Empty;
	}
	
	/// <summary>
	/// Shows msg for two seconds and then hides the label. Each call runs its own timer on this
	/// component, so Hide's StopAllCoroutines cuts it short.
	/// </summary>
	private IEnumerator ShowTips(UILabel label,string msg)
	{
		label.text = msg;
		label.gameObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		label.gameObject.SetActive(false);
	}
}
