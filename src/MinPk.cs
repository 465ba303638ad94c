/*
 * Displays one card from a packed integer value. Setting RealVal stores the value and redraws the
 * rank and suit sprites. Paival and Huase unpack the rank from the low five bits and the suit from
 * the next four bits. Visible switches the GameObject on or off, and Init starts the card hidden.
 */
using UnityEngine;


public class MinPk : MonoBehaviour
{
    public UISprite tmp_paival;//动态牌值
    public UISprite tmp_xhua;

    private int realVal;
    private bool visible;//表示玩家是否可见此牌

    /// <summary>
    /// Raw rank 15 is reported as 2 and raw 1 as 14; every other raw rank passes through. For
    /// example, realVal 0x21 has raw rank 1, so Paival is 14.
    /// </summary>
    public byte Paival//牌面大小
    {
        get
        {
            if ((byte)(realVal & 0x1f) == 15)//红桃2最大
            {
                return 2;
            }
            if ((byte)(realVal & 0x1f) == 1)//A最小
            {
                return 14;
            }
            return (byte)(realVal & 0x1f);
        }
    }
    /// <summary>
    /// Bits 5 to 8; for example, 0x21 shifted right by 5 gives suit 1.
    /// </summary>
    public byte Huase
    {
        get
        {
            return (byte)((realVal >> 5) & 0xf);
        }
    }
    public int RealVal
    {

        get { return realVal; }
        set
        {
            // Must be stored before the sprite refresh, because GetpaiValRes reads Paival and
            // Huase from this field rather than from its argument.
            realVal = value;

            GetpaiValRes(realVal);
                
        }
    }

    private void GetpaiValRes(int val)
    {
        byte huase = Huase;
        // Re-enabled on every refresh because joker values hide it; suits other than 1, 2, 4 and 8
        // keep the old suit sprite and are drawn as red.
        tmp_xhua.enabled = true;
        string spname=string.Empty;
        bool red = true;
        if (huase == 1)
        {
            tmp_xhua.spriteName = "xfang";
            spname = "_2";
        }
        else if (huase == 2)
        {
            tmp_xhua.spriteName = "xmei";
            red = false;
        }
        else if (huase == 4)
        {
            tmp_xhua.spriteName = "xxin";
            spname = "_2";
        }
        else if (huase == 8)
        {
            tmp_xhua.spriteName = "xtao";
            red = false;
        }
        // Ranks below 14 use "(rank mod 13)_Hong" or "_Hei", e.g. a black 7 gives "7_Hei". Ranks
        // 11 to 13 are then renamed to J, Q or K.
        if (Paival < 14)
        {
             
            if (red)
            {
                tmp_paival.spriteName = (Paival % 13) + "_Hong";
            }
            else
            {
                tmp_paival.spriteName = (Paival % 13) + "_Hei";
            }
            if (Paival > 10)
            {
                if (Paival == 11)
                {
                    if (red)
                    {
                        tmp_paival.spriteName = "J_Hong";
                    }
                    else
                    {
                        tmp_paival.spriteName = "J_Hei";
                    }
                }
                else if (Paival == 12)
                {
                    if (red)
                    {
                        tmp_paival.spriteName = "Q_Hong";
                    }
                    else
                    {
                        tmp_paival.spriteName = "Q_Hei";
                    }
                }
                else if (Paival == 13)
                {
                    if (red)
                    {
                        tmp_paival.spriteName = "K_Hong";
                    }
                    else
                    {
                        tmp_paival.spriteName = "K_Hei";
                    }
                }
            }
        }
        else if (Paival < 16)
        {
            if (red)
            {
                tmp_paival.spriteName = (Paival % 13) + "_Hong";
            }
            else
            {
                tmp_paival.spriteName = (Paival % 13) + "_Hei";
            }

        }
        //小王小王
        else
        {
            // Ranks above 17 keep the previous rank sprite but still hide the suit.
            if (Paival == 16)
            {
                tmp_paival.spriteName = "14";
            }
            else if (Paival == 17)
            {
                tmp_paival.spriteName = "15";
            }
            tmp_xhua.enabled = false;
        }

    }
    

    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            // SetActive is only called when the active state differs from the requested one.
            if (this.gameObject.active != value)
            {
                if (value)
                    this.gameObject.SetActive(true);
                else
                    this.gameObject.SetActive(false);
            }
        }
    }
    public void Init()
    {
        Visible = false;
    }
}
