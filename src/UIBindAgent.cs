/*
 * Presents a recharge offer and lets the player either bind an agent first or pay at once. Show
 * stores the chosen shop item in mItem and fills the price and diamond labels. HeadToPurchase, and
 * the bind path through UIBindAgent2, both pay for that stored item through
 * GameBridge.Instance.Pay, so Show has to run before either. Start finds the children once and
 * routes all three buttons through one OnClick, which tells them apart by reference.
 */
using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// UIBindAgent.
/// </summary>
public class UIBindAgent : MonoBehaviour {

	/// <summary>
	/// Assigned in the constructor; UIBindAgent2 reaches this panel through it to finish the
	/// purchase after binding.
	/// </summary>
	public static UIBindAgent Self;

	private GameObject closeGo;
	private GameObject content1Go;
	private GameObject bindButtonGo;
	private GameObject skipButtonGo;

	private UILabel rmbLabel;
	private UILabel coinLabel;
	private UILabel awardCoinLabel;
	
	private UIShop.RechageGoodItem mItem;
	private UISprite titleSprite;
	
	private bool isInit = false;
	
	private UIBindAgent()
	{
		Self = this;
	}

	public void Start()
	{
		if(!isInit)
		{
			isInit = true;
			titleSprite = transform.Find("title").GetComponent<UISprite>();
			closeGo = transform.Find("BtnClose").gameObject;
			content1Go = transform.Find("Content1").gameObject;
			bindButtonGo = transform.Find("Content1/BindButton").gameObject;
			skipButtonGo = transform.Find("Content1/SkipButton").gameObject;
			
			rmbLabel = transform.Find("Content1/Content/rmb").GetComponent<UILabel>();
			coinLabel = transform.Find("Content1/Content/coin0").GetComponent<UILabel>();
			awardCoinLabel = transform.Find("Content1/Content/coin1").GetComponent<UILabel>();
			UIEventListener.Get(closeGo).onClick = OnClick;
			UIEventListener.Get(bindButtonGo).onClick = OnClick;
			UIEventListener.Get(skipButtonGo).onClick = OnClick;
		      Hide();
		}
	}
	/// <summary>
	/// One handler serves close, bind and skip, matching the sender against the GameObjects saved
	/// in Start.
	/// </summary>
	void OnClick(GameObject go)
        { 
            if (go == closeGo)
            {
                SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0.0f);
                Hide();
            }
            else if (go == bindButtonGo)
            {
                SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0.0f);
		          //绑定代理充值
		          UIBindAgent2.Self.Show();
            }
            else if (go == skipButtonGo)
            {
                SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0.0f);
                //不绑定直接充值
                HeadToPurchase();
            }
        }

	//请求绑定代理ID
	private IEnumerator RequestBindRecommendUser(string agentid)
	{
		int gameid = GameConfig.GameId;
		int timestamp = (int)GameSDK.GetCurrentUnixTimestampSeconds();
		// This hash covers gameid, agent ID, timestamp and key. The int gameid plus the string
		// agentid concatenates as text, so gameid 5, "88" and 1000 give "5881000" before the key.
		string sign = GameSDK.Md5 (gameid+agentid+timestamp+GameConfig.Md5Key);
		WWWForm form = new WWWForm ();
		form.AddField ("gameid",gameid);
		form.AddField ("agentid",agentid);
		form.AddField ("timestamp",timestamp);
		form.AddField ("sign",sign);
		WWW www = new WWW (GameConfig.URL_INSERT_AGENT, form);
		yield return www;
		
		string msg = "绑定失败！";
		if(string.IsNullOrEmpty(www.error))
		{
			JsonData node = JsonMapper.ToObject(www.text);
			if(GameSDK.Has(node,"data"))
			{
				JsonData data =node["data"];
				string code = data["code"].ToString();
				switch(code)
				{
					case "10000":
						msg = "绑定成功！";
						//把成功绑定代理ID的信息更新到玩家数据里
						MessageLogic.MyGameInfo.agentId = int.Parse(agentid);
						
						//调用充值接口
						GameBridge.Instance.Pay(mItem.id, mItem.productId);
						// Hide runs after Pay is called, so payment for mItem starts before the
						// panel closes and stops its coroutines.
						Hide();
						break;
					case "10001":
						msg = "绑定失败！";
						break;
					case "30001":
						msg = "您已经绑定代理了！";
						break;
					case "30002":
						msg = "未查询到您输入的代理ID，请重新输入！";
						break;	
					default:		
						msg = "绑定失败！";
						break;
				}
			}
		}
	}

	/// <summary>
	/// 显示提示信息
	/// </summary>
	/// <returns>The tips.</returns>
	/// <param name="label">Label.</param>
	/// <param name="msg">反馈信息.</param>
	private IEnumerator showTips(UILabel label,string msg)
	{
		label.text = msg;
		label.gameObject.SetActive(true);
		yield return new WaitForSeconds(5.0f);
		label.gameObject.SetActive(false);
	}


        private void Hide()
        {
            // Stopping coroutines ends any pending bind request, so its reply is not handled after
            // the panel closes.
            this.StopAllCoroutines();
            this.gameObject.SetActive(false);
        }

        public void Show(UIShop.RechageGoodItem item)
    {
        this.gameObject.SetActive(true);
        mItem = item;
        int rmb = item.price;
        int diamond = item.diamond;
        int zengSong = item.zengSong;
        // Price is divided by 100 in integer math, so only whole units show: both 600 and 650
        // display "¥6 =".
        rmbLabel.text = string.Format("¥{0} =", rmb / 100); ;
        coinLabel.text = diamond.ToString();
        awardCoinLabel.text = zengSong.ToString();
    }
	//拉起内购
    public void HeadToPurchase()
    {
        // Uses mItem from the last Show, then closes this panel.
        GameBridge.Instance.Pay(mItem.id, mItem.productId);
        Hide();
    }



}
