/*
 * Help window: Show activates it and selects the base menu toggle, the close button hides it, and
 * BtnOnClick resets the content's scroll position.
 */
using UnityEngine;

public class UIHelp : MonoBehaviour 
{
	public static UIHelp Self;
	UIToggle togHelp;
	GameObject btnClose;
	UIScrollView svHelp;
	int selectedIndex;	
	
	// Use this for initialization
	void Start () 
	{
		if(Self==null)
		{
			Self = this;
			this.btnClose =transform.Find("Bg/TitleBg/BtnClose").gameObject;
			togHelp = transform.Find ("Left/Menu/Grid/baseBtn").GetComponent<UIToggle> ();
			svHelp = transform.Find ("Content/Content").GetComponent<UIScrollView> ();
			UIEventListener.Get(btnClose.gameObject).onClick = Close;
			Hide ();
		}
	}


	public void BtnOnClick ()
	{
		// The reset runs 0.01 seconds later through ActionLater. If the cached scroll view is
		// missing, it is looked up again by path.
		MessageLogic.ActionLater (0.01f, () => {
			if(svHelp) {
				svHelp.ResetPosition();
			} else {
				transform.Find ("Content/content").GetComponent<UIScrollView> ().ResetPosition();
			}
		});
	}

	void Close(GameObject obj)
	{
		Hide ();
	}
	
	#region 打开与关闭
	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void Show()
	{
		gameObject.SetActive (true);
		togHelp.value = true;
	}
	#endregion
}
