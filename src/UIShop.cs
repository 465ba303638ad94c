/*
 * Runs a shop popup with two tabs: a goods list and a paged recharge history. Show fixes a
 * six-month query window and requests whichever tab is active. Goods come from a plain GET and are
 * laid out by SetGoods on a UIGrid. History pages come from a signed GET and are written by
 * SetRecords into rows that are created in blocks of pageSize and are not destroyed by this class.
 * Further pages load when a drag on the history list finishes near its end, guarded by IsLoading
 * and IsDragLoad. Hide stops pending requests, hides rows and resets paging, so the next Show
 * starts again at page 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UIShop : MonoBehaviour
{
    public static UIShop Self;

    /// <summary>
    /// 商品项目的模板对象
    /// </summary>
    private GameObject tempItem1Go;

    /// <summary>
    /// 充值记录的模板对象
    /// </summary>
    private GameObject tempItem2Go;

    private GameObject content1Go;
    private GameObject content2Go;

    /// <summary>
    /// 充值标签图片
    /// </summary>
    private UISprite spTab1;

    /// <summary>
    /// 充值记录标签图片
    /// </summary>
    private UISprite spTab2;

    /// <summary>
    /// 充值标签背景
    /// </summary>
    private UISprite spTabBg1;

    /// <summary>
    /// 充值记录背景
    /// </summary>
    private UISprite spTabBg2;

    private UIScrollView scrollView1;
    private UIScrollView scrollView2;
    private UIGrid grid1;
    private Transform grid2Tran;

    /// <summary>
    /// 充值消息列表
    /// </summary>
    private readonly List<UIRechageGoodItem> items1 = new List<UIRechageGoodItem>();

    /// <summary>
    /// 充值记录消息列表
    /// </summary>
    private readonly List<UIRechageRecordItem> items2 = new List<UIRechageRecordItem>();

    /// <summary>
    /// True while a history request is in flight. It stops drags and tab switches from starting
    /// another one.
    /// </summary>
    private bool IsLoading = false;

    /// <summary>
    /// 每次请求多少最近的充值记录
    /// </summary>
    private readonly int pageSize = 8;

    /// <summary>
    /// 充值记录 当前请求的页码
    /// </summary>
    private int currPageNo = 1;

    /// <summary>
    /// 开始查询充值记录的时间
    /// </summary>
    private string beginTime;

    /// <summary>
    /// 结束查询充值记录的时间
    /// </summary>
    private string endTime;

    /// <summary>
    /// 是否允许拖动加载更多的充值记录
    /// </summary>
    private bool IsDragLoad = true;

    /// <summary>
    /// Each tab fetches at most once per opening; Hide clears both flags.
    /// </summary>
    private bool isLoadedGoods = false;
    private bool isLoadedRecords = false;
    private LoadWaitMsg _UILoadWait;
    private bool isInit;

    private UIShop()
    {
        Self = this;
    }

    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            var closeBtn = transform.Find("BtnClose").gameObject;
            var mask = transform.Find("Mask").gameObject;
            spTab1 = transform.Find("tab1").GetComponent<UISprite>();
            spTab2 = transform.Find("tab2").GetComponent<UISprite>();
            spTabBg1 = transform.Find("tab1/Sprite").GetComponent<UISprite>();
            spTabBg2 = transform.Find("tab2/Sprite").GetComponent<UISprite>();

            content1Go = transform.Find("Content1").gameObject;
            content2Go = transform.Find("Content2").gameObject;
            tempItem1Go = transform.Find("Content1/Item1").gameObject;
            tempItem2Go = transform.Find("Content2/Item2").gameObject;

            scrollView1 = transform.Find("Content1/ScrollView").GetComponent<UIScrollView>();
            scrollView2 = transform.Find("Content2/ScrollView").GetComponent<UIScrollView>();
            grid1 = transform.Find("Content1/ScrollView/Grid").GetComponent<UIGrid>();
            grid2Tran = transform.Find("Content2/ScrollView/Grid");
            // The wait widget is set up here because Hide below calls HideUI on it.
            _UILoadWait = transform.Find("LoadWait").GetComponent<LoadWaitMsg>();
            _UILoadWait.Init();
            // History starts hidden, so the first Request fetches goods.
            content2Go.SetActive(false);

            UIEventListener.Get(spTabBg1.gameObject).onClick = OnClickTab;
            UIEventListener.Get(spTabBg2.gameObject).onClick = OnClickTab;
            UIEventListener.Get(closeBtn).onClick = OnClickClose;
            UIEventListener.Get(mask).onClick = OnClickMask;

            // Every finished drag on the history list checks whether to fetch the next page.
            scrollView2.onDragFinished = RefreshRecordList;

            // Start leaves the popup closed; it opens only through Show.
            Hide();
        }
    }

    public void Show()
    {
        DateTime now = DateTime.Now;
        // The window runs from midnight six months back to the last second of today, in the
        // yyyy-MM-dd HH:mm:ss form that the history request sends and signs.
        beginTime = now.AddMonths(-6).ToString("yyyy-MM-dd 00:00:00");
        endTime = now.ToString("yyyy-MM-dd 23:59:59");

        gameObject.SetActive(true);
        Request();
    }

    public void Hide()
    {
        // Stopping coroutines drops any reply still pending, so a late response cannot fill rows
        // after the reset below.
        StopAllCoroutines();
        _UILoadWait.HideUI();
        int count = items2.Count;
        for (int i = 0; i < count; i++)
        {
            // GetFirstHiddenItemIndex looks for hidden rows, so after this the next first page is
            // written from row 0 again.
            items2[i].Visible = false;
        }

        count = items1.Count;
        for (int i = 0; i < count; i++)
        {
            items1[i].gameObject.SetActive(false);
        }

        IsDragLoad = true;
        IsLoading = false;
        isLoadedGoods = false;
        isLoadedRecords = false;
        currPageNo = 1;
        gameObject.SetActive(false);
    }

    private void RefreshRecordList()
    {
        // Once a page has come back with fewer than pageSize records, dragging no longer fetches.
        if (!IsDragLoad) return;

        // Takes the constrain offset at the bottom of the content bounds. A y value of 50 or less
        // with no request pending moves to the next page and appends it without resetting the
        // scroll.
        Vector3 offset = scrollView2.panel.CalculateConstrainOffset(scrollView2.bounds.min, scrollView2.bounds.min);
        if (offset.y <= 50 && !IsLoading)
        {
            IsLoading = true;
            currPageNo++;
            StartCoroutine(RequestRecords(false));
        }
    }

    // Callbacks

    private void OnClickClose(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0);
        Hide();
    }

    private void OnClickMask(GameObject go)
    {
        Hide();
    }

    private void OnClickTab(GameObject go)
    {
        // Switching tabs only swaps sprites, depths and content. Each tab requests data only if it
        // has none since the last Hide.
        if (go == spTabBg1.gameObject)
        {
            spTabBg1.spriteName = "bg_title";
            spTab1.spriteName = "chongzhi2";
            spTabBg1.depth = 0;

            spTabBg2.spriteName = "tab_title_weixuanze";
            spTab2.spriteName = "czjl";
            spTabBg2.depth = -1;

            content1Go.gameObject.SetActive(true);
            content2Go.gameObject.SetActive(false);
            if (!isLoadedGoods)
            {
                Request();
            }
        }
        else if (go == spTabBg2.gameObject)
        {
            spTabBg2.spriteName = "bg_title";
            spTabBg2.depth = 0;
            spTab1.spriteName = "chongzhi";
            spTabBg1.spriteName = "tab_title_weixuanze";
            spTab2.spriteName = "czjl2";
            spTabBg1.depth = -1;
            content1Go.gameObject.SetActive(false);
            content2Go.gameObject.SetActive(true);
            // A first page still on its way is not asked for again.
            if (!isLoadedRecords && !IsLoading)
            {
                Request();
            }
        }
    }

    // End Callbacks

    // Send&Recv
    private void Request()
    {
        // If the 15-second wait runs out, it shows a failure box whose confirmation closes the
        // shop.
        _UILoadWait.ShowWaitingMsg("正在加载中...", 15, delegate { UIMsgBox.ShowMsgBox("[7D2F00FF]加载信息失败[-]", () => { Hide(); }); });
        // The active content decides what is fetched.
        if (content1Go.activeSelf)
        {
            StartCoroutine(RequestGoods());
        }
        else
        {
            // reload = true resets the history scroll to the top after the first page. A drag
            // meanwhile asks for no later page.
            IsLoading = true;
            StartCoroutine(RequestRecords(true));
        }
    }

    IEnumerator RequestGoods()
    {
        string url = string.Concat(new object[] { GameConfig.URL_GOODS_LIST, "?level=1",
            "&gameid=", GameConfig.GameId
        });
        var www = new WWW(url);
        print(www.url);
        yield return www;
        // Any transport error shows the failure box, which closes the shop when confirmed.
        if (www.error != null)
        {
            Debug.LogError("请求失败:" + www.error);
            UIMsgBox.ShowMsgBox("[7D2F00FF]加载信息失败[-]", () => { Hide(); });
        }
        else
        {
            Debug.Log("RequestGoods:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            // A reply without data leaves the list as it was.
            if (GameSDK.Has(jsonData, "data"))
            {
                var goodItems = new List<RechageGoodItem>();
                var data = jsonData["data"];
                for (int i = 0; i < data.Count; i++)
                {
                    var good = data[i];
                    var item = new RechageGoodItem();
                    item.productId = good["product_id"].ToString();
                    // Numeric fields are read as text and then parsed. amount becomes diamond and
                    // bonus becomes zengSong.
                    item.id = int.Parse(good["id"].ToString());
                    item.name = good["name"].ToString();
                    item.description = good["description"].ToString();
                    item.price = int.Parse(good["price"].ToString());
                    item.sort = int.Parse(good["sort"].ToString());
                    item.diamond = int.Parse(good["amount"].ToString());
                    item.zengSong = int.Parse(good["bonus"].ToString());

                    goodItems.Add(item);
                }
                SetGoods(goodItems);
            }
        }
    }

    IEnumerator RequestRecords(bool reload)
    {
        string uid = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        string gameid = GameConfig.GameId.ToString();
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        // The sign is the MD5 of uid, gameid, beginTime, endTime, page, size, timestamp and the
        // shared key, joined in that order with no separators. The query string carries the same
        // values, so both must change together.
        string key = string.Concat(new object[] {uid, gameid, beginTime, endTime, currPageNo, pageSize, timestamp, GameConfig.Md5Key});
        string sign = GameSDK.Md5(key);
        string recordUrl = string.Format("{0}?username={1}&gameid={2}&begintime={3}&endtime={4}&page={5}&size={6}&timestamp={7}&sign={8}",
            GameConfig.URL_PAY_RECORD, uid, gameid, beginTime, endTime, currPageNo, pageSize, timestamp, sign);

        Debug.Log("RequestRecords:recordUrl=" + recordUrl);
        // Escaping turns the spaces inside the time strings into %20.
        var www = new WWW(Uri.EscapeUriString(recordUrl));
        yield return www;
        // Cleared as soon as a reply or error arrives, before parsing, so a later drag can request
        // again.
        IsLoading = false;

        if (www.error != null)
        {
            Debug.LogError("请求失败:" + www.error);
            UIMsgBox.ShowMsgBox("[7D2F00FF]加载信息失败[-]", () => { Hide(); });
        }
        else
        {
            Debug.Log("RequestRecords:" + www.text);
            JsonData jsonData = JsonMapper.ToObject(www.text);
            if (GameSDK.Has(jsonData, "data"))
            {
                var recordItems = new List<RechageRecordItem>();
                var data = jsonData["data"];
                for (int i = 0; i < data.Count; i++)
                {
                    var record = data[i];
                    var item = new RechageRecordItem();
                    item.tradeno = record["tradeno"].ToString();
                    item.amount = record["amount"].ToString();
                    item.coin = int.Parse(record["coin"].ToString());
                    item.pagentid = int.Parse(record["pagentid"].ToString());
                    item.order_status = int.Parse(record["order_status"].ToString());
                    item.dtime = record["dtime"].ToString();

                    recordItems.Add(item);
                }
                // reload is true only for the request started by Request, so only that first page
                // resets the scroll position.
                SetRecords(recordItems, reload);
            }
        }
    }

    #region  Set Data
    public void SetGoods(List<RechageGoodItem> goods)
    {
        _UILoadWait.HideUI();
        int index = 0;
        for (int i = 0; i < goods.Count; i++)
        {
            var item = goods[i];

            UIRechageGoodItem g = null;
            GameObject go = null;
            // Existing rows are reused in order. Only a shortfall is instantiated from the
            // template, with Index set to its list position.
            if (i < items1.Count)
            {
                g = items1[i];
                go = g.gameObject;
            }
            else
            {
                go = Instantiate(tempItem1Go);
                g = go.GetComponent<UIRechageGoodItem>();
                g.Index = items1.Count;
                items1.Add(g);
            }
            go.SetActive(true);

            // Every row, new or reused, is put back under the grid, because spare rows are
            // detached below.
            go.transform.parent = grid1.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            g.Set(item);
            index++;
        }

        // Example: five rows exist and three goods arrive. Rows 4 and 3 are detached and hidden,
        // so grid1.Reposition lays out only the three children still under it.
        for (int i = items1.Count - 1; i >= index; i--)
        {
            items1[i].transform.parent = null;
            items1[i].gameObject.SetActive(false);
        }

        isLoadedGoods = true;
        grid1.Reposition();
        scrollView1.ResetPosition();
    }

    public void SetRecords(List<RechageRecordItem> records, bool resetScroll = false)
    {
        _UILoadWait.HideUI();
        // A page shorter than pageSize means there are no more records, so drag loading stops
        // until Hide.
        if (records.Count < pageSize)
        {
            IsDragLoad = false;
        }

        // New records go into the first hidden row onward. When no row is hidden, a new block of
        // pageSize rows is created first.
        var beginIndex = GetFirstHiddenItemIndex();
        Debug.Log("SetRecords:beginIndex=" + beginIndex);
        if (beginIndex == items2.Count)
        {
            InitRecordItems();
        }
        Debug.Log("SetRecords:items2.count=" + items2.Count);

        for (int i = 0; i < records.Count; i++)
        {
            var index = beginIndex + i;
            var item = records[i];
            var g = items2[index];
            // The second argument is true for even overall indexes, so the alternation continues
            // across pages.
            g.Set(item, index % 2 == 0);
        }
        isLoadedRecords = true;

        if (resetScroll)
        {
            scrollView2.ResetPosition();
        }
    }

    private void InitRecordItems()
    {
        int currIndex = items2.Count;
        for (int i = 0; i < pageSize; i++)
        {
            GameObject go = Instantiate(tempItem2Go);
            go.transform.parent = grid2Tran;
            // Rows are placed by hand, 60 units apart. Example: index 8, the first row of the
            // second block, sits at y -480.
            go.transform.localPosition = new Vector3(0, -60 * (currIndex + i), 0);
            go.transform.localScale = Vector3.one;

            var item = go.GetComponent<UIRechageRecordItem>();
            items2.Add(item);
        }
    }

    private int GetFirstHiddenItemIndex()
    {
        // Returns items2.Count when no row is hidden, which SetRecords takes as the cue to grow
        // the list.
        int beginIndex = items2.Count;
        for (int i = 0; i < items2.Count; i++)
        {
            if (!items2[i].Visible)
            {
                beginIndex = i;
                break;
            }
        }

        return beginIndex;
    }
    #endregion

    public class RechageGoodItem
    {
        public string name;
        public string description;
        public int diamond;
        public int price;
        public int id;
        public string productId;
        public int sort;
        /// <summary>
        /// Overwritten from the bonus field when a good is read from the server.
        /// </summary>
        public int zengSong = 2;
    }

    public class RechageRecordItem
    {
        public string tradeno;
        public string amount;
        public int coin;
        public int pagentid;
        public int order_status;
        public string dtime;
    }
}
