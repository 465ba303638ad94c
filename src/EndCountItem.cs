/*
 * Fills one row of the end-of-game score list with the name, the id, a signed score, a cached head
 * image, and a background chosen by whether the row is the local player and by the winner or loser
 * flag.
 */
using UnityEngine;

public class EndCountItem : MonoBehaviour
{
    UISprite spNick;
    UISprite spBg;
    UITexture texHead;
    UILabel lbName;
    UILabel lbId;
    UILabel lbScore;

    readonly Color cWin = new Color32(166, 10, 7, 255);
    readonly Color cLose = new Color32(24, 153, 24, 230);

    void Awake()
    {
        spNick = transform.Find("Nick").GetComponent<UISprite>();
        spBg = transform.Find("Bg").GetComponent<UISprite>();
        texHead = transform.Find("Head").GetComponent<UITexture>();
        lbName = transform.Find("Name/Label").GetComponent<UILabel>();
        lbId = transform.Find("ID/Label").GetComponent<UILabel>();
        lbScore = transform.Find("Score/Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="isBiggestWinnerOrLoser">0:Normal,1:BiggestWinner,2:BiggestLoser</param>
    public void SetItem(string name, string id, long score, byte isBiggestWinnerOrLoser)
    {
        print("name:"+name);
        lbName.text = name;
        lbId.text = id;
        // Positive scores get a '+'; negative scores already carry '-', and 0 shows with no sign
        // but in the win colour.
        lbScore.text = (score>0?"+":string.Empty) + score;
        lbScore.color = score >= 0 ? cWin : cLose;
        // The local player is found by comparing id as a string with Desk.Me.Uid.
        bool isSelf = id == Desk.Me.Uid.ToString();
        // Flag values other than 0, 1 and 2 leave the icon and the background as they were.
        switch (isBiggestWinnerOrLoser)
        {
            case 0:
                spNick.gameObject.SetActive(false);
                spBg.spriteName = isSelf ? "report_Self" : "report_Normal";
                break;
            case 1:
                spNick.gameObject.SetActive(true);
                spNick.spriteName = "icon_dayinjia";
                spBg.spriteName = isSelf ? "report_SelfBiggestWinner" : "report_BiggestWinner";
                break;

            case 2:
                spNick.gameObject.SetActive(true);
                spNick.spriteName = "icon_tuhao";
                spBg.spriteName = isSelf ? "report_SelfBiggestWinner" : "report_BiggestWinner";
                break;
        }

        // int.Parse throws if id is not a whole number.
        texHead.mainTexture = ImageFactory.Self.GetCacheImage(int.Parse(id));
    }
}
