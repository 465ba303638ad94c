/*
 * Renders one recharge-history row from a UIShop.RechageRecordItem. Set finds the labels on first
 * use, fills them and makes the row visible.
 */
using UnityEngine;

/// <summary>
/// 充值记录
/// </summary>
public class UIRechageRecordItem : MonoBehaviour
{
    private bool isInit = false;
    private UILabel noLabel;
    private UILabel amountLabel;
    private UILabel priceLabel;
    private UILabel proxyIdLabel;
    private UILabel statusLabel;
    private UILabel timeLabel;
    private UISprite bgSprite;

    UIShop.RechageRecordItem mItem;
    private bool visible = false;
    /// <summary>
    /// Keeps the flag and the GameObject's active state in step; the getter returns the flag
    /// without querying the GameObject.
    /// </summary>
    public bool Visible
    {
        get { return visible; }
        set {
            visible = value;
            this.gameObject.SetActive(visible);
        }
    }


    void Init()
    {
        if (isInit){
            return;
        }
        isInit = true;
        bgSprite     = transform.Find("Bg").GetComponent<UISprite>();
        noLabel      = transform.Find("No").GetComponent<UILabel>();
        amountLabel  = transform.Find("Amount").GetComponent<UILabel>();
        priceLabel   = transform.Find("Price").GetComponent<UILabel>();
        proxyIdLabel = transform.Find("ProxyId").GetComponent<UILabel>();
        statusLabel  = transform.Find("Status").GetComponent<UILabel>();
        timeLabel    = transform.Find("Time").GetComponent<UILabel>();
    }

    public void Set(UIShop.RechageRecordItem item,bool even)
    {
        Init();
        mItem = item;
        // The background sprite appears only on rows passed even = true, so alternate rows get a
        // backdrop.
        bgSprite.enabled = even;
        noLabel.text = mItem.tradeno;
        amountLabel.text = mItem.amount;
        // coin is divided by 100 before display.
        priceLabel.text = (mItem.coin / 100).ToString();
        // A pagentid of 0 means no agent and shows "未绑定".
        proxyIdLabel.text = mItem.pagentid == 0 ? "未绑定":mItem.pagentid.ToString();
        // Status values 0, 1 and 2 each have their own text; any other value, including negatives,
        // shows "支付失败".
        statusLabel.text =
            mItem.order_status == 0 ? "待支付":
            mItem.order_status == 1 ? "已支付":
            mItem.order_status == 2 ? "等待发货":
            "支付失败";


        timeLabel.text = mItem.dtime.ToString();
        Visible = true;
    }
}
