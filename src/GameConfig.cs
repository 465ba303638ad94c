/*
 * Holds static game settings. InitGameConfig deserializes the local gameconfig text asset into
 * GameConfigXML, parses two comma-separated chat sound lists into PlayerSoundIndex, and copies
 * protocol, host and port strings into static fields. The URL properties rebuild their strings on
 * every read from those fields, so they reflect whatever InitGameConfig last set. Before
 * InitGameConfig, URL_HOST and URL_PORT are null, and the configxml-backed properties throw. API
 * endpoints add ":" plus URL_PORT, while pay and poker endpoints append HTTP_TYPE_PORT, which
 * carries its own colon.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class GameConfig
{
    /// <summary>
    /// MD5加密KEY
    /// </summary>
    public static string Md5Key = "YOUR_MD5_KEY";

    /// <summary>
    /// 登录端口
    /// </summary>
    public const int LoginPort = 4000;

    /// <summary>
    /// KeepLive超时为15s
    /// </summary>
    public const float KeepLiveTime = 15f;

    /// <summary>
    /// 在线30分钟
    /// </summary>
    public const int Const_OnLine = 1800;

    //ssl打开true     线上线下都要修改端口  ios不要用https
    public static string HTTP_TYPE = "https://";
    /// <summary>
    /// These defaults hold only until InitGameConfig replaces them with the config file's values.
    /// </summary>
    public static string HTTP_TYPE_PORT = ":720";


    /// <summary>
    /// 网站域名变量
    /// </summary>
    public static string URL_HOST;
    /// <summary>
    /// Stored without a colon; the getters insert ":" before it.
    /// </summary>
    public static string URL_PORT;
    public static bool ActiveApplePay;
    public static bool IsChecked;
    /// <summary>
    /// Row 0 comes from Player_Sound1 and row 1 from Player_Sound2, with one column per entry.
    /// </summary>
    public static int[,] PlayerSoundIndex;
    /// <summary>
    /// Set by InitGameConfig. The properties below read through it and throw a
    /// NullReferenceException while it is null.
    /// </summary>
    public static GameConfigXML configxml;


    public static string AppVersion
    {
        get
        {
            return configxml.AppVersion;
        }
    }

    public static string GameName
    {
        get
        {
            return configxml.GameName;
        }
    }

    public static int GameId
    {
        get
        {
            return configxml.GameId;
        }
    }
    /// <summary>
    /// Comes from GameConfigXML, whose VersionId field starts at 258.
    /// </summary>
    public static int VersionId
    {
        get
        {
            return configxml.VersionId;
        }
    }

    public static int GameCurrSP
    {
        get
        {
            return configxml.GameCurrSP;
        }
    }

    public static string SoundResPath
    {
        get
        {
            return configxml.Sound_url;
        }
    }

    public static void InitGameConfig()
    {
        Debug.Log("InitGameConfig");

        TextAsset ta = HallResHelper.LoadTexgAsset("Chinese/gameconfig");//资源整合更改为读取本地资源
        //读取游戏配置
        configxml = XMlDesSer.XmlDeserialize<GameConfigXML>(ta.text);

        //解析播放声音
        string[] player_sound1 = configxml.Player_Sound1.Split(',');
        string[] player_sound2 = configxml.Player_Sound2.Split(',');
        // The column count comes from the first list only. For "1,2,3" and "4,5,6" this gives a
        // 2x3 array. A shorter second list throws IndexOutOfRangeException, and extra entries in a
        // longer one are ignored. Convert.ToInt32 throws FormatException on a non-numeric piece,
        // such as the empty piece after a trailing comma.
        int count = player_sound1.Length;
        PlayerSoundIndex = new int[2, count];
        for (int i = 0; i < count; i++)
        {
            PlayerSoundIndex[0, i] = Convert.ToInt32(player_sound1[i]);
            PlayerSoundIndex[1, i] = Convert.ToInt32(player_sound2[i]);
        }

        //读取网址和端口配置
        HTTP_TYPE = configxml.HTTP_TYPE;
        // This overwrites the declared defaults, so later URL reads use the file's protocol and
        // port.
        HTTP_TYPE_PORT = configxml.HTTP_TYPE_PORT;//通用ios安卓

        URL_HOST = configxml.URL_HOST;
        URL_PORT = configxml.URL_PORT;
    }

    /***************
* ip地址
* ************
*/
    public static List<string> LoginIP
    {
        get
        {
            // Builds a new one-element list on every read, so callers may change it freely.
            List<string> ips = new List<string>();
            ips.Add(URL_HOST);
            return ips;
        }
    }

    /// <summary>
    /// 备用登录IP
    /// </summary>
    public static List<string> LoginIPBak
    {
        get
        {
            // Returns the same single host as LoginIP.
            List<string> ips = new List<string>();
            ips.Add(URL_HOST);
            return ips;
        }
    }

    /// <summary>
    /// 检查手机号
    /// </summary>
    public static string REG_CHECK_MOBILE_URL
    {
        get
        {
            // Returned as an unformatted template with placeholders {0} through {9}.
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/login?gplatform={0}&productid={1}&loginname={2}&nickname={3}&password={4}&actype={5}&oddtype={6}&token={7}&cur={8}&key={9}";
        }
    }

    /// <summary>
    /// 战绩详情
    /// </summary>
    public static string URL_GAMBLING_DETAILS
    {
        get
        {
            // The gplatform value is fixed here; {0} is the round and {1} the key.
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/getMjDetail?gplatform=044&round={0}&key={1}";//trid
        }
    }

    /// <summary>
    /// 游戏回放请求地址
    /// </summary>
    public static string URL_REPLAY
    {
        get
        {
            // Has no port segment, so the scheme's default port applies.
            return HTTP_TYPE + URL_HOST + "/game/whzx/playback/getplayinfo.php?gameid=4&replayid={0}";
        }
    }

    /// <summary>
    /// 获取游戏回放标签地址
    /// </summary>
    public static string URL_REPLAY_SIGN
    {
        get
        {
            return HTTP_TYPE + URL_HOST + "/game/whzx/playback/getremark.php?gameid=4&replayid={0}";
        }
    }

    /// <summary>
    /// 牌局记录
    /// </summary>
    public static string URL_GAMBLING_LIST
    {
        get
        {
            // Bare endpoint with no query template.
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/getMjOrder";

        }
    }

    /// <summary>
    /// 兑换记录
    /// </summary>
    public static string URL_AMOUNT_LIST
    {
        get
        {
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/getCharge";
        }
    }



    /// <summary>
    /// 战绩统计
    /// </summary>
    public static string URL_Statistics
    {
        get
        {
            // Template with six placeholders, {0} through {5}.
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/getUserRelation?uid={0}&win={1}&cointype={2}&page={3}&num={4}&key={5}";
        }
    }

    /// <summary>
    /// 详细战报
    /// </summary>
    public static string URL_Report
    {
        get
        {
            // Like the replay URLs, this one skips any port.
            return HTTP_TYPE + URL_HOST + "/game/webtool/mj/report.html";
        }

    }

    /// <summary>
    /// 微信登录接口
    /// </summary>
    public static string URL_WECHAT_LOGIN
    {
        get
        {
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/api/account/wechatlogin";

        }
    }

    /// <summary>
    /// 获取微信头像
    /// </summary>
    public static string URL_WECHAT_HEAD
    {
        get
        {
            /////////////////上线请求域名
            return HTTP_TYPE + URL_HOST + ":850/qlws/images/1/{0}.jpg";
        }
    }

    /// <summary>
    /// 网上商城
    /// </summary>
    public static string URL_GOODS_LIST
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Api/Pay/getGoodList";
        }
    }

    /**
    * 微信订单接口
    */
    public static string URL_WECHAT_ORDER
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Api/Pay/weixinOrder";
        }
    }

    /**
     * 充值记录
     */
    public static string URL_PAY_RECORD
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Api/Pay/getPayRecord";
        }
    }

    /// <summary>
    /// 申请代理
    /// </summary>
    public static string URL_INSERT_AGENT
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Game/insertAgent";
        }
    }

    /// <summary>
    /// 申请代理
    /// </summary>
    public static string URL_APPLY_AGENT
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Game/insertAgentApply";
        }
    }

    public static string URL_GET_SCROLL_MESSAGE
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Game/getScrollMsg";
        }
    }

    public static string URL_GET_SYSTEM_MESSAGE
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Game/getSystemMsg";
        }
    }

    public static string URL_FEEDBACK
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/game/webtool/req/setQuestion.php";
        }
    }

    /// <summary>
    /// 大厅6.15日增加的配置参数
    /// </summary>
    public static string URL_VERSION_CONFIG
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Game/getVersionConfig";
        }
    }


    public static string URL_SHARE_ICON
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/game/images/niuniu_icon.png";
        }
    }

    public static string URL_SHARE_DOWNLOAD
    {
        get
        {
            // Fixed address that ignores HTTP_TYPE and URL_HOST.
            return "http://share.example/niuniu.html";
        }
    }

    /// <summary>
    /// 获取房间战绩列表
    /// </summary>
    public static string URL_GetCombatList
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Niuniu/getCombatRecord";
        }
    }

    /// <summary>
    /// 获取房间战绩详情
    /// </summary>
    public static string URL_GetCombatDetails
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Niuniu/getCombatDetail";
        }
    }
    /// <summary>
    /// 获取回放数据
    /// </summary>
    public static string URL_GetReplay
    {
        get
        {
            return HTTP_TYPE + URL_HOST + HTTP_TYPE_PORT + "/Poker/Game/getGamePlayData";
        }
    }

    /// <summary>
    /// 初始化开房配置
    /// </summary>
    public static string URL_InitDeskConfig
    {
        get
        {
            // Follows the ":" + URL_PORT pattern, like the other /api endpoints.
            return HTTP_TYPE + URL_HOST + ":"+URL_PORT+"/api/games/getConfigs";
        }
    }

    /// <summary>
    /// 创建房间
    /// </summary>
    public static string URL_CreatDesk
    {
        get
        {
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/api/games/createTable";
        }
    }

    /// <summary>
    /// 获取房间列表
    /// </summary>
    public static string URL_GetDeskList
    {
        get
        {
            return HTTP_TYPE + URL_HOST + ":" + URL_PORT + "/api/games/tableList";
        }
    }

}

/// <summary>
/// Field-for-field target for XMlDesSer.XmlDeserialize. HTTP_TYPE_PORT must include its colon and
/// URL_PORT must not, to match how GameConfig concatenates them. The two Player_Sound lists need
/// equal lengths.
/// </summary>
public class GameConfigXML
{
    public int VersionId = 258;
    /// <summary>
    /// app版本号
    /// </summary>
    public string AppVersion;

    public string GameName;
    /// <summary>
    /// 游戏id
    /// </summary>
    public int GameId;
    /// <summary>
    /// 游戏币种
    /// </summary>
    public int GameCurrSP;
    /// <summary>
    /// 游戏声音资源地址
    /// </summary>
    public string Sound_url;
    /// <summary>
    /// 游戏聊天对应声音索引1
    /// </summary>
    public string Player_Sound1;
    /// <summary>
    /// 游戏聊天对应声音索引2
    /// </summary>
    public string Player_Sound2;
    /// <summary>
    /// 网站域名
    /// </summary>
    public string URL_HOST;
    /// <summary>
    /// 网站协议(http://或https://)
    /// </summary>
    public string HTTP_TYPE;
    /// <summary>
    /// 网站端口(带冒号)
    /// </summary>
    public string HTTP_TYPE_PORT;
    /// <summary>
    /// 接口端口
    /// </summary>
    public string URL_PORT;
}
