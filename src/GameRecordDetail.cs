/*
 * Fetches one recorded round from the replay URL and shows it on the game table as a playback.
 * ShowRecordDetail builds the query from the round id and an MD5 hash of it, shows the table and
 * this panel, and starts DownLoadDetail. A 10-second timeout coroutine runs alongside the request.
 * Each entry in the returned "Results" array becomes player, chip and card info for one seat. The
 * seats are then rotated so the local player sits at 0 before the lists go to the table UI.
 * SetPlayback marks the game as a playback and hides the menu and chat buttons, and the close
 * button reverses this through HidePlayback, which also clears Desk and Room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameRecordDetail : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to run Start; any later instance neither registers itself nor
    /// wires its close button.
    /// </summary>
    public static GameRecordDetail Self;

    /// <summary>
    /// Set from outside before a record is shown, and passed to UITopInfo with the round header.
    /// </summary>
    public CoinType coinTypeOfThisRecord; //此记录的类型

    private GameObject btnClose;
    void Start()
    {
        if (Self == null)
        {
            Self = this;
            btnClose = transform.Find("BtnClose").gameObject;
            UIEventListener.Get(btnClose).onClick = OnClick;

            // The panel hides itself once wired, so it stays inactive until Show is called.
            Hide();
        }
    }
    void OnClick(GameObject go)
    {
        if (go == btnClose)
        {
            // Playback state is torn down before the panel itself is deactivated.
            HidePlayback();
            Hide();
        }
    }

    /// <summary>
    /// 显示游戏详情
    /// </summary>
    /// <param name="juhao"></param>
    public void ShowRecordDetail(string juhao)
    {
        Debug.Log("juhao="+ juhao);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("round", juhao);
        // Round "1001" is sent with key = MD5 of "1001enckey".
        string key = juhao + "enckey";
        dictionary.Add("key", GameMath.getMd5Hash(key));
        // The table root must be shown before the download can run on this overlay.
        UIGlobal.ShowGame();
        Show();
        StartCoroutine(DownLoadDetail(GameConfig.URL_GetReplay, dictionary));
    }
    IEnumerator DownLoadDetail(string url, Dictionary<string, string> post)
    {
        UITip.Self.ShowConnectSever("正在读取牌局信息", true);
        // Started by name because only a coroutine started by name can be stopped with
        // StopCoroutine(string), as happens once the response arrives.
        StartCoroutine("LoadingDetailTimeout");

        int i = 0;
        foreach(var item in post)
        {
            // The first pair takes "?" and the rest "&", giving URL_GetReplay +
            // "?round=1001&key=<hash>".
            if (i == 0)
                url += "?" + item.Key + "=" + item.Value;
            else
                url += "&" + item.Key + "=" + item.Value;

            i++;
        }
        Debug.Log(url);
        WWW www = new WWW(url);
        yield return www;

        UITip.Self.Hide();
        // If the 10 seconds pass first, the timeout shows its failure tip, but the request keeps
        // going and can still build the playback afterwards.
        StopCoroutine("LoadingDetailTimeout");

        if (string.IsNullOrEmpty(www.text))
        {
            UITip.Self.ShowTip("获取详情失败", false);
        }
        else
        {

            print(www.text);
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
            // Only a status of "0" counts as success.
            if (!jsonData["status"].ToString().Equals("0"))
            {
                UITip.Self.ShowTip("获取详情失败", false);
            }
            else
            {
                LitJson.JsonData items = jsonData["Results"];
                // A missing or non-array Results field leaves the panel and table showing, with
                // nothing loaded.
                if (items == null || !items.IsArray)
                {
                }
                else
                {
                    int arrLen = items.Count;
                    List<PlaybackPlayerInfo> playerInfoList = new List<PlaybackPlayerInfo>();
                    List<PlaybackChipInfo> chipInfoList = new List<PlaybackChipInfo>();
                    List<PlaybackPokerInfo> pokerInfoList = new List<PlaybackPokerInfo>();
                    // Sentinels; every entry overwrites the shared round fields, so the last
                    // entry's values are the ones shown.
                    byte bankerIndex = byte.MaxValue;
                    string juhao = string.Empty;
                    int deskId = int.MaxValue;
                    long dijin = long.MaxValue;
                    byte playType = byte.MaxValue;
                    byte selfSiteId = 0;
                    for (byte index = 0; index < arrLen; index = (byte)(index + 1))
                    {
                        LitJson.JsonData item = items[index];

                        // Names longer than 12 characters are cut with "...".
                        string nick = Utility.CutString(item["nick"].ToString().TrimEnd('\0'), 12, "...");  //字符串可能有0结尾
                        long uid = long.Parse(item["uid"].ToString());
                        byte headId = byte.Parse(item["head"].ToString());
                        string tmpjuhao = item["senum"].ToString();
                        int tmpdeskId = int.Parse(item["deskid"].ToString());
                        int tmpbankerIndex = int.Parse(item["zhuangjia"].ToString());
                        long currentCoin = long.Parse(item["currentcoin"].ToString());
                        byte tmpPatternType = byte.Parse(item["cardtype"].ToString());
                        byte tmpPlayType = byte.Parse(item["playtype"].ToString());
                        int siteId = int.Parse(item["site"].ToString());
                        // A seat below 0 or above maxPlayerCount is clamped to maxPlayerCount; the
                        // rotation loops skip any index at or above maxPlayerCount, so these
                        // entries keep that value.
                        if(siteId < 0 || siteId > Desk.maxPlayerCount)  //服务器数据问题
                        {
                            siteId = Desk.maxPlayerCount;
                        }
                        string tmppokerValue = item["cards"].ToString();
                        long winLose = long.Parse(item["defen"].ToString());  //defen服务器那边命名错误
                        long integral = long.Parse(item["jifen"].ToString());
                        long tmpdijin = long.Parse(item["dijin"].ToString());
                        long bet = long.Parse(item["xiazcoin"].ToString());

                        print("     详情数据 nick:" + nick + " uid:" + uid + " head:" + headId + " curCoin:" + currentCoin +
                            " pokerValue:" + tmppokerValue + " patternType:" + tmpPatternType +
                            " siteid:" + siteId + " winlose:" + winLose + " bet:" + bet +
                            " playType:" + tmpPlayType + " juhao:" + tmpjuhao + " deskid:" + tmpdeskId + " bankerIndex:" + tmpbankerIndex + " dijin:" + tmpdijin);

                        // All three records carry the unrotated seat; the loops below rewrite it
                        // in place.
                        PlaybackPlayerInfo player_info = new PlaybackPlayerInfo((byte)siteId, nick, headId, currentCoin);
                        PlaybackChipInfo chip_info = new PlaybackChipInfo((byte)siteId, winLose, bet);
                        PlaybackPokerInfo poker_info = new PlaybackPokerInfo((byte)siteId, tmppokerValue, tmpPatternType);

                        playerInfoList.Add(player_info);
                        chipInfoList.Add(chip_info);
                        pokerInfoList.Add(poker_info);

                        bankerIndex = (byte)tmpbankerIndex;
                        deskId = tmpdeskId;
                        juhao = tmpjuhao;
                        dijin = tmpdijin;
                        playType = tmpPlayType;

                        // If no entry matches the local uid, selfSiteId stays 0 and the rotation
                        // leaves every seat unchanged.
                        if (uid == Desk.Me.Uid)
                            selfSiteId = (byte)siteId;
                    }

                    //-------------------------处理索引-------------------
                    foreach (PlaybackPlayerInfo info in playerInfoList)
                    {
                        if (info.playerIndex >= Desk.maxPlayerCount)
                        {
                            continue;
                        }

                        // Adding maxPlayerCount before subtracting keeps the byte from going below
                        // zero; if maxPlayerCount were 6 and the local seat 2, seat 2 becomes 0
                        // and seat 1 becomes (1+6-2)%6 = 5.
                        info.playerIndex += Desk.maxPlayerCount;
                        info.playerIndex -= selfSiteId;
                        info.playerIndex = (byte)(info.playerIndex % Desk.maxPlayerCount);
                    }

                    foreach (PlaybackChipInfo info in chipInfoList)
                    {
                        if (info.playerIndex >= Desk.maxPlayerCount)
                        {
                            continue;
                        }

                        info.playerIndex += Desk.maxPlayerCount;
                        info.playerIndex -= selfSiteId;
                        info.playerIndex = (byte)(info.playerIndex % Desk.maxPlayerCount);
                    }

                    foreach (PlaybackPokerInfo info in pokerInfoList)
                    {
                        if (info.playerIndex >= Desk.maxPlayerCount)
                        {
                            continue;
                        }

                        info.playerIndex += Desk.maxPlayerCount;
                        info.playerIndex -= selfSiteId;
                        info.playerIndex = (byte)(info.playerIndex % Desk.maxPlayerCount);
                    }
                    // The banker is rotated the same way; a banker of -1 becomes 255 after the
                    // byte cast, as does the sentinel when Results is empty, and either ends up as
                    // maxPlayerCount.
                    if (bankerIndex >= 0 && bankerIndex < Desk.maxPlayerCount)
                    {
                        bankerIndex += Desk.maxPlayerCount;
                        bankerIndex -= selfSiteId;
                        bankerIndex %= Desk.maxPlayerCount;
                    }
                    else
                        bankerIndex = Desk.maxPlayerCount;

                    // Each UI gets the rotated lists; the top bar gets the values from the last
                    // entry.
                    UIUserInfo.Self.PlaybackShowPlayer(playerInfoList, bankerIndex);
                    UIChip.Self.PlaybackShowWinLose(chipInfoList);
                    UIPoker.Self.PlaybackShowPokerAndPattern(pokerInfoList);

                    UITopInfo.Self.PlaybackSetInfo(deskId, juhao, playType, dijin, coinTypeOfThisRecord);

                    SetPlayback();
                }
            }
        }
    }
    /// <summary>
    /// Switches the table into playback mode: menu and chat buttons hidden, isPlayback set, game
    /// view shown.
    /// </summary>
    void SetPlayback()
    {
        UIMenu.Self.HideMenuButton();
        UIChat.Self.HideBtnChat();
        GameRun.Self.isPlayback = true;
        UIGlobal.ShowGame();
    }
    /// <summary>
    /// Reverses SetPlayback, returns to the hall and clears the table and room state left by the
    /// playback.
    /// </summary>
    public void HidePlayback()
    {
        GameRun.Self.isPlayback = false;
        UIChat.Self.ShowBtnChat();
        UIMenu.Self.ShowMenuButton();
        UIGlobal.ShowHall();

        Desk.Clear();
        Room.Clear();

    }
    private string GetTimeStamp()
    {
        // Convert.ToInt64 rounds the fractional seconds to the nearest whole number instead of
        // truncating, so 10.6 seconds becomes 11.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Runs alongside the download and is stopped by name when the response arrives; if it gets
    /// there first, it replaces the loading tip with a failure tip.
    /// </summary>
    IEnumerator LoadingDetailTimeout()
    {
        yield return new WaitForSeconds(10);
        UITip.Self.Hide();
        UITip.Self.ShowTip("读取牌局信息失败", false);
    }
}
