/*
 * Multiplier version of the grab-banker panel. Five buttons share one click handler that plays a
 * sound, hides the panel and sends message 4-14 with the chosen value.
 */
using UnityEngine;

public class UIGetBanker2 : MonoBehaviour
{
	private GameObject btnBuQiang;
	private GameObject btnQiang1;
	private GameObject btnQiang2;
	private GameObject btnQiang3;
	private GameObject btnQiang4;	

	/// <summary>
	/// Self is assigned when the instance is constructed rather than in Start, so it refers to the
	/// most recently constructed panel.
	/// </summary>
	private UIGetBanker2 () {
		Self = this;
	}

	public static UIGetBanker2 Self;
	
	// Use this for initialization
	void Start () {
		btnBuQiang = transform.Find("BtnBuQiang").gameObject;
		btnQiang1 = transform.Find("BtnQiang1").gameObject;
		btnQiang2 = transform.Find("BtnQiang2").gameObject;
		btnQiang3 = transform.Find("BtnQiang3").gameObject;
		btnQiang4 = transform.Find("BtnQiang4").gameObject;

		UIEventListener.Get(btnBuQiang).onClick = this.OnClick;			
		UIEventListener.Get(btnQiang1).onClick = this.OnClick;			
		UIEventListener.Get(btnQiang2).onClick = this.OnClick;			
		UIEventListener.Get(btnQiang3).onClick = this.OnClick;			
		UIEventListener.Get(btnQiang4).onClick = this.OnClick;			

		Hide ();
	}
	
	void OnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick",SoundType.uiSound,0);
		// Not grabbing sends 0 and buttons 1 to 4 send their own multiplier, so this panel only
		// ever sends values 0 to 4.
		if (go == btnBuQiang) {
			BuQiang();
		} else if (go == btnQiang1) {
			Qiang(1);
		} else if (go == btnQiang2) {
			Qiang(2);
		} else if (go == btnQiang3) {
			Qiang(3);
		} else if (go == btnQiang4) {
			Qiang(4);
		}
	}

	public void Show(){
		gameObject.SetActive (true);
	}

	public void Hide(){
		gameObject.SetActive (false);
	}
	
	/// 发送消息4-14 (抢庄操作)
	public void Qiang(byte rate)
	{		
		Hide();
		
		GameMsg.Self.SendMsg_4_14(rate);
	}
	/// 发送消息4-14 (不抢操作)
	public void BuQiang()
	{		
		Hide();
		
		GameMsg.Self.SendMsg_4_14(0);		
	}
}
