/*
 * Keeps one list of Pk card objects per seat, with seat 0 being the local player's hand, and
 * positions them under a scene object. Values arrive through SetMyHandPaiVal, which also locks
 * input on the hand. OrderPai sorts the hand, and the layout methods turn the count into evenly
 * spaced positions around a centre. Those positions go into PaiPos and then onto the card
 * transforms. The first instance whose Start runs becomes the shared Self.
 */
using System.Collections.Generic;
using UnityEngine;

public class Handpai : PaiArr
{
    /// <summary>
    /// Array entries start as null, so every seat's list must be assigned before Init, Hide or any
    /// member that reads MyHandPai is called.
    /// </summary>
    public List<Pk>[] Allplaypai = new List<Pk>[Deskplaynum];
    public Transform[] sspos;//摊牌位置
    public GameObject myhandpaipre;
    public GameObject deskpai;
     
    

	 
    private Vector3[] PaiPos = new Vector3[Handpainum];//保存牌的位置
    private byte[] playpaiindex = new byte[Deskplaynum];

    private static Handpai self = null;

    /// <summary>
    /// Null until some Handpai's Start has run; later instances never replace the first one.
    /// </summary>
    public static  Handpai Self
    {
        get
        {
            return self;
        }
    }

	
	
	 
    /// <summary>
    /// Seat 0 of Allplaypai; assigning through the setter changes nothing.
    /// </summary>
    public List<Pk> MyHandPai
    {
        get
        {
            return Allplaypai[0];
        }
        set
        {
             
        }
    }

    private void Start()
    {
        if (Self == null)
            self = this;

    }
    

    public void Init()
    {
        Endplayevent(false);
        foreach (var item in Allplaypai)
        {
            foreach (Pk pk in item)
            {
                pk.Init();
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < Deskplaynum; i++)
        {
            HidePlayPai((byte)i);
        }
    }
    public  void HidePlayPai(byte playindex)
    {
        foreach (var item in Allplaypai[playindex])
        {
            item.Visible = false;
        }
    }
    /// <summary>
    /// Writes the static PaiArr offsets, so every user of PaiArr sees 0.01 and 0.3 afterwards. With
    /// 4 cards, center is 2 and the z values are -0.45, -0.15, 0.15 and 0.45. With 5 cards, center
    /// is 2 and z runs -0.6 to 0.6. Each card sits 0.01 higher than the one before it.
    /// </summary>
    private void setpos()
    {
        PaiArr.Y_pyi = 0.01f;
        PaiArr.Z_pyi = 0.3f;
        int count = MyHandPai.Count;
        int center = count / 2;//获取中间值，可能不是整数
        if (count % 2 == 0)
        {
            for (int i = 0; i < count; i++)
            {
                PaiPos[i] = new Vector3(0, i * Y_pyi, (i - center +  0.5f) * Z_pyi);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                PaiPos[i] = new Vector3(0, i * Y_pyi, (i - center ) * Z_pyi);
            }
        }
        // Gives the i-th card of every seat the same slot, so each seat list needs at least as
        // many cards as MyHandPai, and PaiPos needs at least as many entries as well.
        for (int i = 0; i < count; i++)
        {
            for (int j = 0; j < Deskplaynum; j++)
            {
                Allplaypai[j][i].transform.localPosition = PaiPos[i];
            }
                
        }
    }

    /// <summary>
    /// Affects only the local hand; other seats' cards are left untouched.
    /// </summary>
    public void Endplayevent(bool eventable)
    {
        foreach (Pk pk in MyHandPai)
        {
            pk.eventable = eventable;
        }
    }

    /// <summary>
    /// 设置自己的小牌值（在摆牛那个界面）
    /// </summary>
    public void SetMyHand_MiPai_Val(List<int> myhandpai)
    {
        // Only the first value is used, and it goes to the fifth card, so the hand needs at least
        // five cards and the list at least one entry.
        MyHandPai[4].RealVal = myhandpai[0];
    }

    /// <summary>
    /// 赋予手牌实例一个值
    /// </summary>
    public void SetMyHandPaiVal(List<int> myhandpai)
    {
        Endplayevent(false);
        // Fresh zeroed array, so every seat's index restarts at 0 for the new deal.
        playpaiindex = new byte[Deskplaynum];
        // Loops over the incoming list, so a list longer than the hand throws and a shorter one
        // leaves the remaining cards unchanged.
        for (int i = 0; i < myhandpai.Count; i++)
        {
           
            MyHandPai[i].RealVal = myhandpai[i];
        }
    }

    /// <summary>
    /// 整理手牌，主要是排序
    /// </summary>
    public void OrderPai()
    {
        int count = MyHandPai.Count;
        int i, j;
        // Exchange sort into ascending order by OutPaival, with ties broken by Huase. After pass
        // i, slot i holds the smallest remaining card. Swaps go through the list indexer, so the
        // order of Allplaypai[0] itself changes.
        for (i = 0; i < count; i++)
        {
            for (j = count - 1; j > i; j--)
            {
                if (MyHandPai[i].OutPaival > MyHandPai[j].OutPaival)
                {
                    var tmp = MyHandPai[i];
                    MyHandPai[i] = MyHandPai[j];
                    MyHandPai[j] = tmp;
                }
                else if (MyHandPai[i].OutPaival == MyHandPai[j].OutPaival)
                {
                    if (MyHandPai[i].Huase > MyHandPai[j].Huase)
                    {
                        var tmp = MyHandPai[i];
                        MyHandPai[i] = MyHandPai[j];
                        MyHandPai[j] = tmp;
                    }
                }
            }
        }
    }


    /// <summary>
    /// 保存前面四张牌的位置
    /// </summary>
    public void SettleHandpai()
    {
        Gethandpaipos();
    }

    /// <summary>
    /// 获取位置
    /// </summary>
    private void Gethandpaipos()
    {
        // Fixed to indices 0 to 3, so the hand must hold at least four cards.
        for (int i = 0; i < 4; i++)
        {
            PaiPos[i] = MyHandPai[i].transform.localPosition;
        }

    }

    /// <summary>
    /// 归位整理成横着的牌
    /// </summary>
    private void Setleftpaipos()	
    {
        PaiArr.Y_pyi = 0.01f;
        PaiArr.Z_pyi = 0.3f;
        int count = MyHandPai.Count;
        int center = count / 2;//获取中间值，可能不是整数
        OrderPai();
        if (count % 2 == 0)
        {
            for(int i = 0; i < count; i++)
            {
                PaiPos[i] = new Vector3(0, i * Y_pyi, (i - center +  0.5f) * Z_pyi);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                PaiPos[i] = new Vector3(0, i * Y_pyi, (i - center) * Z_pyi);
            }
        }
        for (int i = 0; i < count; i++)
        {
            MyHandPai[i].transform.localPosition=PaiPos[i];
        }
    }
}
