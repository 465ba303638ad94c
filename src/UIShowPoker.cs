/*
 * Wires the rub and turn buttons to one handler that tells them apart by reference. TurnPoker
 * flips the local player's cards one per call.
 */
using UnityEngine;

public class UIShowPoker : MonoBehaviour {
    public static UIShowPoker Self;
    GameObject btnRubPoker;
    GameObject btnTurnPoker;
    /// <summary>
    /// TurnPoker post-increments this, so each call flips the next card; nothing here resets it.
    /// </summary>
    byte curPokerIndex = 0;    
    /// <summary>
    /// Self is set on construction, before Start runs.
    /// </summary>
    UIShowPoker()
    {
        Self = this;
    }
	// Use this for initialization
    void Start()
	{
	    btnRubPoker = transform.Find("BtnRubPoker").gameObject;
	    btnTurnPoker = transform.Find("BtnTurnPoker").gameObject;
	    UIEventListener.Get(btnRubPoker).onClick = OnClick;
	    UIEventListener.Get(btnTurnPoker).onClick = OnClick;
	}
    /// <summary>
    /// 按钮回调事件
    /// </summary>
    /// <param name="go"></param>
	void OnClick(GameObject go)
	{
	    if (go == btnRubPoker)
	    {
	    }
        else if (go == btnTurnPoker)
	    {
	    }
	}
    /// <summary>
    /// 搓牌
    /// </summary>
    void RubPoker()
    {
    }
    void TurnPoker()
    {
        // The current index is read before it is incremented.
        Pk poker = UIPoker.Self.GetPoker(Desk.Me.Siteid, curPokerIndex++);
        poker.TurnRound = false;
    }
}
