/*
 * Yes/no panel for grabbing the banker. Both buttons play a click sound, hide the panel with its
 * buttons, then send message 4-14 with 1 for grab or 0 for no. Show turns the panel and both
 * buttons back on, because Hide switches each of them off.
 */
using UnityEngine;

public class UIGetBanker : MonoBehaviour 
{
	public static UIGetBanker Self = null;
	
	private GameObject btnNo;
	private GameObject btnYes;
	
	// Use this for initialization
	void Start () 
	{
		if(Self==null)
		{
			Self = this;		
			
			btnNo = transform.Find("BtnBuQiang").gameObject;
			btnYes = transform.Find("BtnQiang").gameObject;			
			
			UIEventListener.Get(btnNo).onClick = this.OnClick;			
			UIEventListener.Get(btnYes).onClick = this.OnClick;			

			Hide ();
		}
	}
	
	void OnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick",SoundType.uiSound,0);
		if(go==btnNo)
		{
			BuQiang();
		}
		else if(go==btnYes)
		{
			Qiang();
		}
	}
	public void Show()
	{
		gameObject.SetActive (true);
		
		btnNo.SetActive (true);
		btnYes.SetActive (true);		
	}
	
	public void Hide()
	{
		gameObject.SetActive (false);
		
		btnNo.SetActive (false);
		btnYes.SetActive (false);
	}
	
	/// 发送消息4-14 (抢庄操作)
	public void Qiang()
	{		
		Hide();
		
		GameMsg.Self.SendMsg_4_14(1);
	}
	/// 发送消息4-14 (不抢操作)
	public void BuQiang()
	{		
		Hide();
		
		GameMsg.Self.SendMsg_4_14(0);		
	}
}
