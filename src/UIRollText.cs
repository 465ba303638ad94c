using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scrolling notice bar on a "rollText" child. Texts scroll one after another across the "Label"
/// child; a text added with loop = true comes back whenever the queue is empty, the others scroll
/// once. The bar hides when nothing is left.
/// </summary>
public class UIRollText : MonoBehaviour
{
    UILabel lbText;
    Queue<string> texts = new Queue<string>();
    string loopText = null;
    bool isRolling = false;
    float rollX;
    float endX;

    float startX = 400f;
    float speed = 100f;
    float charWidth = 24f;
    bool isInit = false;

    public void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        lbText = transform.FindChild("Label").GetComponent<UILabel>();
        lbText.text = string.Empty;
    }

    public void CloseRoll()
    {
        Init();
        texts.Clear();
        loopText = null;
        isRolling = false;
        lbText.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void AddText(string text, bool loop)
    {
        Init();
        if (loop)
        {
            loopText = text;
        }
        else
        {
            texts.Enqueue(text);
        }
        gameObject.SetActive(true);
        if (!isRolling)
        {
            NextText();
        }
    }

    void NextText()
    {
        string text = texts.Count > 0 ? texts.Dequeue() : loopText;
        if (text == null)
        {
            CloseRoll();
            return;
        }
        isRolling = true;
        lbText.text = text;
        rollX = startX;
        endX = -startX - text.Length * charWidth;
        lbText.transform.localPosition = new Vector3(rollX, 0, 0);
    }

    void Update()
    {
        if (!isRolling)
        {
            return;
        }
        rollX -= speed * Time.deltaTime;
        lbText.transform.localPosition = new Vector3(rollX, 0, 0);
        if (rollX < endX)
        {
            isRolling = false;
            NextText();
        }
    }
}
