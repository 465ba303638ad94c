/*
 * Runs a record panel with two tabs, a card record list and a chat list, switching between them by
 * showing one child and enabling its title sprite. The first instance to start becomes Self,
 * caches its chat, pai and title children and opens the card tab. Chat input is posted through
 * MessageLogic, and incoming chat lines carry the speaker's nickname.
 */
using UnityEngine;

public class RecordManager : MonoBehaviour {
#region 控件
	public UITextList paiTextList;
    public UIScrollBar paiScroll;
    public UITextList chatTextList;
    public UIScrollBar chatScroll;
    public UIInput chatInput;
#endregion

	/// <summary>
	/// Hides the inherited transform property; Start fills it from base.transform, so it is null
	/// until then.
	/// </summary>
	private Transform transform;
    private Transform chatTran;
    private Transform paiTran;
    private Transform titleTran;
	private UISprite chatTitle;
	private UISprite paiTitle;

	private static RecordManager self = null;

    public static RecordManager Self
    {
		get
        {
			return self;
		}
	}

    #region 初始化
	// Use this for initialization
	void Start()
    {
        if (null == self)
        {
            self = this;
        }
        transform = base.transform;
        chatTran = transform.FindChild("chat");
        paiTran = transform.FindChild("pai");
        titleTran = transform.FindChild("title");
		showPaiWin();
	}
	#endregion

    #region 功能方法
	/// <summary>
	/// 显示聊天界面
	/// </summary>
	public void showChatWin(){
		chatTran.gameObject.SetActive(true);
		paiTran.gameObject.SetActive(false);
		// The title sprites are found on first use by either tab method and reused afterwards.
		if(null == chatTitle){
			chatTitle = (UISprite)titleTran.FindChild("chatTitle").GetComponent("UISprite");
		}
		if(null == paiTitle){
			paiTitle = (UISprite)titleTran.FindChild("paiTitle").GetComponent("UISprite");
		}
		chatTitle.enabled = true;
		paiTitle.enabled = false;
	}
	
	/// <summary>
	/// 显示牌谱界面
	/// </summary>
	public void showPaiWin(){
		chatTran.gameObject.SetActive(false);
		paiTran.gameObject.SetActive(true);
		if(null == chatTitle){
			chatTitle = (UISprite)titleTran.FindChild("chatTitle").GetComponent("UISprite");
		}
		if(null == paiTitle){
			paiTitle = (UISprite)titleTran.FindChild("paiTitle").GetComponent("UISprite");
		}
		chatTitle.enabled = false;
		paiTitle.enabled = true;
	}
	
	/// <summary>
	/// 添加牌谱记录
	/// </summary>
	/// <param name="message"></param>
	public void addPaiRecord(byte playerindex,string message){
		if(null == message){
			return;
		}
		string nNowTime = System.DateTime.Now.ToString("HH:mm");
		// A byte is never negative, so only the upper bound matters. For a valid seat, message is
		// a format string whose {0} becomes the nickname without trailing NUL characters, and a
		// placeholder above {0} makes string.Format throw. Any other index prefixes a
		// colour-tagged HH:mm time instead.
		if(playerindex>=0 && playerindex<Desk.maxPlayerCount){
			string nplayerName = Desk.Players[playerindex].Nick.TrimEnd('\0');
			message = string.Format(message, nplayerName);
		}else{
			message = "[58cf64]["+nNowTime+"]:[-]"+message;
		}
		
		paiTextList.Add(message);
	}
	
	/// <summary>
	/// Builds a token of the form {:rank colour suit:}; for example, suit 2 with code 11 gives
	/// {:JHeiM:}. Suits 4 and 8 and unknown suits share the letter T.
	/// </summary>
	private string GetPaiValRes(int realVal)
	{
		byte huase = GetHuaSe(realVal);
		byte paival = GetPaiVal(realVal);
		bool redp = true;
		string hp = "T";
		if (huase == 1)
		{
			hp = "F";
		}
		else if (huase == 2)
		{
			hp = "M";
			redp = false;
		}
		else if (huase == 4)
		{
			hp = "T";
		}
		else if (huase == 8)
		{
			hp = "T";
			redp = false;
		}
		if (paival == 11) 
		{
			if (redp) hp = "JHong"+hp;
			else hp = "JHei"+hp;
		}else if (paival == 12) {
			if (redp) hp = "QHong"+hp;
			else hp = "QHei"+hp;
		}else if (paival == 13) {
			if (redp) hp = "KHong"+hp;
			else hp = "KHei"+hp;
		}else{
			if (redp) hp = (paival%13).ToString()+"Hong"+hp;
			else hp = (paival%13).ToString()+"Hei"+hp;
		}
		return "{:" + hp + ":}";
	}
	
	private byte GetHuaSe(int realVal)
	{
		return (byte)((realVal >> 5) & 0x0F);
	}
	
	private byte GetPaiVal(int realVal)
	{
		// Code 0x0F reads as 2 and code 1 as 14, which GetPaiValRes turns back into 1 with its
		// remainder by 13.
		if ((realVal&0x1F) == 0x0F)
		{
			return 2;
		}else if((realVal & 0x1F) == 0x01){
			return 14;
		}
		return (byte)(realVal&0x1F);
	}
	
	/// <summary>
	/// 发送聊天信息
	/// </summary>
	public void sendChatMsg(){
		string message = chatInput.value;
		// Empty input sends nothing, and a send clears the input box.
		if(string.Empty != message){
			MessageLogic.SendMsg_3_10(3, 1, message);
			chatInput.value = string.Empty;
		}
	}
	#endregion

	/// <summary>
	/// 聊天信息推送
	/// </summary>
	/// <param name="type"></param>
	/// <param name="type2"></param>
	/// <param name="frmId"></param>
	/// <param name="playindex"></param>
	/// <param name="msg"></param>
	private void Desk_Chat(int type,int type2,int frmId,byte playindex,string msg)
	{
		print(" type:"+ type + " Desk_Chat:" + msg);
		// Only type 3 is shown; seat 0 gets a colour tag around its name and the other seats get
		// none.
		if (type == 3)
		{
			string nplayerName = Desk.Players[playindex].Nick.TrimEnd('\0');
			Debug.Log(nplayerName + ":" + msg);
			string color = string.Empty;
			if (playindex == 0) color = "[58cf64]";
			string cmsg = color+"[" + nplayerName + "][-]:" + msg;

			chatTextList.Add(cmsg);


		}
	}
}
