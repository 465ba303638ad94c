/*
 * Static extension helpers used across the game: string and dictionary utilities, recursive
 * Transform lookup and layer changes, random codes, text formatting of numbers, bytes and
 * collections, timestamp conversion, and decoding of packed poker card values. A card value packs
 * a suit flag in bits 5 to 8 and a rank in the low 5 bits. GetPokerValue builds that form, and the
 * poker and sprite-name methods read it back. The only shared state is the cryptographic generator
 * behind GetSeed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using System.Linq;

/// <summary>
/// 常用函数
/// </summary>
public static class Utility
{
    #region 字符串

    /// <summary>
    /// Extension form of string.IsNullOrEmpty, so it can be called on a null reference without
    /// throwing; it is true for null and for a zero-length string.
    /// </summary>
    public static bool IsNullOrEmpty(this string str)
    {
        return string.IsNullOrEmpty(str);
    }

    #endregion

    #region 查找子节点

    /// <summary>
    /// 查找子节点
    /// </summary>
    public static Transform FindChild(this GameObject go, string name)
    {
        // Resolves to the Transform's own FindChild, since an instance method takes precedence
        // over these extensions.
        return go.transform.FindChild(name);
    }

    /// <summary>
    /// 查找子节点
    /// </summary>
    public static Transform FindChild(this MonoBehaviour mb, string name)
    {
        return mb.transform.FindChild(name);
    }

    /// <summary>
    /// 递归查找子节点
    /// </summary>
    public static Transform FindFirstChild(this Transform transform, string name)
    {
        // Depth-first search. A direct child found by FindChild wins; otherwise each child's
        // subtree is searched in index order and the first hit is returned, so a deep descendant
        // of an earlier child beats a later child. Returns null when nothing matches.
        Transform trans = transform.FindChild(name);

        if (trans == null && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                trans = transform.GetChild(i).FindFirstChild(name);
                if (trans)
                {
                    return trans;
                }
            }
        }

        return trans;
    }
    #endregion

    #region UI

    /// <summary>
    /// One shared cryptographic generator; SecureRandomIndex draws from it on each call.
    /// </summary>
    private static readonly RNGCryptoServiceProvider seedRandom = new RNGCryptoServiceProvider();

    /// <summary>
    /// 取登录密码种子
    /// </summary>
    /// <returns></returns>
    public static string GetSeed()
    {
        // Builds a 12-character code from the 36-character alphabet of digits and upper-case
        // letters, one secure index per character.
        string seed = string.Empty;
        string alphabet = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        for (int i = 0; i < 12; ++i)
        {
            // SecureRandomIndex excludes max, so the bound Length lets every index 0 to 35 come out.
            seed += alphabet[SecureRandomIndex(alphabet.Length)];
        }
        return seed;
    }

    /// <summary>
    /// 取[0, max)范围内的安全随机下标
    /// </summary>
    private static int SecureRandomIndex(int max)
    {
        // Reads four random bytes as an unsigned 32-bit number and reduces it modulo max, giving 0
        // to max−1. max must be positive, because zero throws DivideByZeroException.
        byte[] buffer = new byte[4];
        seedRandom.GetBytes(buffer);
        return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
    }

    /// <summary>
    /// 取随机数
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string GetRandom(int length)
    {
        // Uses the same alphabet as GetSeed but draws from Unity's non-cryptographic Random; a
        // length of zero or less returns an empty string.
        string random = string.Empty;
        string alphabet = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        for (int i = 0; i < length; ++i)
        {
            // UnityEngine.Random.Range(int, int) excludes the upper bound, so the bound Length lets
            // the last alphabet character be picked too.
            random += alphabet[UnityEngine.Random.Range(0, alphabet.Length)];
        }
        return random;
    }

    #endregion

    #region 字典扩展

    /// <summary>
    /// 复制一次词典
    /// </summary>
    /// <typeparam name="K"></typeparam>
    /// <typeparam name="V"></typeparam>
    /// <param name="dict">要复制到的词典</param>
    /// <param name="copy">被复制的词典</param>
    /// <param name="overwrite">是否用复制的词典值覆盖原词典的值</param>
    public static void AddRange<K, V>(this Dictionary<K, V> dict, Dictionary<K, V> copy, bool overwrite)
    {
        // Merges copy into dict. A null copy leaves dict unchanged, keys already present keep
        // their value unless overwrite is true, and new keys are added. Example: dict {a:1}, copy
        // {a:2, b:3}, overwrite false gives {a:1, b:3}.
        if (copy == null)
        {
            return;
        }
        foreach (KeyValuePair<K, V> pair in copy)
        {
            if (dict.ContainsKey(pair.Key))
            {
                if (overwrite)
                {
                    dict[pair.Key] = pair.Value;
                }
            }
            else
            {
                dict.Add(pair.Key, pair.Value);
            }
        }
    }

    public static void AddOrUpdate<K, V>(this IDictionary<K, V> dict, K k, V v)
    {
        // Sets the value whether or not k exists; Add alone would throw on a duplicate key.
        if (dict.ContainsKey(k))
        {
            dict[k] = v;
        }
        else
        {
            dict.Add(k, v);
        }

    }
    #endregion

    #region 向量

    public static string String(this Vector3 position)
    {
        // Formats the vector like a C# float literal list, e.g. (1, 2.5, 0) becomes
        // "(1f,2.5f,0f)".
        return string.Format("({0}f,{1}f,{2}f)", position.x, position.y, position.z);
    }

    #endregion

    #region 计算

    public static long Min(long a, long b)
    {
        return a > b ? b : a;
    }

    public static long Max(long a, long b)
    {
        return a > b ? a : b;
    }

    public static long CalcStepByPercent(float value, long step, long min, long max)
    {
        // A zero step returns 0 before the divisions below, which would otherwise throw.
        if (step == 0)
        {
            return 0;
        }

        long result = 0;
        // Maps value as a fraction onto min plus a whole number of steps. The step count is
        // rounded up so a partial last step still counts, and the result is clamped at max.
        // Example: value 0.5, step 10, min 0, max 95 gives count 95, stepCount 10, index 5, result
        // 50; value 1 gives index 10, so 100 is clamped to 95.
        long count = max - min;
        int stepCount = (int)(count / step);
        if (count % step != 0)
        {
            stepCount++;
        }
        int index = (int)(value * stepCount);
        result = min + index * step;
        result = result < max ? result : max;
        return result;
    }
    #endregion

    #region 扑克

    public static string PokerValueToString(short value)
    {
        // The suit sits in bits 5 to 8 and the rank in the low 5 bits. Suit flags 1, 2, 4 and 8
        // give 方块, 梅花, 红桃 and 黑桃 (diamonds, clubs, hearts, spades); any other flag prints 错误类型.
        int type = (value >> 5) & 0x0F;
        int cardValue = value & 0x1F;
        string typestr = string.Empty;
        switch (type)
        {
            case 1:
                typestr = "方块";
                break;
            case 2:
                typestr = "梅花";
                break;
            case 4:
                typestr = "红桃";
                break;
            case 8:
                typestr = "黑桃";
                break;
            default:
                typestr = "错误类型";
                break;
        }

        // Only rank 14 prints as A; every other rank, 15 included, prints as its number.
        string cardstr = cardValue == 14 ? "A" : cardValue.ToString();

        return "扑克原值:" + value + ",牌型:" + typestr + ",牌值:" + cardstr;
    }
    #endregion

    #region 牌数值换算

    /// <summary>
    /// 获得牌数值
    /// </summary>
    public static short GetPokerValue(int type, int value)
    {
        // Inverse of the decoding in PokerValueToString: type is shifted into bit 5 and up, and
        // the rank is added. Example: type 4, value 14 gives 128 + 14 = 142, which decodes as 红桃
        // A. value must stay below 32, or the addition spills into the suit bits.
        return (short)((type << 5) + value);
    }
    #endregion

    #region 转化字符串

    /// <summary>
    /// 组装字典数据
    /// </summary>
    public static String DictToString<TKey, TValue>(this Dictionary<TKey, TValue> dict)
    {
        // Concatenates each pair as [key:value] in enumeration order, e.g. {1:a, 2:b} gives
        // "[1:a][2:b]"; an empty dictionary gives an empty string.
        var r = string.Empty;
        foreach (KeyValuePair<TKey, TValue> i in dict)
        {
            r += "[" + i.Key + ":" + i.Value + "]";
        }
        return r;
    }

    /// <summary>
    /// 组装数据
    /// </summary>
    public static String ListToString<T>(this List<T> list)
    {
        var r = string.Empty;
        foreach (T i in list)
        {
            r += i + ",";
        }
        // Drops the trailing comma, so [1, 2, 3] gives "1,2,3". An empty list stays empty, which
        // is why the Length check guards Substring.
        return r.Length > 0 ? r.Substring(0, r.Length - 1) : r;
    }

    /// <summary>
    /// 拼接字节数组中的数据
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public static string Array2String(this Byte[] arr)
    {
        string result = string.Empty;
        // The 1-based counter makes i % 8 fire after every eighth byte. Each byte is therefore
        // preceded by a space, and a newline follows bytes 8, 16 and so on. Example: {1, 2, 3}
        // gives " 1 2 3".
        for (int i = 1; i < arr.Length + 1; i++)
        {
            result = result + " " + arr[i - 1];
            if (i % 8 == 0)
            {
                result = result + '\n';
            }
        }
        return result;
    }

    #endregion

    #region 字符串转字节

    /// <summary>
    /// 将字符串转换成字节码
    /// </summary>
    public static Byte[] ToBytes(this string text)
    {
        System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
        System.Text.Encoding unicode = System.Text.Encoding.Unicode;
        // Encodes to UTF-8, then converts those bytes to UTF-16 little-endian (Encoding.Unicode).
        // The result matches Encoding.Unicode.GetBytes(text): two bytes per UTF-16 code unit, with
        // no byte order mark.
        Byte[] result = utf8.GetBytes(text);
        return System.Text.Encoding.Convert(utf8, unicode, result);
    }

    /// <summary>
    /// 将文本写入到文件流
    /// </summary>
    public static FileStream Write(this FileStream stream, String text)
    {
        // Writes the UTF-16 bytes from ToBytes at the stream's current position and returns the
        // same stream, so calls can be chained.
        Byte[] raw = text.ToBytes();
        stream.Write(raw, 0, raw.Length);
        return stream;
    }
    #endregion

    #region ChangeLayersRecursively  (change the gameobject's layer)

    public static void ChangeLayersRecursively(this Transform trans, string name)
    {
        // Resolves the layer name once and reuses the int overload; LayerMask.NameToLayer returns
        // -1 for a name that does not exist.
        int layerid = LayerMask.NameToLayer(name);
        ChangeLayersRecursively(trans, layerid);
    }
    public static void ChangeLayersRecursively(this Transform trans, int layer)
    {
        // Sets this object's layer, then recurses into each child, so every descendant at any
        // depth ends up on the same layer.
        trans.gameObject.layer = layer;
        foreach (Transform child in trans)
            ChangeLayersRecursively(child, layer);
    }

    #endregion

    #region 时间戳和DateTime之间的转换

    /// <summary>
    /// 时间戳转换为DateTime类型时间
    /// </summary>
    public static DateTime ConvertIntDateTime(double d)
    {
        // The epoch is 1 January 1970 passed through the current zone's ToLocalTime, and d seconds
        // are added, so the result is in local time; d = 0 gives that converted epoch itself.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.AddSeconds(d);
    }

    /// <summary>
    /// DateTime类型的时间转换为时间戳
    /// </summary>
    public static double ConvertDateTimeInt(System.DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Inverse of ConvertIntDateTime: the seconds between time and the same converted epoch,
        // fractions kept. The Kind of time is not checked.
        return (time - startTime).TotalSeconds;
    }


    /// <summary>
    /// 通过DateTime得到long 
    /// </summary> 
    public static long GetTimeByDateTime(DateTime datetime)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Uses the same epoch but works in ticks. 10,000,000 ticks make one second, and the
        // integer division drops any fraction toward zero. Example: 1.9 s after the epoch gives 1.
        return (datetime.Ticks - dtStart.Ticks) / 10000000;
    }
    #endregion

    #region 字符串切割

    public static string CutString(this string str, int length, string emb = "...")
    {
        // Cuts by display width: characters below 0x7F count 1 and all others count 2. When the
        // running width first exceeds length, the string is cut before that character and emb is
        // appended. Example: "abcdef" with length 4 reaches width 5 at 'e' and becomes "abcd...".
        // This outer check compares the character count, so a string of at most length characters
        // is returned unchanged, and null is returned as is.
        if (str != null && str.Length > length)
        {
            int charSize = 0;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c < 0x7F)
                {
                    charSize += 1;
                }
                else
                {
                    charSize += 2;
                }
                if (charSize > length)
                {
                    str = str.Substring(0, i) + emb;
                    break;
                }
            }
        }
        return str;
    }

    #endregion

    #region 钱数格式化

    public static string ToThousands(this long num)
    {
        // The "#,#" custom format prints the integer with thousands separators, e.g. 1,000,000.
        // Zero is handled separately because "#,#" prints nothing for 0.
        return num == 0 ? "0" : num.ToString("#,#");
    }
    public static string ToDecimal(this long num)
    {
        return num.ToString();
    }
    public static string ToDecimal(this int num)
    {
        return ((long)num).ToDecimal();
    }

    #endregion

    #region Vector2相关

    public static Vector2 ToV2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static Vector3 ToV3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0);
    }
    #endregion

    #region 替换昵称-*
    public static string ToSave(this string nick)
    {
        // Removes everything up to the first '-', the '-' itself and the one character after it,
        // then prefixes "**". Example: "ab-*cd" becomes "cd", then "**cd". If '-' is the last
        // character, Remove throws ArgumentOutOfRangeException.
        if (nick.Contains("-"))
        {
            nick = nick.Remove(0, nick.IndexOf('-') + 2);//去掉**
            nick = nick.Insert(0, "**");//放回**
        }
        return nick;
    }
    #endregion

    #region 获取扑克图片名字
    /// <summary>
    /// 根据扑克数值求花色图片名字
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string GetPokerPatternSpriteNameByValue(short value)
    {
        // Zero or negative values return null. Suit flag 8 gives iconSpade, 4 gives iconRed and 2
        // gives iconPeach; 1 and any other flag fall through to iconBlock.
        if (value > 0)
        {
            int type = (value >> 5) & 0x0F;
            return type == 8 ? "iconSpade" :
                type == 4 ? "iconRed" :
                type == 2 ? "iconPeach" :
                "iconBlock";
        }
        return null;
    }
    /// <summary>
    /// 根据扑克数值求值图片名字，颜色和数值
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static Tuple<string, Color32, int, int> GetPokerValueSpriteNameByValue(int value)
    {
        // Zero or negative values return null. The tuple holds the sprite name, text color, rank
        // and suit flag.
        if (value > 0)
        {
            int type = (value >> 5) & 0x0F;
            // Suits 8 and 2 get black (0, 0, 0); every other suit gets red (0xcc, 0, 0). Both are
            // fully opaque.
            Color32 color = type == 8 || type == 2 ? new Color32(0x00, 0x00, 0x00, 0xFF) :   //黑色
                new Color32(0xcc, 0x00, 0x00, 0xFF);//红色
            int cardValue = value & 0x1F;
            string valueStr = "cardNB";
            // The returned rank maps the ace from 14 to 1 and the two from 15 to 2. The mini variant
            // below keeps 14.
            if (cardValue == 14 || cardValue == 15)
            {
                cardValue -= 13;
            }
            // Example: 142 (suit 4, rank 14) gives "cardNB1", red, rank 1, suit 4.
            string valueName = cardValue.ToString();
            return new Tuple<string, Color32, int, int>(valueStr + valueName, color, cardValue, type);
        }
        return null;
    }

    public static Tuple<string, Color32, int, int> GetMinPokerValueSpriteNameByValue(short value)
    {
        if (value > 0)
        {
            int type = (value >> 5) & 0x0F;
            Color32 color = type == 8 || type == 2 ? new Color32(0x00, 0x00, 0x00, 0xFF) :   //黑色
                new Color32(0xcc, 0x00, 0x00, 0xFF);//红色
            int cardValue = value & 0x1F;
            string valueStr = "cardN_mini";
            // Only the name maps rank 14 to "1", and rank 15 keeps "15". Example: 142 gives
            // "cardN_mini1", red, 14, 4.
            string valueName = cardValue == 14 ? "1" : cardValue.ToString();
            return new Tuple<string, Color32, int, int>(valueStr + valueName, color, cardValue, type);
        }
        return null;
    }

    /// <summary>
    /// 根据扑克数值求小花色图片名字
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string GetMinPokerPatternSpriteNameByValue(short value)
    {
        if (value > 0)
        {
            // Same suit mapping as GetPokerPatternSpriteNameByValue, with the _mini sprite names.
            int type = (value >> 5) & 0x0F;
            return type == 8 ? "icon_spade_mini" :
                type == 4 ? "icon_red_mini" :
                type == 2 ? "icon_peach_mini" :
                "icon_block_mini";
        }
        return null;
    }
    #endregion

    #region GetChipStringWithComma
    //动态添加","
    public static string GetChipStringWithComma(string chip)
    {
        // Splits off any fractional part, from the first '.' on, so only the integer digits get
        // commas; the fraction is appended unchanged.
        string pointchip = string.Empty;
        if (chip.Contains('.'))
        {
            pointchip = chip.Substring(chip.IndexOf('.'));
            chip = chip.Remove(chip.IndexOf('.'));
        }
        // A comma goes before each group of three digits counted from the right, so lengths 1 to 3
        // need none; 7 digits need (7−1)/3 = 2.
        int commaCount = (chip.Length - 1) / 3;
        if (commaCount < 1)
        {
            return chip + pointchip;

        }
        string allchip = chip;
        byte count = 0;
        for (int i = 0; i < commaCount; i++)
        {
            // Each inserted comma shifts later positions by one, so the n-th comma goes at the
            // leading group's length plus 4n; a full leading group (length divisible by 3) counts
            // as 3. Example: "1234567" gets commas at 1 and then 5, giving "1,234,567"; "123456"
            // gets one at 3, giving "123,456"; "1234.5" gives "1,234.5".
            if (chip.Length % 3 == 0)
            {
                allchip = allchip.Insert(chip.Length % 3 + count * 4 + 3, ",");
            }
            else
            {
                allchip = allchip.Insert(chip.Length % 3 + count * 4, ",");
            }
            count++;
        }
        return (allchip + pointchip);

    }
    #endregion
}
