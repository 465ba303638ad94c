using UnityEngine;

public partial class UIChip
{
    /// <summary>
    /// Stacks a seat's bet as chips where the flying chips land, 38.6 units left of the bet anchor.
    /// There is one column per decimal digit of the bet, ones first and offsetX apart, with one chip
    /// per unit of that digit, offsetY apart, labelled with its face value (1, 10, 100, ...). The
    /// seat's previous pile goes back to the pool first, so the pile always shows the latest bet.
    /// </summary>
    void CreatCoinPile(byte playerIndex, long chip)
    {
        RecycleCoins(playerIndex);

        byte total = 0;
        byte[] coinNums = GetCoinNum(chip, ref total);
        Vector3 basePos = tfBetPosition[playerIndex].localPosition - new Vector3(38.6f, 0);
        int column = 0;
        int depth = 10;

        for (int i = 0; i < coinNums.Length; i++)
        {
            if (coinNums[i] == 0)
            {
                continue;
            }

            for (int j = 0; j < coinNums[i]; j++)
            {
                GameObject obj;
                if (chipsForPile.size > 0)
                {
                    obj = chipsForPile.Pop();
                }
                else
                {
                    obj = Instantiate(chipForClone);
                }

                obj.transform.parent = tfCloneParent;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = basePos + new Vector3(column * offsetX, j * offsetY);

                UISprite sp = obj.GetComponent<UISprite>();
                UILabel lb = Utility.FindChild(obj, "Label").GetComponent<UILabel>();
                sp.spriteName = "icon_gold";
                sp.depth = depth;
                lb.depth = depth + 1;
                depth += 2;
                lb.text = Utility.ToDecimal((int)Mathf.Pow(10, i));

                obj.SetActive(true);
                objCoinPiles[playerIndex].Add(obj);
            }
            column++;
        }
    }
}
