/*
 * Handles the join-room keypad. Buttons Num0 to Num9 append digits to numList, and each digit is
 * mirrored into six labels and the string key; Delete and Reset remove digits. OkOnClick sends key
 * through MessageLogic.SendMsg_2_106 only when it holds six digits, and starts a waiting indicator
 * with a timeout message. ShowJoinError ends the wait and shows an error label for two seconds.
 * Hide clears the digits and deactivates the panel, and OnDisable then clears key.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIJoinDesk : MonoBehaviour
{
	public static UIJoinDesk Self;

	private GameObject btnClose;
	private GameObject btnReset;
	private GameObject btnDelete;
	private GameObject btnOk;
	
	private int lastNum;
	private LoadWaitMsg _UILoadWait;
	private UILabel errorLabel;
	
	private bool isInit;

	private UILabel[] numLabels = new UILabel[6];
	/// <summary>
	/// Typed digits in order; never more than six, one per entry in numLabels.
	/// </summary>
	private List<int> numList = new List<int>();
	
	/// <summary>
	/// The digits of numList joined together; OkOnClick sends it once its length is 6.
	/// </summary>
	private string key = string.Empty;
    private string kk = string.Empty;
	
	private UIJoinDesk()
	{
		Self = this;
	}
	
	public void Start()
	{
		if (!isInit)
		{
			isInit = true;
			btnOk = transform.FindChild("btnOk").gameObject;
			btnClose = transform.FindChild("Close").gameObject;
			btnReset = transform.FindChild("Reset").gameObject;
			btnDelete = transform.FindChild("Delete").gameObject;
			
			for (int i = 0; i < 10; i++)
			{
				GameObject objNumBtn = transform.FindChild("Num" + i).gameObject;
				UIEventListener.Get(objNumBtn).onClick = NumOnClick;
			}
			
			for (int i = 0; i < 6; i++)
			{
				numLabels[i] = transform.FindChild("DeskNum" + i + "/lab").GetComponent<UILabel>();
				numLabels[i].text = string.Empty;
			}

			UIEventListener.Get(btnOk).onClick = OkOnClick;
			UIEventListener.Get(btnClose).onClick = CloseOnClick;
			UIEventListener.Get(btnReset).onClick = ResetOnClick;
			UIEventListener.Get(btnDelete).onClick = DeleteOnClick;
			
			_UILoadWait = transform.FindChild("LoadWait").GetComponent<LoadWaitMsg>();
			_UILoadWait.Init();
            errorLabel = transform.FindChild("errorLabel").GetComponent<UILabel>();
			
			// The panel starts hidden once set up; Show only reactivates it.
			Hide();
		}
	}
	
	void OnDisable()
	{
		// Clears key whenever the panel is deactivated, including through Hide, which clears
		// numList and the labels itself.
		key = string.Empty;
	}
	
	public void Show()
	{
		transform.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// ret is not examined, so every failure shows the same message.
	/// </summary>
	public void ShowJoinError(byte ret)
	{
		_UILoadWait.HideUI();
		StartCoroutine(showErrorMsg("您输入的房间号不存在，请重新输入！"));
	}

	public void Hide()
	{
		// Also cancels a running showErrorMsg so its delayed hide cannot fire later.
		StopAllCoroutines();
		for (int i = 0; i < 6; i++)
		{
			numLabels[i].text = string.Empty;
		}

		numList.Clear();
		_UILoadWait.HideUI();
		errorLabel.gameObject.SetActive(false);
		transform.gameObject.SetActive(false);
	}
	
	
	private IEnumerator showErrorMsg(string msg)
    {
		errorLabel.text   = msg;
		errorLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		errorLabel.gameObject.SetActive(false);

	}
	
	private void OkOnClick(GameObject go)
	{
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

        if (key.Length == 6)
		{
			_UILoadWait.ShowWaitingMsg(string.Empty, 15, () => {
                UIMsgBox.ShowMsgBox("[7D2F00FF]加入房间超时[-]");
				_UILoadWait.HideUI();
			});
			MessageLogic.SendMsg_2_106(key);
		}
		else
		{
			UIMsgBox.ShowMsgBox("请输入正确的房间号");
		}
	}

	private void CloseOnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

        Hide();
	}

	private void NumOnClick(GameObject go)
	{
		// Allows six digits at most; extra presses are ignored and play no sound.
		if (numList.Count > 5)
		{
			return;
		}

        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		// The digit is read from the button name: "Num7" gives 7 at index 3.
		lastNum = int.Parse(go.name.Substring(3, 1));
		numList.Add(lastNum);
		// key is rebuilt from numList on each press; for example, digits 1, 2, 3 give "123".
		key = string.Empty;
		for (int i = 0; i < numList.Count; i++)
		{
			numLabels[i].text = numList[i].ToString();
			key += numList[i];
		}
	}

	private void ResetOnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

        numList.Clear();
		key = string.Empty;
		for (int i = 0; i < 6; i++)
		{
			numLabels[i].text = string.Empty;
		}
	}

	private void DeleteOnClick(GameObject go)
	{
		SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

		if (numList.Count > 0)
		{
			numLabels[numList.Count - 1].text = string.Empty;
			numList.RemoveAt(numList.Count - 1);
			// Keeps key in step with numList; for example, "1234" becomes "123".
			if (key.Length > numList.Count)
			{
				key = key.Substring(0, numList.Count);
			}
		}
	}

	private void OnGUI()
	{
	}
}
