/*
 * Runs a rub-to-reveal sequence over this panel's own five card views. Show hides the table's
 * seat-0 cards and moves the panel cards to the top row. After one second, Rub starts at index
 * UIGlobal.openNumWhileSendPoker, so cards opened at deal are skipped. Each Rub shows an enlarged
 * copy in pkbig and hands the card to rp, whose callback RubOneFinish brings up the next button.
 * OnClickNext returns the rubbed card to the row and, a second later, RubNextOne rubs the next
 * index. SetValue must have filled a slot before rubbing reaches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRubPoker : MonoBehaviour
{
    public static UIRubPoker Self;
    /// <summary>
    /// Index i pairs with tfPokerTopPosition[i] and tfPokerBottomPosition[i].
    /// </summary>
    Pk[] pokers = new Pk[5];//牌组
    List<int> myPokerValue = new List<int>();
    Transform tfRubPosition;//搓完后上牌的位置
    Transform tfRubedPosition;//搓完牌后放大位置

    Transform[] tfPokerTopPosition = new Transform[5];//搓牌面板上牌的位置
    Transform[] tfPokerBottomPosition = new Transform[5];//搓牌面板下牌的位置
    Vector3 vTopBigPokerScale = new Vector3(0.4325924f, 0.3840352f, 0.3531365f);//搓牌面板上大牌放大倍数
    GameObject btnTurnOne;//翻牌按钮
    GameObject btnNextOne;//下一张按钮
    UILabel lbNextOne;//下一张按钮的文本
    PkBig pkbig;
    /// <summary>
    /// Next slot SetValue writes. Values arriving over several calls are appended in order, and
    /// Clear resets it to 0, so at most five values may arrive between Clear calls.
    /// </summary>
    int setValueIndex = 0;
    public RubPoker rp;
    public Material material;
    /// <summary>
    /// 255 marks that no card is being rubbed, and BackFromRub returns at once on it. Rub sets it
    /// to the card in progress and RubNextOne increments it.
    /// </summary>
    byte curRubIndex = 255;
    /// <summary>
    /// Self is set when the instance is constructed, so it is available before Start runs.
    /// </summary>
    UIRubPoker()
    {
        Self = this;
    }

    // Use this for initialization
    void Start()
    {
        //牌的位置
        btnTurnOne = transform.Find("BtnTurnOne").gameObject;
        btnNextOne = transform.Find("BtnNextOne").gameObject;
        lbNextOne = Utility.FindChild(btnNextOne, "Label").GetComponent<UILabel>();
        for (int i = 0; i < tfPokerTopPosition.Length; i++)
        {
            pokers[i] = transform.Find("Pokers/Poker" + i).GetComponent<Pk>();
            tfPokerTopPosition[i] = transform.Find("TopPosition/Pos" + i);
            tfPokerBottomPosition[i] = transform.Find("BottomPosition/Pos" + i);
        }
        tfRubPosition = transform.Find("RubPosition");
        tfRubedPosition = transform.Find("RubedPosition");
        pkbig = transform.Find("PokerBig").GetComponent<PkBig>();
        UIEventListener.Get(btnTurnOne).onClick = OnClickTurn;
        UIEventListener.Get(btnNextOne).onClick = OnClickNext;
        btnNextOne.SetActive(false);
        pkbig.gameObject.SetActive(false);
        // Hide runs last because Clear touches pokers, the bottom positions, pkbig, btnNextOne and
        // rp, which all must be assigned first.
        Hide();
    }
    public void Show()
    {
        // Seat 0's table cards are hidden so only this panel's copies show while rubbing.
        List<Pk> poker = UIPoker.Self.GetAllPoker(0);
        for (int i = 0; i < poker.Count; i++)
        {
            poker[i].Visible = false;
        }
        gameObject.SetActive(true);
        StartRub();
    }
    public void Hide()
    {
        // Without UIPoker.Self the panel only deactivates, skipping Clear and the table-card
        // restore.
        if (!UIPoker.Self)
        {
            gameObject.SetActive(false);
            return;
        }
        List<Pk> poker = UIPoker.Self.GetAllPoker(0);
        for (int i = 0; i < poker.Count; i++)
        {
            poker[i].Visible = true;
            poker[i].TurnRound = false;
        }
        Clear();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts every panel card back at its bottom slot with TurnRound true and hides pkbig, the next
    /// button and rp. setValueIndex returns to 0, but curRubIndex is left as it is.
    /// </summary>
    public void Clear()
    {
        setValueIndex = 0;
        for (int i = 0; i < pokers.Length; i++)
        {
            pokers[i].Visible = true;
            pokers[i].TurnRound = true;
            pokers[i].transform.localPosition = tfPokerBottomPosition[i].localPosition;
            pokers[i].transform.localRotation = tfPokerBottomPosition[i].localRotation;
            pokers[i].transform.localScale = tfPokerBottomPosition[i].localScale;
        }
        // Vector2 converts to Vector3 with z set to 0.
        pkbig.transform.localPosition = Vector2.zero;
        pkbig.transform.localEulerAngles = Vector2.zero;
        pkbig.transform.localScale = Vector2.one;
        pkbig.TurnRound = true;
        pkbig.gameObject.SetActive(false);

        btnNextOne.SetActive(false);
        rp.Hide();
    }

    /// <summary>
    /// 超时隐藏界面
    /// </summary>
    public void OnTimeout()
    {
        Hide();
    }
    /// <summary>
    /// 设置显示牌值
    /// </summary>
    /// <param name="values"></param>
    public void SetValue(List<int> values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            print("setValueIndex:" + setValueIndex + " i:" + i);
            pokers[setValueIndex].RealVal = values[i];
            if (setValueIndex < UIGlobal.openNumWhileSendPoker)
            {
                pokers[setValueIndex].TurnRound = false;
            }
            setValueIndex++;
        }
    }
    /// <summary>
    /// 翻牌键
    /// </summary>
    /// <param name="go"></param>
    void OnClickTurn(GameObject go)
    {

    }
    void StartRub()
    {
        for (int i = 0; i < pokers.Length; i++)
        {
            iTween.moveTo(pokers[i].gameObject, 1, 0, tfPokerTopPosition[i].localPosition);
        }
        // The one-second delay matches the one-second move to the top row, so rubbing begins once
        // the cards have arrived.
        MessageLogic.ActionLater(1, () =>
        {
            // A setting of 5 or more makes Rub return at once, so nothing is rubbed.
            StartCoroutine(Rub((byte)UIGlobal.openNumWhileSendPoker));
        });
    }
    void OnClickNext(GameObject go)
    {
        // The button is hidden first so the same card cannot be advanced twice.
        btnNextOne.SetActive(false);
        pkbig.SetCornerAlpha(false);
        StartCoroutine(BackFromRub());
        MessageLogic.ActionLater(1f, RubNextOne);
    }
    /// <summary>
    /// The row card is hidden and pkbig is placed on its top slot at vTopBigPokerScale, so it
    /// appears to lift out of the row, then tweens for one second to tfRubPosition. After that
    /// second, pkbig is hidden and rp's parent is shown to take over the rubbing.
    /// </summary>
    IEnumerator Rub(byte index)
    {
        print("Rub index:" + index);
        if (index >= 5)
        {
            yield break;
        }
        curRubIndex = index;
        pokers[index].gameObject.SetActive(false);

        pkbig.gameObject.SetActive(true);
        pkbig.transform.localPosition = tfPokerTopPosition[index].localPosition;
        pkbig.transform.localRotation = tfPokerTopPosition[index].localRotation;
        pkbig.transform.localScale = vTopBigPokerScale;
        iTween.moveTo(pkbig.gameObject, 1, 0, tfRubPosition.localPosition);
        iTween.rotateTo(pkbig.gameObject, 1, 0, tfRubPosition.localEulerAngles);
        iTween.scaleTo(pkbig.gameObject, 1, 0, tfRubPosition.localScale);
        // Paival and Huase come from the row card, so SetValue must already have filled this slot.
        pkbig.SetPoker(pokers[index].Paival, pokers[index].Huase);
        yield return new WaitForSeconds(1f);
        pkbig.gameObject.SetActive(false);
        rp.transform.parent.gameObject.SetActive(true);
        rp.ReadyToRub(pokers[index].Huase, pokers[index].Paival, () =>
        {
            RubOneFinish();
        });
    }
    /// <summary>
    /// 回到默认状态依次上牌
    /// </summary>
    /// <returns></returns>
    IEnumerator BackFromRub() //返回上一次搓牌位置
    {
        print("BackFromRub curRubIndex:" + curRubIndex);
        if (curRubIndex == 255)
        {
            yield break;
        }
        pokers[curRubIndex].gameObject.SetActive(true);
        // The card starts 400 units above its slot, then drops into place with the tweens below.
        pokers[curRubIndex].transform.localPosition = tfPokerTopPosition[curRubIndex].localPosition + new Vector3(0, 2 * 200, 0);
        pokers[curRubIndex].TurnRound = false;

        // pkbig slides away to x -2000 while the row card reappears.
        iTween.moveTo(pkbig.gameObject, 1, 0, new Vector3(-2000, 0));
        yield return new WaitForSeconds(1);
        pkbig.TurnRound = true;
        iTween.moveTo(pokers[curRubIndex].gameObject, 1, 0, tfPokerTopPosition[curRubIndex].localPosition);
        iTween.rotateTo(pokers[curRubIndex].gameObject, 1, 0, tfPokerTopPosition[curRubIndex].localEulerAngles);
        iTween.scaleTo(pokers[curRubIndex].gameObject, 1, 0, tfPokerTopPosition[curRubIndex].localScale);
        yield return new WaitForSeconds(1);
        // curRubIndex only ranges 0 to 4 here; RubNextOne raises it to 5 only after this check has run.
        if (curRubIndex == 5)
        {
            StartCoroutine(RubEnd());
        }
    }
    /// <summary>
    /// 搓牌结束
    /// </summary>
    /// <returns></returns>
    IEnumerator RubEnd()
    {
        curRubIndex = 0;
        for (int i = 0; i < pokers.Length; i++)
        {
            iTween.moveTo(pokers[i].gameObject, 1, 0, tfPokerBottomPosition[i].localPosition);
        }
        yield return new WaitForSeconds(1f);
        Hide();
        UICommitPoker.Self.Show();
    }

    /// <summary>
    /// Called from rp's callback. It swaps rp's view back to pkbig with TurnRound false and tweens
    /// pkbig to tfRubedPosition. The next button appears one second later.
    /// </summary>
    public void RubOneFinish()
    {
        pkbig.gameObject.SetActive(true);
        rp.transform.parent.gameObject.SetActive(false);
        pkbig.TurnRound = false;
        iTween.moveTo(pkbig.gameObject, 1, 0, tfRubedPosition.localPosition);
        iTween.rotateTo(pkbig.gameObject, 1, 0, tfRubedPosition.localEulerAngles);
        iTween.scaleTo(pkbig.gameObject, 1, 0, tfRubedPosition.localScale);
        pkbig.SetCornerAlpha(true);
        MessageLogic.ActionLater(1f, () =>
        {
            btnNextOne.SetActive(true);
            // Index 4 is the last card, so the button reads 完成 instead of 下一张.
            lbNextOne.text = curRubIndex >= 4 ? "完成" : "下一张";
        });
    }

    /// <summary>
    /// Pre-increment passes the new index to Rub; going from 4 to 5 makes Rub end at once.
    /// </summary>
    void RubNextOne()
    {
        StartCoroutine(Rub(++curRubIndex));
    }
}
