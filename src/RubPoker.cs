using UnityEngine;
using System;

/// <summary>
/// Rub-to-reveal view for one card. Dragging over it rubs the card; once rubbed far enough the card
/// shows on the "Label" child and the finish callback runs once.
/// </summary>
public class RubPoker : MonoBehaviour
{
    static string[] huaNames = { "方块", "梅花", "红桃", "黑桃" };
    static string[] valueNames = { "", "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

    UILabel lbPoker;
    byte huase;
    byte paival;
    Action onFinish;
    float rubbed = 0f;
    float rubNeed = 300f;

    public void Hide()
    {
        onFinish = null;
        rubbed = 0f;
        gameObject.SetActive(false);
    }

    public void ReadyToRub(byte huase, byte paival, Action finish)
    {
        this.huase = huase;
        this.paival = paival;
        onFinish = finish;
        rubbed = 0f;
        gameObject.SetActive(true);
        GetLabel().text = string.Empty;
    }

    void OnDrag(Vector2 delta)
    {
        if (onFinish == null)
        {
            return;
        }
        rubbed += delta.magnitude;
        if (rubbed >= rubNeed)
        {
            GetLabel().text = PokerName();
            Action call = onFinish;
            onFinish = null;
            call();
        }
    }

    UILabel GetLabel()
    {
        if (lbPoker == null)
        {
            lbPoker = transform.FindChild("Label").GetComponent<UILabel>();
        }
        return lbPoker;
    }

    string PokerName()
    {
        // Suit flags are 1, 2, 4 and 8.
        int hua = huase == 1 ? 0 : huase == 2 ? 1 : huase == 4 ? 2 : huase == 8 ? 3 : -1;
        string value = paival < valueNames.Length ? valueNames[paival] : paival.ToString();
        return (hua < 0 ? string.Empty : huaNames[hua]) + value;
    }
}
