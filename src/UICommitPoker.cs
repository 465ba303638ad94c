/*
 * Drives the panel where the player confirms a hand. Start registers the first instance as Self,
 * wires both buttons to one click handler and hides the panel until Show is called. The commit
 * button plays a click sound and hands off to UIPoker.CommitShowPoker. The tip button asks UIPoker
 * to show the player's hand type.
 */
using UnityEngine;

/// <summary>
/// @title 确认牌型界面
/// </summary>
public class UICommitPoker : MonoBehaviour {
	public static UICommitPoker Self = null;

	private static string[] PaiArrayStr;
	
	private GameObject btnCommitPoker;
	private GameObject btnGetPatternTip;

	// Use this for initialization
	void Start () {
		//单例化
		if (Self == null) {
			Self = this;

			btnCommitPoker = transform.Find ("BtnCommitPoker").gameObject;
			btnGetPatternTip = transform.Find ("BtnGetPatternTip").gameObject;
			
			UIEventListener.Get (btnCommitPoker).onClick = this.OnClick;
			UIEventListener.Get (btnGetPatternTip).onClick = this.OnClick;
			
			gameObject.SetActive (false);
		}
	}
	
	void OnClick(GameObject go){
		if (go == btnCommitPoker) {
			SoundHelper.Self.PlayOneShot("btnclick",SoundType.uiSound,0);
			CommitMyPattern();
		} else if (go == btnGetPatternTip) {
			UIPoker.Self.AutoShowMyPokerType();
		}
	}
	
	public void CommitMyPattern(){
		UIPoker.Self.CommitShowPoker();
	}
	
	public void Show(){
		gameObject.SetActive (true);
	}
	
	public void Hide(){
		gameObject.SetActive (false);
	}
	
	//获取牌型的字符串
	private string GetPaiTypeString(int type)
	{
		string result = string.Empty;
		// Splits the comma-separated PaiType text once into a shared static array. Any type
		// outside the array returns an empty string: with three names, type 2 gives the third and
		// type 3 or -1 gives "".
		if(PaiArrayStr == null)
		{
			PaiArrayStr = GameString.cnString.PaiType.Split(',');
		}
		if(type>=0 && type<PaiArrayStr.Length)
		{
			result = PaiArrayStr[type];
		}
		return result;
	}
}
