/*
 * Runs the per-seat player panels of a game table UI: head image, nickname, coin label, banker
 * marker, bid and rate tips, and the animations for choosing a banker, throwing room items and
 * showing expressions. Only the first instance does anything in Start. It finds every seat's child
 * widgets by name, stores them in parallel arrays indexed by seat, hides them, and publishes
 * itself through Self so other classes can call it. Banker selection starts in SetIsGetBanker,
 * which records each seat's bid, and moves to ShowBanker, which picks candidates, orders them with
 * SortGetter, and either runs RandomBankerAnimation or marks the banker directly. The animation
 * then calls back into ShowBankerOk or moveBankerIcon. Seat data comes from Desk, Room and
 * GameModel. A seat index above 100 passed to the show and flash methods stands for the local
 * player drawn at seat 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class UIUserInfo : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Start and never cleared here; a later instance leaves it
    /// unchanged and finds none of its own widgets.
    /// </summary>
    public static UIUserInfo Self;

    /// <summary>
    /// Public, but Start overwrites it with the WinEffect found under each seat's PlayerInfo, so
    /// values assigned in the inspector do not survive; ShowUserAni reads it.
    /// </summary>
    public WinEffect[] winEffect = new WinEffect[Desk.maxPlayerCount];

    /// <summary>
    /// Each seat's root panel, found as child "Player" + seat index; every per-seat array uses this
    /// same seat indexing.
    /// </summary>
    Transform[] tfPlayer = new Transform[Desk.maxPlayerCount];
    /// <summary>
    /// Prefabs for room items, indexed by itemIndex in IeUseRoomItem; each needs a UISprite and a
    /// UISpriteAnimation component.
    /// </summary>
    public GameObject[] objRoomItems = new GameObject[6];
    /// <summary>
    /// Expression prefabs; ShowExpression takes a 1-based number, so number n uses element n - 1.
    /// </summary>
    public GameObject[] objExpressionItems = new GameObject[6];


    /// <summary>
    /// Every seat's Seat button is found and gets the click handler, but HideSeat, ShowSeat,
    /// SetBtnSeatPosition and OnClickSeat act only on element 0.
    /// </summary>
    GameObject[] btnEmptySeat = new GameObject[Desk.maxPlayerCount];
    UILabel[] lbName = new UILabel[Desk.maxPlayerCount];
    [HideInInspector]
    public UILabel[] lbChips = new UILabel[Desk.maxPlayerCount];
    UITexture[] txtHeadImage = new UITexture[Desk.maxPlayerCount];
    GameObject[] objBanker = new GameObject[Desk.maxPlayerCount];
    GameObject[] objPlayerInfo = new GameObject[Desk.maxPlayerCount];

    [HideInInspector]
    public GameObject[] objPrepareTip = new GameObject[Desk.maxPlayerCount];
    [HideInInspector]
    public UISprite[] spPrepareTip = new UISprite[Desk.maxPlayerCount];
    [HideInInspector]
    public UISprite[] spFinish = new UISprite[Desk.maxPlayerCount];
    [HideInInspector]
    public GameObject[] objGetBankerTip = new GameObject[Desk.maxPlayerCount];
    [HideInInspector]
    public UISprite[] spGetBankerTip = new UISprite[Desk.maxPlayerCount];
    [HideInInspector]
    public UISprite[] spBankerRate = new UISprite[Desk.maxPlayerCount];
    [HideInInspector]
    public UISprite[] spRedNamePlayer = new UISprite[Desk.maxPlayerCount];
    UISprite[] spHighLight = new UISprite[Desk.maxPlayerCount];       //高亮显示
    UISprite[] spBeingBanker = new UISprite[Desk.maxPlayerCount];   //正在坐庄 背光显示
    UIToggle[] togRandomBankerLight = new UIToggle[Desk.maxPlayerCount];  //true false转换显示灯
    UISprite[] randomBankMaDeng = new UISprite[Desk.maxPlayerCount];   //坐马灯
    UISprite[] randomBankKuoSan1 = new UISprite[Desk.maxPlayerCount];   //扩散
    UISprite[] randomBankKuoSan2 = new UISprite[Desk.maxPlayerCount];   //扩散
    GameObject[] objWinEffect = new GameObject[Desk.maxPlayerCount];

    GameObject BankerEffect;
    GameObject BankerEffectIcon;
    GameObject BankerEffectTip;
    UILabel BankerEffectLabel;
    Vector3 BankerEffectIconInitPos;

    /// <summary>
    /// Per-seat bid from SetIsGetBanker. ShowBanker type 2 treats any value above 0 as a bid and
    /// then resets all values to 0; type 5 keeps only the seats with the highest value.
    /// </summary>
    int[] isGetBanker = new int[Desk.maxPlayerCount];

    /// <summary>
    /// Expression objects still on screen, tracked so Clear can destroy them before their timers
    /// end.
    /// </summary>
    List<GameObject> lsShowingExpression = new List<GameObject>();

    /// <summary>
    /// Fixed local positions of the banker icon per seat index, filled in Start; moveBankerIcon
    /// uses them for the start and end of its flight.
    /// </summary>
    Vector3[] BankerIconPos;

    /// <summary>
    /// A seat whose chatLevel is below 0 gets this red name colour; all other seats use
    /// cNormalName.
    /// </summary>
    Color32 cRedName = new Color32(255, 0, 0, 255);
    Color32 cNormalName = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Seconds an expression stays on the head image before ShowExpression destroys it.
    /// </summary>
    float fExpressionAndQuickChatStayTime = 2f;

    void Start()
    {
        if (Self == null)
        {
            Self = this;
            for (int i = 0; i < Desk.maxPlayerCount; i++)
            {
                // FindChild returns null for a missing child, so the scene must contain Player and
                // Seat children for every index up to Desk.maxPlayerCount - 1; otherwise the next
                // lookup throws.
                tfPlayer[i] = transform.FindChild("Player" + i);
                btnEmptySeat[i] = transform.FindChild("Seat" + i).gameObject;
                objPlayerInfo[i] = tfPlayer[i].Find("PlayerInfo").gameObject;
                winEffect[i] = Utility.FindChild(objPlayerInfo[i], "WinEffect").GetComponent<WinEffect>();
                txtHeadImage[i] = Utility.FindChild(objPlayerInfo[i], "HeadBg/HeadImage").GetComponent<UITexture>();
                spRedNamePlayer[i] = Utility.FindChild(objPlayerInfo[i], "HeadBg/RedNamePlayer").GetComponent<UISprite>();
                spRedNamePlayer[i].gameObject.SetActive(false);
                lbName[i] = Utility.FindChild(objPlayerInfo[i], "Name").GetComponent<UILabel>();
                lbChips[i] = Utility.FindChild(objPlayerInfo[i], "CoinIcon/Label").GetComponent<UILabel>();
                objBanker[i] = Utility.FindChild(objPlayerInfo[i], "BankerBg").gameObject;
                objBanker[i].SetActive(false);
                objPrepareTip[i] = Utility.FindChild(objPlayerInfo[i], "BgPrepare").gameObject;
                spPrepareTip[i] = Utility.FindChild(objPlayerInfo[i], "BgPrepare").GetComponent<UISprite>();
                objPrepareTip[i].SetActive(false);
                spFinish[i] = Utility.FindChild(objPlayerInfo[i], "BgFinish").GetComponent<UISprite>();
                spFinish[i].gameObject.SetActive(false);
                // The get-banker tip and the banker rate sprite sit under the seat root, not under
                // PlayerInfo.
                objGetBankerTip[i] = tfPlayer[i].FindChild("BgGetBanker").gameObject;
                objGetBankerTip[i].SetActive(false);
                spGetBankerTip[i] = objGetBankerTip[i].GetComponent<UISprite>();
                spBankerRate[i] = tfPlayer[i].FindChild("BankerRate").GetComponent<UISprite>();
                spBankerRate[i].gameObject.SetActive(false);
                // The GetBankerLight toggle holds the random-banker running light, its two
                // spreading rings, the highlight and the being-banker backlight; all of them start
                // hidden.
                togRandomBankerLight[i] = Utility.FindChild(objPlayerInfo[i], "GetBankerLight").GetComponent<UIToggle>();
                randomBankMaDeng[i] = togRandomBankerLight[i].transform.FindChild("zoumadeng").GetComponent<UISprite>();
                randomBankKuoSan1[i] = togRandomBankerLight[i].transform.FindChild("kuosan1").GetComponent<UISprite>();
                randomBankKuoSan2[i] = togRandomBankerLight[i].transform.FindChild("kuosan2").GetComponent<UISprite>();
                spBeingBanker[i] = togRandomBankerLight[i].transform.FindChild("BeingBanker").GetComponent<UISprite>();
                spHighLight[i] = togRandomBankerLight[i].transform.FindChild("HighLight").GetComponent<UISprite>();
                togRandomBankerLight[i].gameObject.SetActive(false);

                randomBankMaDeng[i].gameObject.SetActive(false);
                randomBankKuoSan1[i].gameObject.SetActive(false);
                randomBankKuoSan2[i].gameObject.SetActive(false);
                spBeingBanker[i].gameObject.SetActive(false);

                objWinEffect[i] = Utility.FindChild(objPlayerInfo[i], "WinEffect").gameObject;
                objWinEffect[i].SetActive(false);
                // The labels stay disabled until ShowUserInfo, FlashChip, FlashNick or
                // ReconnectShowPlayer fills them.
                lbName[i].enabled = false;
                lbChips[i].enabled = false;
                HidePlayer(i);
                // HideSeat ignores its argument, so each pass hides seat button 0 again and asks
                // UIStart to reposition its start button.
                HideSeat((byte)i);
                // Clicks on a player panel and on a seat button go to OnClick and OnClickSeat,
                // which match the sender against these arrays.
                UIEventListener.Get(objPlayerInfo[i].gameObject).onClick = OnClick;



                UIEventListener.Get(btnEmptySeat[i]).onClick = OnClickSeat;

            }


            BankerEffect = transform.FindChild("BankerEffect").gameObject;
            BankerEffectIcon = Utility.FindChild(BankerEffect, "BankerIcon").gameObject;
            BankerEffectTip = Utility.FindChild(BankerEffect, "BankerTip").gameObject;
            BankerEffectLabel = BankerEffectTip.GetComponentInChildren<UILabel>();
            // Stored so moveBankerIcon can start from, or pass through, the icon's position in the
            // scene.
            BankerEffectIconInitPos = BankerEffectIcon.transform.localPosition;
            BankerIconPos = new Vector3[]{
                new Vector3(-362, -126),
                new Vector3(110, 414),
                new Vector3(-250, 340),
                new Vector3(460, 340),
                new Vector3(-500, 140),
                new Vector3(600, 140),
            };

            // Hidden until moveBankerIcon plays.
            BankerEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the seat whose PlayerInfo was clicked. Seat 0 opens the full own-player panel unless
    /// GameRun.Self.isLook is set. Any other seat, or seat 0 when isLook is set, opens ShowGameInfo
    /// for that seat index.
    /// </summary>
    void OnClick(GameObject go)
    {
        print(go.transform.parent.name);

        for (byte i = 0; i < objPlayerInfo.Length; i++)
        {
            if (go == objPlayerInfo[i].gameObject)
            {
                if (i == 0 && !GameRun.Self.isLook)
                {
                    UIPlayerInfo.Self.Show();
                }
                else
                {
                    UIPlayerInfo.Self.ShowGameInfo(i);
                }
            }
        }
    }

    /// <summary>
    /// Only seat button 0 sends a request (SendMsg_2_107); clicks on the other seat buttons do
    /// nothing.
    /// </summary>
    void OnClickSeat(GameObject go)
    {
       
            if (go == btnEmptySeat[0])
            {
                MessageLogic.SendMsg_2_107();
            }
    }

    /// <summary>
    /// Resets the table view: hides all seat panels, destroys the expressions on screen, and hides
    /// banker markers and lights. Labels and the other tips are not touched here.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            HidePlayer(i);
        }
        for (int i = 0; i < lsShowingExpression.Count; i++)
        {
            Destroy(lsShowingExpression[i]);
        }
        lsShowingExpression.Clear();
        HideBanker();
    }

    /// <summary>
    /// 隐藏玩家头像头像面板
    /// </summary>
    /// <param name="playerIndex"></param>
    public void HidePlayer(int playerIndex)
    {

        // An index outside 0 to tfPlayer.Length - 1 is ignored rather than throwing; ShowPlayer
        // applies the same check.
        if (playerIndex < 0 || playerIndex > tfPlayer.Length - 1) return;
        tfPlayer[playerIndex].gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示玩家头像面板
    /// </summary>
    /// <param name="playerIndex"></param>
    public void ShowPlayer(int playerIndex)
    {
        if (playerIndex < 0 || playerIndex > tfPlayer.Length - 1)
        {
            return;
        }
        tfPlayer[playerIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides every seat's banker marker, random-banker light group and being-banker backlight; the
    /// banker rate sprites keep their current state.
    /// </summary>
    public void HideBanker()
    {
        for (int i = 0; i < objBanker.Length; i++)
        {
            objBanker[i].SetActive(false);
        }
        for (int i = 0; i < togRandomBankerLight.Length; i++)
        {
            togRandomBankerLight[i].gameObject.SetActive(false);
            spBeingBanker[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示玩家信息
    /// </summary>
    /// <param name="playerIndex"></param>
    public IEnumerator ShowUserInfo(byte playerIndex)
    {
        print("UIUserInfo::ShowUserInfo:" + Desk.Me.Deskid);
        // Ends at once when Desk.Me has room index -1, unless its play state is U_STATE_SIDE.
        if (Desk.Me.RoomIndex == -1 && Desk.Me.playState.playState != UserState.U_STATE_SIDE)
        {
            yield break;
        }
        print("UIUserInfo::ShowUserInfo playerIndex:" + playerIndex);
        bool isMe = false;
        // An index above 100 marks the local player. It is drawn at seat 0 with name and coins
        // from Desk.Me, but chatLevel and the head image uid still come from Desk.Players[0].
        if (playerIndex > 100)
        {
            playerIndex = 0;
            isMe = true;
        }

        // Shows whatever image is cached now, then sets the cached image again when DownloadImage
        // calls back; the lambda captures the already remapped playerIndex.
        txtHeadImage[playerIndex].mainTexture = ImageFactory.Self.GetCacheImage(Desk.Players[playerIndex].Uid);
        ImageFactory.Self.DownloadImage(Desk.Players[playerIndex].Uid,()=> {

            txtHeadImage[playerIndex].mainTexture = ImageFactory.Self.GetCacheImage(Desk.Players[playerIndex].Uid);
        }
        );
        lbName[playerIndex].enabled = true;
        lbChips[playerIndex].enabled = true;
        lbName[playerIndex].text = isMe ? Desk.Me.shortNick : Desk.Players[playerIndex].shortNick;
        lbName[playerIndex].color = Desk.Players[playerIndex].chatLevel < 0 ? cRedName : cNormalName;


        spRedNamePlayer[playerIndex].gameObject.SetActive(Desk.Players[playerIndex].chatLevel < 0);
        // Coins are read for the current room's coin type and formatted with ToDecimal.
        lbChips[playerIndex].text = isMe ? Desk.Me.GetCoin(Room.currRoomInfo.coinType).ToDecimal() : Desk.Players[playerIndex].GetCoin(Room.currRoomInfo.coinType).ToDecimal();
        spBankerRate[playerIndex].gameObject.SetActive(false);
        ShowPlayer(playerIndex);
        // A caller that yields on this coroutine resumes one second after the panel is shown.
        yield return new WaitForSeconds(1); //动画


    }

    /// <summary>
    /// Refreshes only a seat's coin label, using the same above-100 rule for the local player as
    /// ShowUserInfo.
    /// </summary>
    public void FlashChip(byte playerIndex)
    {
        bool isMe = false;
        if (playerIndex > 100)
        {
            playerIndex = 0;
            isMe = true;
        }
        lbChips[playerIndex].enabled = true;

        lbChips[playerIndex].text = isMe ? Desk.Me.GetCoin(Room.currRoomInfo.coinType).ToDecimal() : Desk.Players[playerIndex].GetCoin(Room.currRoomInfo.coinType).ToDecimal();
    }


    /// <summary>
    /// Refreshes only the nickname and its colour; when the local player is remapped to seat 0, the
    /// colour comes from Desk.Players[0].
    /// </summary>
    public void FlashNick(byte playerIndex)
    {
        bool isMe = false;
        if (playerIndex > 100)
        {
            playerIndex = 0;
            isMe = true;
        }
        lbName[playerIndex].enabled = true;
        lbName[playerIndex].text = isMe ? Desk.Me.shortNick : Desk.Players[playerIndex].shortNick;
        lbName[playerIndex].color = Desk.Players[playerIndex].chatLevel < 0 ? cRedName : cNormalName;
    }

    /// <summary>
    /// Last step of banker selection. Shows the marker, sends SendMsg_4_16, and stores the seat in
    /// GameModel.Self.lastBankerIndex, which the next ShowBanker compares against to decide whether
    /// to fly the icon. In dice mode it also shows the rate sprite. The centre tip is 6 for the
    /// local player, 7 for others when the local state is U_STATE_BEGIN or later, and 17 otherwise.
    /// </summary>
    void ShowBankerOk(byte playerIndex)
    {
        objBanker[playerIndex].SetActive(true);
        GameMsg.Self.SendMsg_4_16();
        GameModel.Self.lastBankerIndex = playerIndex;

        if (Desk.Playtype == (int)DeskType.SHAI_ZI_NIU_NIU)
        {
            SetBankerRateVisiable(true, playerIndex);
        }

        if (playerIndex == Desk.Me.PlayerIndex)
        {
            UIGameTips.Self.ShowCenterTip(6);
        }
        else
        {

            if (Desk.Me.playState.playState >= UserState.U_STATE_BEGIN)
            {
                HideWhoBecomeBankerTip();
                UIGameTips.Self.ShowCenterTip(7);
            }
            else
            {
                UIGameTips.Self.ShowCenterTip(17);
            }
        }


    }

    /// <summary>
    /// type picks how the banker given by playerIndex is revealed. Type 0, or type 3 in round 1,
    /// runs a light over all in-game players; 1 marks the banker at once; 2 runs it over seats that
    /// bid above 0; 5 runs it over the highest bidders. Any other type calls showbanker directly.
    /// The candidate list only drives the animation, which always ends on playerIndex.
    /// </summary>
    public void ShowBanker(byte playerIndex, byte type)
    {
        Action showbanker = () =>
        {

            // In BASE_ON_ZHUANGJIA_NIU_NIU after round 0, a change of banker flies the icon: from
            // the previous banker's position when one is recorded (lastBankerIndex not
            // byte.MaxValue), otherwise from its initial position. In every other case the marker
            // is shown at once.
            if (Desk.Playtype == (int)DeskType.BASE_ON_ZHUANGJIA_NIU_NIU && GameRun.Self.curJushu > 0 && GameModel.Self.lastBankerIndex != playerIndex)
            {

                //下一个显示庄
                if (GameModel.Self.lastBankerIndex != byte.MaxValue)
                    StartCoroutine(moveBankerIcon(playerIndex));
                else
                    StartCoroutine(moveBankerIcon(playerIndex, false));
            }
            else
            {
                ShowBankerOk(playerIndex);
            }


        };
        if (playerIndex == 0)
        {
            UIGameTips.Self.HidePlayerTip(0);
        }

        // Seat order for the running light; SortGetter reorders candidates to follow it. Its six
        // entries cover seats 0 to 5.
        byte[] rank = { 0, 5, 3, 1, 2, 4 };
        if (type == 0 || (type == 3 && GameRun.Self.curJushu == 1))
        {
            #region
            //庄家随机
            List<byte> canBeBanker = new List<byte>();
            List<Player> allPlayers = Desk.GetAllInGamePlayer();
            for (int i = 0; i < allPlayers.Count; i++)
            {
                canBeBanker.Add(allPlayers[i].PlayerIndex);
            }
            canBeBanker = SortGetter(canBeBanker, rank);
            StartCoroutine(RandomBankerAnimation(playerIndex, canBeBanker, showbanker));
            #endregion

        }

        else if (playerIndex < Desk.maxPlayerCount && type == 1)
        {
            // Type 1 does not go through ShowBankerOk, so lastBankerIndex and the centre tip are
            // not updated.
            objBanker[playerIndex].SetActive(true);
            Self.SetBankerRateVisiable(true, playerIndex);
            GameMsg.Self.SendMsg_4_16();

        }
        else if (type == 2)
        {
            #region
            //抢庄随机
            List<byte> getter = new List<byte>();
            // Collects bidders in rank order by reading isGetBanker at rank[i]; SortGetter then
            // keeps that order.
            for (byte i = 0; i < isGetBanker.Length; i++)
            {
                if (isGetBanker[rank[i]] > 0)
                {
                    getter.Add(rank[i]);
                }
            }
            getter = SortGetter(getter, rank);
            // Bids are reset so the next type 2 round starts from zero.
            for (byte i = 0; i < isGetBanker.Length; i++)
            {
                isGetBanker[i] = 0;
            }
            StartCoroutine(RandomBankerAnimation(playerIndex, getter, showbanker));
            #endregion

        }
        else if (type == 5)
        {
            #region
            //扫雷抢庄
            int maxBet = 1;
            // maxBet starts at 1, so a seat counts only with a value of at least 1. For example,
            // bids {0,3,1,3,0,0} give maxBet 3 and getters {1,3}, which SortGetter turns into
            // {3,1}.
            for (byte i = 0; i < isGetBanker.Length; i++)
            {
                if (isGetBanker[i] > maxBet)
                {
                    maxBet = isGetBanker[i];
                }
            }
            List<byte> getter = new List<byte>();
            for (byte i = 0; i < isGetBanker.Length; i++)
            {
                if (isGetBanker[i] == maxBet)
                {
                    getter.Add(i);
                }
            }
            foreach (byte item in getter)
            {
                Debug.LogError(item);
            }
            getter = SortGetter(getter, rank);
            // A single top bidder is marked directly using playerIndex, with no animation and no
            // ShowBankerOk.
            if (getter.Count == 1)
            {
                objBanker[playerIndex].SetActive(true);
                Self.SetBankerRateVisiable(true, playerIndex);
                GameMsg.Self.SendMsg_4_16();
            }
            else
            {
                // When no seat bid 1 or more, all in-game players become candidates.
                if (getter.Count == 0)
                {
                    List<Player> allPlayers = Desk.GetAllInGamePlayer();
                    for (int i = 0; i < allPlayers.Count; i++)
                    {
                        getter.Add(allPlayers[i].PlayerIndex);
                    }
                    getter = SortGetter(getter, rank);
                }
                StartCoroutine(RandomBankerAnimation(playerIndex, getter, showbanker));
            }
            #endregion

        }
        else
        {
            showbanker();
        }
    }

    /// <summary>
    /// Flies the banker icon across the table in 3 × 0.8 s. The icon is placed at the previous
    /// banker's position, or at its initial position when showFrom is false. It moves to the
    /// initial position in 0.8 s, then after a 1.6 s delay moves to the new banker's position.
    /// Afterwards the effect is hidden and ShowBankerOk runs.
    /// </summary>
    IEnumerator moveBankerIcon(byte bankerIndex, bool showFrom = true)
    {
        UIGameTips.Self.HideCenterTip();
        float moveTime = 0.8f;

        Player p = Desk.GetPlayerByPlayerIndex(bankerIndex);

        BankerEffect.SetActive(true);
        BankerEffectTip.SetActive(true);
        BankerEffectLabel.text = p.Nick + " 成为庄家";
        // Makes the tip almost transparent at once; it fades in over the first 0.8 s and fades out
        // from 1.6 s.
        iTween.fadeTo(BankerEffectTip, 0.0001f, 0, 0);
        // When showFrom is true, lastBankerIndex must index BankerIconPos; ShowBanker passes true
        // only when lastBankerIndex is not byte.MaxValue.
        if (showFrom)
            BankerEffectIcon.transform.localPosition = BankerIconPos[GameModel.Self.lastBankerIndex];
        else
            BankerEffectIcon.transform.localPosition = BankerEffectIconInitPos;


        iTween.moveTo(BankerEffectIcon, moveTime, 0, BankerEffectIconInitPos);
        iTween.moveTo(BankerEffectIcon, moveTime, moveTime * 2, BankerIconPos[bankerIndex]);

        iTween.fadeTo(BankerEffectTip, moveTime, 0, 1);
        iTween.fadeTo(BankerEffectTip, moveTime, moveTime * 2, 0);

        yield return new WaitForSeconds(moveTime * 3);
        HideWhoBecomeBankerTip();
        // The tip set here can be replaced inside ShowBankerOk, which also checks the local play
        // state.
        if (bankerIndex == Desk.Me.PlayerIndex)
        {
            UIGameTips.Self.ShowCenterTip(6);
        }
        else
        {
            UIGameTips.Self.ShowCenterTip(7);
        }
        BankerEffect.SetActive(false);
        ShowBankerOk(bankerIndex);

    }


    public void HideWhoBecomeBankerTip()
    {
        BankerEffectTip.SetActive(false);
    }





    /// <summary>
    /// Returns the members of getter in the order they appear in sort. Values missing from sort are
    /// dropped, and a value repeated in getter appears as often as it occurs. With sort
    /// {0,5,3,1,2,4}, getter {4,0,1} becomes {0,1,4}.
    /// </summary>
    List<byte> SortGetter(List<byte> getter, byte[] sort)
    {
        List<byte> sortGetter = new List<byte>();
        for (int i = 0; i < sort.Length; i++)
        {
            for (int j = 0; j < getter.Count; j++)
            {
                if (getter[j] == sort[i])
                {
                    sortGetter.Add(sort[i]);
                }
            }
        }
        return sortGetter;
    }

    /// <summary>
    /// 多人抢庄 主机轮庄动画
    /// </summary>
    IEnumerator RandomBankerAnimation(byte bankerIndex, List<byte> getters, Action callback)
    {

        //背景灯点亮
        int offsetIndex = 0;
        // Switches on every candidate's light group before the run starts.
        for (int i = 0; i < getters.Count; i++)
        {
            togRandomBankerLight[getters[i]].gameObject.SetActive(true);
        }
        // offsetIndex is the banker's position in getters, or getters.Count if the banker is
        // absent. The run of getters.Count * 3 + offsetIndex steps therefore ends on the seat just
        // before the banker. Example: getters {3,1} with banker 1 gives 7 steps lighting
        // 3,1,3,1,3,1,3, and the banker is lit next.
        for (int i = 0; i < getters.Count; i++)
        {
            if (getters[i] == bankerIndex)
            {
                break;
            }
            offsetIndex++;
        }
        byte index = 0;
        UIWidget light;
        // index is a byte, so the step count must stay below 256; an empty getters list skips the
        // loop. Each WaitForSeconds(0f) suspends until a later frame, so each step's light alpha
        // goes 1, 0.5, 1 over three yields.
        while (index < getters.Count * 3 + offsetIndex)
        {
            SoundHelper.Self.PlayOneShot("random_banker", SoundType.uiSound);
            print("index:" + index + " time:" + Time.time);
            togRandomBankerLight[getters[index % getters.Count]].value = true;
            light = togRandomBankerLight[getters[index % getters.Count]].activeSprite;
            light.gameObject.SetActive(true);

            light.alpha = 1;
            yield return new WaitForSeconds(0f);
            light.alpha = 0.5f;
            yield return new WaitForSeconds(0f);
            light.alpha = 1;
            yield return new WaitForSeconds(0f);

            index++;
        }


        // The banker's own light is switched on even if the banker was not among the candidates,
        // then flashes three more times.
        togRandomBankerLight[bankerIndex].value = true;
        light = togRandomBankerLight[bankerIndex].activeSprite;
        //最后亮灯三闪
        index = 0;
        while (index < 3)
        {
            SoundHelper.Self.PlayOneShot("random_banker", SoundType.uiSound);
            light.alpha = 1;
            yield return new WaitForSeconds(0f);
            light.alpha = 0.5f;
            yield return new WaitForSeconds(0f);
            light.alpha = 1;
            yield return new WaitForSeconds(0f);

            index++;
        }


        // The handles are kept in fields so StopBankCoroutine can end the three effects; zuomadeng
        // never ends on its own.
        madengCor = StartCoroutine(zuomadeng(bankerIndex));
        kuosanCor1 = StartCoroutine(kuosan1(bankerIndex));
        kuosanCor2 = StartCoroutine(kuosan2(bankerIndex));

        // The callback (ShowBankerOk or the icon flight) runs one second after the effects start,
        // and the effects are stopped 1.5 s after that.
        yield return new WaitForSeconds(1);

        if (callback != null)
        {
            callback();
        }

        yield return new WaitForSeconds(1.5f);
        StopBankCoroutine(bankerIndex);
    }

    /// <summary>
    /// 展示玩家动效
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator ShowUserAni(int index)
    {
        // Plays the seat's win effect one second after the coroutine starts.
        yield return new WaitForSeconds(1);
        winEffect[index].Show();
    }



    //移动抢庄动画相关   开启三个协程  坐马灯 扩散效果 两个光晕 
    Coroutine madengCor;
    /// <summary>
    /// Only the handles from the latest RandomBankerAnimation are kept; starting another replaces
    /// them.
    /// </summary>
    Coroutine kuosanCor1;
    Coroutine kuosanCor2;

    /// <summary>
    /// Stops the three effect coroutines and hides the banker seat's highlight, running light and
    /// rings. It then switches on that seat's being-banker backlight, which stays until HideBanker.
    /// </summary>
    public void StopBankCoroutine(int banker)
    {
        if (madengCor != null)
        {
            StopCoroutine(madengCor);
        }
        if (kuosanCor1 != null)
        {
            StopCoroutine(kuosanCor1);
        }
        if (kuosanCor2 != null)
        {
            StopCoroutine(kuosanCor2);
        }
        spHighLight[banker].gameObject.SetActive(false);
        randomBankMaDeng[banker].gameObject.SetActive(false);
        randomBankKuoSan1[banker].gameObject.SetActive(false);
        randomBankKuoSan2[banker].gameObject.SetActive(false);
        spBeingBanker[banker].gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs until stopped, changing the sprite every 0.1 s. madengIndex goes 1, 2, 3 and resets to
    /// 0 after 3, so the name suffix cycles 1 to 3. Seats 4 and 6 use the wjz prefix; every other
    /// seat keeps zjz.
    /// </summary>
    IEnumerator zuomadeng(int bankerIndex)
    {
        randomBankMaDeng[bankerIndex].gameObject.SetActive(true);
        int madengIndex = 0;
        while (true)
        {
            madengIndex++;
            string sprName = "zjz000" + madengIndex;
            switch (bankerIndex)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    sprName = "zjz000" + madengIndex;
                    break;
                case 4:
                case 6:
                    sprName = "wjz000" + madengIndex;
                    break;
                default:
                    break;
            }

            randomBankMaDeng[bankerIndex].spriteName = sprName;
            yield return new WaitForSeconds(0.1f);
            madengIndex = madengIndex > 2 ? 0 : madengIndex;
        }
    }

    /// <summary>
    /// One spreading ring. Over 0.7 s it scales from 1 to (1.42, 1.2) for seats 1 and 5, or to
    /// (1.2, 1.42) for other seats. Meanwhile its alpha drops by 0.14 every 0.1 s, going 1, 0.86 …
    /// 0.16 over seven steps, and then the ring hides.
    /// </summary>
    IEnumerator kuosan1(int bankerIndex)
    {
        randomBankKuoSan1[bankerIndex].gameObject.SetActive(true);
        int kuosanIndex = 0;
        randomBankKuoSan1[bankerIndex].transform.localScale = Vector3.one;
        float scale1 = bankerIndex == 1 || bankerIndex == 5 ? 1.42f : 1.2f;
        float scale2 = bankerIndex == 1 || bankerIndex == 5 ? 1.2f : 1.42f;
        iTween.scaleTo(randomBankKuoSan1[bankerIndex].gameObject, 0.7f, 0, new Vector3(scale1, scale2));
        randomBankKuoSan1[bankerIndex].alpha = 1;
        while (kuosanIndex < 7)
        {
            randomBankKuoSan1[bankerIndex].alpha = 1 - kuosanIndex * 0.14f;
            yield return new WaitForSeconds(0.1f);
            kuosanIndex++;
        }
        randomBankKuoSan1[bankerIndex].gameObject.SetActive(false);
    }

    /// <summary>
    /// Same ring as kuosan1 on the second sprite, started 0.3 s later so the two rings follow one
    /// another.
    /// </summary>
    IEnumerator kuosan2(int bankerIndex)
    {
        yield return new WaitForSeconds(0.3f);
        randomBankKuoSan2[bankerIndex].gameObject.SetActive(true);
        int kuosanIndex = 0;
        randomBankKuoSan2[bankerIndex].transform.localScale = Vector3.one;
        randomBankKuoSan2[bankerIndex].alpha = 1;
        float scale1 = bankerIndex == 1 || bankerIndex == 5 ? 1.42f : 1.2f;
        float scale2 = bankerIndex == 1 || bankerIndex == 5 ? 1.2f : 1.42f;
        iTween.scaleTo(randomBankKuoSan2[bankerIndex].gameObject, 0.7f, 0, new Vector3(scale1, scale2));
        while (kuosanIndex < 7)
        {
            randomBankKuoSan2[bankerIndex].alpha = 1 - kuosanIndex * 0.14f;
            yield return new WaitForSeconds(0.1f);
            kuosanIndex++;
        }
        randomBankKuoSan2[bankerIndex].gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置玩家头像是否为全透明,即断线效果
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="isDisconnect"></param>
    public void OnPlayerDisconnection(byte playerIndex, bool isDisconnect)
    {
        // A disconnected seat's PlayerInfo sprite drops to alpha 0.2; reconnection restores alpha
        // 1.
        if (isDisconnect)
        {
            objPlayerInfo[playerIndex].GetComponent<UISprite>().alpha = 0.2f;
        }
        else
        {
            objPlayerInfo[playerIndex].GetComponent<UISprite>().alpha = 1f;
        }
    }

    /// <summary>
    /// Records a seat's bid for the next ShowBanker of type 2 or 5; indices at or above
    /// Desk.maxPlayerCount are ignored. The local player's own bid also shows centre tip 16.
    /// </summary>
    public void SetIsGetBanker(byte playerIndex, int _isGetBanker)
    {
        if (playerIndex < Desk.maxPlayerCount)
        {
            isGetBanker[playerIndex] = _isGetBanker;
            if (playerIndex == Desk.Me.PlayerIndex)
            {
                UIGameTips.Self.ShowCenterTip(16);
            }
        }
    }

    /// <summary>
    /// 设置玩家抢庄倍率显示
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="rate"></param>
    public void SetGetBankerRate(byte playerIndex, byte rate)
    {
        // Rate 0 is shown as 1: rate 0 gives "GetBanker1", rate 3 gives "GetBanker3".
        if (rate == 0)
        {
            rate = 1;
        }
        spBankerRate[playerIndex].spriteName = "GetBanker" + rate;
    }

    /// <summary>
    /// 设置所有玩家抢庄倍率显示
    /// </summary>
    /// <param name="isShow"></param>
    public void SetBankerRateVisiable(bool isShow, byte playerIndex = Byte.MaxValue)
    {
        // Showing happens only in SHAI_ZI_NIU_NIU, while hiding works in any mode. The default
        // playerIndex, byte.MaxValue, means every seat.
        if (isShow && Desk.Playtype != (int)DeskType.SHAI_ZI_NIU_NIU) return;
        if (playerIndex == byte.MaxValue)
        {
            for (int i = 0; i < Desk.maxPlayerCount; i++)
            {
                spBankerRate[i].gameObject.SetActive(isShow);
            }
        }
        else
        {
            spBankerRate[playerIndex].gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// 使用房间道具的动画显示
    /// </summary>
    /// <param name="itemIndex"></param>
    public void UseRoomItem(byte from, byte to, byte itemIndex)
    {
        // Starts the animation and returns at once, so the caller cannot wait for it.
        StartCoroutine(IeUseRoomItem(from, to, itemIndex));
    }
    public IEnumerator IeUseRoomItem(byte from, byte to, byte itemIndex, float timeDelay = 0)
    {
        // An out-of-range seat or item number only logs and ends the coroutine.
        if (from >= Desk.maxPlayerCount || to >= Desk.maxPlayerCount || itemIndex >= objRoomItems.Length)
        {
            print("UseRoomItem 参数有误 from:" + from + " to:" + to + " itemIndex:" + itemIndex);
            yield break;
        }
        // offset is added to the target point, and timeDelay delays the hit sound. Items 0, 1, 2
        // and 5 overwrite the caller's timeDelay; items 3 and 4 keep it.
        Vector3 offset = new Vector2(0, 32);
        switch (itemIndex)
        {
            case 0: //鸡蛋
                offset = new Vector2(28, 45);
                timeDelay = 1f;
                break;
            case 1:
                timeDelay = 0.6f;
                break;
            case 2:
                offset = new Vector2(-28, 47);

                timeDelay = 0.5f;
                break;
            case 3:
                offset = new Vector2(5, 15);
                break;
            case 4:
                offset = new Vector2(0, 12);
                break;
            case 5:
                timeDelay = 1f;
                break;
        }
        // The copy becomes a child of this panel and is drawn at depth 30.
        GameObject item = Instantiate(objRoomItems[itemIndex]);
        item.transform.parent = transform;
        item.GetComponent<UISprite>().depth = 30;
        // The copy is invisible for its first frame, while it still has the prefab's position, and
        // becomes visible in the same step that places it at the sender's seat.
        item.GetComponent<UISprite>().alpha = 0;
        yield return null;
        item.GetComponent<UISprite>().alpha = 1;
        item.transform.localPosition = tfPlayer[from].localPosition;
        // The start point is the sender's panel position, shifted by (-430, -20) for seat 0 and by
        // (-37, 0) for seats 1 to 3.
        if (from == 0)
        {
            item.transform.localPosition += new Vector3(-430, -20);
        }
        if (from == 2 || from == 1 || from == 3)
        {
            item.transform.localPosition += new Vector3(-37, 0);
        }
        item.transform.localScale = Vector2.one;
        float moveTime = 1f;
        Vector3 vTo = tfPlayer[to].localPosition;
        // The target is the receiver's panel position shifted per seat, plus the item offset;
        // seats above 3 get only the item offset.
        switch (to)
        {
            case 0:
                vTo += new Vector3(-440, -30);
                break;
            case 1:
                vTo += new Vector3(-47, -20);
                break;
            case 2:
                vTo += new Vector3(-47, -20);
                break;
            case 3:
                vTo += new Vector3(-47, -20);
                break;
        }
        // After the 1 s flight the sound plays and the sprite animation is enabled; the copy is
        // destroyed 2 s later.
        iTween.moveTo(item.gameObject, moveTime, 0, vTo + offset);
        yield return new WaitForSeconds(moveTime);
        SoundHelper.Self.PlayOneShot("item" + itemIndex, SoundType.pokerSound, timeDelay);
        item.GetComponent<UISpriteAnimation>().enabled = true;
        //等待动画播完时间
        yield return new WaitForSeconds(moveTime * 2);
        Destroy(item.gameObject);
    }

    /// <summary>
    /// Hides seat button 0 whatever index is passed and calls UIStart.SetBtnStartPosition(true);
    /// ShowSeat does the reverse and passes false.
    /// </summary>
    public void HideSeat(byte index = 100)
    {
        btnEmptySeat[0].SetActive(false);
        UIStart.Self.SetBtnStartPosition(true);
    }

    public void ShowSeat(byte index = 100)
    {
        btnEmptySeat[0].SetActive(true);
        UIStart.Self.SetBtnStartPosition(false);
    }

    /// <summary>
    /// Tweens seat button 0 over 1 s to (0, -160, 0) when centred, otherwise to (120, -160, 0).
    /// </summary>
    public void SetBtnSeatPosition(bool isToCenter)
    {
        if (isToCenter)
        {
            iTween.moveTo(btnEmptySeat[0], 1, 0, new Vector3(0, -160, 0));
        }
        else
        {
            iTween.moveTo(btnEmptySeat[0], 1, 0, new Vector3(120, -160, 0));
        }
    }

    /// <summary>
    /// When isMe is false, the two seats' panels are swapped with an animation.
    /// </summary>
    public void ChangePlayerIndex(bool isMe, bool isMeBanker, int playerIndex1, int playerIndex2)
    {
        if (isMe)
        {
        }
        else
        {
            StartCoroutine(IeOthersChangePlayerIndex(playerIndex1, playerIndex2));
        }
    }


    /// <summary>
    /// Plays both panels' alpha and position tweens forward and waits for the alpha tween's
    /// duration plus 0.5 s. It then swaps the two Desk.Players entries and plays the tweens back.
    /// Both panels need TweenAlpha and TweenPosition components.
    /// </summary>
    IEnumerator IeOthersChangePlayerIndex(int playerIndex1, int playerIndex2)
    {
        tfPlayer[playerIndex1].GetComponent<TweenAlpha>().PlayForward();
        tfPlayer[playerIndex1].GetComponent<TweenPosition>().PlayForward();
        tfPlayer[playerIndex2].GetComponent<TweenAlpha>().PlayForward();
        tfPlayer[playerIndex2].GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(tfPlayer[playerIndex1].GetComponent<TweenAlpha>().duration + 0.5f);

        Player temp = Desk.Players[playerIndex1];
        Desk.Players[playerIndex1] = Desk.Players[playerIndex2];
        Desk.Players[playerIndex2] = temp;

        tfPlayer[playerIndex1].GetComponent<TweenAlpha>().PlayReverse();
        tfPlayer[playerIndex1].GetComponent<TweenPosition>().PlayReverse();
        tfPlayer[playerIndex2].GetComponent<TweenAlpha>().PlayReverse();
        tfPlayer[playerIndex2].GetComponent<TweenPosition>().PlayReverse();
    }

    public IEnumerator ShowExpression(byte playerIndex, byte itemIndex)
    {
        // itemIndex is 1-based: valid values are 1 to objExpressionItems.Length, and prefab
        // itemIndex - 1 is used.
        if (itemIndex < 1 || itemIndex > objExpressionItems.Length)
        {
            Debug.LogError("表情编号异常:" + itemIndex);
            yield break;
        }
        GameObject go = Instantiate(objExpressionItems[itemIndex - 1]);
        // Parented to the seat's head image and centred on it.
        go.transform.parent = txtHeadImage[playerIndex].transform;
        go.transform.localPosition = Vector2.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        lsShowingExpression.Add(go);
        // After the stay time the object is destroyed and removed from the list; Clear may already
        // have destroyed it.
        yield return new WaitForSeconds(fExpressionAndQuickChatStayTime);
        Destroy(go);
        lsShowingExpression.Remove(go);
    }


    /// <summary>
    /// For a valid seat, shows only the banker marker, without the tip, message or lastBankerIndex
    /// update that ShowBankerOk performs.
    /// </summary>
    public void ReconnectShowBanker(byte playerIndex)
    {
        if (playerIndex < Desk.maxPlayerCount)
        {
            objBanker[playerIndex].SetActive(true);
        }
    }

    /// <summary>
    /// Fills seat panels from the given entries instead of Desk. Entries whose seat is at or above
    /// Desk.maxPlayerCount are skipped, and the name is shortened with CutString(8, "..."). Only
    /// the name colour still reads Desk.Players.
    /// </summary>
    public void ReconnectShowPlayer(List<PlaybackPlayerInfo> info)
    {

        for (int i = 0; i < info.Count; i++)
        {
            print("ReconnectShowPlayer i:" + i + " playerIndex:" + info[i].playerIndex);
            byte playerIndex = info[i].playerIndex;
            if (playerIndex >= Desk.maxPlayerCount)
            {
                continue;
            }
            ShowPlayer(playerIndex);

            string nick = info[i].nick;
            lbName[playerIndex].text = Utility.ToSave(nick).CutString(8, "...");
            lbName[playerIndex].color = Desk.Players[playerIndex].chatLevel < 0 ? cRedName : cNormalName;
            lbChips[playerIndex].text = info[i].curCoin.ToDecimal();
            // A headId of 0 is replaced by 25 in the caller's own entry; the head image is not set
            // here.
            if (info[i].headId == 0)
            {
                info[i].headId = 25;
            }

            lbName[playerIndex].enabled = true;
            lbChips[playerIndex].enabled = true;

        }
    }

    /// <summary>
    /// Sets only the coin text; the label must already be enabled for it to show.
    /// </summary>
    public void updatePlayerCurrentCoin(byte playerIndex,long chip)
    {
        lbChips[playerIndex].text = chip.ToDecimal();
    }

    /// <summary>
    /// For playback: fills the panels from the entries, then marks the banker seat.
    /// </summary>
    public void PlaybackShowPlayer(List<PlaybackPlayerInfo> info, byte banker)
    {
        print("回放用设置玩家面板和庄家");
        ReconnectShowPlayer(info);
        ReconnectShowBanker(banker);
    }



}
