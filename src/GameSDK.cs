using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Account storage, signing and time helpers, and the create-room options fetched from the server.
/// </summary>
public static class GameSDK
{
    #region 创建房间配置
    public static string playType;
    public static string lsDifen;
    public static string lsJushu;
    public static string lsYuanbao;
    public static string lsBankerType;
    public static string lsRateType;
    public static string lsDefault;
    #endregion

    #region 账号
    const string KeyVisitorAccount = "VisitorAccount";
    const string KeyVisitorPwd = "VisitorPwd";

    /// <summary>
    /// [0] account, [1] password; both empty when nothing is stored.
    /// </summary>
    public static string[] GetVisitorAccount()
    {
        return new string[] { PlayerPrefs.GetString(KeyVisitorAccount, string.Empty), PlayerPrefs.GetString(KeyVisitorPwd, string.Empty) };
    }

    public static void SetVisitorAccount(string account, string password)
    {
        PlayerPrefs.SetString(KeyVisitorAccount, account);
        PlayerPrefs.SetString(KeyVisitorPwd, password);
    }

    public static void ClearVisitorAccount()
    {
        PlayerPrefs.SetString(KeyVisitorAccount, string.Empty);
        PlayerPrefs.SetString(KeyVisitorPwd, string.Empty);
    }

    /// <summary>
    /// Keeps the signed-in account as the stored one, so the next launch signs in with it.
    /// </summary>
    public static void SavePlayerInfo(int gameId, string userId, string password, int sp)
    {
        SetVisitorAccount(userId, password);
    }

    /// <summary>
    /// The web name of a game login id: the part after the platform prefix ("xxp-abc" gives "abc",
    /// "guest-30000001234" gives "30000001234").
    /// </summary>
    public static string GetUid(string userId)
    {
        if (string.IsNullOrEmpty(userId))
        {
            return string.Empty;
        }
        int index = userId.IndexOf('-');
        return index < 0 ? userId : userId.Substring(index + 1);
    }
    #endregion

    #region 工具
    public static string Md5(string text)
    {
        return GameMath.getMd5Hash(text);
    }

    public static string GetRandom(int length)
    {
        return Utility.GetRandom(length);
    }

    /// <summary>
    /// True when node is a JSON object that has key, even with a null value.
    /// </summary>
    public static bool Has(JsonData node, string key)
    {
        return node != null && node.IsObject && node.ContainsKey(key);
    }

    public static void ExitApp()
    {
        Application.Quit();
    }

    public static void OpenNewURL(string url)
    {
        Application.OpenURL(url);
    }
    #endregion

    #region 时间
    static readonly DateTime UnixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long GetCurrentUnixTimestampSeconds()
    {
        return (long)(DateTime.UtcNow - UnixStart).TotalSeconds;
    }

    public static long GetTimeByDateTime(DateTime dt)
    {
        return Utility.GetTimeByDateTime(dt);
    }

    /// <summary>
    /// Local time of a Unix-seconds string; text that is not a number gives 1970-01-01.
    /// </summary>
    public static DateTime GetNormalTime(string unixSeconds)
    {
        long seconds;
        if (!long.TryParse(unixSeconds, out seconds))
        {
            seconds = 0;
        }
        return UnixStart.AddSeconds(seconds).ToLocalTime();
    }
    #endregion
}
