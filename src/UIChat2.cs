/*
 * Runs the chat window, which has a phrase tab and an expression tab, along with per-seat phrase
 * bubbles and a scrolling roll-text ticker. Awake wires every button and leaves the window and the
 * chat button root hidden. Clicking a phrase or an expression sends SendMsg_3_10 with the id
 * parsed from the button's GameObject name, then closes the window. Incoming chat arrives at
 * ChatInfo, which forwards expressions to a UIUserInfo coroutine and phrases to a per-seat bubble
 * that hides after 3 s. Roll messages from event_RollChat reach the ticker only in a game scene.
 * Self is set when the component is constructed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;

public class UIChat2 : MonoBehaviour
{
	/// <summary>
	/// Button i is the child named i+1, so a phrase id n maps to textsGo[n-1].
	/// </summary>
	private GameObject[]				textsGo					= new GameObject[10];//按钮
	/// <summary>
	/// Filled from the Expressions children in order, so there may be at most 12 of them.
	/// </summary>
	private GameObject[]				expresstionsGo			= new GameObject[12];
	private GameObject[]				playersQuickTextGo		= new GameObject[Desk.maxPlayerCount];
	/// <summary>
	/// HideExpress destroys the entries that are still alive and then empties this list.
	/// </summary>
	public List<GameObject>             ExpressObjects          = new List<GameObject>();
	private GameObject					maskGo;                                     //蒙板
	private GameObject					chatWindowGo;								//聊天界面
	private GameObject					chatBtnGo;									//聊天按钮
	private GameObject                  chatBtnRoot;                                //聊天根节点
    private GameObject                  btnExpress;                                 //聊天表情按钮
    private GameObject                  btnDuanyu;                                  //聊天短语按钮
    private GameObject                  ExpressCheck;                               //用于遮蔽标签的不透明
    private GameObject                  DuanyuCheck;
    private GameObject                  Expressbg;                                  //用于遮蔽标签的黄色背景
    private GameObject                  Duanyubg;
    private GameObject                  ExpressContent;
    private GameObject                  DuanyuContent;
    private UIScrollView                DuanyuScrollView;
    private UILabel                     expressLabel;
    private UILabel                     quickLabel;
	
	/// <summary>
	/// Holds one pending hide coroutine per seat, indexed by player index.
	/// </summary>
	private IEnumerator[]				hideQuickTextEnumerator	= new IEnumerator[Desk.maxPlayerCount];

    private IEnumerator					toolEnumerator;
	private byte						lastReceiveIndex;
	private GameObject					lastPlayTool;

	private UIRollText					_UIRollText;
	
	private UIChat2() { Self = this; }
	public static UIChat2 Self { get; private set; }
	
	
	private void Awake()
	{
        chatBtnRoot = transform.Find("ChatRoot").gameObject;
        chatBtnGo = transform.Find("ChatRoot/ChatButton").gameObject;
        chatWindowGo = transform.Find("Window").gameObject;
        maskGo = transform.Find("Window/Mask").gameObject;
        for (int i = 0; i < textsGo.Length; i++)
		{
            // The button's name is also the phrase id that OnClickText sends.
            textsGo[i] = transform.Find("Window/QuickText/DragContent/" + (i + 1)).gameObject;
            UIEventListener.Get(textsGo[i]).onClick = OnClickText;
        }

        Transform expressionTran = transform.Find("Window/Expressions");
        for (int i = 0; i < expressionTran.childCount; i++)
        {
            expresstionsGo[i] = expressionTran.GetChild(i).gameObject;
            UIEventListener.Get(expresstionsGo[i]).onClick = OnClickExpression;
        }

        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            playersQuickTextGo[i] = transform.Find("QuickText" + i).gameObject;
            // Every seat bubble starts hidden.
            playersQuickTextGo[i].SetActive(false);
        }

        DuanyuScrollView = transform.Find("Window/QuickText").GetComponent<UIScrollView>();

        ExpressContent = transform.Find("Window/Expressions").gameObject;
        DuanyuContent  = transform.Find("Window/QuickText").gameObject;

        btnExpress = transform.FindChild("Window/BtnExpress").gameObject;
        btnDuanyu  = transform.FindChild("Window/BtnDuanyu").gameObject;

        ExpressCheck = transform.FindChild("Window/BtnExpress/check").gameObject;
        DuanyuCheck = transform.FindChild("Window/BtnDuanyu/check").gameObject;

        Expressbg = transform.FindChild("Window/BtnExpress/bg").gameObject;
        Duanyubg = transform.FindChild("Window/BtnDuanyu/bg").gameObject;

        expressLabel              = transform.FindChild("Window/BtnExpress/Label").GetComponent<UILabel>();
        quickLabel                = transform.FindChild("Window/BtnDuanyu/Label").GetComponent<UILabel>();


		_UIRollText		= transform.FindChild("rollText").GetComponent<UIRollText>();
		_UIRollText.Init();
		// The ticker is initialised and then closed until text arrives.
		_UIRollText.CloseRoll();

        UIEventListener.Get(chatBtnGo).onClick = OnClickChatButton;
        UIEventListener.Get(maskGo).onClick = OnClickMask;
        UIEventListener.Get(btnExpress).onClick = OnClickExpress;
        UIEventListener.Get(btnDuanyu ).onClick = OnClickDuanyu;

		MessageLogic.event_RollChat += RollMsg;

        InitLabelState(true);
        Hide();

        // Opens in its idle state: phrase tab marked, window closed and chat button root hidden.
        ShowChatBtn(false);
    }

    /// <summary>
    ///切换状态时标签改变
    /// </summary>
    /// <param name="show"></param>
    void InitLabelState(bool show)
    {
        // true marks the phrase tab: the expression tab shows its check and no outline, and the
        // phrase tab shows its background and an outline. false gives the reverse.
        Expressbg.SetActive(!show);
        ExpressCheck.SetActive(show);

        Duanyubg.SetActive(show);
        DuanyuCheck.SetActive(!show);

        expressLabel.effectStyle = show ? UILabel.Effect.None : UILabel.Effect.Outline;
        quickLabel.effectStyle = show ? UILabel.Effect.Outline : UILabel.Effect.None;
    }

    /// <summary>
    /// 隐藏表情
    /// </summary>
    public void HideExpress()
    {
        if (ExpressObjects.Count > 0)
        {
            for (int i = 0; i < ExpressObjects.Count; i++)
            {
                // The check skips entries that have already been destroyed, because Unity treats
                // destroyed objects as false.
                if (ExpressObjects[i])
                {
                    Destroy(ExpressObjects[i]);
                }
            }
            ExpressObjects.Clear();
        }
    }
    /// <summary>
    /// 隐藏短语
    /// </summary>
    public void HideDuanyu()
    {
        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            if (hideQuickTextEnumerator[i] != null)
            {
                StopCoroutine(hideQuickTextEnumerator[i]);
                // Nulling the handle stops CreateShowQuickText from stopping a finished coroutine
                // later.
                hideQuickTextEnumerator[i] = null;
            }
            playersQuickTextGo[i].SetActive(false);
        }
    }

    //点击改变文本状态---->表情
    void OnClickExpress(GameObject go)
    {
        InitLabelState(false);
        ExpressContent.SetActive(true);
        DuanyuContent.SetActive(false);
    }
    //点击改变文本状态---->短语
    void OnClickDuanyu(GameObject go)
    {
        InitLabelState(true);
        DuanyuContent.SetActive(true);
        // The phrase list scrolls back to its start each time its tab opens.
        DuanyuScrollView.ResetPosition();
        ExpressContent.SetActive(false);
    }
    private void RollMsg(int type1, int type2, byte range, string msg)
	{
		if (UIGlobal.IsGameScene())
		{
			// A message passes if either the control type is system or the chat type is roll.
			if (type1 == (int)Type_Control.TYPE_SYSTEM ||
			    type2 == (int)Type_Chat.TYPE_ROLL)
			{
				_UIRollText.AddText(msg, false);
			}
		}
	}

	public void ChatInfo (int type1, int type2, byte siteId, byte effID)
	{
		// Messages that are not chat are ignored, as are chat types other than expression and
		// phrase.
		if(type1 != (int)Type_Control.TYPE_CHAT)return;
		if (type2 == (int)Type_Chat.TYPE_EXPRESSION)
		{
			ShowExpression(siteId, effID);
		}
		else if (type2 == (int)Type_Chat.TYPE_TEXT_DUANYU) 
		{
			ShowQuickText(siteId, effID);
		}

	}

	//发送礼物
	void SendTool(int type1, int type2, int toolId, int sendSiteId, int toSiteId)
	{
	}

	Vector3 SetToolEndPos(GameObject go, GameTool toolId, byte index)
	{
		return new Vector3();
	}

	#region 动画播放
	IEnumerator SendToolAni(int toolId, Transform targetTran, Vector3 endPos, float time, string soundName)
	{
		// Moves the object from its current position to endPos over time seconds. On the last
		// frame val can go past 1, but Vector3.Lerp clamps t, so the object stops exactly at
		// endPos. If time is zero or less, the loop is skipped.
		float val = 0;
		float tm = 0;
		Vector3 beginPos = targetTran.position;
		while (tm < time) 
		{
			tm += Time.deltaTime;
			val = tm/time;
			targetTran.position = Vector3.Lerp(beginPos, endPos, val);
			yield return 1;
		}

		if (toolId == (int)GameTool.Egg)
		{
			// An egg animates its first child, and every other tool animates itself.
			targetTran.GetChild(0).GetComponent<UISpriteAnimation>().enabled = true;
		}
		else 
		{
			targetTran.GetComponent<UISpriteAnimation>().enabled = true;
		}

		// Heart and Beaker play their sound on arrival and then wait 1.5 s. Other tools wait 0.5
		// s, play the sound and wait 1 s. In both cases a further 1 s follows, so the object is
		// destroyed 2.5 s after arrival.
		if(toolId == (int)GameTool.Heart || toolId == (int)GameTool.Beaker)
		{
			SoundHelper.Self.PlaySound(soundName, SoundType.uiSound);
			yield return new WaitForSeconds(1.5f);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
            SoundHelper.Self.PlaySound(soundName, SoundType.uiSound);
			yield return new WaitForSeconds(1);
		}
		
		yield return new WaitForSeconds(1);
		Destroy(targetTran.gameObject);
	}
	#endregion

	#region 动画按钮
	void OnClickMask (GameObject go)
	{
		Hide();
	}

	void OnClickChatButton(GameObject go)
	{
		Show();
	}

	public void Hide ()
	{
		chatWindowGo.SetActive(false);
	}

	public void Show()
	{
        // Each opening resets the window to the phrase tab.
        InitLabelState(true);
        ExpressContent.SetActive(false);
        DuanyuContent.SetActive(true);
		chatWindowGo.SetActive(true);
	}
    /// <summary>
    /// 显示聊天文本消息
    /// </summary>
    /// <param name="str"></param>
	public void ShowMsg(string  str)
	{
		_UIRollText.AddText(str, false);
	}
	public void ShowChatBtn(bool show)
	{
		chatBtnRoot.SetActive(show);
	}

	#endregion
	
	/// <summary>
	/// 表情
	/// </summary>
	public void ShowExpression (byte siteId, byte expressionId)
	{
		byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
		if(playerIndex >= 0 && playerIndex < Desk.maxPlayerCount) 
		{
            // The coroutine runs on this component, not on UIUserInfo.
            StartCoroutine(UIUserInfo.Self.ShowExpression(playerIndex, expressionId));
		}
	}
    /// <summary>
    /// 短语
    /// </summary>
	public void ShowQuickText(byte siteId, byte phraseId)
	{
		CreateShowQuickText(siteId, phraseId);
	}

	void CreateShowQuickText(byte siteId,int phraseId)
	{
		byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
		// A new phrase on a seat cancels that seat's pending hide and clears its bubble first.
		// Every other seat's timer keeps running and still hides its own bubble.
		if(playerIndex < Desk.maxPlayerCount && hideQuickTextEnumerator[playerIndex] != null)
		{
			StopCoroutine(hideQuickTextEnumerator[playerIndex]);
			playersQuickTextGo[playerIndex].SetActive(false);
			hideQuickTextEnumerator[playerIndex] = null;
		}

		if(playerIndex < Desk.maxPlayerCount)
		{
            print(phraseId);
            // Reads the phrase text back from the phrase button's own label. For example, phraseId
            // 3 reads textsGo[2], the button named 3.
            string str = (textsGo[phraseId-1].transform.FindChild("Text").GetComponent("UILabel") as UILabel).text;

			playersQuickTextGo[playerIndex].SetActive(true);

            (playersQuickTextGo[playerIndex].transform.FindChild("bg/Text").GetComponent("UILabel") as UILabel).text = str;

			// The sound name joins the phrase id and the player's sex. For phraseId 3, Sex 1 gives
			// system_word_3_boy; Sex 2 or more gives girl.
			SoundHelper.Self.PlayOneShot("system_word_" + (phraseId) +"_"+(Desk.Players[playerIndex].Sex < 2 ? "boy" : "girl"), SoundType.chatSound);

			// The handle is stored so a later phrase or HideDuanyu can cancel this seat's hide.
			hideQuickTextEnumerator[playerIndex] = HideQuickText(playerIndex);
			StartCoroutine(hideQuickTextEnumerator[playerIndex]);
		}
	}

	/// <summary>
	/// 短语多少秒后隐藏
	/// </summary>
	/// <returns>The quick text.</returns>
	IEnumerator HideQuickText(byte index)
	{
		// The bubble stays up for a fixed 3 s.
		yield return new WaitForSeconds(3);

		playersQuickTextGo[index].SetActive(false);
	}

	/// <summary>
	/// The button's name must parse as a byte, because it is sent as the expression id.
	/// </summary>
	void OnClickExpression(GameObject go) 
	{
        //发送聊天表情 type=2
        MessageLogic.SendMsg_3_10((byte)Type_Chat.TYPE_EXPRESSION,Desk.Me.Uid,byte.Parse(go.name));

		Hide();
	}
	
	void OnClickText (GameObject go)
	{
        //发送短语 type=3
		MessageLogic.SendMsg_3_10((byte)Type_Chat.TYPE_TEXT_DUANYU, Desk.Me.Uid, byte.Parse(go.name));
		
		Hide();
	}

	void OnDestroy()
	{
		// Removes the subscription made in Awake, so the static event no longer calls into this
		// destroyed component.
		MessageLogic.event_RollChat -= RollMsg;
	}
}
