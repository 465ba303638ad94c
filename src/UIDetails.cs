/*
 * Shows the per-round score breakdown of one table's record. LoadDetail clears the panel, shows a
 * wait message and starts DetailsIE. DetailsIE fetches the rounds over HTTP, parses the JSON into
 * DetailsItemData rows with the local player moved to column 0, and hands them to ShowDetails.
 * ShowDetails fills the header names from the first row and grows a pool of UIDetailsItem rows as
 * needed, then SetDetailTotal matches the table totals to header columns by name. A row's replay
 * button calls back RequestReplay, which posts the round key and opens the replay view on success.
 * Init must run before any other call, since it caches every label and prefab the others use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using qnHuBaoHuNew;
using LitJson;

public class UIDetails : MonoBehaviour {

    GameObject itemPrefab;
    Transform gridTran;
    UIScrollView scrollView;

    LoadWaitMsg _UILoadWait;

    /// <summary>
    /// Guards the child lookups in Init, so repeated calls only clear the panel.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// Header labels, one per seat; column i here lines up with score column i in every row and
    /// with lbTotalScore[i].
    /// </summary>
    UILabel[] nameLabel = new UILabel[Desk.maxPlayerCount];
    /// <summary>
    /// Row pool that only grows; rows beyond the current data are cleared and hidden rather than
    /// destroyed.
    /// </summary>
    List<UIDetailsItem> DetailsItems = new List<UIDetailsItem>();

    UILabel[] lbTotalScore = new UILabel[Desk.maxPlayerCount];

    Color cWin = new Color32(218, 28, 28, 255);
    Color cLose = new Color32(15, 112, 13, 255);
    Color cNormal = new Color32(150, 96, 63, 255);

    Color cMyName = new Color32(195, 32, 0, 255); //my name
    Color cOthersName = new Color32(191, 72, 1, 255);//other one player's name


    string _hasLoadedTableKey = string.Empty;

	/// <summary>
	/// Cached lookups run once, but Clear runs on every call, so calling Init again wipes the
	/// header, totals and all pooled rows.
	/// </summary>
	public void Init () {

        if (!isInit)
        {
            isInit = true;

            _UILoadWait = transform.parent.FindChild("LoadWait").GetComponent<LoadWaitMsg>();

            itemPrefab = transform.Find("Item").gameObject;
            scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            gridTran = transform.Find("ScrollView/Grid");

            for (int i = 0; i < nameLabel.Length; i++)
            {
                nameLabel[i] = transform.FindChild("Top/player" + i).GetComponent<UILabel>();
            }

            for (int i = 0; i < lbTotalScore.Length; i++)
            {
                lbTotalScore[i] = transform.FindChild("Total/player" + i).GetComponent<UILabel>();
            }
        }
        Clear();
	}

    void InitDetailItems(int num)
    {
        // New rows continue after the existing ones. Example: with 3 rows pooled and num 2, the
        // new rows get Index 3 and 4 and sit at y -210 and -280.
        int oldCount = DetailsItems.Count;
        for (int i = 0; i < num; i++)
        {
            GameObject obj = GameObject.Instantiate(itemPrefab);
            obj.transform.parent = gridTran;
            obj.transform.localPosition = new Vector3(0, -70 * (oldCount + i), 0);
            obj.transform.localScale = Vector3.one;

            UIDetailsItem item = obj.GetComponent<UIDetailsItem>();
            // Init has to come before Index, because the Index setter toggles the Bg object that
            // Init looks up.
            item.Init();
            item.Index = oldCount + i;
            item.onclick = RequestReplay;
            DetailsItems.Add(item);

        }
    }

 

    /// <summary>
    /// Returns whether the panel was open, so the caller can tell if this call closed anything.
    /// Stopping coroutines first keeps a pending request from filling the panel after it is hidden.
    /// </summary>
    public bool Hide()
    {
        bool ret = gameObject.activeSelf;
        if(ret)
        {
            StopAllCoroutines();
            _UILoadWait.HideUI();
            Clear();
            gameObject.SetActive(false); 
        }
        return ret;
    }

    public void LoadDetail(string tablekey,CombateItemData data)
    {
        transform.gameObject.SetActive(true);

        Clear();

        // The wait message hides itself after 15 seconds; DetailsIE hides it earlier once the
        // request finishes, whatever the outcome.
        _UILoadWait.ShowWaitingMsg("加载数据中...", 15f, () =>
        {
                _UILoadWait.HideUI();
        });   
        
        StartCoroutine(DetailsIE(tablekey,data));
    }

    IEnumerator DetailsIE(string tablekey,CombateItemData totalData)
    {
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        // The sign is the MD5 of tablekey, timestamp and GameConfig.Md5Key joined in that order;
        // RequestReplay builds its sign the same way from the round key.
        string key = tablekey + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(key);

        string url = string.Format(GameConfig.URL_GetCombatDetails + "?offlinekey={0}&timestamp={1}&sign={2}"
            , tablekey, timestamp, sign);

        // The whole formatted URL is escaped in one pass, so characters inside tablekey are
        // escaped here too.
        WWW www = new WWW(System.Uri.EscapeUriString(url));
        yield return www;
        _UILoadWait.HideUI();
        Debug.Log("DetailsIE url=" +url);
        Debug.Log("DetailsIE result=" + www.text);

        // A network error, an empty body, a result other than 200 or an empty data array all end
        // with nothing shown, leaving the panel as LoadDetail cleared it.
        if (string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            if (!string.IsNullOrEmpty(data))
            {
                JsonData jsdArray = JsonMapper.ToObject(data);
                JsonData resultCode = jsdArray["result"];
                if (resultCode!=null && int.Parse(resultCode.ToString()) == 200)
                {
                    JsonData recordArray = jsdArray["data"];

                    if (recordArray.IsArray && recordArray.Count > 0)
                    {
                        List<DetailsItemData> DetailsData = new List<DetailsItemData>();
                        for (int i = 0; i < recordArray.Count; i++)
                        {
                            DetailsItemData item = new DetailsItemData();
                            JsonData recordData = recordArray[i];
                            string round = (string)recordData["senum"];            //第几局
                            int roundid = (int)recordData["sort"];   //局编号
                            string date = (string)recordData["dtime"];  //时间

                            JsonData playerData = recordData["players"];
                            // A round without "me" keeps no column for them.
                            bool isSettedMe = true;
                            // isSettedMe ends false only when some nick equals Desk.Me.Nick; the
                            // second loop sets it back to true as soon as it reaches the local
                            // player.
                            for (int n = 0; n < playerData.Count; n++)
                            {
                                isSettedMe = isSettedMe && !Desk.Me.Nick.Equals((string)playerData[n]["nick"]);
                            }
                            for (int n = 0; n < playerData.Count; n++)
                            {
                                string name = (string)playerData[n]["nick"];
                                string score = (string)playerData[n]["balance"];

                                // Until the local player has been seen, others shift one column
                                // right so column 0 stays free for "me". Example: players [A, Me,
                                // B] end up as [Me, A, B]. If "me" is not in the round, nobody
                                // shifts.
                                int index = isSettedMe ? n : (n + 1); //为了让自己始终在第一位,把自己的数据插入到index=0的位置
                                if (name.Equals(Desk.Me.Nick))
                                {
                                    item.names[0] = name;
                                    item.scores[0] = score;
                                    isSettedMe = true;
                                }
                                else
                                {
                                    item.names[index] = name;
                                    item.scores[index] = score;
                                }

                            }

                            item.juhao = round;
                            item.jushu = roundid.ToString();

                            // Inserting at the front reverses the server order, so the last record
                            // received becomes data[0] and the top row.
                            DetailsData.Insert(0, item);

                        }
                        // Recorded only after a non-empty result has been parsed.
                        _hasLoadedTableKey = tablekey;

                        ShowDetails(DetailsData,totalData);
                    }
                }
            }
        }

    }



    /// <summary>
    /// Precondition: data is not empty, which DetailsIE checks before calling. The header names
    /// come from data[0] alone, so every row is expected to share its column order.
    /// </summary>
    void ShowDetails(List<DetailsItemData> data,CombateItemData totalData)
    {
        int num = data.Count;

        DetailsItemData topdata = data[0];

        //set name
        for (int i = 0; i < topdata.names.Length; i++)
        {
            nameLabel[i].text = topdata.names[i];
            if (nameLabel[i].text == Desk.Me.Nick)
            {
                nameLabel[i].color = cMyName; //my name
            }
            else
            {
                nameLabel[i].color = cOthersName;
            }
        }


        //init need
        if (num > DetailsItems.Count)
        {
            // Tops the pool up to the row count. Example: 5 pooled rows and 8 records create 3
            // more; with 3 records, rows 3 and 4 are cleared and hidden by Init below.
            InitDetailItems(num - DetailsItems.Count);
        }
        //set num
        for (int i = 0; i < DetailsItems.Count; i++)
        {
            if (i < num)
            {
                DetailsItems[i].SetDetailItem(data[i]);
            }
            else
            {
                DetailsItems[i].Init();
            }

        }

        SetDetailTotal(totalData);

        scrollView.ResetPosition();
    }

    /// <summary>
    /// Each total column i takes the score of the entry in data.names whose name equals header
    /// label i; with no match or an empty score it stays blank. Column 0 is colored by sign, with
    /// zero counting as a win, while the others use cNormal.
    /// </summary>
    public void SetDetailTotal(CombateItemData data)
    {

        string[] scores = data.scores;
        string[] names = data.names;
        
       for(int i = 0; i < scores.Length; i++)
       {
          
           lbTotalScore[i].text = string.Empty;
           for(int n = 0; n < names.Length; n++)
           {
               if (names[n] == nameLabel[i].text && scores[n]!=string.Empty)
               {
                   lbTotalScore[i].text = scores[n]; 
                   if (i == 0)
                   {
                       lbTotalScore[i].color = long.Parse(scores[n]) >= 0 ? cWin : cLose; 
                   }
                   else
                   {
                       lbTotalScore[i].color = cNormal;
                   }
                   
               }
               
           }
       }
    }

    /// <summary>
    /// Needs Init to have cached the labels. It blanks texts but leaves colors, which ShowDetails
    /// and SetDetailTotal set again.
    /// </summary>
    void Clear()
    {
        for (int i = 0; i < nameLabel.Length; i++)
        {
            nameLabel[i].text = string.Empty;
            lbTotalScore[i].text = string.Empty;
        }

        for (int i = 0; i < DetailsItems.Count; i++)
        {
            DetailsItems[i].Init();
        }
    }


    /// <summary>
    /// Sent as a POST form rather than a query string, signed like DetailsIE but over the round key
    /// juhao.
    /// </summary>
    void RequestReplay(string juhao)
    {
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        string key = juhao + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(key);


        string url = GameConfig.URL_GetReplay;

        WWWForm form = new WWWForm();
        form.AddField("senum", juhao);
        form.AddField("timestamp", timestamp);
        form.AddField("sign", sign);

        StartCoroutine(ReplayIE(url, form, juhao));
    }

    IEnumerator ReplayIE(string url, WWWForm form, string juhao)
    {
        WWW www = new WWW(url, form);
        yield return www;
        _UILoadWait.HideUI();
        Debug.Log("ReplayIE url=" + url);
        Debug.Log("ReplayIE result=" + www.text);

        if(!string.IsNullOrEmpty(www.text))
        {
            JsonData jsdArray = JsonMapper.ToObject(www.text);
            string result = jsdArray["result"].ToString();
            Debug.LogError("result=" + result);
            if (result.Equals("200"))
            {
                GameRecordDetail.Self.ShowRecordDetail(juhao);
            }
           
        }

    }


}



/// <summary>
/// One pooled row: a round label, one score label per seat and a replay button that reports this
/// row's round key through onclick.
/// </summary>
public class UIDetailsItem : MonoBehaviour {

    int index;
    bool visible;

    UILabel numLabel;
    UILabel[] scoresLabel = new UILabel[Desk.maxPlayerCount];

    GameObject objBg;

	Color cWin = new Color32(218,28,28,255);
	Color cLose = new Color32(15,112,13,255);
	Color cNormal = new Color32(150,96,63,255);

    string juhao;
    public ClickReplay onclick;
    bool isInit = false;

    /// <summary>
    /// Even indexes hide Bg and odd ones show it, which gives alternating striped rows.
    /// </summary>
    public int Index
    {
        get { return index; }
        set
        {
            index = value;
            if (index % 2 == 0)
            {
                objBg.SetActive(false);
            }
            else
            {
                objBg.SetActive(true);
            }
        }
    }

    public  bool Visible
    {
        get { return visible; }
        set
        {
            visible = value;
            gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// Lookups and the click hookup run once; every call then clears the texts and hides the row.
    /// </summary>
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            objBg = transform.Find("Bg").gameObject;
            numLabel = transform.Find("Jushu").GetComponent<UILabel>();
            GameObject btn = transform.FindChild("Replay").gameObject;

            for (int i = 0; i < scoresLabel.Length; i++)
            {
                scoresLabel[i] = transform.FindChild("Score" + i).GetComponent<UILabel>();
            }
        

            UIEventListener.Get(btn).onClick = OnClickReplay;
        }

        Clear();
        
    }

    void Clear()
    {
        numLabel.text = string.Empty;

        for (int i = 0; i < scoresLabel.Length; i++)
        {
            scoresLabel[i].text = string.Empty;
        }
        Visible = false;
    }

    public void SetDetailItem(DetailsItemData data)
    {
        Visible = true;
        juhao = data.juhao;
        numLabel.text = string.Format("第{0}局({1})",data.jushu,data.juhao);
        for (int i = 0; i < data.names.Length; i++)
        {
            
            // The literal "null" marks an empty seat from DetailsItemData and is skipped, so that
            // label keeps its cleared text. Positive scores get a plus sign: "5" shows as "+5",
            // while "0" and "-3" show unchanged.
            if (data.scores[i] != "null")
                scoresLabel[i].text = (long.Parse(data.scores[i])>0? "+":string.Empty)+ data.scores[i];
			// Only column 0, where DetailsIE puts the local player when present, is colored by
			// result; here zero counts as a loss.
			if(i == 0)
			{
				if(data.scores[i] != "null")
					scoresLabel[i].color = long.Parse(data.scores[i]) > 0 ? cWin : cLose;
			}
			else
			{
				scoresLabel[i].color = cNormal;
			}
        }
    }

    void OnClickReplay(GameObject go)
    {
        Debug.Log("OnClickReplay");
        if (onclick != null)
        {
            onclick(juhao);
        }
    }

}

public class DetailsItemData
{
    public string juhao;
    public string jushu;
    public string[] names = new string[Desk.maxPlayerCount];
    public string[] scores = new string[Desk.maxPlayerCount];

    /// <summary>
    /// Every seat's score starts as the literal "null" marker that SetDetailItem skips, while names
    /// stay null; a seat the round never fills keeps both.
    /// </summary>
    public DetailsItemData()
    {
        for (int i = 0; i < names.Length; i++)
        {
            scores[i] = "null";
        }
    }
}
