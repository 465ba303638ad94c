/*
 * Lists the player's combat records page by page. Show starts a signed request for page 1,
 * CombatIE parses the JSON reply into CombateItemData, and SetData appends one row per record
 * below the rows already in the grid. Dragging the list to its bottom requests the next page,
 * until a page comes back short. Clicking a row that has an offline key swaps the list for the
 * details panel, and the close button first backs out of details before hiding the whole panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class UIReport : MonoBehaviour
{

    /// <summary>
    /// Set by the constructor to the most recently constructed instance.
    /// </summary>
    public static UIReport Self;

    private UIReport()
    {
        Self = this;
    }

    GameObject tempItemGo;
    GameObject backGo;
    GameObject Tips;

    Transform gridTran;
    UIScrollView scrollView;
    LoadWaitMsg _UILoadWait;
    UIDetails _UIDetails;

    bool isInit = false;
    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            // Hide at the end of Start uses _UILoadWait, Tips and gridTran, so these must be found
            // first.
            _UILoadWait = transform.FindChild("LoadWait").GetComponent<LoadWaitMsg>();
            _UILoadWait.Init();
            _UIDetails = transform.FindChild("Details").GetComponent<UIDetails>();
            _UIDetails.Init();
            Tips = transform.Find("Tips").gameObject;
            Tips.SetActive(false);
            backGo = transform.Find("BtnClose").gameObject;
            tempItemGo = transform.Find("Item").gameObject;
            scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            gridTran = transform.Find("ScrollView/Grid");
            UIEventListener.Get(backGo).onClick = OnClickClose;
            // Next pages load only from this end-of-drag callback.
            scrollView.onDragFinished = RefreshRecordList;
            Hide();
        }
    }

    List<UICombatItem> CombatItems = new List<UICombatItem>();

    void InitCombatItems()
    {
        int currItems = CombatItems.Count;
        for (int i = 0; i < pageSize;i++ )
        {
            GameObject item = GameObject.Instantiate(tempItemGo);
            item.transform.parent = gridTran;
            item.transform.localPosition = new Vector3(0, -450 * (currItems + i), 0);
            item.transform.localScale = Vector3.one;
            UICombatItem combatItem = item.GetComponent<UICombatItem>();
            combatItem.Init();
            combatItem.onClickItem = OnClickItem;
            CombatItems.Add(combatItem);
        }
    }

    private void OnClickClose(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0f);
        // A true return from _UIDetails.Hide is taken to mean details were open, so the list is
        // restored instead of the panel closing.
        bool hideDetail = _UIDetails.Hide();
        if (hideDetail)
        {
            scrollView.gameObject.SetActive(true);
        }
        else
        {
            Hide();
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        _UILoadWait.HideUI();
        // Resets paging so the next Show starts again from page 1 with drag loading enabled.
        IsDragLoad = true;
        IsLoading = false;
        currPageNo = 1;
        Tips.SetActive(false);
        // Every row is destroyed on hide and rebuilt on the next load, so CombatItems is not kept
        // in step with the grid.
        for (int i = 0; i < gridTran.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed while this
            // loop runs.
            Destroy(gridTran.GetChild(i).gameObject);
        }
        transform.gameObject.SetActive(false);
    }

    void RefreshRecordList()//下拉滑动到底后回调
    {
        if (!IsDragLoad)
            return;
        
        // The constrain offset for the content's lower bound decides the trigger: at 50 or less,
        // with no load running, the next page is requested.
        Vector3 offset = scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min, scrollView.bounds.min);
        if (offset.y <= 50f && !IsLoading)
        {
            // IsLoading blocks further drag loads until CombatIE gets a reply.
            IsLoading = true;
            // The page number advances before the request; CombatIE takes it back unless the page
            // comes back filled, so the next drag asks for the same page again.
            currPageNo++;
            LoadCombatList(false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The callback hides the waiting message; CombatIE also hides it once a reply arrives.
        _UILoadWait.ShowWaitingMsg("加载数据中...", 15, () =>
        {
            _UILoadWait.HideUI();
        });
        LoadCombatList();
    }

    /// <summary>
    /// Also sent as the request's size; a reply with fewer records than this ends drag loading.
    /// </summary>
    private readonly int pageSize = 5;
    private int currPageNo = 1;
    /// <summary>
    /// IsDragLoad turns false after a short page and turns true again only in Hide.
    /// </summary>
    bool IsDragLoad = true;
    bool IsLoading = false;
    private void LoadCombatList(bool reload = true)
    {
        int uid = Desk.Me.Uid;
        int timestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
        // The sign is the MD5 of these values joined as text in this order. For example, uid 1001,
        // page 2, size 5 and timestamp 42 give "1001254" + "2" followed by GameConfig.Md5Key.
        string signStr = uid.ToString() + currPageNo + pageSize + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(signStr);
        string url = string.Format(GameConfig.URL_GetCombatList + "?uid={0}&page={1}&size={2}&timestamp={3}&sign={4}", uid, currPageNo, pageSize, timestamp, sign);
        StartCoroutine(CombatIE(url, reload));
    }

    IEnumerator CombatIE(string url, bool reload)
    {
        // Escapes the whole URL, including timestamp and sign, before the request.
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;
        // Cleared whatever the outcome, so a failed page does not block the next drag.
        IsLoading = false;
        _UILoadWait.HideUI();
        Debug.Log("战绩 url=" + url);
        Debug.Log("战绩 result=" + www.text);
        if (string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            if (!string.IsNullOrEmpty(data))
            {
                JsonData jsdArray = JsonMapper.ToObject(data);
                JsonData resultCode = jsdArray["result"];
                // Only a result of 200 counts as success; a result that is not a number throws
                // from int.Parse.
                if (resultCode != null && int.Parse(resultCode.ToString()) == 200)
                {
                    JsonData recordArray = jsdArray["data"];
                    // An empty data array is silent on a drag load and shows Tips on the first
                    // load.
                    if (recordArray.IsArray && recordArray.Count > 0)
                    {
                        List<CombateItemData> CombatData = new List<CombateItemData>();

                        for (int i = 0; i < recordArray.Count; i++)
                        {
                            JsonData recordData = recordArray[i];

                            CombateItemData itemData = new CombateItemData();
                            string key = recordData["tabkey"].ToString();//战绩ID
                            string offlinekey = recordData["offlinekey"].ToString();//离线战绩ID
                            string date = recordData["dtime"].ToString();//日期

                            string owner = recordData["owner"].ToString();//房间所有人
                            JsonData playerData = recordData["players"];

                            // Player slot j in the reply fills slot j of each per-player array.
                            for (int j = 0; j < playerData.Count; j++)
                            {
                                string name = (string)playerData[j]["nick"];//昵称
                                string score = (string)playerData[j]["balance"];//分数
                                itemData.names[j] = name;
                                itemData.scores[j] = score;
                                itemData.uids[j] = playerData[j]["uid"].ToString();
                                itemData.siteIds[j] = byte.Parse(playerData[j]["siteId"].ToString());
                            }
                            itemData.date = date;
                            itemData.ownerName = owner;
                            itemData.tableKey = key;
                            itemData.offlinekey = offlinekey;
                            itemData.difen = recordData["difen"].ToString();
                            itemData.playType = recordData["ptype"].ToString();
                            itemData.rounds = recordData["rounds"].ToString();
                            // playerNum later decides the row height in SetData.
                            itemData.playerNum = playerData.Count;
                            CombatData.Add(itemData);
                        }
                        SetData(CombatData, reload);
                        Tips.SetActive(false);
                        yield break;
                    }
                    else
                    {
                        // reload is true only for the load that Show starts.
                        if (reload) { Tips.SetActive(true); }
                    }
                }
                else
                {
                    if (reload) { Tips.SetActive(true); }
                }
            }
            else//服务端返回为空
            {
                if (reload) { Tips.SetActive(true); }
            }

        }
        // Only a filled page (which ends above) keeps the page number that the drag advanced.
        if (!reload)
        {
            currPageNo--;
        }
    }

    private void SetData(List<CombateItemData> data, bool resetScroll)
    {
        // For example, 3 records against a pageSize of 5 end drag loading. Exactly 5 leaves it on,
        // so one more request may come back empty.
        if (data.Count < pageSize)
        {
            IsDragLoad = false;
        }
        int beginIndex = GetFirstHideItemIndex();
        Debug.Log("SetRecords:beginIndex=" + beginIndex);
        Debug.Log("SetRecords:CombatItems.count=" + CombatItems.Count);
        for (int i = 0; i < data.Count; i++)
        {
            GameObject item = GameObject.Instantiate(tempItemGo);
            item.transform.parent = this.gridTran;
            // Each new row is placed after all rows already in the grid, including those added
            // earlier in this loop.
            item.transform.localPosition = new Vector3(0, GetItemCurPositionY(), 0);
            item.transform.localScale = Vector3.one;
            UICombatItem combatItem = item.GetComponent<UICombatItem>();
            combatItem.Init();
            combatItem.onClickItem = OnClickItem;
            CombateItemData d = data[i];
            print("d.playerNum:" + d.playerNum);
            // The name is how GetItemCurPositionY tells row height: up to 4 players is a
            // 260-unit "Half" row, else a 450-unit "Full" row.
            item.name = d.playerNum <= 4 ? "Half" : "Full";
            combatItem.SetCombatItemData(d);
        }
        if (resetScroll)
        {
            // Only first loads scroll back to the top; drag loads keep the current scroll
            // position.
            scrollView.ResetPosition();
        }
    }

    int GetItemCurPositionY()
    {
        int half = 0;
        int full= 0;
        for (int i = 0; i < gridTran.childCount; i++)
        {
            if (gridTran.GetChild(i).name.Equals("Half"))
            {
                half++;
            }
            if (gridTran.GetChild(i).name.Equals("Full"))
            {
                full++;
            }
        }
        // For example, 2 Full rows and 1 Half row give 2 × -450 + 1 × -260 = -1160 for the next
        // row.
        int currpos = full * -450 + half * -260;
        print("GetItemCurPositionY:" + currpos);
        return currpos;
    }

    /// <summary>
    /// 已创建item中第一个隐藏的item
    /// </summary>
    int GetFirstHideItemIndex()
    {
        // Returns the first hidden item's index, or Count when all are visible; three items with
        // the second hidden give 1.
        int index = CombatItems.Count;
        for (int i = 0; i < CombatItems.Count; i++)
        {
            if (!CombatItems[i].Visible)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    void OnClickItem(string offlineKey, CombateItemData data)
    {
        // Records without an offline key do nothing when clicked.
        if (!string.IsNullOrEmpty(offlineKey))
        {
            scrollView.gameObject.SetActive(false);
            _UIDetails.LoadDetail(offlineKey, data);
        }
    }
}
