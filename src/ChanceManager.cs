/*
 * Estimates, from four known cards, how likely each hand type is once a fifth card is added, and
 * shows the results as percentages on a panel of twelve title and value label pairs.
 * showChancePanel passes the card codes to calculateNiuType. That method tries every code in
 * LastRealValue as the fifth card, weights it by how many copies are still unseen
 * (getPaiChanceNum) and classifies the five cards with getPaiType. The weights are summed per type
 * and divided by baseNum. Start must run first, because it caches the label roots and, through
 * hideChancePanel and init, fills the label arrays that showChancePanel indexes by type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChanceManager : MonoBehaviour
{
    /// <summary>
    /// Labels start in NormalColor; showChancePanel switches rows whose type key is above 0 to
    /// HighlightColor.
    /// </summary>
    Color NormalColor = new Color32(153, 153, 153, 255);
    Color HighlightColor = new Color32(196, 170, 48, 255);
    
    UILabel[] TitleLabels;
    UILabel[] ValueLabels;
    
    Transform titleTran;
    Transform valueTran;
    
    /// <summary>
    /// chanceNum is the number of label rows and bounds the type key, since calculateNiuType folds
    /// every type above 10 into 11, keeping keys within 0 to 11; baseNum divides each summed count.
    /// </summary>
    int chanceNum = 12;
    int baseNum = 48;
    
    Transform transform;
    private static ChanceManager self;
    public static ChanceManager Self
    {
        get
        {
            return self;
        }
    }

    /// <summary>
    /// Candidate fifth-card codes; each is read through ChancePk the same way as a hand card.
    /// </summary>
    byte[] LastRealValue = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
    // Use this for initialization
    void Start ()
    {
	    // Only the first instance becomes Self. The label arrays must exist before hideChancePanel
	    // runs, because init fills them.
	    if (null == self)
        {
            self = this;
        }
        transform = base.transform;
        TitleLabels = new UILabel[chanceNum];
        ValueLabels = new UILabel[chanceNum];
        
        titleTran = transform.FindChild("label");
        valueTran = transform.FindChild("value");
        
        // The panel starts hidden, and this call also runs init for the first time, which looks up
        // every label child.
        hideChancePanel();
	}
    
    /// <summary>
    /// While a slot is still null, init looks up the child label0 to label11 under each root. Once
    /// the labels are cached, it resets them to NormalColor and the value labels to 0%, which
    /// clears the previous showing.
    /// </summary>
    void init()
    {
        for(int i = 0; i < chanceNum; i++)
        {
            if (null == TitleLabels[i])
            {
                TitleLabels[i] = titleTran.FindChild("label" + i).GetComponent<UILabel>();
            }
            else
            {
                TitleLabels[i].color = NormalColor;
            }
            
            
            if (null == ValueLabels[i])
            {
                ValueLabels[i] = valueTran.FindChild("label" + i).GetComponent<UILabel>();
            }
            else
            {
                ValueLabels[i].color = NormalColor;
                ValueLabels[i].text = "0%";
            }
        }
    }

    /// <summary>
    /// Only types that some candidate produces get a key, so the other rows keep what init left.
    /// myhandpai needs at least four codes, and only the first four are read.
    /// </summary>
    public void showChancePanel(List<int> myhandpai)
    {   
        Dictionary<byte, int> niuTypes = calculateNiuType(myhandpai);
        foreach (byte niuType in niuTypes.Keys)
        {
            int chanNum = niuTypes[niuType];
            UILabel niuLbl = TitleLabels[niuType];
            UILabel valueLbl = ValueLabels[niuType];
            if (niuType > 0) 
            {
                niuLbl.color = HighlightColor;
                valueLbl.color = HighlightColor;
            }
            
            // Example: a type reached by 12 unseen cards gives 12 / 48 = 0.25, which is rounded to
            // two places and shown as 25%.
            float val = (float)chanNum / baseNum;
            //标准化保留精度
            double standardVal = Math.Round(val, 2);
            valueLbl.text = standardVal * 100 + "%";
        }
        
        show();
    }

    public void hideChancePanel()
    {
        gameObject.SetActive(false);
        init();
    }

    /// <summary>
    /// Slots 0 to 3 hold the hand, and slot 4 is overwritten with each candidate in turn, so every
    /// candidate is scored against the same four cards. Counts from candidates that give the same
    /// type are added together.
    /// </summary>
    Dictionary<byte, int> calculateNiuType(List<int> myhandpai)
    {
        Dictionary<byte, int> result = new Dictionary<byte,int>();
        ChancePk[] allPai = new ChancePk[5];
        for (int i = 0; i < 4; i++)
        {
            ChancePk curpk = new ChancePk();
            curpk.RealVal = myhandpai[i];
            allPai[i] = curpk;
        }
        for (int i = 0; i < LastRealValue.Length; i++)
        {
            ChancePk curpk = new ChancePk();
            curpk.RealVal = LastRealValue[i];
            allPai[4] = curpk;
            int curNum = getPaiChanceNum(allPai);
            byte niuType = (byte)getPaiType(allPai);
            // Any type whose value exceeds 10 shares key 11, which keeps the key a valid index
            // into the twelve label rows.
            if (niuType > 10)
            {
                niuType = 11;
            }
            if (result.ContainsKey(niuType))
            {
                curNum += result[niuType];
            }
            result[niuType] = curNum;
        }
        return result;
    }
    /// <summary>
    /// Returns the copies of the candidate still unseen: four minus the hand cards whose OutPaival
    /// matches it. Example: one matching card in hand makes the candidate count 3, and four
    /// matching cards make it count 0.
    /// </summary>
    int getPaiChanceNum(ChancePk[] allPai)
    {
        int unseenNum = 4;
        ChancePk finalPk = allPai[4];
        for (int i = 0; i < 4; i++)
        {
            if (allPai[i].OutPaival == finalPk.OutPaival)
            {
                unseenNum--;
            }
        }
        return unseenNum;
    }
    /// <summary>
    /// A special type from CheckSpecialType is returned at once. Otherwise the ten three-card
    /// groups are tried in index order, and the first group whose SpePaival sum is a non-zero
    /// multiple of 10 decides: the other two cards' sum mod 10 goes to baseType. Example: values
    /// 10, 3, 7, 4, 6 give 10+3+7 = 20, then 4+6 = 10, mod 10 = 0, so NIUNIU. With no such group
    /// the NONE result is returned.
    /// </summary>
    Paitype getPaiType(ChancePk[] handpai)
    {
        Paitype resultpt = CheckSpecialType(handpai);
        if (resultpt == Paitype.NONE)
        {
            int handlength = handpai.Length;
            for (int i = 0; i < handlength - 2; i++)
            {
                for (int j = i + 1; j < handlength - 1; j++)
                {
                    for (int k = j + 1; k < handlength; k++)
                    {
                        int sum = handpai[i].SpePaival + handpai[j].SpePaival + handpai[k].SpePaival;
                        // Remove matches instances, because ChancePk does not override Equals, so
                        // two cards of equal value are still told apart.
                        List<ChancePk> otherPaiList = new List<ChancePk>();
                        foreach (ChancePk pai in handpai)
                        {
                            otherPaiList.Add(pai);
                        }
                        if (sum >= 10 && (sum % 10 == 0))
                        {
                            otherPaiList.Remove(handpai[i]);
                            otherPaiList.Remove(handpai[j]);
                            otherPaiList.Remove(handpai[k]);
                            int lastLeftSum = 0;
                            foreach (ChancePk pai in otherPaiList)
                            {
                                lastLeftSum += pai.SpePaival;
                            }
                            //如果剩下的两张加起来是10的倍数那就是牛牛
                            byte lastVal = (byte)(lastLeftSum % 10);
                            return baseType(lastVal);
                        }
                    }
                }
            }
        }
        return resultpt;
    }

    /// <summary>
    /// The checks run in this order, and the first match wins. All five OutPaival values at most 5
    /// with a sum of at most 10 gives FIVENIU. Any value from 0 to 13 seen four times gives
    /// BOOMNIU. All five values within 10 to 13 gives YINNIU if any of them is 10, else JINNIU.
    /// Anything else gives NONE.
    /// </summary>
    Paitype CheckSpecialType(ChancePk[] handpai)
    {
        Paitype pt = Paitype.NONE;
        byte lowpaisum = 0;
        byte lowpainum = 0;
        // Counts cards per OutPaival value; the 18 slots index values 0 to 17.
        byte[] valueCount = new byte[18];
        foreach (ChancePk pk in handpai)
        {
            valueCount[pk.OutPaival]++;
            if (pk.OutPaival <= 5)
            {
                lowpainum++;
                // Only values of at most 5 are added, so this byte total stays at most 25.
                lowpaisum += pk.OutPaival;
            }
        }
        if (lowpainum == 5 && lowpaisum <= 10)
        {
            return Paitype.FIVENIU;
        }
        for (byte paival = 0; paival <= 13; paival++)
        {
            if (valueCount[paival] == 4)
            {
                return Paitype.BOOMNIU;
            }
        }
        int count = 0;
        for (byte i = 10; i <= 13; i++)
        {
            if (valueCount[i] > 0)
            {
                count = count + valueCount[i];
            }
        }
        if (count == 5)
        {
            if (valueCount[10] > 0)
            {
                return Paitype.YINNIU;
            }
            return Paitype.JINNIU;
        }
        return pt;
    }

    /// <summary>
    /// Maps a remainder to a type: 0 gives NIUNIU, 1 to 9 give NIU1 to NIU9, and any other value
    /// stays NONE.
    /// </summary>
    Paitype baseType(byte val)
    {
        Paitype curtype = Paitype.NONE;
        switch (val)
        {
            case 1:
                curtype = Paitype.NIU1;
                break;
            case 2:
                curtype = Paitype.NIU2;
                break;
            case 3:
                curtype = Paitype.NIU3;
                break;
            case 4:
                curtype = Paitype.NIU4;
                break;
            case 5:
                curtype = Paitype.NIU5;
                break;
            case 6:
                curtype = Paitype.NIU6;
                break;
            case 7:
                curtype = Paitype.NIU7;
                break;
            case 8:
                curtype = Paitype.NIU8;
                break;
            case 9:
                curtype = Paitype.NIU9;
                break;
            case 0:
                curtype = Paitype.NIUNIU;
                break;
            default:
                break;
        }
        return curtype;
    }

    void show()
    {
        this.gameObject.SetActive(true);
    }
}

/// <summary>
/// Wraps a raw card code; each getter reads only its low five bits (realVal &amp; 31) and remaps
/// some of those values.
/// </summary>
public class ChancePk
{
    private int realVal;  //真实牌数值
    public ChancePk() { }
    /// <summary>
    /// Ordering rank: 15 becomes 2, 1 becomes 14, and other values pass through.
    /// </summary>
    public byte Paival
    {
        get
        {
            if ((byte)(this.realVal & 31) == 15)
            {
                return 2;
            }
            else
            {
                if ((byte)(this.realVal & 31) == 1)
                {
                    return 14;
                }
                else
                {
                    return (byte)(this.realVal & 31);
                }
            }
        }
    }
    /// <summary>
    /// Rank used for matching and counting: 14 becomes 1, 15 becomes 2, and every other value, 16
    /// and 17 included, passes through unchanged.
    /// </summary>
    public byte OutPaival
    {
        get
        {
            if ((byte)(this.realVal & 31) == 14)
            {
                return 1;
            }
            else
                if ((byte)(this.realVal & 31) == 15)
                {
                    return 2;
                }
                else
                    if ((byte)(this.realVal & 31) == 16)
                    {
                        return 16;
                    }
                    else
                        if ((this.realVal & 31) == 17)
                        {
                            return 17;
                        }
                        else
                        {
                            return (byte)(this.realVal & 31);
                        }
        }
    }
    /// <summary>
    /// Point value for the sums in getPaiType: 14 counts 1, 15 counts 2, and 11, 12, 13, 16 and 17
    /// count 10; the rest count their own value. Example: code 12 counts 10.
    /// </summary>
    public byte SpePaival
    {
        get
        {
            if ((byte)(this.realVal & 31) == 14)
            {
                return 1;
            }
            else
            {
                if ((byte)(this.realVal & 31) == 15)
                {
                    return 2;
                }
                else
                {
                    if ((byte)(this.realVal & 31) == 16 || (this.realVal & 31) == 17 || (this.realVal & 31) == 11 || (this.realVal & 31) == 12 || (this.realVal & 31) == 13)
                    {
                        return 10;
                    }
                    else
                    {
                        return (byte)(this.realVal & 31);
                    }
                }
            }
        }
    }
    public int RealVal
    {
        get
        {
            return realVal;
        }
        set
        {
            realVal = value;
        }
    }
}
