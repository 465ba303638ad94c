/*
 * Holds card-layout constants and shared static tuning values, such as offsets, a rotation and
 * four colours, which are read through the class rather than an instance.
 */
using UnityEngine;

public class PaiArr : MonoBehaviour
{  
    public const byte maxval = 13;
    public const int OptButtNum = 3;
    /// <summary>
    /// 碰杠胡最多个数
    /// </summary>
    public const int CmNum = 3;

    public const int Handpainum = 5;
    public const int Handpainum_First = 4; //出牌时手中牌为4
    public const int Deskplaynum = 6;
    public const int DeskXiPainum = 30;

    public static float Y_pyi = 0.0f; /// 牌移动的Y偏移量
    public static float Z_pyi = 0.0f; /// 牌移动的Z偏移量
    public static float DK_P_Y_pyi = 0.03f;
    public static Color32 Wfcol = new Color32(255, 243, 44, 255);
    public static Color32 Wbcol = new Color32(255, 75, 0, 255);
    public static Color32 Lfcol = new Color32(0, 239, 255, 255);
    public static Color32 Lbcol = new Color32(0, 84, 255, 255);
    public static float rotate = 10.0f;
    public static float Cp_Zpyi = 0.2f; /// 牌操作移动的偏移量
    public static float Cp_Ypyi = 0.01f; /// 牌操作移动的偏移量

    /// <summary>
    /// Starts null, so the array must be assigned from outside before any code indexes it.
    /// </summary>
    public Transform[] keypoint = null;

}
