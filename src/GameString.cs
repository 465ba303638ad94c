/*
 * Loads the prompt-text table once and keeps it in a static field. Init reads the
 * Chinese/gameString text asset, deserializes its XML into a CNString and publishes the result as
 * GameString.cnString for other code to read.
 */
using UnityEngine;
///游戏中使用的提示字符
 
public class GameString
{
    /// <summary>
    /// Stays null until Init has run, so any read before Init gets null.
    /// </summary>
    public static CNString cnString;
    public GameString()
    {
        
    }

    /// <summary>
    /// 初始化字多语言库
    /// </summary>
    public static void Init()
    {
        // The resource path is fixed to the Chinese text set; xmlText is used without a null check, so
        // a missing asset throws here.
        TextAsset xmlText = HallResHelper.LoadTexgAsset("Chinese/gameString");
        CNString tmpString = XMlDesSer.XmlDeserialize<CNString>(xmlText.text);

        // Assigned only after deserialization returns, so if XmlDeserialize throws, any earlier
        // table stays in place.
        cnString = tmpString;
    }
}

/// <summary>
/// Holds one public string per prompt text and has no logic of its own; GameString.Init creates and
/// fills it from XML.
/// </summary>
public class CNString
{
    public string begin_bipai;
    public string ready_next_game;
    public string buqiang;
    public string qiang;
    public string ready;
    public string pleaseReady;
    public string pleaseReady2;
    public string getBanker;
    public string waitStart;
    public string RandomBanker;
    public string PublicBanker;
    public string WaitBanker;
    public string js_win;
    public string js_lose;
    public string look;
    public string waitXz;
    public string waitOtherXz;
    public string waitShuNiu;
    public string findDesk;
    public string waitNextTurn;
    public string Tp_likai;
    public string Di;
    public string Ming;
    public string Lun;
    public string None_pai;
    public string Unlegal;
    public string diyimin;
    public string diermin;
    public string disanmin;
    public string disimin;
    public string diwumin;
    public string Tp_wait;
    public string btn_Start;
    public string btn_ChangeDesk;
    public string btn_QuitDesk;
    public string gametip_exitDesk;
    public string bei;
    public string bet;
    public string qingright;
    public string showPattern;
    public string ReadyForNext;
    public string PaiType;
    public CNString()
    {
         
    }
}
