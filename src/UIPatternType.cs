/*
 * Animates one card's pattern badge. SetPokerPattern stores the index, picks the pattern sprite
 * and toggles ani2, and ShowPokerPattern then starts the border and pattern pop-in coroutines and,
 * for nonzero indexes, a sprite sequence on ani1. Awake deactivates the object, and Unity refuses
 * to start coroutines on an inactive object, so the object must be activated before
 * ShowPokerPattern is called. SetPokerPattern should come first, because ShowPokerPattern reads
 * the stored index.
 */
using UnityEngine;
using System.Collections;

//单张牌点数牌型单独动画
public class UIPatternType : MonoBehaviour
{

    UISprite bord;
    UISprite pattern;
    UISprite ani1;
    UISprite ani2;

    byte _patternIndex;
    public byte patternIndex { get { return _patternIndex; } }

    Color cRed = new Color32(229, 92, 61, 255);
    Color cWhite = new Color32(255, 255, 255, 255);

    void Awake()
    {
        bord = transform.FindChild("bord").GetComponent<UISprite>();
        pattern = transform.FindChild("pattern").GetComponent<UISprite>();
        ani1 = transform.FindChild("ani1").GetComponent<UISprite>();
        ani2 = transform.FindChild("ani2").GetComponent<UISprite>();

        gameObject.SetActive(false);
    }

    public void ShowPokerPattern()
    {
        StartCoroutine(bordAni());
        StartCoroutine(patternAni());

        // Index 0 hides ani1 and returns early, so playAni never runs for it.
        if(_patternIndex == 0)
        {
            ani1.gameObject.SetActive(false);
            return;
        }
        else
        {
            ani1.gameObject.SetActive(true);
        }

        // Only index 10 gets the red tint. Every other nonzero index resets ani1 to white, so an
        // earlier red tint does not carry over.
        if (_patternIndex == 10)
        {
            ani1.color = cRed;
        }
        else
        {
            ani1.color = cWhite;
        }
        StartCoroutine(playAni());
    }

    IEnumerator bordAni()
    {
        int frame = 0;
        bord.alpha = 0;
        bord.transform.localScale = Vector3.zero;
        // Five rendered frames step the alpha and scale together through 0.2, 0.4, 0.6, 0.8 and
        // 1.0.
        while (frame < 5)
        {
            frame++;
            bord.alpha = frame * 0.2f;
            bord.transform.localScale = frame * 0.2f * Vector3.one; 
            yield return null;
        }
    }
    
    IEnumerator patternAni()
    {
        int frame = 0;
        pattern.alpha = 0;
        pattern.transform.localScale = Vector3.zero;
        // This traces an overshoot: frames 1 to 5 scale 0.21 up to 1.05 while fading in, frames 6
        // to 8 shrink to 1.02, 0.99 and 0.96, and frames 9 to 11 grow to 0.98, 1.00 and 1.02.
        while (frame < 11)
        {
            frame++;
            if (frame < 6)
            {
                pattern.alpha = frame * 0.2f;
                pattern.transform.localScale = frame * 0.21f * Vector3.one;
            }
            else if (frame < 9)
            {
                pattern.transform.localScale = (1.05f - (frame -5) * 0.03f) * Vector3.one;
            }
            else
            {
                pattern.transform.localScale = (0.96f +  (frame - 8) * 0.02f) * Vector3.one;
            }
            
            yield return null;
        }
    }

    IEnumerator playAni()
    {
        // Twenty sprite frames, each held for two rendered frames, so the sequence lasts forty
        // frames. The "00" format pads the counter, so frame 1 gives the suffix "01".
        int allFrame = 20;
        int frame = 0;
        while (frame < allFrame)
        {
            frame++;
            ani1.spriteName = "niu1-900" + frame.ToString("00");
            yield return null;
            yield return null;
        }
    }

    public void SetPokerPattern(byte pIndex)
    {
        _patternIndex = pIndex;
        // An index above 100 is still stored but leaves the sprites untouched.
        if (pIndex > 100)
        {
            return;
        }
        // The sprite name is built from the index, and MakePixelPerfect resizes the widget to that
        // sprite's native size.
        pattern.spriteName = "Pattern" + pIndex.ToString();
        pattern.MakePixelPerfect();

        if (pIndex == 0)
        {
            ani2.gameObject.SetActive(false);
        }
        else
        {
            ani2.gameObject.SetActive(true);
        }
    }
	
}
