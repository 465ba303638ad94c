/*
 * Holds game-wide static state and switches between the login, hall and game UI roots. Start finds
 * the three roots by name, so the Show and Hide methods work only after it has run. Each Show sets
 * curScene, which the Is...Scene checks read. Update polls isFailLogin, which other code sets, and
 * turns it into a one-time failure message. PlayTypeName maps play type indices 0 to 3 to display
 * names.
 */
using UnityEngine;

public static class PlayTypeName
{
    public static string QiangZhuang = "自由抢庄";
    public static string ShangZhuang = "牛牛上庄";
    public static string DingZhuang = "固定庄家";
    public static string KanZhuang = "明牌抢庄";

    /// <summary>
    /// Any byte outside 0..3 logs an error and returns that error text as the name, so callers
    /// always get a string.
    /// </summary>
    public static string GetTypeName(byte index)
    {
        switch (index)
        {
            case 0:
                return QiangZhuang;
            case 1:
                return ShangZhuang;
            case 2:
                return DingZhuang;
            case 3:
                return KanZhuang;
            default:
                Debug.LogError("错误的玩法号:" + index);
                return "错误的玩法号:" + index;
        }
    }
}
public class UIGlobal : MonoBehaviour
{
    private static GameObject objLogin;
    private static GameObject objHall;
    private static GameObject objGame;
    public static CurScene curScene;

    public static bool isFailLogin = false;
    public static bool isQRLogin = false;

    public static bool is4_2 = false;
    public static int openNumWhileSendPoker=0;

    public static string serviceUrl = string.Empty;
    public static string shareUrl = string.Empty;

    public static MyInifo MyGameInfo = new MyInifo();

    private static System.Action hq;

    // Use this for initialization
    void Start()
    {
        objLogin = GameObject.Find("UI_Login");
        objHall = GameObject.Find("UI_Hall");
        objGame = GameObject.Find("UIGame");
        curScene = CurScene.Login;
        MessageLogic.ActionLater(1,()=> {
        });

        print("ThreadId:"+System.Threading.Thread.CurrentThread.ManagedThreadId);
    }

    // Update is called once per frame
    void Update()
    {
        // Other code asks for the failure message by setting this flag, and the message is then
        // shown from Update on the main thread. The flag is cleared first so each failure shows
        // the box once.
        if(isFailLogin)
        {
            isFailLogin = false;
            UILoading.Hide();
            UIMsgBox.ShowMsgBox("[7D2F00FF]连接失败[-]");
        }
        

    }

    public enum CurScene
    {
        Login,
        Hall,
        Game
    }

    public static void ShowLogin()
    {
        print("ShowLogin");
        objLogin.SetActive(true);
        // The hall root stays active while its panels are hidden through HideAll. The game root is
        // turned off and background music is disabled.
        objHall.SetActive(true);
        curScene = CurScene.Login;
        UIHall.Self.HideAll();
        SoundHelper.Self.BackSoundEnable = false;

        objGame.SetActive(false);
        UILoginView.Self.ShowLoginBtn();
    }

    public static void ShowHall()
    {

        print("ShowHall");
        UILoading.Hide();

        objHall.SetActive(true);
        objLogin.SetActive(false);

        curScene = CurScene.Hall;
        // Pending delayed actions in MessageLogic are all cancelled and its globals cleared before
        // hall data is requested. After that, SendMsg_2_109 is sent, the hall data reloads, and
        // GameRun and GameModel are reset.
        Debug.LogWarning("返回大厅删除所有在MessageLogic中的协程，请注意！");
        MessageLogic.CancelActionLater();
        MessageLogic.Self.ClearGloble();
        SoundHelper.Self.PlaySound("menuBGMMono", SoundType.backSound);
        MessageLogic.SendMsg_2_109();
        UIHall.Self.LoadHallData();
        GameRun.Self.G_Reset();

        UIEndCount.Self.Hide();

        objGame.SetActive(false);
        GameModel.Self.reset();

        UIDismiss.Self.Hide();
        UIPlayerInfo.Self.Hide();
    }

    public static void ShowGame()
    {
        print("ShowGame");
        objGame.SetActive(true);
        objHall.SetActive(false);
        objLogin.SetActive(false);
        curScene = CurScene.Game;
        SoundHelper.Self.PlaySound("bgm", SoundType.backSound);
    }

    public static void HideLogin()
    {
        print("HideLogin");
        objLogin.SetActive(false);
    }

    public static void HideHall()
    {
        print("HideHall");
        UIHall.Self.HideAll();
        objHall.SetActive(false);
    }

    public static void HideGame()
    {
        print("HideGame");
        objGame.SetActive(false);
    }

    public static bool IsLoginScene()
    {
        return curScene==CurScene.Login;
    }

    public static bool IsHallScene()
    {
        return curScene==CurScene.Hall;
    }

    public static bool IsGameScene()
    {
        return curScene==CurScene.Game;
    }

    /// <summary>
    /// Unlike PlayTypeName.GetTypeName, this takes an int and returns an empty string for an
    /// unknown type without logging.
    /// </summary>
    public static string GetWordByPlayType(int playType)
    {
        switch (playType)
        {
            case 0:
                return PlayTypeName.QiangZhuang;
            case 1:
                return PlayTypeName.ShangZhuang;
            case 2:
                return PlayTypeName.DingZhuang;
            case 3:
                return PlayTypeName.KanZhuang;
            default:
                return string.Empty;
        }
    }
}
