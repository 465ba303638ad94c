/*
 * Shows each seat's bet total and settlement result on the desk and animates chips between a
 * seat's own chip pile and its bet spot. Start resolves the per-seat transforms under xzpos,
 * selfpos and jstip and puts five hidden chips under every selfpos seat; MoveCmAni later picks
 * these by child index. ShowPlayerXz adds to the seat's running total in Allcoin and shows it
 * after a short delay. CheckOutMove and showCheckOutCoinAni drive the settlement animations, and
 * Init clears the totals and hides the labels. Both the chip animation and the number animation
 * spread a count over a duration, one frame at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeskDefen : MonoBehaviour
{
    public GameObject cmPrefabs;
    /// <summary>
    /// Running bet total per seat, cleared by Init.
    /// </summary>
    long[] Allcoin = new long[Desk.maxPlayerCount];
    int[] CoinValues = new int[] { 10, 20, 50 };
    string[] CoinNames = new string[] { "cm10", "cm20", "cm50" };
    Transform[] allXiazPos = new Transform[Desk.maxPlayerCount];
    Transform[] allSelfCmPos = new Transform[Desk.maxPlayerCount];
    UILabel[] coinLabels = new UILabel[Desk.maxPlayerCount];
    Transform[] Alldefen = new Transform[Desk.maxPlayerCount];

    static DeskDefen self = null;
    /// <summary>
    /// 自己
    /// </summary>
    public static DeskDefen Self
    {
        get
        {
            return self;
        }
    }
    
    // Use this for initialization
    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            Transform xzpos = transform.FindChild("xzpos");
            allXiazPos[i] = xzpos.FindChild("play" + i);
            Alldefen[i] = allXiazPos[i].FindChild("xznum");

            Transform selfcmpos = transform.FindChild("selfpos");
            allSelfCmPos[i] = selfcmpos.FindChild("play" + i);

            Transform jstipTran = transform.Find("jstip");
            coinLabels[i] = jstipTran.FindChild("play" + i).GetComponent<UILabel>();

            // Five chips per seat; MoveCmAni wraps chip indices modulo 5 to match.
            for (int j = 0; j < 5; j++)
            {
                GameObject curcm = GameObject.Instantiate(cmPrefabs);
                curcm.transform.parent = allSelfCmPos[i];
                curcm.transform.localPosition = new Vector3(0f, 0f, 0f);
                curcm.transform.localScale = new Vector3(2f, 2f, 1f);
                curcm.SetActive(false);
            }
        }
        Init();
    }

    public void Init()
    {
        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            Alldefen[i].gameObject.SetActive(false);
            Allcoin[i] = 0;

            coinLabels[i].gameObject.SetActive(false);
        }
    }

    public void hideAllXiaZhu()
    {
        Init();
    }

    /// <summary>
    /// 显示自己的下注
    /// </summary>
    public void ShowPlayerXz(byte playindex, int coin)
    {
        // coin may be negative; a total that drops to 0 or below hides the seat's bet label
        // instead of showing it.
        Allcoin[playindex] += coin;
        if (Allcoin[playindex] > 0)
        {
            showXz(playindex, coin);
        } 
        else
        {
            Alldefen[playindex].gameObject.SetActive(false);
        }
    }
    public void showXz(byte playindex, int coinNum)
    {
        Transform fromTran = allSelfCmPos[playindex];
        Transform toTran = allXiazPos[playindex];
        StartCoroutine(showXzLabel(playindex));
    }
    /// <summary>
    /// 显示下注的文本内容
    /// </summary>
    IEnumerator showXzLabel(byte playindex)
    {
        // The label appears 0.5 s after the bet and shows the total at that moment, so bets added
        // during the wait are included.
        yield return new WaitForSeconds(0.5f);
        Alldefen[playindex].gameObject.SetActive(true);
        UILabel cointext = Alldefen[playindex].FindChild("xz").GetComponent<UILabel>();
        cointext.text = Allcoin[playindex] + "";
    }
    /// <summary>
    /// 播放收到金币动画
    /// </summary>
    public void showCheckOutCoinAni(byte playindex, long wincoin)
    {   
        string sign = "-";
        coinLabels[playindex].color = Color.red;
        if (wincoin > 0)
        {
            sign = "+";
            coinLabels[playindex].color = Color.green;
        }
        // Only the magnitude is counted up; the sign comes from the sign text and the colour. A value of 0
        // shows as "-" in red.
        if (wincoin < 0)
        {
            wincoin = -wincoin;
        }
        Playcoin(coinLabels[playindex], 0, wincoin, sign, 1, 1);
    }
    /// <summary>
    /// 控制金币的移动飞行
    /// </summary>
    public void CheckOutMove(byte zjIndex, byte otherIndex, bool isWin, int winNum)
    {
        // A win runs MoveCmAni with six chips from allXiazPos[otherIndex] to allSelfCmPos[zjIndex]
        // over 1 s; otherwise moveToSelf runs.
        if (isWin)
        {
            StartCoroutine(MoveCmAni(6, 0, allXiazPos[otherIndex], allSelfCmPos[zjIndex], 1));
        }
        else
        {
            StartCoroutine(moveToSelf(zjIndex, otherIndex, winNum));
        }
    }
    /// <summary>
    /// 控制金币回到赢家的动画
    /// </summary>
    IEnumerator moveToSelf(byte zjIndex, byte otherIndex, int winNum)
    {
        // With int arguments Random.Range excludes the upper bound, so 3 to 5 chips go from
        // zjIndex's pile to the other seat's bet spot; the start index num*otherIndex varies which
        // chips lead. After 1 s they continue to that seat's own pile in 0.2 s, and 0.2 s later
        // every seat's bet display is cleared.
        int num = Random.Range(3, 6);
        StartCoroutine(MoveCmAni(num, num * otherIndex, allSelfCmPos[zjIndex], allXiazPos[otherIndex], 1));
        yield return new WaitForSeconds(1);
        StartCoroutine(MoveCmAni(num, 0, allXiazPos[otherIndex], allSelfCmPos[otherIndex], 0.2f));
        yield return new WaitForSeconds(0.2f);
        hideAllXiaZhu();
    }
    /// <summary>
    /// 筹码移动
    /// </summary>
    IEnumerator MoveCmAni(int num, int beginIndex, Transform fromTran, Transform toTran, float time)
    {
        // Launches num chips evenly across time. Each frame the due count is Lerp(0, num,
        // progress) plus 0.1, truncated; the 0.1 keeps a value such as 2.9999 from dropping to 2,
        // and each newly due chip is sent. Example: num 6 over 1 s has launched 3 chips by 0.5 s.
        // The last frame reaches progress 1, so all num are sent. Indices wrap at 5, so a sixth
        // chip reuses the first, and children without MoveCm are skipped.
        int curridx = 0;
        int currExp = 0;
        float tm = 0;
        while (tm < time)
        {
            tm = tm + Time.deltaTime;
            float val = Mathf.InverseLerp(0, time, tm);
            currExp = (int)(Mathf.Lerp(0, num, val) + 0.1f);

            if (currExp > curridx)
            {
                for (int i = curridx; i < currExp; i++)
                {
                    curridx = curridx + 1;
                    int indexId = (beginIndex + i) % 5;
                    MoveCm cm = fromTran.GetChild(indexId).GetComponent<MoveCm>();
                    if (null != cm)
                    {
                        cm.show();
                        cm.MoveTo(fromTran.GetChild(indexId), toTran, 0.2f);
                    }

                }
            }
            curridx = currExp;
            yield return 1;
        }
    }
    /// <summary>
    /// 播放倒计时的动画，筹码输赢范围
    /// </summary>
    public void Playcoin(UILabel label, long beginNum, long endNum, string Bstr, float time, byte iswin)
    {
        label.gameObject.SetActive(true);
        StartCoroutine(numberAni(label, beginNum, endNum, Bstr, time, iswin));
    }

    IEnumerator numberAni(UILabel label, long beginNum, long endNum, string Bstr, float time, byte iswin)
    {
        // Counts the label up to endNum over time with the same per-frame stepping. The step runs
        // to endNum + 1, but the text is capped at endNum and always starts at Bstr followed by 0.
        // Example: endNum 200 over 1 s shows about +100 at 0.5 s.
        long playNum = endNum + 1;
        int curridx = 0;
        int currExp = 0;
        float tm = 0;
        label.text = Bstr + "0";
        while (tm < time)
        {
            tm = tm + Time.deltaTime;
            float val = Mathf.InverseLerp(0, time, tm);
            currExp = (int)(Mathf.Lerp(0, playNum, val) + 0.1f);

            if (currExp > curridx)
            {
                for (int i = curridx; i < currExp; i++)
                {
                    curridx = curridx + 1;

                    if (curridx <= endNum)
                    {
                        label.text = Bstr + curridx;
                    }
                }
            }
            curridx = currExp;
            yield return 1;
        }
    }
}
class CMObj
{
    public string cmname = string.Empty;
    public int cmnum;
}
