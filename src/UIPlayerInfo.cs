/*
 * Fills one of two profile panels and hides them again: a hall view for the local player from
 * Desk.Me, and a game view for a seated player from Desk.Players. Start must run first. It finds
 * every widget by child path, binds the close mask, the voice button and the seven item buttons,
 * and then hides the panel. Show and ShowGameInfo each call Hide, which clears the labels, so only
 * the half they reactivate shows fresh text. ShowGameInfo records curPlayerUid, which the avatar
 * callback, voice playback and item clicks read afterwards.
 */
using UnityEngine;
using System.Net;

public class UIPlayerInfo : MonoBehaviour
{	
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed instance.
    /// </summary>
    public static UIPlayerInfo Self;

    UITexture texHead;
    UISprite spSex;
    GameObject objJudgeGood;
    GameObject objJudgeBad;
    UILabel lbName;
    UILabel lbId;
    UILabel lbIp;
    UILabel lbJushu;
    UILabel lbAdd;
    UILabel lbRegTime;
    UITexture texHeadGame;
    UISprite spSexGame;
    GameObject objJudgeGoodGame;
    GameObject objJudgeBadGame;
    UILabel lbNameGame;
    UILabel lbIdGame;
    UILabel lbIpGame;
    UILabel lbJushuGame;
    UILabel lbAddGame;
    UILabel lbRegTimeGame;

    GameObject objHallInfo;
    GameObject objGameInfo;
    /// <summary>
    /// Seven buttons, bound in Start to Game/ScrollView/Grid/Item0 through Item6; a button's slot
    /// number is the item number sent when it is clicked.
    /// </summary>
    GameObject[] btnItems = new GameObject[7];
    GameObject btnPreVoice;
    UIScrollView sv;

    /// <summary>
    /// Name color for a player whose chatLevel is below zero; cNormalName is used otherwise.
    /// </summary>
    private Color32 cRedName = new Color32(255, 0, 0, 255);
    private Color32 cNormalName = new Color32(125, 47, 0, 255);

    /// <summary>
    /// Uid of the player last passed to ShowGameInfo; stays 0 until then.
    /// </summary>
    int curPlayerUid = 0;

    private UIPlayerInfo()
    {
        Self = this;
    }

    bool isInit = false;
    public void Start()
    {
        // Start is public, and this guard makes any call after the first do nothing, so handlers
        // are never bound twice.
        if (!isInit)
        {
            isInit = true;
            GameObject btnClose = base.transform.Find("Mask").gameObject;
            objHallInfo = base.transform.Find("Hall").gameObject;
            objGameInfo = base.transform.Find("Game").gameObject;
            //hall
            texHead = base.transform.Find("Hall/AvatarBox/Head").GetComponent<UITexture>();
            spSex = base.transform.Find("Hall/Sex").GetComponent<UISprite>();
            objJudgeGood = base.transform.Find("Hall/Judge/Good").gameObject;
            objJudgeBad = base.transform.Find("Hall/Judge/Bad").gameObject;
            lbName = base.transform.Find("Hall/Sex/Name").GetComponent<UILabel>();
            lbId = base.transform.Find("Hall/Id/Label").GetComponent<UILabel>();
            lbIp = base.transform.Find("Hall/Ip/Label").GetComponent<UILabel>();
            lbJushu = base.transform.Find("Hall/Jushu/Label").GetComponent<UILabel>();
            lbAdd = base.transform.Find("Hall/Add/Label").GetComponent<UILabel>();
            lbRegTime = base.transform.Find("Hall/RegTime/Label").GetComponent<UILabel>();
            //game
            texHeadGame = base.transform.Find("Game/AvatarBox/Head").GetComponent<UITexture>();
            spSexGame = base.transform.Find("Game/Sex").GetComponent<UISprite>();
            objJudgeGoodGame = base.transform.Find("Game/Judge/Good").gameObject;
            objJudgeBadGame = base.transform.Find("Game/Judge/Bad").gameObject;
            lbNameGame = base.transform.Find("Game/Sex/Name").GetComponent<UILabel>();
            lbIdGame = base.transform.Find("Game/Id/Label").GetComponent<UILabel>();
            lbIpGame = base.transform.Find("Game/Ip/Label").GetComponent<UILabel>();
            lbJushuGame = base.transform.Find("Game/Jushu/Label").GetComponent<UILabel>();
            lbAddGame = base.transform.Find("Game/Add/Label").GetComponent<UILabel>();
            lbRegTimeGame = base.transform.Find("Game/RegTime/Label").GetComponent<UILabel>();

            sv = base.transform.Find("Game/ScrollView").GetComponent<UIScrollView>();
            btnPreVoice = base.transform.Find("Game/BgPreVoice/BtnPreVoice").gameObject;

            for (int i = 0; i < btnItems.Length; i++)
            {
                btnItems[i] = base.transform.Find("Game/ScrollView/Grid/Item" + i).gameObject;
                UIEventListener.Get(btnItems[i]).onClick = OnClickItem;
            }
            // Set click events here
            UIEventListener.Get(btnClose).onClick = CloseOnClick;
            UIEventListener.Get(btnPreVoice).onClick = OnClickPreVoice;
            // Hide also clears the labels, which needs every label found above.
            Hide();
        }
    }

    #region 接口

    public void Show()
    {
        // Hide deactivates both halves, so only the hall half activated next is visible.
        Hide();
        gameObject.SetActive(true);
        objHallInfo.SetActive(true);
        
        int ip = Desk.Me.Ip;
        string ipstr = "未知";
        // Zero means no known address and keeps "未知"; otherwise the int's unsigned decimal text is
        // parsed as an address number, so byte order follows how IPAddress reads that value.
        if (ip != 0)
        {
            ipstr = IPAddress.Parse(((uint)ip).ToString()).ToString();
        }
        int uid = Desk.Me.Uid;
        string name = Desk.Me.Nick;
        byte sex = Desk.Me.Sex;
        // Computed before the zero check and then replaced, so a RegisterTime of 0 still goes
        // through GetNormalTime once.
        string regTime = GameSDK.GetNormalTime(Desk.Me.RegisterTime.ToString()).ToString("yyyy/MM/dd");
        if (Desk.Me.RegisterTime == 0)
        {
            regTime = "无法获取";
        }
        long num = Desk.Me.GameLoseNum + Desk.Me.GameWinNum;
        string city = "无法获取";
        try
        {
            // The third '|'-separated field is the city: "x|y|Town" gives "Town", and fewer than
            // three fields keeps the fallback. A null mylocation throws on Split and lands in the
            // catch.
            string[] loginCity = Desk.Me.mylocation.Split('|');//当前IP地址
            print("Desk.Me.mylocation:" + Desk.Me.mylocation);
            if (loginCity.Length > 2)
            {
                city = loginCity[2];
            }
            // The literal text "null" is treated like an empty field.
            if (string.IsNullOrEmpty(city) || city.Equals("null"))
            {
                city = "无法获取";
            }
        }
        catch (System.Exception)
        {
            city = "无法获取";
        }

        lbId.text = uid.ToString();
        lbIp.text = ipstr;
        lbName.text = name;
        lbName.color = Desk.Me.chatLevel < 0 ? cRedName : cNormalName;
        lbAdd.text = city;
        lbJushu.text = num.ToString();
        lbRegTime.text = regTime;
        // Values 0 and 1 both pick the man icon; 2 and above pick the woman icon.
        spSex.spriteName = sex < 2 ? "icon_man" : "icon_woman";
        objJudgeBad.SetActive(Desk.Me.chatLevel < 0);
        objJudgeGood.SetActive(Desk.Me.chatLevel >= 0);

        // Shows whatever the cache holds now; the download callback re-reads the cache for
        // Desk.Me.Uid when it finishes.
        texHead.mainTexture = ImageFactory.Self.GetCacheImage(uid);
        ImageFactory.Self.DownloadImage(uid, SetImageCallBack);
    }

    public void ShowGameInfo(byte index)
    {
        Hide();
        gameObject.SetActive(true);
        objGameInfo.SetActive(true);

        int ip = Desk.Players[index].Ip;
        // Stored first so that later callbacks and clicks act on this player.
        curPlayerUid = Desk.Players[index].Uid;
        string ipstr = "未知";
        if (ip != 0)
        {
            ipstr = IPAddress.Parse(((uint)ip).ToString()).ToString();
        }
        int uid = Desk.Players[index].Uid;
        string name = Desk.Players[index].Nick;
        byte sex = Desk.Players[index].Sex;
        string regTime = GameSDK.GetNormalTime(Desk.Players[index].RegisterTime.ToString()).ToString("yyyy/MM/dd");
        long num = Desk.Players[index].GameLoseNum + Desk.Players[index].GameWinNum;
        string city = Desk.Players[index].LoginCity;
        bool isbad = Desk.Players[index].chatLevel < 0;
        char[] cityChars = (city ?? string.Empty).ToCharArray();
        foreach (char c in cityChars)
        {
            print(c);
        }
        // Unlike the hall view, any city containing "null" anywhere falls back, not only an exact
        // match.
        if (Utility.IsNullOrEmpty(city) || city.Equals(string.Empty) || city.Contains("null"))
        {
            city = "无法获取";
        }
        lbIdGame.text = uid.ToString();
        lbIpGame.text = ipstr;
        lbNameGame.text = name;
        lbNameGame.color = isbad ? cRedName : cNormalName;
        lbAddGame.text = city;
        lbJushuGame.text = num.ToString();
        // Caps the shown count: 2000 stays "2000", while 2001 becomes "2000+".
        if (num > 2000)
        {
            lbJushuGame.text = "2000+";
        }
        lbRegTimeGame.text = regTime;
        spSexGame.spriteName = sex < 2 ? "icon_man" : "icon_woman";
        objJudgeBadGame.SetActive(isbad);
        objJudgeGoodGame.SetActive(!isbad);

        texHeadGame.mainTexture = ImageFactory.Self.GetCacheImage(uid);
        // SetOtherImageCallBack reads curPlayerUid when it fires, so if another player was opened
        // in between, it shows that player's cached avatar.
        ImageFactory.Self.DownloadImage(uid, SetOtherImageCallBack);
        // Scrolls the item list back to its start for each newly shown player.
        sv.ResetPosition();
        // While GameRun.Self.isLook is set, every item collider is disabled so no item can be
        // clicked; otherwise all are re-enabled, undoing an earlier disable.
        if(GameRun.Self.isLook)
        {
            for (byte i = 0; i < btnItems.Length; i++)
            {
                btnItems[i].GetComponent<BoxCollider>().enabled = false;
            }
        }
        else
        {
            for (byte i = 0; i < btnItems.Length; i++)
            {
                btnItems[i].GetComponent<BoxCollider>().enabled = true;
            }
        }
    }

    #endregion

    #region Unity Inspector

    public void Hide()
    {
        Clear();
        this.gameObject.SetActive(false);
        objHallInfo.SetActive(false);
        objGameInfo.SetActive(false);
    }

    /// <summary>
    /// Avatars, sex icons and judge markers are not reset here; Show and ShowGameInfo overwrite
    /// those for their own half.
    /// </summary>
    void Clear()
    {
        lbAdd.text = string.Empty;
        lbAddGame.text = string.Empty;
        lbId.text = string.Empty;
        lbIdGame.text = string.Empty;
        lbIp.text = string.Empty;
        lbIpGame.text = string.Empty;
        lbJushu.text = string.Empty;
        lbJushuGame.text = string.Empty;
        lbName.text = "加载中...";
        lbNameGame.text = "加载中...";
        lbRegTime.text = string.Empty;
        lbRegTimeGame.text = string.Empty;
    }

    void SetImageCallBack()
    {
        texHead.mainTexture = ImageFactory.Self.GetCacheImage(Desk.Me.Uid);
    }

    void SetOtherImageCallBack()
    {
        texHeadGame.mainTexture = ImageFactory.Self.GetCacheImage(curPlayerUid);        
    }

    void CloseOnClick(GameObject obj)
    {
        // Stops any coroutines on this component before it deactivates.
        StopAllCoroutines();
        Hide();
    }

    void OnClickPreVoice(GameObject go)
    {
        print("OnClickPreVoice");
        int currentUid = curPlayerUid;
        string savePath = UIVoice.Instance.GetPlayerVoicePath(currentUid);
        string playPath = UIVoice.Instance.GetPlayVoicesUrl(currentUid);
        print("currentUid:" + currentUid + " path:" + savePath + " url:" + playPath);
        // An empty playback URL returns before the background sound is paused.
        if (string.IsNullOrEmpty(playPath))
        {
            return;
        }
        UIVoice.Instance.Pause();//关掉背景音
        // Cancelling first leaves only one pending resume even after repeated clicks. The
        // 11-second resume fires if the SDK callback never arrives, and the callback cancels it
        // when it does.
        CancelInvoke("ResumeVoice");
        Invoke("ResumeVoice", 11f);
        gameObject.SetActive(false);//viedo 会关闭界面
        YunvaIM.MonoSingleton<YunvaIM.YunVaImSDK>.instance.RecordStartPlayRequest(savePath, playPath, savePath, (resp) =>
        {
            CancelInvoke("ResumeVoice");
            UIVoice.Instance.Resume();
        });
    }

    void ResumeVoice()
    {
        UIVoice.Instance.Resume();
    }

    void OnClickItem(GameObject go)
    {
        print("OnClickItem");
        // Finds which of the seven buttons was clicked; its slot i is both the item sent in the
        // message and the item shown locally.
        for (byte i = 0; i < btnItems.Length; i++)
        {
            print("OnClickItem:" + i);
            if (go == btnItems[i])
            {
                print(Desk.Me.Nick + "对玩家" + curPlayerUid + "使用了道具" + i);
                MessageLogic.SendMsg_3_10(3, 1, 0, Desk.Me.Uid, string.Empty, curPlayerUid, i);
                // The target's seat comes from curPlayerUid through Desk.GetPlayerByUid, not from
                // the index ShowGameInfo received.
                UIUserInfo.Self.UseRoomItem(0, Desk.GetPlayerByUid(curPlayerUid).PlayerIndex, i);
                Hide();
            }
        }
    }

    #endregion
}
