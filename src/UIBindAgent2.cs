/*
 * Asks for an agent ID, binds it to the player on the server, and on success hands control back to
 * UIBindAgent to pay for the item it holds. Start wires the return, close and bind buttons to one
 * OnClick and hides the panel; Show only reactivates it. The request is signed the same way as the
 * bind tab in UIAgent, and the reply code picks the tip text.
 */
using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// UIBindAgent2.
/// </summary>
public class UIBindAgent2 : MonoBehaviour
{
	
	public static UIBindAgent2 Self;
	private GameObject btnReturn;
	private GameObject btnBind;
	private GameObject btnClose;
	
	private UIInput ipAgent;
	private UILabel lbBindError;
	private LoadWaitMsg _UILoadWait;//加载提示
	private UIBindAgent2()
	{
		Self = this;
	}
	
	/// <summary>
	/// There is no init guard here; Unity calls Start only once per component instance.
	/// </summary>
	private void Start ()
	{
		btnReturn = transform.Find("BtnReturn").gameObject;
		btnBind = transform.Find("BtnBind").gameObject;
		btnClose = transform.Find("BtnClose").gameObject;
		_UILoadWait=this.transform.FindChild("LoadWait").GetComponent<LoadWaitMsg>();
		_UILoadWait.Init();
		this.lbBindError = this.transform.FindChild("Center/errorLabel").GetComponent<UILabel>();
		this.lbBindError.gameObject.SetActive(false);
		this.ipAgent = this.transform.FindChild("Center/Input").GetComponent<UIInput>();
		
		UIEventListener.Get(btnReturn).onClick = OnClick;
		UIEventListener.Get(btnBind).onClick = OnClick;
		UIEventListener.Get(btnClose).onClick = OnClick;
		// Hides itself at the end of setup, so something else has to call Show to bring it back.
		Hide();

	}

	void OnClick(GameObject go)
	{ 
		// Return and close behave the same: the panel hides and the input keeps its text.
		if (go == btnReturn || go == btnClose)
		{
			SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0.0f);
			Hide();
		}
		
		else if (go == btnBind)
		{
			SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0.0f);
			this.SubmitBindAgentId();
		}
		
	}

	/// <summary>
	/// 隐藏
	/// </summary>
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 显示
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 提交代理号
	/// </summary>
	private void SubmitBindAgentId()
	{
		string agentId = this.ipAgent.value;
		// Empty input is ignored with no tip.
		if (string.IsNullOrEmpty(agentId))
		{
			return;
		}
		
		this._UILoadWait.ShowWaitingMsg(string.Empty, 15.0f, null);
		string userName = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
		int curTimestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
		int gameid = GameConfig.GameId;
		// The sign input is username, agent ID, timestamp and key joined as text, the same recipe
		// as the agent panel's bind tab.
		string rawUrl = userName + agentId + curTimestamp + GameConfig.Md5Key;
		
		string signCode = GameSDK.Md5(rawUrl);
		
		WWWForm form = new WWWForm();
		form.AddField("username", userName);
		form.AddField("agentid", agentId);
		form.AddField("timestamp", curTimestamp);
		form.AddField("sign", signCode);
		StartCoroutine(this.SubmitBindAgentIE(GameConfig.URL_INSERT_AGENT, form));
	}

	/// <summary>
	/// Sends the bind agent i.
	/// </summary>
	/// <returns>The bind agent i.</returns>
	/// <param name="url">URL.</param>
	/// <param name="form">Form.</param>
	private IEnumerator SubmitBindAgentIE(string url, WWWForm form)
	{
		WWW www = new WWW(url, form);
		yield return www;
		Debug.Log("SubmitAgent result=" + www.text);
         
		// The overlay is hidden before the reply is inspected, on every path.
		this._UILoadWait.HideUI();
		
		if (!string.IsNullOrEmpty(www.error))
		{
			StartCoroutine(this.ShowTips(this.lbBindError, "绑定失败！"));
		}
		else
		{
			var json = JsonMapper.ToObject(www.text);
			
			if (GameSDK.Has(json,"data"))
			{
				JsonData data = json["data"];
				
				string code = data["code"].ToString();
				switch (code)
				{
					case "10000": // 绑定成功
						StartCoroutine(this.ShowTips(this.lbBindError, "绑定成功！"));
						// The parsed input becomes the stored agent ID before BindCallback pays,
						// so the binding is recorded locally before the purchase starts.
						MessageLogic.MyGameInfo.agentId = int.Parse(this.ipAgent.value);
						BindCallback();
						break;
					
					case "10001": // 绑定失败
						StartCoroutine(this.ShowTips(this.lbBindError, "绑定失败！"));
						break;
					
					case "30001": // 已经绑定
						StartCoroutine(this.ShowTips(this.lbBindError, "您已经绑定代理了！"));
						break;
					
					case "30002": // 代理ID不存在
						StartCoroutine(this.ShowTips(this.lbBindError, "未查询到您输入的代理ID，请重新输入！"));
						break;
						
					default:
						StartCoroutine(this.ShowTips(this.lbBindError, "绑定失败！"));
						break;
				}
			}
			else
			{	
				StartCoroutine(this.ShowTips(this.lbBindError, "绑定失败！"));
			}
		}
	}
	
	//绑定代理回调
	private void BindCallback()
	{
		// HeadToPurchase pays for the item UIBindAgent stored in its Show and hides that panel;
		// this panel then hides too, leaving neither open.
		UIBindAgent.Self.HeadToPurchase();
		this.Hide();
		
	}

	//显示提示
	private IEnumerator ShowTips(UILabel label, string msg)
	{
		label.text = msg;
		label.gameObject.SetActive(true);
		// Tips stay up five seconds, but deactivating this panel's GameObject ends its running
		// coroutines in Unity, tip timers included.
		yield return new WaitForSeconds(5.0f);
		label.gameObject.SetActive(false);
	}
}
