/*
 * Shows one shop product row and routes its buy button. Set fills the labels from a
 * UIShop.RechageGoodItem, and a click either pays through GameBridge or opens the agent-binding
 * panel with that item. Index should be assigned before Set, since Set picks the icon from it.
 */
using UnityEngine;

public class UIRechageGoodItem : MonoBehaviour
{
    private bool isInit = false;
    private UILabel diamondLabel;
    private UILabel priceLabel;
    private GameObject btnBuy;

    private GameObject objZeng;
    private UISprite iconSprite;

    private UILabel lbZengSong;

    private UIShop.RechageGoodItem mItem;

    private int index;

    void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        iconSprite = transform.Find("Bg/Icon").GetComponent<UISprite>();
        objZeng = transform.Find("Zeng").gameObject;
        lbZengSong = transform.Find("Zeng/Label/Label").GetComponent<UILabel>();
        diamondLabel = transform.Find("Bg/HowMany/Label").GetComponent<UILabel>();
        priceLabel = transform.Find("Button/Price").GetComponent<UILabel>();
        btnBuy = transform.Find("Button").gameObject;

        UIEventListener.Get(btnBuy).onClick = OnClickBuy;
    }

    public void Set(UIShop.RechageGoodItem item)
    {
        // Lazy setup, so Set works even if Start-style setup has not run on this object.
        Init();
        mItem = item;
        this.diamondLabel.text = mItem.name.ToString().Replace("元宝","").Replace("钻石","");
        // The price is in hundredths: 600 shows "6元" and 650 shows "6.5元".
        float price = (float)(mItem.price) / 100;
        this.priceLabel.text = string.Format("{0}元", price.ToString());

        // Indexes 0 to 5 map to icons 1 to 6; 6 and above reuse icon 6.
        if (index < 6)
        {
            iconSprite.spriteName = "icon_Diomoand" + (index + 1);
        }
        else
        {
            iconSprite.spriteName = "icon_Diomoand6";
        }
        lbZengSong.text = mItem.zengSong.ToString();
        iconSprite.MakePixelPerfect();
        objZeng.SetActive(MessageLogic.MyGameInfo.agentId != 0);//代理ID！=0赠送
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    void OnClickBuy(GameObject go)
    {
        UIShop.Self.Hide();
        // Pays directly when an agent is bound or ActiveApplePay is set; otherwise the player is
        // sent to bind an agent first, with the chosen item passed along.
        if (MessageLogic.MyGameInfo.agentId != 0 || GameConfig.ActiveApplePay)
        {
            GameBridge.Instance.Pay(mItem.id, mItem.productId);
        }
        else
        {
            UIBindAgent.Self.Show(mItem);
        }
    }
}
