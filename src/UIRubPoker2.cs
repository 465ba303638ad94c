/*
 * Drives a drag-to-spread view of five large cards stacked at one spot. Show raises the stack from
 * vBottomPos to tfBeginPos, then fans all cards to wait slots. On a SHAI_ZI_NIU_NIU desk it
 * instead moves the already opened cards straight to end slots. Update feeds touch movement to
 * OnDrag, which moves cards 0 through indexRub. On release, OnDragEnd advances indexRub and lays
 * the cards out again, and reaching the last card runs EndRub, which collapses the stack and calls
 * Hide. SetValue fills card faces in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRubPoker2 : MonoBehaviour
{
    #region Posiont设置
    static public UIRubPoker2 Self;
    Transform tfBeginPos;

    /// <summary>
    /// SetEndPos clamps to the literal 4 on its own, which equals pokerNum - 1 only while pokerNum
    /// is 5.
    /// </summary>
    const byte pokerNum = 5;
    Transform[] tfPoker = new Transform[pokerNum];
    Transform[] tfWaitPos = new Transform[pokerNum];
    Transform[] tfEndPos = new Transform[pokerNum];
    PkBig[] pkPoker = new PkBig[pokerNum];
    /// <summary>
    /// OnDragEnd tests colliderCorner[i + 1] against colliderFace[i] to decide whether card i was
    /// dragged clear.
    /// </summary>
    Collider2D[] colliderCorner = new Collider2D[pokerNum];
    Collider2D[] colliderFace = new Collider2D[pokerNum];

    /// <summary>
    /// SetEndPos adds this once per step between a placed card and indexRub. Example: with indexRub
    /// 2, card 0 gets -12 on z, card 1 gets -6 and card 2 gets 0.
    /// </summary>
    Vector3 vRotateOffset = new Vector3(0, 0, -6);
    Vector3 vBottomPos = new Vector3(-208, -1000);
    #endregion

    Vector2 vDragStartPos;
    GameObject btnClose;
    /// <summary>
    /// Highest card index in play; cards 0 to indexRub follow the drag and sit on end slots.
    /// </summary>
    int indexRub = 0;
    bool clickable;
    bool isDragStart = false;
    /// <summary>
    /// Next pkPoker slot SetValue fills; Clear resets it to 0.
    /// </summary>
    byte indexSetValue = 0;
    Vector3 startPos = new Vector3();

    UIRubPoker2()
    {
        Self = this;
    }

    // Use this for initialization
    void Start()
    {
        //初始化位置
        btnClose = transform.Find("BtnClose").gameObject;
        UIEventListener.Get(btnClose).onClick = OnClose;
        for (int i = 0; i < pokerNum; i++)
        {
            tfPoker[i] = transform.Find("Pokers/PokerBig" + i);
            pkPoker[i] = tfPoker[i].Find("PokerBig").GetComponent<PkBig>();
            colliderCorner[i] = tfPoker[i].Find("ColliderBox").GetComponent<BoxCollider2D>();
            colliderFace[i] = tfPoker[i].Find("PokerBig/face").GetComponent<BoxCollider2D>();
            tfWaitPos[i] = transform.Find("Pokers/WaitPos/PokerBig" + i);
            tfEndPos[i] = transform.Find("Pokers/EndPos/PokerBig" + i);
            UIEventListener.Get(pkPoker[i].gameObject).onDragStart = OnDragStart;
            UIEventListener.Get(pkPoker[i].gameObject).onDragEnd = OnDragEnd;
        }
        tfBeginPos = transform.Find("Pokers/BeginPos");
        // SetBottomPos with time 0 snaps the stack to tfBeginPos and sends it to vBottomPos, so
        // the cards start parked at the bottom.
        SetBottomPos(0);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The value only picks a branch in StartRub, where any nonzero value means the end-slot
        // layout.
        byte pokerIndex = (byte)(Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU ? 5 : 0);
        StartCoroutine(StartRub(pokerIndex));
    }
    /// <summary>
    /// If any table card has RealVal 0 or less, it logs, closes the socket and returns. In that
    /// case the remaining cards are not restored, Clear is not called and the panel stays active.
    /// </summary>
    public void Hide()
    {
        if (!UIPoker.Self)
        {
            gameObject.SetActive(false);
            return;
        }
        List<Pk> poker = UIPoker.Self.GetAllPoker(0);
        for (int i = 0; i < poker.Count; i++)
        {
            if (poker[i].RealVal <= 0)
            {
                Debug.LogError("牌值为:" + poker[i].RealVal + ", 发生异常,强制重连");
                MessageLogic.CloseSocket();
                return;
            }
            poker[i].Visible = true;
            poker[i].TurnRound = false;
        }
        UIPoker.Self.RubPokerAnimation(false, false);
        Clear();
        gameObject.SetActive(false);
    }

    public void Hide2()
    {
        Clear();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Any deactivation, including from other code, resets the drag and value indexes.
    /// </summary>
    void OnDisable()
    {
        Clear();
    }

    public void Clear()
    {
        indexRub = 0;
        indexSetValue = 0;
        isDragStart = false;
        vDragStartPos = Vector2.zero;
    }
    /// <summary>
    /// 超时隐藏界面
    /// </summary>
    public void OnTimeout()
    {
        Clear();
        gameObject.SetActive(false);
    }
    void OnDragStart(GameObject go)
    {
        isDragStart = true;
        // Only the start point is recorded here; movement comes from Update polling touch 0.
        vDragStartPos = Input.mousePosition.ToV2();
    }
    void Update()
    {
        if (!isDragStart)
        {
            return;
        }
        if (Input.touchCount > 0)
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Example: start (100, 200) and touch at (140, 260) give v = (40, 60), which
                // OnDrag halves to (20, 30).
                Vector2 v = Input.GetTouch(0).position - vDragStartPos;
                vDragStartPos = Input.mousePosition;
                this.OnDrag(null, v);
            }
    }
    void OnDrag(GameObject go, Vector2 v)
    {
        for (int i = 0; i < indexRub + 1; i++)
        {
            tfPoker[i].localPosition += new Vector3(v.x / 2, v.y / 2);
        }
    }
    void OnDragEnd(GameObject go)
    {
        isDragStart = false;
        // If the next card's corner still touches this card's face, the drag did not move it far
        // enough and the card stays current. The last card has no next card, so its drag ends
        // the rubbing.
        if (indexRub < pokerNum - 1 && colliderCorner[indexRub + 1].IsTouching(colliderFace[indexRub]))
        {
        }
        else
        {
            indexRub++;
        }
        // Reaching index 4 clamps indexRub and starts EndRub, while SetEndPos below still lays out
        // all cards.
        if (indexRub >= pokerNum - 1)
        {
            indexRub = pokerNum - 1;
            StartCoroutine(EndRub());
        }
        // With no index given, SetEndPos keeps the current indexRub.
        SetEndPos(0.5f);
    }
    void OnPress(GameObject go, bool state)
    {
        print(Input.mousePosition);
        if (Input.touchCount > 0)
        {
            print(Input.GetTouch(0).position);
        }
    }
    void SetWaitPos(float time, byte pokerIndex = 255)
    {
        // 255 means all cards; any other value moves only that card.
        if (pokerIndex == 255)
        {
            for (int i = 0; i < pokerNum; i++)
            {
                iTween.moveTo(tfPoker[i].gameObject, time, 0, tfWaitPos[i].localPosition);
                iTween.rotateTo(tfPoker[i].gameObject, time, 0, tfWaitPos[i].localEulerAngles);
            }
        }
        else
        {
            iTween.moveTo(tfPoker[pokerIndex].gameObject, time, 0, tfWaitPos[pokerIndex].localPosition);
            iTween.rotateTo(tfPoker[pokerIndex].gameObject, time, 0, tfWaitPos[pokerIndex].localEulerAngles);
        }
    }
    /// <summary>
    /// An explicit index is clamped to 4 and replaces indexRub, while int.MaxValue keeps it. Cards
    /// 0 to indexRub go to end slots, fanned by vRotateOffset, and the rest return to wait slots.
    /// Example: StartRub with openNumWhileSendPoker 3 passes 2, so cards 0 to 2 go to end slots and
    /// cards 3 and 4 wait.
    /// </summary>
    void SetEndPos(float time, int pokerIndex = int.MaxValue)
    {
        if (pokerIndex != int.MaxValue)
        {
            if(pokerIndex > 4)
            {
                pokerIndex = 4;
            }
            indexRub = pokerIndex;
        }
        int i;
        for (i = 0; i < indexRub + 1; i++)
        {
            iTween.moveTo(tfPoker[i].gameObject, time, 0, tfEndPos[i].localPosition);
            Vector3 v = tfWaitPos[i].localEulerAngles + vRotateOffset * (indexRub - i);
            iTween.rotateTo(tfPoker[i].gameObject, time, 0, v);
        }
        for (; i < pokerNum; i++)
        {
            iTween.moveTo(tfPoker[i].gameObject, time, 0, tfWaitPos[i].localPosition);
            iTween.rotateTo(tfPoker[i].gameObject, time, 0, tfWaitPos[i].localEulerAngles);
        }
    }
    void SetBeginPos(float time, bool isBegin)
    {
        for (int i = 0; i < pokerNum; i++)
        {
            // With isBegin, each card snaps to vBottomPos with zero rotation so the rise starts
            // from the bottom. Otherwise the cards tween from wherever they are.
            if (isBegin)
            {
                tfPoker[i].localPosition = vBottomPos;
                tfPoker[i].localEulerAngles = Vector3.zero;
            }
            iTween.moveTo(tfPoker[i].gameObject, time, 0, tfBeginPos.localPosition);
            iTween.rotateTo(tfPoker[i].gameObject, time, 0, tfBeginPos.localEulerAngles);
        }
    }
    void SetBottomPos(float time)
    {
        for (int i = 0; i < pokerNum; i++)
        {
            // Cards snap to the stack spot first, so they always drop from there.
            tfPoker[i].localPosition = tfBeginPos.localPosition;
            tfPoker[i].localEulerAngles = tfBeginPos.localEulerAngles;
            iTween.moveTo(tfPoker[i].gameObject, time, 0, vBottomPos);
        }
    }

    IEnumerator StartRub(byte pokerIndex = 0)
    {
        clickable = false;
        float aniTime = 0.5f;
        SetBeginPos(aniTime, true);
        // The layout starts only after the 0.5-second rise, and it runs in half that time.
        yield return new WaitForSeconds(aniTime);
        if (pokerIndex == 0)
        {
            SetWaitPos(aniTime / 2);
        }
        else
        {

            SetEndPos(aniTime / 2, UIGlobal.openNumWhileSendPoker - 1);
        }

        clickable = true;
    }

    IEnumerator EndRub()
    {
        float aniTime = 0.5f;
        // This first wait lets the 0.5-second SetEndPos tween started in OnDragEnd finish before
        // the stack collapses.
        yield return new WaitForSeconds(aniTime);
        clickable = false;
        SetBeginPos(aniTime, false);
        yield return new WaitForSeconds(aniTime);
        SetBottomPos(aniTime);
        yield return new WaitForSeconds(aniTime);
        Hide();
    }

    /// <summary>
    /// Collapses the stack like EndRub but skips Hide, so the table cards are not restored and the
    /// RealVal check does not run. UIPoker gets true as the second argument instead of false.
    /// </summary>
    IEnumerator CancelRub()
    {
        float aniTime = 0.5f;
        clickable = false;
        SetBeginPos(aniTime, false);
        yield return new WaitForSeconds(aniTime);
        SetBottomPos(aniTime);
        yield return new WaitForSeconds(aniTime);
        UIPoker.Self.RubPokerAnimation(false, true);
        Clear();
        gameObject.SetActive(false);
    }
    public void SetValue(List<int> values)
    {
        print(values.Count);
        for (int i = 0; i < values.Count; i++)
        {
            // Item3 and Item4 of the looked-up tuple are cast to bytes for SetPoker, and each
            // value goes to the next slot.
            Tuple<string, Color32, int, int> datas = Utility.GetPokerValueSpriteNameByValue((values[i]));
            pkPoker[indexSetValue].SetPoker((byte)datas.Item3, (byte)datas.Item4);
            indexSetValue++;
        }
    }
    void OnClose(GameObject go)
    {
        StartCoroutine(CancelRub());
    }
}
