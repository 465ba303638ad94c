/*
 * Fills the top bar of the table with the desk number, round, play type, base stake, clock, record
 * number and battery gauge. Start caches the labels, and OnEnable starts once-a-minute updates of
 * the time and battery through InvokeRepeating. Clear blanks the labels, zeroes the current round
 * in GameRun and cancels those updates. The battery level is read from a Linux sysfs file, and a
 * failed read or an out-of-range level hides the gauge and stops the polling. PlaybackSetInfo
 * fills the same labels for replays.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// 桌子信息界面
/// </summary>
public class UITopInfo : MonoBehaviour
{
    public static UITopInfo Self;
    /// <summary>
    /// 桌子编号
    /// </summary>
    UILabel lbDeskId;
    /// <summary>
    /// 当前局数
    /// </summary>
    UILabel lbTurnId;
    /// <summary>
    /// 玩法类型
    /// </summary>
    UILabel lbPlayType;
    /// <summary>
    /// 底金
    /// </summary>
    UILabel lbDijin;
    /// <summary>
    /// 现在时间
    /// </summary>
    UILabel lbTime;
    /// <summary>
    /// 战绩编号
    /// </summary>
    UILabel lbJuhao;
    /// <summary>
    /// 电量条
    /// </summary>
    GameObject objBatteryBg;

    UISprite spBatteryFg;

    UITopInfo()
    {
        // Self is assigned again in Start.
        Self = this;
    }

    void Start()
    {
        Self = this;
        lbDeskId = transform.Find("Left/DeskIdLabel/Label").GetComponent<UILabel>();
        lbTurnId = transform.Find("Left/TurnIdLabel/Label").GetComponent<UILabel>();
        lbPlayType = transform.Find("Left/PlayTypeLabel/Label").GetComponent<UILabel>();
        lbDijin = transform.Find("Left/DijinLabel/Label").GetComponent<UILabel>();
        lbTime = transform.Find("Right/Time").GetComponent<UILabel>();
        lbJuhao = transform.Find("Right/Juhao").GetComponent<UILabel>();
        objBatteryBg = transform.Find("Right/BatteryBg").gameObject;
        spBatteryFg = transform.Find("Right/BatteryBg/BatteryFg").GetComponent<UISprite>();
    }

    void OnEnable()
    {
        // The clock refreshes every 60 s starting now, so the label can lag by up to a minute.
        InvokeRepeating("SetTime", 0f, 60f);
        InvokeRepeating("SetBattery", 0f, 60f);
    }

    public void SetDeskId(string deskId)
    {
        print("SetDeskId:" + deskId);
        lbDeskId.text = deskId;
    }

    public void SetTurn(byte turn)
    {
        Debug.Log("curturn:" + turn + " totalTurn:" + GameRun.Self.totalJushu);
        GameRun.Self.curJushu = turn;
        // Uses NGUI colour markup: turn 3 of 10 shows a yellow 3 followed by "/10". The method
        // also stores the turn in GameRun.curJushu.
        lbTurnId.text = "[FFFF00]" + turn.ToString() + "[-]/" + GameRun.Self.totalJushu;
    }

    public void SetPlayType(byte playType)
    {
        print("playType:" + playType);
        // Codes 0 to 3 map to named play types, and any other value shows an error text that
        // includes the number.
        switch (playType)
        {
            case 0:
                lbPlayType.text = PlayTypeName.QiangZhuang;
                break;
            case 1:
                lbPlayType.text = PlayTypeName.ShangZhuang;
                break;
            case 2:
                lbPlayType.text = PlayTypeName.DingZhuang;
                break;
            case 3:
                lbPlayType.text = PlayTypeName.KanZhuang;
                break;
            default:
                lbPlayType.text = "类型错误:" + playType;
                break;
        }
    }

    public void SetDijin(string dijin)
    {
        print("dijin:" + dijin);
        // Only the exact string "0" blanks the label; any other text is shown unchanged.
        if (dijin.Equals("0"))
        {
            lbDijin.text = string.Empty;
        }
        else
        {
            lbDijin.text = dijin;
        }
    }

    public void SetJuhao(string juhao)
    {
        lbJuhao.text = juhao;
    }

    public void PlaybackSetInfo(int deskId, string juhao, byte playType, long dijin, CoinType coinType)
    {
        lbDeskId.text = deskId.ToString();
        lbJuhao.text = juhao;
        // In playback type 3 shows the name SetPlayType gives it; any other type above 1 shows as
        // fixed banker.
        lbPlayType.text = playType == 0 ? "抢庄" : playType == 1 ? "上庄" : playType == 3 ? PlayTypeName.KanZhuang : "固定庄";
        lbDijin.text = Utility.ToDecimal(dijin);
        // The try mark is shown only for the Gold coin type.
        UIBg.Self.SetTryMark(coinType == CoinType.Gold);
    }

    public void Clear()
    {
        lbDeskId.text = string.Empty;
        lbTurnId.text = string.Empty;
        lbDijin.text = string.Empty;
        lbPlayType.text = string.Empty;
        lbJuhao.text = string.Empty;

        GameRun.Self.curJushu = 0;

        // Clear stops the repeating updates; re-enabling the object restarts them.
        CancelInvoke("SetTime");
        CancelInvoke("SetBattery");
    }

    /// <summary>
    /// 0~100
    /// </summary>
    /// <param name="level"></param>
    public void SetBattery(int level)
    {
        Debug.Log("电量:" + level);
        // If the method is called before Start has cached the references, it runs Start to look
        // them up.
        if (!objBatteryBg)
        {
            Start();
        }
        // Accepts 0 to 100, and -1 is the failure value; anything outside the range hides the
        // gauge and cancels the repeating battery update.
        if (level <= -1 || level > 100)
        {
            objBatteryBg.SetActive(false);
            CancelInvoke("SetBattery");
            return;
        }
        objBatteryBg.SetActive(true);
        float value = level / 100f;
        spBatteryFg.fillAmount = value;
        // The colour blends from (255,70,33) when empty to (35,230,60) when full; level 50 gives
        // value 0.5 and the colour (145,150,46) after the byte casts.
        float r = NGUIMath.Lerp(255f, 35f, value);
        float g = NGUIMath.Lerp(70f, 230f, value);
        float b = NGUIMath.Lerp(33f, 60f, value);
        spBatteryFg.color = new Color32((byte)r, (byte)g, (byte)b, 255);
        if (!spBatteryFg.parent.gameObject.activeSelf)
        {
            spBatteryFg.parent.gameObject.SetActive(true);
        }
    }

    public void SetBattery()
    {
        // Draws the gauge the same way as SetBattery(int) but reads the level itself, which lets
        // InvokeRepeating call it by name.
        int level = GetBatteryLevel();
        Debug.Log("电量:" + level);
        if (level <= -1 || level > 100)
        {
            objBatteryBg.SetActive(false);
            CancelInvoke("SetBattery");
            return;
        }
        objBatteryBg.SetActive(true);
        float value = level / 100f;
        spBatteryFg.fillAmount = value;
        float r = NGUIMath.Lerp(255f, 35f, value);
        float g = NGUIMath.Lerp(70f, 230f, value);
        float b = NGUIMath.Lerp(33f, 60f, value);
        spBatteryFg.color = new Color32((byte)r, (byte)g, (byte)b, 255);
        if (!spBatteryFg.parent.gameObject.activeSelf)
        {
            spBatteryFg.parent.gameObject.SetActive(true);
        }

    }

    private void SetTime()
    {
        // Formatted with the short time pattern of the current culture.
        lbTime.text = DateTime.Now.ToShortTimeString();
    }

    private int GetBatteryLevel()
    {
        try
        {
            string str = File.ReadAllText("/sys/class/power_supply/battery/capacity");

            // int.Parse accepts the trailing newline that the file content ends with.
            return int.Parse(str);
        }
        catch (Exception ex)
        {
            // Any failure, such as a missing file or non-numeric text, is logged and ends in -1,
            // which the callers treat as out of range.
            Debug.Log("Failed to read battery power; " + ex.Message);
        }
        return -1;
    }
}
