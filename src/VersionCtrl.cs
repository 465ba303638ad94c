/*
 * Decides at startup whether the app may go on to login, and calls the onFinishCheck delegate when
 * it may. With isCheck on and no earlier check recorded in GameConfig.IsChecked, it requests a
 * signed version config. It compares the server's release version with GameConfig.AppVersion and
 * sets GameConfig.ActiveApplePay from the result. It then either continues or shows an update
 * prompt. Network or parse failures show a retry box that starts the check again.
 */
using LitJson;
using System;
using System.Collections;
using UnityEngine;

public delegate void OnFinishCheck();

public class VersionCtrl : MonoBehaviour 
{
	public static VersionCtrl Self;
    public OnFinishCheck onFinishCheck;

    /// <summary>
    /// When false, the check is skipped and the callback fires after a short delay.
    /// </summary>
    public bool isCheck = true;
	private VersionCtrl()
	{
		Self = this;
	}

    void Start()
    {
        if (isCheck)
        {
            BeginCheck();//开始检验版本
        }
        else
        {
            // A short delay gives listeners time to set onFinishCheck in their own Start; with none
            // set, or this object destroyed meanwhile, nothing is called.
            MessageLogic.ActionLater(0.1f, ()=>
            {
                if (onFinishCheck != null)
                {
                    onFinishCheck();
                }
            });
        }
    }

	public void BeginCheck()
	{
		CheckVersion();
	}

    /// <summary>
    /// 检测版本更新
    /// </summary>
    private void CheckVersion()
    {
        // If a check has already completed, the request is skipped and the callback runs at once.
        if (GameConfig.IsChecked)
        {
            if (onFinishCheck != null)
            {
                onFinishCheck();
            }
        }
        else if (!GameConfig.IsChecked)
        {
            //未检测状态
            UILoading.ShowMsgTimer("加载配置中...", 15, LoadConfigError);
            // The device is always Android here, and it is both sent and signed.
            string device = "Android";
            StartCoroutine(LoadVersionConfig(device));
        }
    }

    private void LoadConfigError()
    {
        // Stopping coroutines cancels a request still running, so a retry does not overlap the old
        // one.
        StopAllCoroutines();
        UILoading.Hide();

        // Confirming the box runs CheckVersion again.
        UIMsgBox.ShowMsgBox("[7D2F00FF]网络连接失败，请重试！[-]", () => { CheckVersion(); });
    }

	/// <summary>
	/// 加载任务入口
	/// </summary>
	private IEnumerator LoadVersionConfig(string device)
	{
        int gameId = GameConfig.GameId;
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        // The sign is the MD5 of gameId, device, timestamp and the shared key joined without
        // separators, matching the query parameters.
        string key = string.Concat(gameId, device, timestamp, GameConfig.Md5Key);
        string sign = GameSDK.Md5(key);

        //获取版本信息
        string getVersionUrl = GameConfig.URL_VERSION_CONFIG
            + "?device=" + device
            + "&timestamp=" + timestamp
            + "&gameid=" + gameId
            + "&sign=" + sign;
        print(getVersionUrl);
        WWW www = new WWW(Uri.EscapeUriString(getVersionUrl));
        yield return www;

        Debug.Log("LoadVersionConfig:" + www.text);
        UILoading.Hide();
        if (www.error == null)
        {
            string configStr = www.text;
            if (!string.IsNullOrEmpty(configStr))
            {
                try
                {
                    JsonData jsonData = JsonMapper.ToObject(configStr);
                    string code = jsonData["result"].ToString();
                    var data = jsonData["data"];
                    // Only result 200 with a data object counts as success; any other shape ends
                    // in LoadConfigError.
                    if ("200".Equals(code) && data != null)
                    {
                        string currVersion = data["version"].ToString();
                        // A missing or null dversion falls back to the release version.
                        string minVersion = !GameSDK.Has(data, "dversion") || data["dversion"] == null ? currVersion : data["dversion"].ToString();
                        string force = data["force"].ToString();
                        string isPush = data["push"].ToString();
                        string downloadURL = data["download"].ToString();
                        print("LoadVersionConfig currVersion:"+currVersion+ " minVersion:" + minVersion + " force:" + force + " isPush:" + isPush + " downloadURL:" + downloadURL);
                        // ParseVersion runs inside the try, so a version string that
                        // System.Version cannot parse also ends in LoadConfigError.
                        ParseVersion(currVersion, minVersion, force, downloadURL,isPush);
                    }
                    else
                    {
                        LoadConfigError();
                        yield break;
                    }
                }
                catch (Exception exp)
                {
                    Debug.LogError(exp.Message);
                    LoadConfigError();
                }
            }
            else
            {
                LoadConfigError();
                yield break;
            }
        }
        else
        {
            LoadConfigError();
            yield break;
        }
    }

    /// <summary>
    /// 解析当前版本信息
    /// </summary>
    /// <param name="currVersion">线上版本</param>
    /// <param name="minVersion">最低需求版本</param>
    /// <param name="forceUpdate">强制更新</param>
    /// <param name="downloadURL">下载网址</param>
    private void ParseVersion(string currVersion, string minVersion, string forceUpdate, string downloadURL,string isPush)
    {
        Version innerVer = new Version(GameConfig.AppVersion);
        Version releaseVer = new Version(currVersion);  // 当前官方发布版
        Version minVer = new Version(minVersion);       // 最低要求版
        print("版本控制 innerVer:" + innerVer + " releaseVer:" + releaseVer + " minVer:" + minVer);
        // Example: app 1.2.0 against release 1.1.0 is newer than the published version, which
        // turns ActiveApplePay on. Equal or older turns it off.
        if (releaseVer < innerVer)
        {
            //运行苹果支付
            GameConfig.ActiveApplePay = true;
            onFinishCheck();
        }
        else if (releaseVer > innerVer)
        {
            //禁用苹果支付
            GameConfig.ActiveApplePay = false;
            print("isPush="+ isPush);
            // A push value of 0 lets an older app continue without a prompt.
            if (isPush.Equals("0"))
            {
                onFinishCheck();
                return;
            }
            // A force value other than 0 gives a prompt whose two actions both exit, one after
            // opening downloadURL. With 0, one action continues to login instead.
            if (!forceUpdate.Equals("0"))
            {
                UIMsgBox.ShowMsgBox("[7D2F00FF]检测到有新版本，请更新！[-]", () => { GameSDK.ExitApp(); },
                    () => { GameSDK.OpenNewURL(downloadURL); GameSDK.ExitApp(); });
            }
            else
            {
                UIMsgBox.ShowMsgBox("[7D2F00FF]检测到有新版本，请更新！[-]", () => { onFinishCheck(); },
                     () => { GameSDK.OpenNewURL(downloadURL); GameSDK.ExitApp(); }, "确认更新", "暂不更新");
            }

        }
        else if (releaseVer == innerVer)
        {
            //版本正确
            GameConfig.ActiveApplePay = false;
            onFinishCheck();
        }
    }

    private void OnDestroy()
    {
        // Clearing the delegate means the delayed call from Start reaches no listener after
        // destruction.
        onFinishCheck = null;
    }
}
