/*
 * Controls the table background. It turns the background texture 180 degrees for the banker's
 * view, toggles a room-type mark, and plays the left and right curtain tweens forward to close or
 * in reverse to open. Self is set when the component is constructed. Start finds the children and
 * resets both the view and the mark to off.
 */
using UnityEngine;

public class UIBg : MonoBehaviour 
{
	UITexture txtBg;
	GameObject objTryMark;

	public static UIBg Self{get;private set;}

	private UIBg ()
	{
		Self = this;
	}

	void Start()
	{
		txtBg = transform.Find("BG").GetComponent<UITexture>();
		objTryMark = transform.Find("RoomTypeMark").gameObject;
		tpLeftCurtain = transform.Find("LeftCurtain").GetComponent<TweenPosition>();
		tpRightCurtain = transform.Find("RightCurtain").GetComponent<TweenPosition>();

		SetBankerView(false);
		SetTryMark(false);
	}
	
	public void SetBankerView(bool isBankerView)
	{
		if(isBankerView)
		{
			txtBg.transform.localEulerAngles = new Vector3(0,0,180);
		}
		else
		{
			txtBg.transform.localEulerAngles = new Vector3(0,0,0);
		}
	}

	public void SetTryMark(bool isShow)
	{
		if(isShow)
		{
			objTryMark.SetActive(true);
		}
		else
		{
			objTryMark.SetActive(false);
		}
	}

	#region 幕帘动画
	private TweenPosition tpLeftCurtain;
	private TweenPosition tpRightCurtain;
	public void SetCurtain(bool isMask)
	{
		if(isMask)
		{
			tpLeftCurtain.PlayForward();
			tpRightCurtain.PlayForward();
		}
		else
		{
			tpLeftCurtain.PlayReverse();
			tpRightCurtain.PlayReverse();
		}
	}

	public float GetCurtainDuration()
	{
		// Only the left tween's duration is read, and it stands for both curtains.
		return tpLeftCurtain.duration;
	}
	#endregion
}
