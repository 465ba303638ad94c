/*
 * Connects the game to WeChat login, sharing and payment through the ShareSDK component, and to
 * the Android activity through native calls. For login, WeChatLogin shows a 30-second loading
 * timer and asks the SDK for user info. A successful user-info callback goes to Login, which maps
 * the result to WechatAuthInfo and posts it to the login URL. The username and password that come
 * back go on to the game server login. Pay posts a signed order request and hands the server's
 * reply to the Android activity; the outcome returns through OnWeChatPayResult or
 * OnApplePayResult. Every flow shares the IsLoadThirdCode flag: it is set when a third-party step
 * starts and cleared by that step's callback, error path or timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using System.Collections;
using System.Security.Cryptography;

/// <summary>
/// Callers reach this component through Instance rather than holding their own reference.
/// </summary>
public class GameBridge : MonoBehaviour
{
	/// <summary>
	/// Awake assigns this without checking for an existing value, so a later GameBridge replaces an
	/// earlier one.
	/// </summary>
	public static GameBridge Instance  {get;private set;}

	// 微信相关
	#region 微信结构体

	//授权信息
	public class WechatAuthInfo {
		/// <summary>
		/// LitJson matches JSON keys to these property names by spelling, so they keep the
		/// lowercase key names of the user-info result.
		/// </summary>
		public string country { get; set; }
		public string province { get; set; }
		public string city { get; set; }
		public string headimgurl { get; set; }
		public string unionid { get; set; }
		public string openid { get; set; }
		public string nickname { get; set; }
		/// <summary>
		/// Login sends this with ToString, so a value of 1.0 goes to the server as "1".
		/// </summary>
		public double sex { get; set; }
		public string language { get; set; }
	}


	public class UniFiedOrder {
		public string errStr;
		public string extData;
		public string openId;
		public string prepayId;
		public string returnKey;
		public string transaction;
		public int errCode;
	}
	//预支付订单数据
	public class PrepayData{
		public string appid { get; set; }
		public string mch_id { get; set; }
		public string nonce_str { get; set; }
		public string prepay_id { get; set; }
		public string result_code { get; set; }
		public string return_code { get; set; }
		public string return_msg { get; set; }
		public string sign { get; set; }
		public string trade_type { get; set; }
		public int timestamp { get; set; }
	}
	//服务器返回数据
	public class WeChatPrepayOrder{
		/// <summary>
		/// Envelope shape: an act name, a numeric errorCode and the prepay fields nested under
		/// data.
		/// </summary>
		public string act { get; set; }
		public int errorCode { get; set; }
		public PrepayData data{ get; set; }

	}
	#endregion

	/// <summary>
	/// Assigned in Start; until then it is null, and every share, authorize and user-info call in
	/// this class goes through it.
	/// </summary>
	ShareSDK sdk;

	/// <summary>
	/// True while a login, share or payment step is out of the app; OnApplicationFocus hides the
	/// overlay only while it is set.
	/// </summary>
	private bool IsLoadThirdCode = false;

	void Awake()
	{
		// Set in Awake so other components can use Instance in their own Start, before this Start
		// runs.
		Instance = this;
	}

	void Start () {
		// An object with exactly this name and a ShareSDK component must be in the scene;
		// otherwise Find returns null and the GetComponent call throws.
		sdk = GameObject.Find ("UnityReciveMsg").GetComponent<ShareSDK> ();
		// These three handlers receive the results of every SDK request this class makes.
		sdk.authHandler = OnAuthResultHandler;
		sdk.showUserHandler = OnGetUserInfoHandler;
		sdk.shareHandler = OnShareResult;
	}

	/// <summary>
	/// Hides the overlay on any focus change, gaining or losing, while a third-party step is
	/// pending; the step's result (or its timer) ends it.
	/// </summary>
	void OnApplicationFocus(){
		if (IsLoadThirdCode){
			UILoading.Hide ();
		}
	}

	void OnShareResult (int reqid, ResponseState state, PlatformType type, Hashtable result)
	{	
		Debug.LogError ("GameBridge 分享完毕:"+reqid);
		// Cleared whatever the outcome, so later focus changes no longer hide the overlay.
		IsLoadThirdCode = false;
		if (state == ResponseState.Success)
		{
			Debug.LogError ("GameBridge share successfully - share result :");
			Debug.LogError ("GameBridge " + MiniJSON.jsonEncode(result));
		}
		else if (state == ResponseState.Fail)
		{
			Debug.LogError ("GameBridge fail! error code = " + result ["errcode"] + "; error msg = " + result ["errmsg"]);
		}
		else if (state == ResponseState.Cancel)
		{
			Debug.LogError ("cancel !");
		}

		// In the hall scene, any share result also closes the UIEndCount panel, including a
		// failure or a cancel.
		if(UIGlobal.IsHallScene()){//主界面
			UIEndCount.Self.Hide();
		}
	}

	///登录渠道SDK
	public void WeChatLogin(){
		// The flag and the 30-second timer are set before the SDK call; if no callback arrives,
		// the timer hides the overlay and clears the flag.
		IsLoadThirdCode = true;
		UILoading.ShowMsgTimer ("登录中...", 30, delegate() {
			UILoading.Hide();
			IsLoadThirdCode = false;
		});
		// Both branches finish by requesting user info; the else branch first drops any stored
		// WeChat authorization.
		if (sdk.IsAuthorized (PlatformType.WeChat)) {
			Debug.LogError ("微信授权未失效");
			sdk.GetUserInfo (PlatformType.WeChat);
		} else{//重新授权
			sdk.CancelAuthorize (PlatformType.WeChat);
			Debug.LogError ("申请微信授权");
			sdk.GetUserInfo (PlatformType.WeChat);
		}
	}
	
	/// <summary>
	/// Lets other code drop the stored WeChat authorization, so the next WeChatLogin takes the
	/// re-authorize branch.
	/// </summary>
	public void CancelAuthorize(){
		sdk.CancelAuthorize(PlatformType.WeChat);
	}

	/// <summary>
	/// 授权结果回调
	/// </summary>
	/// <param name="reqID">请求ID</param>
	/// <param name="state">是否成功 Success 成功 Fail 失败 Cancel 取消 </param>
	void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)	{
		
		Debug.LogError("Authorize->Callback reqID:" + reqID + ",state=" + state + ",result=" + MiniJSON.jsonEncode(result));
		if (state == ResponseState.Success)
		{
			// Builds a log-only string of key=value pairs, each followed by a comma; a table {a:1,
			// b:2} gives "a=1,b=2," in the table's enumeration order.
			string resultStr="";
			if(result!=null) 
			{
				foreach (DictionaryEntry entry in result)
				{
					resultStr+=entry.Key+"="+entry.Value+",";
				}
			}
			// After logging, a successful authorization goes straight on to a user-info request
			// for the same platform.
			Debug.Log ("authorize success !resultStr="+resultStr);
			//授权成功，获取信息
			sdk.GetUserInfo(type);
		}
		else if (state == ResponseState.Fail)	{
			
			// Failure and cancel end the chain here, so the overlay and flag are cleared now
			// instead of waiting for the timer.
			UILoading.Hide();
			IsLoadThirdCode = false;
			Debug.Log ("OnAuthResultHandler fail! result = " + MiniJSON.jsonEncode(result));
			Debug.Log ("OnAuthResultHandler fail! error code = " + result ["errcode"] + "; error msg = " + result ["errmsg"]);
		}
		else if (state == ResponseState.Cancel)	{//取消授权
			UILoading.Hide();
			IsLoadThirdCode = false;
			Debug.Log ("cancel !");
		}
	}
	/// <summary>
	/// 获取用户信息
	/// </summary>
	/// <param name="reqID">请求ID</param>
	/// <param name="state">是否成功 Success 成功 Fail 失败 Cancel 取消 </param>
	/// <param name="type">接口类型</param>
	/// <param name="result">返回结果</param>
	void OnGetUserInfoHandler(int reqID, ResponseState state, PlatformType type, Hashtable result){
		
		Debug.LogError("GetUserInfo->Callback:" + reqID + ",state=" + state + ",result=" + result);
		if (state == ResponseState.Success)
		{
			string resultStr="";
			if(result!=null) 
			{
				foreach (DictionaryEntry entry in result)
				{
					resultStr+=entry.Key+"="+entry.Value+",";
				}
			}
			Debug.Log ("GetUserInfo success !resultStr="+resultStr);
			// The overlay stays up; the server request in Login takes over from here.
			Login(result);
		}
		else if (state == ResponseState.Fail)
		{
			UILoading.Hide();
			IsLoadThirdCode = false;
			// A failed or cancelled user-info request also drops the stored authorization for that
			// platform.
			sdk.CancelAuthorize(type);
			Debug.Log ("fail! error code = " + result ["errcode"] + "; error msg = " + result ["errmsg"]);
		}
		else if (state == ResponseState.Cancel)
		{
			UILoading.Hide();
			IsLoadThirdCode = false;
			sdk.CancelAuthorize(type);
			Debug.Log("cancel !");
		}
	} 
	//请求渠道SDK授权成功后，发送给后台验证
	private void Login(Hashtable values){
		// The hashtable goes through JSON text so LitJson can map its keys onto WechatAuthInfo
		// properties.
		string json = LitJson.JsonMapper.ToJson(values);
		Debug.LogError("微信授权Login:json"+json);
		WechatAuthInfo info = LitJson.JsonMapper.ToObject<WechatAuthInfo>(json);
		// If the flag is already clear, for example because the timer from WeChatLogin has
		// expired, a fresh overlay and timer cover the server request.
		if(!IsLoadThirdCode){
			UILoading.ShowMsgTimer ("登录中...", 30, delegate() {
				UILoading.Hide();
				IsLoadThirdCode = false;
			});
		}
		StartCoroutine(Login(info));   
	}

	/// <summary>
	/// Posts the WeChat profile to the login URL; a 200 result passes the returned credentials to
	/// the game server login.
	/// </summary>
	IEnumerator Login(WechatAuthInfo info) {  
		//set the wwwform
		WWWForm form = new WWWForm();
		form.AddField("openId", info.openid);
		form.AddField("sex", info.sex.ToString());
		// dev is 1 on Android and 2 on every other runtime platform.
		form.AddField("dev", Application.platform == RuntimePlatform.Android ? 1 : 2);
		print("Login nick:"+info.nickname);
		form.AddField("nick", info.nickname); 
		form.AddField("photoUrl", info.headimgurl);
		// The value goes up to 1e14, past a 32-bit int, so it is sent as a long. The float range is
		// far wider than float precision, so nearby values collapse to the same integer.
		form.AddField("uuid", ((long)UnityEngine.Random.Range(0f,1e14f)).ToString());
		form.AddField("version", GameConfig.VersionId);
		form.AddField ("loginType",1);
		Debug.Log ("sex="+info.sex.ToString());
		
		WWW www = new WWW(GameConfig.URL_WECHAT_LOGIN, form);  
		yield return www;   
		// The flag is cleared once the response arrives, before it is checked; on the success path
		// this coroutine does not hide the overlay itself.
		IsLoadThirdCode = false;
		if(www.error != null)	{
			Debug.LogError("sharesdk 登录失败:"+www.error);
			UILoading.Hide();
			UIMsgBox.ShowMsgBox ("[7D2F00FF]登录失败[-]");
		}else{
			Debug.LogError("sharesdk 登陆成功");
			try
			{   
				LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text); 
				// Only 200 counts as success; any other code leaves the method without a message
				// box.
				int result = (int)jsonData["result"]; 
				if(result == 200)
				{
					LitJson.JsonData recordData = jsonData["record"]; 
					string userName =   (string)recordData["username"]; 
					string password =   (string)recordData["password"]; 

					// location is copied only when the record has the key and its value is not
					// null; otherwise the previous value is kept.
					if (GameSDK.Has(recordData, "location") && recordData ["location"] != null) {
						Desk.Me.mylocation = (string)recordData ["location"];
					}

					// The same "xxp-" prefix goes to both the stored account and the server login,
					// so a returned username "abc" is used as "xxp-abc".
					GameSDK.SetVisitorAccount("xxp-"+userName,password);
					MessageLogic.instance.Login_server ("xxp-"+userName,password);
				}


			} catch(Exception e){
				// Any missing key or failed cast in the parse ends here and shows the same failure
				// box as a network error.
				Debug.LogError ("sharesdk jsonData解析错误 www.error:"+www.error+" catch e:"+e.InnerException);
				UIMsgBox.ShowMsgBox ("[7D2F00FF]登录失败[-]");
			}
		}
    }  
	//邀请好友
	public void InviteWeChatFriends(string text,string roomId){
		// The room id goes into the title and into the link as a TableKey query parameter, so room
		// "123456" links to URL_SHARE_DOWNLOAD + "?TableKey=123456"; the result arrives in
		// OnShareResult.
		IsLoadThirdCode = true;
		Debug.LogError("InviteWeChatFriends:text="+text);
		ShareContent content = new ShareContent();  
		content.SetText(text);  
		content.SetImageUrl(GameConfig.URL_SHARE_ICON);  
		content.SetTitle("牛元帅【房间号："+roomId+"】");  
		content.SetUrl(GameConfig.URL_SHARE_DOWNLOAD+"?TableKey="+roomId);  
		content.SetShareType(ContentType.Webpage);  
		sdk.ShareContent (PlatformType.WeChat, content);
		
	}

	/// <summary>
	/// 分享给微信朋友
	/// </summary>
	public void ShareToWeChatFriends(){
		IsLoadThirdCode = true;
		ShareWechat (PlatformType.WeChat);
	}

	/// <summary>
	/// 分享到微信朋友圈
	/// </summary>
	public void ShareToWeChatMoments(){
		IsLoadThirdCode = true;
		ShareWechat (PlatformType.WeChatMoments);

	}

	/// <summary>
	/// 分享图片到微信
	/// </summary>
	/// <param name="imgPath">Image path.</param>
	public void ShareImgToWechat(string imgPath){
		// Shares a local image file instead of a web page; the result also arrives in
		// OnShareResult.
		IsLoadThirdCode = true;
		Debug.LogError("ShareImgToWechat:imgPath="+imgPath);
		ShareContent content = new ShareContent();  
		content.SetText("我的战绩");  
		content.SetImagePath(imgPath);  
		content.SetTitle("牛元帅");  
		content.SetUrl(GameConfig.URL_SHARE_DOWNLOAD);  
		content.SetShareType(ContentType.Image);  
		sdk.ShareContent (PlatformType.WeChat, content);
	}

	/// <summary>
	/// 微信分享
	/// </summary>
	private void ShareWechat(PlatformType type){
		// Friends and Moments shares use the same text, icon and link and differ only in the
		// target platform.
		IsLoadThirdCode = true;
		ShareContent content = new ShareContent();  
		content.SetText("激情斗牛，随时随地约上三五好友斗起来！亲，大家都在玩，就等你了！");  
		content.SetImageUrl(GameConfig.URL_SHARE_ICON);  
		content.SetTitle("牛元帅");  
		content.SetUrl(GameConfig.URL_SHARE_DOWNLOAD);  
		content.SetShareType(ContentType.Webpage);  
		sdk.ShareContent (type, content);
	}

	/// <summary>
	/// Fires when the 30-second pay timer runs out; it ends the flow the same way as both payment
	/// callbacks, including the SendMsg_2_109 call.
	/// </summary>
	private void RequestOrderTimeOut(){
		IsLoadThirdCode = false;
		UILoading.Hide ();
		MessageLogic.SendMsg_2_109 ();
	}

	/// <summary>
	/// 微信支付
	/// </summary>
	/// <param name="goodId">商品ID</param>
	/// <param name="productId">产品名称</param>
	public void Pay(int goodId,string productId){
		IsLoadThirdCode = true;
		// The timer runs during both the order request and the native payment, and it is the only
		// thing that hides the overlay if the request fails.
		UILoading.ShowMsgTimer ("请稍后...", 30,new ExeFunction(RequestOrderTimeOut));
		StartCoroutine (RequestPayOrder (goodId));

	}

	private IEnumerator RequestPayOrder(int goodId)  
	{   
		string username = GameSDK.GetUid (MessageLogic.MyGameInfo.userid);
		// Unix time in whole seconds, cast to int for both the form field and the signature.
		int timestamp=(int)GameSDK.GetCurrentUnixTimestampSeconds();
		// The signature is the MD5 of the four values joined without separators: username "u1",
		// goodId 3 and timestamp 1000 hash "u131000" followed by Md5Key.
		string sign=GameSDK.Md5 (username+goodId+timestamp+GameConfig.Md5Key);
		WWWForm form = new WWWForm();
		//set the wwwform
		form.AddField("username", username);  
		form.AddField("goodid", goodId);  
		form.AddField("timestamp", timestamp);  
		form.AddField("sign", sign);  

		WWW www = new WWW(GameConfig.URL_WECHAT_ORDER, form);  
		yield return www; 
		// A network error is only logged; the overlay stays up until the timer calls
		// RequestOrderTimeOut.
		if(www.error != null)	{  
			Debug.Log("GameBridge 微信支付请求失败:"+www.error);   
		} 
		else{   
			Debug.Log("GameBridge 支付调用平台:jsonOrder="+www.text);   
			Debug.Log("GameBridge 支付调用平台:jsonOrder error="+www.error);   
			// The server's reply text goes to the native side unparsed.
			DoWeChatPay(www.text);   
		} 
	}
	void DoWeChatPay(string json){
		// Calls the current activity's DoWeChatPay with the order JSON as its only argument.
		CallAndroidMethod("DoWeChatPay",json);
	}



	//微信支付回调
	private void OnWeChatPayResult(string json){
		// Clears the flag and overlay and sends the same SendMsg_2_109 as the Apple callback and
		// the timeout.
		IsLoadThirdCode = false;
		Debug.LogError("OnWeChatPayResult :" + json);
		MessageLogic.SendMsg_2_109 ();
		UILoading.Hide ();
	}



	//Apple支付回调
	private void OnApplePayResult(string receipt){
		IsLoadThirdCode = false;
		Debug.LogError("OnApplePayResult :"+receipt);
		MessageLogic.SendMsg_2_109 ();
		UILoading.Hide ();
	}

	/// <summary>
	/// Looks up UnityPlayer.currentActivity on every call and invokes the named Java method on it
	/// with the given arguments.
	/// </summary>
	public static void CallAndroidMethod(string method, params object[] args){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		jo.Call(method, args);
	}

	public void SetBattery (string battery)
	{
		Debug.LogError ("SetBattery = "+battery);
		// The text must be a whole number; int.Parse throws FormatException otherwise, before the
		// UI is touched.
		int electricity = int.Parse(battery);
		if (UITopInfo.Self != null)
			UITopInfo.Self.SetBattery (electricity);
	}

	public void SetWiFiSignal (string signal)
	{
		// Throws FormatException if the signal text is not a whole number.
		int wifiStrength = int.Parse (signal);
	
	}
    /// <summary>
    /// 获取定位  安卓
    /// </summary>
    public void GetMyLocation() {
        // Asks the current activity; the result arrives later through SetMyLocation.
        CallAndroidMethod("InitLocation");
    }
    /// <summary>
    /// 设置定位
    /// </summary>
    /// <param name="location">Location.</param>
    public void SetMyLocation(string location){
		print ("SetMyLocation:"+location);
		// Null or empty input leaves the previous location in place.
		if(!string.IsNullOrEmpty(location)){
			Debug.Log("latitude ="+location);
			Desk.Me.mylocation = location;
		}
	}

}
