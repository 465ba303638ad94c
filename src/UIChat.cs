/*
 * Runs quick-chat phrases. It loads the phrase texts from an XML resource and builds one grid
 * button per phrase; a click sends that text through MessageLogic. Incoming phrase messages from
 * MessageLogic.event_Chat fill a per-seat bubble, and each bubble hides itself after autoHideTime
 * seconds. The chat button slides the phrase panel in and out. Closing deactivates the panel only
 * after 0.5 s so the reverse tween can play, and opening cancels that pending deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using Util;

public class UIChat : MonoBehaviour 
{
	public static UIChat Self;
	private bool isShow = false;
	private UIGrid gdQuickChat;
	public GameObject prefabChatItem;
	private GameObject btnQuickChat;
	private TweenPosition tpChatPanel;

	private Transform tfBubble;
	/// <summary>
	/// These arrays are indexed by seat, from 0 up to Desk.maxPlayerCount.
	/// </summary>
	private GameObject[] objChatBubble = new GameObject[Desk.maxPlayerCount];
	private UILabel[] lbChat = new UILabel[Desk.maxPlayerCount];

	private int autoHideTime = 3;//聊天气泡自动隐藏时间

	/// <summary>
	/// Keeps one running hide coroutine per seat, so a new message restarts only that seat's timer.
	/// </summary>
	private IEnumerator[] hideBubble = new IEnumerator[Desk.maxPlayerCount];

	BetterList<string> lsChat = new BetterList<string>();
	/// <summary>
	/// Kept parallel to lsChat: button i sends lsChat[i].
	/// </summary>
	BetterList<GameObject> lsBtn = new BetterList<GameObject>();
	XmlDocument xml = new XmlDocument();

	private Vector2 normalBtnPosition = new Vector2(50,66);
	private Vector2 hideBtnPosition = new Vector2(-50,66);

	private void Start () 
	{
		if(Self == null)
		{
			Self = this;
			
			gdQuickChat = transform.Find("PanelTip/ScrollView/Grid").GetComponent<UIGrid>();
			btnQuickChat = transform.Find("BtnChat").gameObject;
			tpChatPanel = transform.Find("PanelTip").GetComponent<TweenPosition>();
			
			// The bubbles belong to a sibling object named UI_UserInfo under the same parent,
			// which must exist when Start runs.
			tfBubble = transform.parent.Find("UI_UserInfo");
			
			for(int i = 0; i < Desk.maxPlayerCount; i ++)
			{
				objChatBubble[i] = tfBubble.Find("Player"+i+"/Bubble").gameObject;
				lbChat[i] = Utility.FindChild(objChatBubble[i],"Label").GetComponent<UILabel>();
			}
			
			xml.LoadXml(Resources.Load("Chinese/QuickChat").ToString());
			ParseChatXml();
			
			for(int i = 0; i < lsChat.size; i ++)
			{
				GameObject obj = Object.Instantiate(prefabChatItem);
				Utility.FindChild(obj,"Label").GetComponent<UILabel>().text = lsChat[i];
				obj.transform.parent = gdQuickChat.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				
				lsBtn.Add(obj);
			}
			
			// Reposition runs once, after every button has been parented to the grid.
			gdQuickChat.Reposition();
			
			UIEventListener.Get(btnQuickChat).onClick = OnClick;
			
			for(int i = 0; i < lsBtn.size; i ++)
			{
				UIEventListener.Get(lsBtn[i]).onClick = OnClick;
			}
			
			//接收其他消息
			MessageLogic.event_Chat += DeskChat;
			
			Init();
			// Init calls HideChatPanel, which only schedules HidePanel for 0.5 s later. This
			// direct call deactivates the panel right away.
			HidePanel();
		}
	}

	void Init()
	{
		for(byte i = 0; i < objChatBubble.Length; i ++)
		{
			HideBubble(i);
		}

		HideChatPanel();
	}

	/// <summary>
	/// 按钮点击
	/// </summary>
	/// <param name="go"></param>
	private void OnClick (GameObject go)
	{
		if(go == btnQuickChat)
		{
			if(!isShow)
			{
				ShowChatPanel();
			}
			else
			{
				HideChatPanel();
			}
		}
		else
		{
			for(int i = 0; i < lsBtn.size; i ++)
			{
				if(go == lsBtn[i])
				{
					//发送消息
					MessageLogic.SendMsg_3_10((byte)Type_Chat.TYPE_TEXT_DUANYU,(byte)MessageChatType.Desk_Player,lsChat[i]);

					HideChatPanel();
				}
			}
		}
	}

	private void DeskChat(int type1,int type2, byte playerIndex,string str) 
	{
		if(type1 == (int)Type_Control.TYPE_CHAT &&
		   type2 == (int)Type_Chat.TYPE_TEXT_DUANYU)
		{
			print("短语聊天playerIndex:"+playerIndex+" str:"+str);
			// playerIndex comes straight from the message and must be below Desk.maxPlayerCount to
			// index the bubble arrays.
			lbChat[playerIndex].text = str;
			
			ShowBubble(playerIndex);
			
			// Only this seat's timer restarts; the other seats' bubbles keep their own.
			if(hideBubble[playerIndex] != null)
			{
				StopCoroutine(hideBubble[playerIndex]);
			}
			hideBubble[playerIndex] = AutoHideBubble(playerIndex);
			StartCoroutine(hideBubble[playerIndex]);
		}

	}

	private void ShowBubble(byte playerIndex)
	{
		objChatBubble[playerIndex].SetActive(true);
	}

	private void HideBubble(byte playerIndex)
	{
		objChatBubble[playerIndex].SetActive(false);
	}

	private IEnumerator AutoHideBubble(byte playerIndex)
	{
		yield return new WaitForSeconds(autoHideTime);
		
		HideBubble(playerIndex);
	}

	private void ParseChatXml()
	{
		// Each child of the root QuickChat node becomes one phrase, in document order. The foreach
		// casts every child to XmlElement, so the root may contain only element children.
		XmlNodeList messageList = xml.SelectSingleNode("QuickChat").ChildNodes;
		foreach (XmlElement message in messageList)
		{
			lsChat.Add(message.InnerText);
		}
	}

	public void ShowChatPanel()
	{
		isShow = true;
		// Cancels a HidePanel still pending from an earlier close; otherwise it could deactivate
		// the panel just after it reopens.
		CancelInvoke("HidePanel");

		iTween.moveTo(btnQuickChat,0.2f,0,hideBtnPosition);
		tpChatPanel.PlayForward();

		ShowPanel();
	}
	
	public void HideChatPanel()
	{
		isShow = false;

		iTween.moveTo(btnQuickChat,0.2f,0,normalBtnPosition);
		tpChatPanel.PlayReverse();

		// The 0.5 s delay lets the reverse tween and the 0.2 s button move finish before the panel
		// is deactivated.
		Invoke("HidePanel",0.5f);
	}

	public void HideBtnChat()
	{
		btnQuickChat.SetActive(false);
	}

	public void ShowBtnChat()
	{
		btnQuickChat.SetActive(true);
	}

	void HidePanel()
	{
		tpChatPanel.gameObject.SetActive(false);
	}

	void ShowPanel()
	{
		tpChatPanel.gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		MessageLogic.event_Chat -= DeskChat;
	}
}
