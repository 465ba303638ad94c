/*
 * Animates chips and gold coins between each seat's avatar, bet spot and gold anchor on a card
 * table, and keeps the per-seat bet, win/lose and chip-count labels in step with those moves.
 * Start fills three object pools, and every flight takes an object from a pool, or clones a new
 * one if the pool is empty, then returns it to the pool when its timer ends. FromFaceToBet and
 * FromBetToFace move betting chips, while QiangZhuangFlyChip settles a round by flying gold
 * between losers, the banker and winners and rolling each chip label toward the value stored by
 * SetFinalChip. Init returns everything to its pools between rounds, and the Reconnect and
 * Playback methods draw the same end state without animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class UIChip : MonoBehaviour {

    /// <summary>
    /// Per-seat anchors read from the scene in Start, all indexed by player index: the avatar, the
    /// bet spot and the gold landing point.
    /// </summary>
    Transform[] tfPlayerPosition = new Transform[Desk.maxPlayerCount];
    Transform[] tfBetPosition = new Transform[Desk.maxPlayerCount];
    Transform[] tfGoldPosition = new Transform[Desk.maxPlayerCount];

    UILabel[] lbWinLose = new UILabel[Desk.maxPlayerCount];
    UILabel[] lbBet = new UILabel[Desk.maxPlayerCount];

    /// <summary>
    /// allBet keeps the last bet amount per seat, and allBetCoin keeps the number of chip objects
    /// that amount splits into, as GetCoinNum computes it.
    /// </summary>
    long[] allBet = new long[Desk.maxPlayerCount];
    byte[] allBetCoin = new byte[Desk.maxPlayerCount];

    /// <summary>
    /// Pools: the ForFly lists hold idle objects, the Flying lists hold objects in the air, and
    /// chipsForPile holds idle chips for the bet piles. Every recycle step moves an object from one
    /// list to another, so each object should be in only one list at a time.
    /// </summary>
    BetterList<GameObject> chipsForFly = new BetterList<GameObject>();
    BetterList<GameObject> chipsFlying = new BetterList<GameObject>();
    BetterList<GameObject> chipsForPile = new BetterList<GameObject>();
    BetterList<UISprite> goldsForFly = new BetterList<UISprite>();
    BetterList<UISprite> goldsFlying = new BetterList<UISprite>();
    /// <summary>
    /// Chips currently stacked on each seat's bet spot. RecycleCoins empties one seat's pile back
    /// into chipsForPile.
    /// </summary>
    BetterList<GameObject>[] objCoinPiles = new BetterList<GameObject>[Desk.maxPlayerCount];

    public GameObject chipForClone;
    public GameObject goldForClone;

    public long chip;

    byte offsetX = 30;
    byte offsetY = 5;
    Color32 redWin = new Color32(124, 0, 0, 204);
    Color32 greenLose = new Color32(8, 119, 6, 204);

    /// <summary>
    /// Timing in seconds. flyTime is overwritten to 0.6 by FlyGoldByLine, and OnArrive and
    /// FlyGoldAnimation read the current value.
    /// </summary>
    float totalTime = 2;
    float flyTime = 0.5f;
    float eachFlyGoldIntervalTime = 0.0375f;
    float eachBubbleIntervalTime = 0.15f;
    float bubbleTime = 0.2f;

    /// <summary>
    /// Derived in Start from the timing fields; rollTime is recomputed on each QiangZhuangFlyChip
    /// call.
    /// </summary>
    byte flyGoldNum;
    byte bubbleGoldNum;
    float rollTime;

    /// <summary>
    /// While true, FlyGoldAnimation keeps launching coins.
    /// </summary>
    bool isBubbling;

    Transform tfCloneParent;//克隆出来的筹码和金币放这里统一管理

    /// <summary>
    /// Singleton set by the first instance that runs Start; other code reaches the component
    /// through it.
    /// </summary>
    public static UIChip Self;

	void Start () {
        // Only the first instance initialises. A second instance leaves every array empty and its
        // pools unfilled.
        if (Self == null)
        {
            Self = this;

            // Number of gold coins that fit in the time left after an outbound and a return
            // flight, at one coin per interval: (2 - 1) / 0.0375 + 1, truncated to a byte.
            flyGoldNum = (byte)((totalTime - flyTime * 2) / eachFlyGoldIntervalTime + 1);
            // Bubble count is the time left after one bubble, divided by the bubble interval,
            // truncated to a byte and then reduced by 2. QiangZhuangFlyChip derives rollTime from
            // it.
            bubbleGoldNum = (byte)((totalTime - bubbleTime) / eachBubbleIntervalTime);
            bubbleGoldNum -= 2;

            // Each of these children must contain one child named Player0, Player1 and so on for
            // every seat, or the Find calls below return null and the loop throws.
            Transform tfSiteBet = transform.Find("BetPosition");
            Transform tfSitePlayer = transform.Find("PlayerPosition");
            Transform tfWinLose = transform.Find("WinLose");
            Transform betPoolGoldPosition = transform.Find("GoldPosition");

            for (int i = 0; i < Desk.maxPlayerCount; i++)
            {
                tfBetPosition[i] = tfSiteBet.Find("Player" + i);
                lbBet[i] = tfBetPosition[i].Find("Bg/Label").GetComponent<UILabel>();
                lbWinLose[i] = tfWinLose.Find("Player" + i).GetComponent<UILabel>();
                tfPlayerPosition[i] = tfSitePlayer.Find("Player" + i);
                tfGoldPosition[i] = betPoolGoldPosition.Find("Player" + i);

                tfBetPosition[i].gameObject.SetActive(false);
                lbWinLose[i].gameObject.SetActive(false);
            }

            // All pooled clones are parented here so that they share one coordinate space.
            tfCloneParent = transform.Find("CloneObj");

            // Pool sizes 10, 20 and 100 are the same floors that CheckCloneNum trims back to.
            for (int i = 0; i < 10; i++)
            {
                GameObject obj = Instantiate(chipForClone);
                obj.transform.parent = tfCloneParent;
                obj.transform.localScale = Vector2.one;

                chipsForFly.Add(obj);
            }

            for (int i = 0; i < 20; i++)
            {
                GameObject obj = Instantiate(chipForClone);
                obj.transform.parent = tfCloneParent;
                obj.transform.localScale = Vector2.one;

                chipsForPile.Add(obj);
            }

            for (int i = 0; i < 100; i++)
            {
                GameObject obj = Instantiate(goldForClone);
                obj.transform.parent = tfCloneParent;
                obj.transform.localScale = Vector2.one;

                goldsForFly.Add(obj.GetComponent<UISprite>());
            }

            // Parking runs one frame later, through the coroutine, and places every pooled object
            // off screen.
            StartCoroutine(InitCloneChipPos());

            // Trims the idle pools every 600 seconds, with the first call made right away.
            InvokeRepeating("CheckCloneNum", 0, 60 * 10);

            // The per-seat pile lists are only created here, so Init and RecycleCoins must not run
            // before Start.
            for (int i = 0; i < objCoinPiles.Length; i++)
            {
                objCoinPiles[i] = new BetterList<GameObject>();
            }
        }
    }

    /// <summary>
    /// Waits one frame, then moves every pooled chip and coin to x = 1001 so the idle clones sit
    /// outside the visible area.
    /// </summary>
    IEnumerator InitCloneChipPos()
    {
        yield return null;

        for (int i = 0; i < chipsForFly.size; i++)
        {
            chipsForFly[i].transform.localPosition = new Vector3(1001, 0);
        }

        for (int i = 0; i < chipsForPile.size; i++)
        {
            chipsForPile[i].transform.localPosition = new Vector3(1001, 0);
        }

        for (int i = 0; i < goldsForFly.size; i++)
        {
            goldsForFly[i].transform.localPosition = new Vector3(1001, 0);
        }
    }

    /// <summary>
    /// Resets the table for a new round: bet spots and win/lose labels are hidden, bets and final
    /// chips are zeroed, and every pile, flying chip and flying coin goes back to its pool.
    /// </summary>
    public void Init()
    {
        for (byte i = 0; i < Desk.maxPlayerCount; i++)
        {
            tfBetPosition[i].gameObject.SetActive(false);
            lbWinLose[i].gameObject.SetActive(false);

            allBet[i] = 0;
            // A zeroed finalChip makes a later NumberRolling roll to 0 unless SetFinalChip is
            // called again first.
            finalChip[i] = 0;

            RecycleCoins(i);
        }

        // Objects still in the air return to the pools now. Their pending recycle coroutines then
        // find them missing from the Flying lists and stop.
        RecycleAllFlyCoins();
        RecycleAllFlyGolds();
    }

    #region ChipsFly
    //下注
    public void FromFaceToBet(byte playerIndex, long chipsToFly)
    {
        print("从脸飞向下注池 playerIndex:" + playerIndex + " chipsToFly:" + chipsToFly);
        // Overwrites, not adds: the seat's bet becomes exactly chipsToFly.
        allBet[playerIndex] = chipsToFly;
        // Splits the amount into a count of chips for each power of ten and writes the total chip
        // count into allBetCoin by ref. That count decides how many chips fly.
        byte[] coinNums = GetCoinNum(chipsToFly,ref allBetCoin[playerIndex]);
        byte blackCoinNum = GetBlackCoinNum(chipsToFly);
        SoundHelper.Self.PlayOneShot("bet", SoundType.deskSound);
        // Chips fly from the avatar to a point 38.6 units left of the bet spot. The label, pile
        // and server message only appear once the last chip has landed.
        StartFlyAnimation(tfPlayerPosition[playerIndex].localPosition, tfBetPosition[playerIndex].localPosition - new Vector3(38.6f, 0), chipsToFly, delegate()
        {
            lbBet[playerIndex].text = Utility.ToDecimal(chipsToFly);
            // The bet background is 77 units wider than its text, so it grows with the number
            // shown.
            lbBet[playerIndex].transform.parent.GetComponent<UISprite>().width = 77 + lbBet[playerIndex].width;
            tfBetPosition[playerIndex].gameObject.SetActive(true);
            CreatCoinPile(playerIndex, chipsToFly);
            // The server message carries the seat id mapped from the player index, not the player
            // index itself.
            byte siteId = Desk.GetSiteIdByPlayerIndex(playerIndex);
            GameMsg.Self.SendMsg_4_18(siteId);
        }, blackCoinNum,coinNums, allBetCoin[playerIndex]);
    }

    public void FromBetToFace(byte playerIndex, byte chipIndex,long chipsToFly, System.Action callback)
    {
        print("从下注池飞向脸playerIndex:" + playerIndex + " chipIndex:" + chipIndex + " chipsToFly:" + chipsToFly);
        // Here the seat's bet spot is cleared and its chips are recycled, then they fly from the
        // pile to the face; on arrival the callback runs and the winner's label shows.
        if (chipIndex != playerIndex)
        {
            // When a seat collects chips from another seat's bet, the losing seat's win/lose label
            // shows at take-off; the collector's label shows on arrival.
            lbWinLose[chipIndex].gameObject.SetActive(true);
        }
        Action onFlyEnd = () =>
        {
            if (callback != null)
            {
                callback();
            }
            lbWinLose[playerIndex].gameObject.SetActive(true);
        };
        // The source bet spot is cleared and its pile recycled before any chip takes off.
        lbBet[chipIndex].text = string.Empty;
        tfBetPosition[chipIndex].gameObject.SetActive(false);
        RecycleCoins(chipIndex);
        // C# evaluates arguments left to right, so GetCoinNum refreshes allBetCoin[chipIndex] by
        // ref before the last argument reads it. The chip count therefore matches chipsToFly, not
        // the old bet.
        StartFlyAnimation(tfBetPosition[chipIndex].localPosition - new Vector3(38.6f, 0), tfPlayerPosition[playerIndex].localPosition, chipsToFly, onFlyEnd, GetBlackCoinNum(chipsToFly), GetCoinNum(chipsToFly, ref allBetCoin[chipIndex]), allBetCoin[chipIndex]);
        if (chipIndex == playerIndex)
        {
            print(allBet[chipIndex]);

        }
    }

    //脸对脸
    void FromFaceToFace(byte fromPlayerIndex, byte toPlayerIndex, long chipsToFly,System.Action callback)
    {
        print("从脸飞向脸 fromPlayerIndex:" + fromPlayerIndex + " toPlayerIndex:" + toPlayerIndex + " chipsToFly:" + chipsToFly);
        // A transfer to the same seat skips the animation and runs the callback at once, so the
        // callback always runs.
        if (fromPlayerIndex == toPlayerIndex)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        print("起飞处先显示输赢 fromPlayerIndex:"+fromPlayerIndex);
        lbWinLose[fromPlayerIndex].gameObject.SetActive(true);
        Action action = () =>
        {
            if (callback != null)
            {
                callback();
            }
            lbWinLose[toPlayerIndex].gameObject.SetActive(true);
        };
        StartCoroutine(FlyGoldByLine(fromPlayerIndex, toPlayerIndex, action));
    }

    //抢庄牛牛
    public void QiangZhuangFlyChip(List<byte> winnersIndex,List<byte> losersIndex,byte bankerIndex, List<CountData> datas,Action callback = null)
    {
        // Settles a banker round: it writes every seat's result label, flies gold from each loser
        // to the banker, then from the banker to each winner, rolls the chip labels, and finally
        // commits the winners' chips.
        print("抢庄牛牛飞筹码 winnersNum:" + winnersIndex.Count + " losersNum:" + losersIndex.Count + " banker:" + bankerIndex );
        //最终筹码有负的就变-
        for (int i = 0; i < datas.Count; i++)
        {
            // A negative result is written through OffsetWinLoseNum. It uses the minus background
            // sprite, while zero counts as a win and gets a plus sign.
            long wincoin = datas[i].wincoin;
            print("i:" + i + " datas[i].playerindex:" + datas[i].playerindex + " lbWinLose.count:" + lbWinLose.Length);
            UISprite bgWin = lbWinLose[datas[i].playerindex].transform.Find("BgWin").GetComponent<UISprite>();
            if (wincoin >= 0)
            {
                lbWinLose[datas[i].playerindex].text = "+" + Utility.ToDecimal(wincoin);
                bgWin.spriteName = "bg_num_+";
            }
            else
            {
                lbWinLose[datas[i].playerindex].text = OffsetWinLoseNum(Utility.ToDecimal(wincoin));
                bgWin.spriteName = "bg_num_-";
            }
        }
        // Runs after the whole animation. Only the winners' player records get finalChip, but
        // every seat in datas shows its label.
        Action onFlyEnd = () =>
        {
            if (callback != null)
            {
                callback();
            }
            UseFinalChip(winnersIndex);
            for (int i = 0; i < datas.Count; i++)
            {
                lbWinLose[datas[i].playerindex].gameObject.SetActive(true);
            }
        };
        // Roll duration is three bubble intervals shorter than the full bubble run.
        rollTime = eachBubbleIntervalTime * (bubbleGoldNum - 3);
        float delayTime = bubbleTime + flyTime;
        // isBankerFly is true only when the banker is the sole loser. Then no loser-to-banker
        // phase runs, and winners are paid at once. isTwoTimes is false when the banker is the
        // only loser or the only winner, so the banker's label rolls for one phase instead of two.
        bool isBankerFly = false;
        bool isTwoTimes = true;
        if (losersIndex.Contains(bankerIndex))//庄家输
        {
            if (losersIndex.Count <= 1)
            {
                isTwoTimes = false;
            }
        }
        else if (winnersIndex.Contains(bankerIndex))//庄家赢
        {
            if (winnersIndex.Count <= 1)
            {
                isTwoTimes = false;
            }
        }
        // Each loser other than the banker rolls its label down to its final chips and sends gold
        // to the banker. Both happen at the same time and start right away.
        for (int i = 0; i < losersIndex.Count; i++)
        {
            if (bankerIndex == losersIndex[i])
            {
                if (losersIndex.Count == 1)
                {
                    isBankerFly = true;
                }


            }
            else
            {
                // The index check guards only the label roll; the gold flight still starts.
                if (losersIndex[i] < Desk.maxPlayerCount)
                {
                    UILabel lbMoney = UIUserInfo.Self.lbChips[losersIndex[i]];
                    // The label text must parse as a float. The value is then truncated to a long
                    // as the roll's starting point.
                    long originMoney = (long)(float.Parse(lbMoney.text));
                    StartCoroutine(NumberRolling(lbMoney, originMoney, finalChip[losersIndex[i]], null, rollTime));
                }
                StartCoroutine(FlyGoldByLine(losersIndex[i], bankerIndex, null));
            }

        }
        // The banker's avatar animation plays now, unless the banker is the sole loser.
        if (!isBankerFly)
        {
            StartCoroutine(UIUserInfo.Self.ShowUserAni(bankerIndex));
        }
        // The banker is skipped here. Each winner runs its own coroutine, which waits out the
        // loser phase unless the banker is the sole loser.
        for (int i = 0; i < winnersIndex.Count; i++)
        {
            if (bankerIndex == winnersIndex[i])
            {
                continue;
            }

            UILabel lbMoney = UIUserInfo.Self.lbChips[winnersIndex[i]];
            long originMoney = (long)(float.Parse(lbMoney.text));
            float _rollTime = rollTime;
            if (winnersIndex[i] == bankerIndex)
            {
                _rollTime *= 2;
            }
            StartCoroutine(flyWinChips(lbMoney, winnersIndex[i], bankerIndex, isBankerFly, delayTime, _rollTime));
        }
        // The banker's label rolls for twice the normal time when gold both arrives and leaves,
        // covering both phases.
        if (bankerIndex < Desk.maxPlayerCount)
        {
            UILabel lbMoney = UIUserInfo.Self.lbChips[bankerIndex];
            long originMoney = (long)(float.Parse(lbMoney.text));
            StartCoroutine(NumberRolling(lbMoney, originMoney, finalChip[bankerIndex], null,isTwoTimes? rollTime*2 : rollTime));
        }
        // If the banker is alone on either side, only one phase runs and the end action fires
        // after totalTime. Otherwise it fires after twice that.
        if (losersIndex.Count == 1 && losersIndex[0] == bankerIndex || winnersIndex.Count == 1 && winnersIndex[0] == bankerIndex)
        {
            MessageLogic.ActionLater(totalTime, onFlyEnd);
        }
        else
        {
            MessageLogic.ActionLater(totalTime * 2, onFlyEnd);
        }
    }

    /// <summary>
    /// Pays one winner: after the loser phase (skipped when isOnlyBankerLose), it plays the sound,
    /// flies gold from the banker, animates the avatar and rolls the label after delayTime.
    /// </summary>
    IEnumerator flyWinChips(UILabel lb,byte winnerIndex,byte bankerIndex,bool isOnlyBankerLose,float delayTime,float rollTime)
    {
        if (!isOnlyBankerLose)
        {
            yield return new WaitForSeconds(totalTime);
            SoundHelper.Self.PlaySound("flyGold", SoundType.deskSound);
        }
        // The start value is read only after the wait, so it is whatever the label shows at that
        // moment.
        long originMoney = (long)(float.Parse(lb.text));
        StartCoroutine(FlyGoldByLine(bankerIndex, winnerIndex, null));
        StartCoroutine(UIUserInfo.Self.ShowUserAni(winnerIndex));
        StartCoroutine(NumberRolling(lb, originMoney, finalChip[winnerIndex], null, rollTime, delayTime));
    }

    //筹码飞行
    public void StartFlyAnimation(Vector2 from, Vector2 to, long chipsToFly, Action callback, byte blackCoinNum, byte[] coinNumArray,byte allCoinNum = 1, int fromWhere = -1)
    {
        // chipsToFly and fromWhere are not passed on. The chip count and face values come from
        // blackCoinNum, coinNumArray and allCoinNum.
        StartCoroutine(FlyChipsAnimation(from, to, callback,blackCoinNum, coinNumArray, allCoinNum));
    }

    /// <summary>
    /// Launches allCoinNum chips one after another, each tweened from "from" to "to" over 0.8 s.
    /// The callback runs 0.8 s after the last launch, when the last chip has landed.
    /// </summary>
    IEnumerator FlyChipsAnimation(Vector2 from, Vector2 to, Action callback,byte blackCoinNum,byte[] coinNumArray,byte allCoinNum = 1)
    {
        // Zero is raised to 1, so at least one chip always flies.
        if (allCoinNum < 1)
        {
            allCoinNum = 1;
        }
        float dur = 0.8f;
        float delay = 0.02f;

        // Above 30 chips the gap halves to 0.01 s. With 40 chips, for example, the launches then
        // span about 0.39 s instead of 0.78 s.
        if (allCoinNum > 30)
        {
            delay = 0.01f;
        }
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < allCoinNum; i++)
        {
            if (i != 0)
            {
                yield return new WaitForSeconds(delay);
            }
            GameObject obj;
            // Takes an idle chip, or clones a new one when the pool is empty. Either way it is
            // tracked in chipsFlying until it is recycled.
            if (chipsForFly.size > 0)
            {
                obj = chipsForFly.Pop();
            }
            else
            {
                obj = Instantiate(chipForClone);
            }
            chipsFlying.Add(obj);
            UISprite sp = obj.GetComponent<UISprite>();
            UILabel lb = Utility.FindChild(obj, "Label").GetComponent<UILabel>();
            if (i < blackCoinNum)
            {
                sp.spriteName = "icon_gold";
            }
            else
            {
                sp.spriteName = "icon_gold";
            }
            // Later chips draw above earlier ones, and each label sits one depth above its chip:
            // chip 0 uses 10/11, chip 1 uses 12/13.
            sp.depth = 10 + 2 * i;
            lb.depth = sp.depth + 1;
            // The i-th chip shows the face value of the power-of-ten group it falls in.
            int num = GetNumOnCoin(i, coinNumArray);
            lb.text = Utility.ToDecimal(num);
            obj.transform.parent = tfCloneParent;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            // The position and tween are set one frame after the chip is activated. Recycling is
            // scheduled for the same duration as the tween.
            yield return null;
            obj.transform.localPosition = from;
            iTween.moveTo(obj, dur, 0, to);
            RecycleFlyCoins(obj, dur);
        }
        yield return new WaitForSeconds(dur);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Counts the index down through the non-empty groups in coinNumArray and returns 10^k for the
    /// group k that contains it. With counts [4,3,0,...], indices 0 to 3 give 1 and indices 4 to 6
    /// give 10. An index past every group gives 1.
    /// </summary>
    int GetNumOnCoin(int index, byte[] coinNumArray)
    {
        for (int i = 0; i < coinNumArray.Length; i++)
        {
            if (coinNumArray[i] == 0)
            {
                continue;
            }
            if (index >= coinNumArray[i])
            {
                index -= coinNumArray[i];
            }
            else
            {
                return (int)Mathf.Pow(10, i);
            }
        }
        return 1;
    }

    //飞行动画结束后回收筹码对象 飞行动画完成前调用此方法
    void RecycleFlyCoins(GameObject obj,float time)
    {
        // Must be called when the flight starts; the chip is recycled after "time" seconds.
        StartCoroutine(IeRecycleFlyCoins(obj, time));
    }
    /// <summary>
    /// After the wait, the chip is parked at x = 1000, its label cleared, and it is moved from
    /// chipsFlying to chipsForFly.
    /// </summary>
    IEnumerator IeRecycleFlyCoins(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // Init may have recycled the chip already; it goes back to the idle pool only once.
        if (!chipsFlying.Contains(obj))
        {
            yield break;
        }
        obj.transform.localPosition = new Vector3(1000, 0, 0);
        Utility.FindChild(obj, "Label").GetComponent<UILabel>().text = string.Empty;
        obj.SetActive(false);
        chipsForFly.Add(obj);
        chipsFlying.Remove(obj);
    }

    /// <summary>
    /// Puts every chip still in flight back into the idle pool at once. Null entries, such as
    /// destroyed objects, are skipped, and the flying list is emptied afterwards.
    /// </summary>
    void RecycleAllFlyCoins()
    {
        int n = chipsFlying.size;
        for (int i = 0; i < n; i++)
        {
            GameObject obj = chipsFlying[i];
            if (obj == null)
            {
                continue;
            }

            obj.transform.localPosition = new Vector3(1000, 0, 0);
            Utility.FindChild(obj, "Label").GetComponent<UILabel>().text = string.Empty;
            obj.SetActive(false);
            chipsForFly.Add(obj);
        }
        chipsFlying.Clear();
    }

    /// <summary>
    /// Same as RecycleAllFlyCoins, but for gold sprites. goldsFlying already holds UISprite
    /// components, so GetComponent returns the sprite on the same object.
    /// </summary>
    void RecycleAllFlyGolds()
    {
        int n = goldsFlying.size;
        for (int i = 0; i < n; i++)
        {
            UISprite sp = goldsFlying[i].GetComponent<UISprite>();
            if (sp == null)
            {
                continue;
            }
            sp.transform.localPosition = new Vector3(1000, 0, 0);
            sp.gameObject.SetActive(false);
            goldsForFly.Add(sp);
        }
        goldsFlying.Clear();
    }

    /// <summary>
    /// After the delay, steps the label from "from" toward "to" every 0.05 s for "time" seconds,
    /// then sets it exactly to "to" and runs the callback. Equal values finish at once.
    /// </summary>
    IEnumerator NumberRolling(UILabel label,long from,long to,Action callback,float time = 0.32f,float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        // The object three levels above the label is used only for its name in the log.
        GameObject obj = label.transform.parent.parent.parent.gameObject;
        print("数字滚动 "+obj.name + " from:" + from + " to:" + to);
        if (from == to)
        {
            if (callback != null)
            {
                callback();
            }
            yield break;
        }
        long delta = to - from;
        float tickTime = 0.05f;
        // The step size is the difference divided by the number of ticks, with integer truncation.
        // Rolling from 1000 to 2000 over 0.32 s gives 6.4 ticks and a step of 156. The final
        // assignment then corrects any rounding.
        long _delta = (long)(delta / (time / tickTime));
        float _time = 0;
        while (_time < time)
        {
            yield return new WaitForSeconds(tickTime);
            label.text = Utility.ToDecimal(from += _delta);
            _time += tickTime;
        }
        label.text = Utility.ToDecimal(to);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Target chip count for each seat after settlement, filled by SetFinalChip. NumberRolling
    /// rolls toward it and UseFinalChip commits it.
    /// </summary>
    long[] finalChip = new long[Desk.maxPlayerCount];

    public void SetFinalChip(byte playerIndex, long chip)
    {
        finalChip[playerIndex] = chip;
    }

    /// <summary>
    /// Clears each pile chip's label, parks it at x = 1000, deactivates it and returns it to
    /// chipsForPile, then empties the seat's pile list.
    /// </summary>
    void RecycleCoins(byte playerIndex)
    {
        for (int i = 0; i < objCoinPiles[playerIndex].size; i++)
        {
            Utility.FindChild(objCoinPiles[playerIndex][i], "Label").GetComponent<UILabel>().text = string.Empty;
            objCoinPiles[playerIndex][i].transform.localPosition = new Vector2(1000f,0);
            objCoinPiles[playerIndex][i].SetActive(false);
            chipsForPile.Add(objCoinPiles[playerIndex][i]);

        }
        objCoinPiles[playerIndex].Clear();
    }

    /// <summary>
    /// Splits |chip| into decimal digits: slots 0 to 4 count chips of 1, 10, 100, 1000 and 10000.
    /// Slot 5 takes everything from 100000 up. For 1234 the result is [4,3,2,1,0,0], and total
    /// becomes 10.
    /// </summary>
    byte[] GetCoinNum(long chip, ref byte total)
    {
        if (chip < 0)
        {
            chip = -chip;
        }
        byte chipTotal = 0;
        byte[] coinNum = new byte[6];

        for (int i = 0; i < 6; i++)
        {
            byte num = 0;
            if (i == 5)
            {
                // The top slot is not taken modulo, so it holds chip / 100000 cast to a byte.
                num = (byte)(chip / (1f * Mathf.Pow(10, i)));
            }
            else
            {
                num = (byte)((chip % (10f * Mathf.Pow(10, i))) / (1f * Mathf.Pow(10, i)));
            }
            coinNum[i] = num;
            chipTotal += num;
        }

        total = chipTotal;
        return coinNum;
    }

    /// <summary>
    /// Adds up the digits of |chip| at the ones, hundreds and ten-thousands places, with the loop
    /// taking i = -2, 0 and 2. For 1234 that is 4 + 2 + 0 = 6.
    /// </summary>
    byte GetBlackCoinNum(long chip)
    {
        if (chip < 0)
        {
            chip = -chip;
        }
        byte num = 0;
        for (int i = -2; i < 4; i += 2)
        {
            if (i == 3)
            {
                num += (byte)(chip / (100f * Mathf.Pow(10, i)));
            }
            else
            {
                num += (byte)((chip % (1000f * Mathf.Pow(10, i))) / (100f * Mathf.Pow(10, i)));
            }
        }
        return num;
    }

    //更新玩家的筹码
    public void UseFinalChip(List<byte> playerIndexs)
    {
        // Only seats with a player record are updated. Their coin value becomes the stored
        // finalChip, and others are skipped.
        for (int i = 0; i < playerIndexs.Count; i++)
        {
            Player player = Desk.GetPlayerByPlayerIndex(playerIndexs[i]);
            if (player != null)
            {
                player.m_Coin0 = finalChip[playerIndexs[i]];
            }

        }
    }

    /// <summary>
    /// Flies 16 gold coins in straight lines from one seat's gold anchor to another, launched one
    /// frame apart, and runs the callback flyTime * 2 after the last launch.
    /// </summary>
    IEnumerator FlyGoldByLine(byte fromIndex, byte toIndex, Action callback, float delay = 0)
    {
        // Setting the shared flyTime here also changes the timing that FlyGoldAnimation and
        // OnArrive use afterwards.
        flyTime = 0.6f;
        for (int i = 0; i < 16; i++)
        {
            UISprite sp;
            if (goldsForFly.size > 0)
            {
                sp = goldsForFly.Pop();
            }
            else
            {
                sp = Instantiate(goldForClone).GetComponent<UISprite>();
            }
            sp.gameObject.SetActive(true);
            goldsFlying.Add(sp);
            // Earlier coins draw on top: depth 70 down to 55.
            sp.depth = 70 - i;
            sp.transform.parent = transform.Find("PlayerPosition");
            sp.transform.localPosition = tfGoldPosition[fromIndex].localPosition;
            sp.transform.localScale = Vector2.one;

            // With integer bounds, Random.Range returns -15 to 14. The same offset is added to
            // both ends, so each coin travels parallel to the straight line between the two
            // anchors.
            int randomOffset = 15;
            float randomX = UnityEngine.Random.Range(-randomOffset, randomOffset);
            float randomY = UnityEngine.Random.Range(-randomOffset, randomOffset);
            Vector2 vFrom = tfGoldPosition[fromIndex].localPosition + new Vector3(randomX, randomY);
            Vector2 vTo = tfGoldPosition[toIndex].localPosition + new Vector3(randomX, randomY);
            StartCoroutine(LineMove(sp.gameObject, vFrom, vTo, flyTime));
            // Yielding a plain value makes Unity resume the coroutine on the next frame.
            yield return 2;
        }
        yield return new WaitForSeconds(flyTime * 2);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Launches coins one interval apart for as long as isBubbling stays true. Each coin arcs to
    /// the target, sinks and fades. The callback runs flyTime * 2 after the loop ends.
    /// </summary>
    IEnumerator FlyGoldAnimation(byte fromIndex, byte toIndex, Action callback, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        int n = 0;
        while (isBubbling)
        {
            UISprite sp;
            if (goldsForFly.size > 0)
            {
                sp = goldsForFly.Pop();
            }
            else
            {
                sp = Instantiate(goldForClone).GetComponent<UISprite>();
            }
            sp.gameObject.SetActive(true);
            goldsFlying.Add(sp);
            sp.depth = 70 - n++;
            sp.transform.parent = transform.Find("PlayerPosition");
            sp.transform.localPosition = tfGoldPosition[fromIndex].localPosition;
            sp.transform.localScale = Vector2.one;
            //贝塞尔曲线控制点的位置
            Vector2 vCenter = new Vector2(0, -1500);
            // The default pivot sits far below the table. Moves between seats 1 and 2 pivot on the
            // right and moves between seats 3 and 4 on the left, so those arcs bend sideways
            // instead.
            if (fromIndex == 1 || fromIndex == 2)
            {
                if (toIndex == 1 || toIndex == 2)
                {
                    vCenter = new Vector2(540, 0);
                }
            }
            if (fromIndex == 3 || fromIndex == 4)
            {
                if (toIndex == 3 || toIndex == 4)
                {
                    vCenter = new Vector2(-620, 0);
                }
            }
            int randomOffset = 15;
            float randomX = UnityEngine.Random.Range(-randomOffset, randomOffset);
            float randomY = UnityEngine.Random.Range(-randomOffset, randomOffset);
            Vector2 vFrom = tfGoldPosition[fromIndex].localPosition + new Vector3(randomX, randomY);
            Vector2 vTo = tfGoldPosition[toIndex].localPosition + new Vector3(randomX, randomY);
            // Movement and the landing effect run at the same time. OnArrive waits flyTime, which
            // is the flight length, before it starts.
            StartCoroutine(SlerpMove(sp.gameObject, vFrom, vTo, vCenter, flyTime));
            StartCoroutine(OnArrive(sp));
            yield return new WaitForSeconds(eachFlyGoldIntervalTime);
        }
        yield return new WaitForSeconds(flyTime * 2);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Interpolates the two points relative to the pivot. That produces an arc around the pivot
    /// instead of a straight line. Vector3.Slerp clamps t, so the last frame ends exactly on the
    /// target.
    /// </summary>
    IEnumerator SlerpMove(GameObject sp, Vector2 from, Vector2 to, Vector2 center, float _flyTime)
    {
        float tm = 0;
        while (tm < _flyTime)
        {
            tm += Time.deltaTime;
            sp.transform.localPosition = Vector3.Slerp(from - center, to - center, tm / _flyTime) + (Vector3)center;
            yield return null;
        }
    }

    /// <summary>
    /// Places the coin, tweens it straight to the target, and after the flight returns it to
    /// goldsForFly if it is still tracked as flying.
    /// </summary>
    IEnumerator LineMove(GameObject sp, Vector2 from, Vector2 to, float _flyTime)
    {
        sp.transform.localPosition = from;
        iTween.moveTo(sp, _flyTime, 0, to);
        yield return new WaitForSeconds(_flyTime);
        // Init may have recycled the coin already; it goes back to the idle pool only once.
        if (!goldsFlying.Contains(sp.GetComponent<UISprite>()))
        {
            yield break;
        }
        goldsForFly.Add(sp.GetComponent<UISprite>());
        goldsFlying.Remove(sp.GetComponent<UISprite>());
        sp.gameObject.SetActive(false);
    }

    /// <summary>
    /// On arrival, the coin drops 80 units and shrinks to half size over flyTime. It fades over the
    /// last 30% of that time, and OnFinish recycles it. The gold prefab must carry TweenPosition,
    /// TweenScale and TweenAlpha.
    /// </summary>
    IEnumerator OnArrive(UISprite sp)
    {
        yield return new WaitForSeconds(flyTime);

        TweenPosition tp = sp.GetComponent<TweenPosition>();
        tp.from = sp.transform.localPosition;
        tp.to = sp.transform.localPosition - new Vector3(0, 80f, 0);
        tp.duration = flyTime;
        tp.ResetToBeginning();
        tp.PlayForward();

        TweenScale ts = sp.GetComponent<TweenScale>();
        ts.from = Vector2.one;
        ts.to = new Vector2(0.5f, 0.5f);
        ts.duration = flyTime;
        ts.PlayForward();
        StartCoroutine(OnFinish(sp, flyTime));

        // The fade starts at 70% of flyTime and lasts the remaining 30%, by playing the alpha
        // tween in reverse.
        yield return new WaitForSeconds(flyTime * 0.7f);
        TweenAlpha ta = sp.GetComponent<TweenAlpha>();
        ta.duration = flyTime * 0.3f;
        ta.ResetToBeginning();
        ta.PlayReverse();


    }
    /// <summary>
    /// Resets the scale and alpha tweens so a reused coin starts at full size and opacity, then
    /// moves it from the flying list back to the idle pool.
    /// </summary>
    IEnumerator OnFinish(UISprite sp, float time)
    {
        yield return new WaitForSeconds(time);
        sp.GetComponent<TweenScale>().ResetToBeginning();
        sp.GetComponent<TweenAlpha>().ResetToBeginning();
        goldsForFly.Add(sp);
        goldsFlying.Remove(sp);
        sp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts a straight-line gold flight and returns on the next frame without waiting for it to
    /// finish.
    /// </summary>
    IEnumerator GoldBubble(byte fromIndex, byte toIndex, Action callback = null)
    {
        StartCoroutine(FlyGoldByLine(fromIndex, toIndex, callback));
        yield return 1;
    }
    #endregion

    /// <summary>
    /// Keeps a leading "-" in place of the first character and shifts every later character up by
    /// 17 code points. The digits '0' to '9' therefore become 'A' to 'J', so "-120" turns into
    /// "-BCA".
    /// </summary>
    public string OffsetWinLoseNum(string num)
    {
        char[] cs = num.ToCharArray();
        string s = "-";
        for (int i = 1; i < cs.Length; i++)
        {
            cs[i] = Convert.ToChar(Convert.ToByte(cs[i]) + 17);
            s += cs[i];
        }
        return s;
    }

    /// <summary>
    /// Trims each idle pool back to its starting size (100 gold, 10 flying chips, 20 pile chips) by
    /// destroying the excess. Pools at or below that size are left alone.
    /// </summary>
    void CheckCloneNum()
    {
        int countGolds = goldsForFly.size;
        int countChips = chipsForFly.size;
        int countPileChip = chipsForPile.size;
        for (int i = 0; i < (countGolds - 100); i++)
        {
            UISprite sp = goldsForFly.Pop();
            Destroy(sp.gameObject);
        }

        for (int i = 0; i < (countChips - 10); i++)
        {
            GameObject obj = chipsForFly.Pop();
            Destroy(obj);
        }

        for (int i = 0; i < (countPileChip - 20); i++)
        {
            GameObject obj = chipsForPile.Pop();
            Destroy(obj);
        }
    }

    /// <summary>
    /// Draws a seat's bet label and chip pile straight away, with no flight and no server message.
    /// </summary>
    public void ReconnectShowBet(byte playerIndex, long bet)
    {
        lbBet[playerIndex].text = Utility.ToDecimal(bet);
        lbBet[playerIndex].transform.parent.GetComponent<UISprite>().width = 77 + lbBet[playerIndex].width;
        tfBetPosition[playerIndex].gameObject.SetActive(true);
        CreatCoinPile(playerIndex, bet);
    }

    /// <summary>
    /// A zero result draws nothing, not even the bet. A non-zero result sets the label and its
    /// background. A non-zero bet also restores the bet spot and its pile.
    /// </summary>
    public void ReconnectShowRealWin(byte playerIndex,long realWin,long bet = 0)
    {
        if (realWin == 0)
        {
            return;
        }
        print("重连用显示输赢 playerIndex:"+playerIndex+" realwin:"+realWin+" bet:"+bet);
        lbWinLose[playerIndex].text = realWin > 0 ? "+" + Utility.ToDecimal(realWin) : OffsetWinLoseNum(Utility.ToDecimal(realWin));
        UISprite bgWin = lbWinLose[playerIndex].transform.Find("BgWin").GetComponent<UISprite>();
        // These background sprite names differ from those QiangZhuangFlyChip uses for the same
        // labels.
        bgWin.spriteName = realWin >= 0 ? "bg_uhead_red" : "bg_uhead_green";
        lbWinLose[playerIndex].gameObject.SetActive(true);
        if (bet == 0)
        {
            return;
        }
        lbBet[playerIndex].text = Utility.ToDecimal(bet);
        lbBet[playerIndex].transform.parent.GetComponent<UISprite>().width = 77 + lbBet[playerIndex].width;
        tfBetPosition[playerIndex].gameObject.SetActive(true);
        CreatCoinPile(playerIndex, bet);
    }

    /// <summary>
    /// Applies ReconnectShowRealWin to each playback entry in list order, so a later entry for the
    /// same seat overwrites an earlier one.
    /// </summary>
    public void PlaybackShowWinLose(List<PlaybackChipInfo> lsInfo)
    {
        print("回放用设置输赢");
        for (int i = 0; i < lsInfo.Count; i++)
        {
            ReconnectShowRealWin(lsInfo[i].playerIndex, lsInfo[i].winlose,lsInfo[i].bet);
        }
    }

    void OnGUI()
    {
    }
}
