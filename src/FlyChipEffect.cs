/*
 * Plays a burst of twenty chips flying from this object to two alternating points, reusing sprites
 * from a pool. Start fills the pool with twenty transparent sprites. The OnGUI buttons start a
 * burst or hide the pooled sprites. FlyChipAnimation releases one chip every 0.1 s, tweening its
 * position, scale and alpha over time, and OnFinish puts each chip back in the pool once that time
 * has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyChipEffect : MonoBehaviour
{
    public GameObject coin;
    BetterList<UISprite> coins = new BetterList<UISprite>();

    Vector2 endPos1 = new Vector2(-20f, 50f);
    Vector2 endPos2 = new Vector2(-10f, 40f);

    float time = 0.5f;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 20; i++)
        {
            UISprite sp = Instantiate(coin).GetComponent<UISprite>();
            sp.alpha = 0;
            coins.Add(sp);
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "aa"))
        {
            StartAnimation();
        }
        if (GUI.Button(new Rect(100, 0, 100, 100), "aa"))
        {
            // Only sprites currently in the pool are hidden; chips in flight are left alone.
            foreach (UISprite sp in coins)
            {
                sp.gameObject.SetActive(false);
            }
        }
    }

    void StartAnimation()
    {
        StartCoroutine(FlyChipAnimation());
    }


    IEnumerator FlyChipAnimation()
    {
        for (int i = 0; i < 20; i++)
        {
            UISprite sp;
            // An empty pool, as when bursts overlap, falls back to a new instance, which joins the
            // pool in OnFinish, so the pool grows.
            if (coins.size > 0)
            {
                sp = coins.Pop();
            }
            else
            {
                sp = Instantiate(coin).GetComponent<UISprite>();
            }
            sp.gameObject.SetActive(true);
            sp.transform.parent = gameObject.transform;
            sp.transform.localPosition = Vector2.zero;
            sp.transform.localScale = new Vector2(0.5f, 0.5f);
            iTween.moveTo(sp.gameObject, time, 0f, i % 2 == 0 ? endPos1 : endPos2);
            sp.GetComponent<TweenScale>().duration = time;
            sp.GetComponent<TweenScale>().PlayForward();

            sp.GetComponent<TweenAlpha>().duration = time;
            sp.GetComponent<TweenAlpha>().PlayForward();

            StartCoroutine(OnFinish(sp));

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator OnFinish(UISprite sp)
    {
        yield return new WaitForSeconds(time);
        // The tweens are rewound before the sprite goes back to the pool, so the next flight
        // starts from the beginning values.
        sp.GetComponent<TweenScale>().ResetToBeginning();
        sp.GetComponent<TweenAlpha>().ResetToBeginning();
        coins.Add(sp);
        sp.gameObject.SetActive(false);
    }
}
