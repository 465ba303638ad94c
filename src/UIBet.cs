/*
 * Runs a betting panel with up to four preset chip buttons, a slider whose value shows in an
 * editable label, and a confirm button. Every path ends in CommitBet, which hides the player tips
 * and this panel and then sends the amount through GameMsg. SetBtn opens the panel and fills the
 * preset buttons from a list. HideBtn closes everything again. Amounts are shown with
 * Utility.ToDecimal; the slider and confirm paths read the label back with float.Parse and
 * multiply by 100 before sending.
 */
using UnityEngine;
using System.Collections.Generic;
using Util;

/*万人场下注界面*/
public class UIBet : MonoBehaviour 
{
	/// <summary>
	/// Only the first instance to run Start claims Self, and only that instance looks up its
	/// children and wires handlers.
	/// </summary>
	public static UIBet Self = null;

	private GameObject btnConfirm;
	private GameObject[] btnBet = new GameObject[4];
	private UISlider slider;
	private GameObject btnThumb;
	private GameObject btnSliderBg;
	private UIInput input;
	private UILabel lbInput;
	private long minBet;
	private long maxBet;
	private int totalSteps;
	/// <summary>
	/// Holds the amount behind each preset button, at the same index as btnBet, so a click sends
	/// the amount that SetBtn gave that button.
	/// </summary>
	private long[] keepcoin = new long[4];
	private UILabel[] lbCoinValue = new UILabel[4];

	private Vector3 vBet0Left = new Vector3(-150f,0,0);
	private Vector3 vBet0Center = new Vector3(-75f,0,0);
	private Vector3 vBet1Left = new Vector3(0,0,0);
	private Vector3 vBet1Center = new Vector3(75f,0,0);

	private void Start () 
	{
		if(Self == null)
		{
			Self = this;
			
			for(int i = 0; i < btnBet.Length; i ++)
			{
				btnBet[i] = transform.Find("BtnBet"+i).gameObject;
				lbCoinValue[i] = btnBet[i].transform.Find("Label").GetComponent<UILabel>();
				UIEventListener.Get(btnBet[i]).onClick = OnClick;
			}
			
			btnConfirm = transform.Find("BtnConfirm").gameObject;
			slider = transform.Find("Slider").GetComponent<UISlider>();
			btnThumb = slider.transform.Find("Thumb").gameObject;
			btnSliderBg = slider.transform.Find("Background").gameObject;
			input = btnThumb.transform.Find("InputValue").GetComponent<UIInput>();
			lbInput = btnThumb.transform.Find("InputValue/Label").GetComponent<UILabel>();
			
			UIEventListener.Get(btnConfirm).onClick = OnClick;
			UIEventListener.Get(btnThumb).onPress = OnSliderPress;
			UIEventListener.Get(btnSliderBg).onPress = OnSliderPress;
			
			EventDelegate.Add(slider.onChange,OnSlider);
			EventDelegate.Add(input.onSubmit,OnInput);
			
			// The panel starts hidden until SetBtn opens it.
			HideBtn();
		}
	}

	private void OnClick(GameObject go)
	{
		for(int i = 0; i < btnBet.Length; i ++)
		{
			if(go == btnBet[i])
			{
				SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

				CommitBet(keepcoin[i]);
			}
		}

		if(go == btnConfirm)
		{
			SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

			// The label's text is multiplied by 100 and truncated to a long. For example, "12.5"
			// is sent as 1250.
			float coin = float.Parse(lbInput.text);

			print("下注:"+coin);

			CommitBet((long)(coin*100));
		}
	}

	void OnSliderPress(GameObject go,bool isPress)
	{
		print("OnSliderPress isPress:"+isPress);
		
		// Pressing shows the input field. Releasing the thumb or the background commits the
		// label's current value at once, so a slider drag places the bet.
		if(!isPress)
		{
			input.gameObject.SetActive(false);
			
			print("OnSliderPress value:"+slider.value);
			
			float coin = float.Parse(lbInput.text);
			
			print("下注:"+coin);
			
			CommitBet((long)(coin*100));
		}
		else
		{
			input.gameObject.SetActive(true);
		}
	}

	void CommitBet(long chip)
	{
		UIGameTips.Self.HideAllPlayerTip(true);

		// Hiding before sending means each opening of the panel yields one bet.
		HideBtn();

		GameMsg.Self.SendMsg_4_17(chip);
	}
	
	public void SetSlider(long _minBet,long _maxBet)
	{
	}
	
	void OnSlider()
	{
		// The slider is split into totalSteps positions, and each step adds one minBet. With
		// totalSteps 5 and value 0.5, stepIndex is 2 and the chip is 3*minBet. If minBet is 100
		// and maxBet is 250, that gives 300, which is capped to 250.
		int stepIndex = Mathf.RoundToInt((totalSteps-1)*slider.value);
		
		long chip = (stepIndex+1)*minBet;
		
		chip = chip > maxBet ? maxBet : chip;
		
		lbInput.text = Utility.ToDecimal(chip);
	}
	
	void OnInput()
	{
		print("OnInput:"+lbInput.text);
		
		float coin = float.Parse(lbInput.text);

		print(coin);

		// Clamps the typed value into the range from minBet to maxBet, then truncates it and
		// writes it back in display format.
		if(coin > maxBet)
		{
			coin = maxBet;
		}
		else if(coin < minBet)
		{
			coin = minBet;
		}

		print(coin);

		lbInput.text = Utility.ToDecimal((long)coin);
	}

	public void HideBtn()
	{
		input.gameObject.SetActive(false);
		gameObject.SetActive(false);
		
		for(int i = 0; i < btnBet.Length; i ++)
		{
			btnBet[i].SetActive(false);
		}
	}

	public void ShowHideBtn(int index,bool isShow)
	{
		btnBet[index].SetActive(isShow);
	}

	public void SetBtn(List<long> coins)
	{
		gameObject.SetActive(true);

		// All four buttons are hidden first, so slots past coins.Count stay hidden. coins may hold
		// at most four entries, or the indexing throws.
		for(int i = 0; i < btnBet.Length; i ++)
		{
			ShowHideBtn(i,false);
		}

		for(int i = 0; i < coins.Count; i ++)
		{
			lbCoinValue[i].text = Utility.ToDecimal(coins[i]);

			keepcoin[i] = coins[i];

			ShowHideBtn(i,true);
		}

		// Only buttons 0 and 1 are moved. With exactly three coins they go to -150 and 0; in every
		// other case they go to -75 and 75.
		SetBtnPosition(coins.Count == 3);
	}

	void SetBtnPosition(bool isLeft)
	{
		if(isLeft)
		{
			btnBet[0].transform.localPosition = vBet0Left;
			btnBet[1].transform.localPosition = vBet1Left;
		}
		else
		{
			btnBet[0].transform.localPosition = vBet0Center;
			btnBet[1].transform.localPosition = vBet1Center;
		}
	}
}
