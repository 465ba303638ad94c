/*
 * Shows the first system message in a single MsgItem. Show activates the panel and, until a load
 * has succeeded, starts a waiting indicator and a signed HTTP request. isLoad makes later opens
 * reuse the message already shown. Hide stops the request coroutine, so a load cut short by
 * closing the panel is retried on the next Show.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class UIMail : MonoBehaviour
{

    public static UIMail Self;

    private MsgItem msgItem;
    private UIScrollView ScrollView;
    private LoadWaitMsg _UILoadWait;

    private bool isInit;
    /// <summary>
    /// Set only after a reply containing at least one message; failures and empty replies leave it
    /// false, so Show requests again.
    /// </summary>
    private bool isLoad;

    private UIMail()
    {
        Self = this;
    }

    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            var btnClose = transform.Find("BtnClose").gameObject;
            var mask = transform.Find("Mask").gameObject;

            ScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            msgItem = transform.Find("ScrollView/MsgItem").GetComponent<MsgItem>();
            msgItem.Init();
            _UILoadWait = transform.Find("LoadWait").GetComponent<LoadWaitMsg>();
            _UILoadWait.Init();

            UIEventListener.Get(btnClose).onClick = OnClick;
            UIEventListener.Get(mask).onClick = OnMaskClick;
            Hide();
        }
    }

    private void OnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);

        Hide();
    }

    private void OnMaskClick(GameObject go)
    {
        Hide();
    }

    public void Show()
    {
        transform.gameObject.SetActive(true);
        if (isLoad) return;
        _UILoadWait.ShowWaitingMsg("正在加载中...", 15, () =>
        {
            _UILoadWait.HideUI();
        });
        StartCoroutine(RequestSysteMessage());
    }

    public void Hide()
    {
        StopAllCoroutines();
        _UILoadWait.HideUI();
        transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// 请求系统消息
    /// </summary>
    /// <returns></returns>
    private IEnumerator RequestSysteMessage()
    {
        var username = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        int timestamp = (int)GameSDK.GetCurrentUnixTimestampSeconds();
        var gameid = GameConfig.GameId.ToString();
        // Signed as the MD5 of gameid, timestamp and GameConfig.Md5Key, in the same order as the
        // lobby notice request.
        var sign = GameSDK.Md5(gameid + timestamp + GameConfig.Md5Key);
        
        var url = string.Format("{0}?gameid={1}&timestamp={2}&sign={3}",
            GameConfig.URL_GET_SYSTEM_MESSAGE, gameid, timestamp, sign);
        print("消息 RequestSysteMessage url:" + url);
        var www = new WWW(url);
        yield return www;
         // The waiting indicator is hidden as soon as any reply arrives.
         _UILoadWait.HideUI();
        Debug.Log("RequestSysteMessage:result=" + www.text );
        if (www.error != null)
        {
            Debug.LogError("请求失败:" + www.error);
            // Passes Hide as the message box's callback.
            UIMsgBox.ShowMsgBox("[7D2F00FF]加载信息失败[-]", ()=>{this.Hide();});
        }
        else
        {
            var json = JsonMapper.ToObject(www.text);
            // Success here means errorCode "10000"; any other reply leaves the item unchanged.
            if (GameSDK.Has(json,"errorCode") && json["errorCode"].ToString().Equals("10000"))
            {
                var data = json["data"];
                if (data.IsArray && data.Count > 0)
                {
                    var jmsg = data[0];
                    msgItem.MsgContent = jmsg["context"].ToString();
                    msgItem.MsgTime = jmsg["ctime"].ToString();
                    msgItem.MsgTitle = jmsg["title"].ToString();
                    msgItem.Visible = true;
                    isLoad = true;
                }
            }
        }

        // Runs after both success and failure so the view is reset to its start position.
        ScrollView.ResetPosition();
    }
}
