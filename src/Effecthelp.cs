/*
 * Holds per-seat indicator objects and runs sprite blink coroutines. Start finds the qiangz child
 * under each playN child and hides them all; Hide can hide them again later. LightSh keeps
 * starting a fade pass every 2 × time while the sprite stays enabled, and shinelight runs each
 * pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effecthelp : MonoBehaviour {
    Transform[] Qzhuang = new Transform[Desk.maxPlayerCount];

    private static Effecthelp self = null;
    public static Effecthelp Self
    {
        get
        {
            return self;
        }
    }

        // Use this for initialization
	void Start () {
        if (self == null)
        {
            self = this;
        }
        for (int i = 0; i < Desk.maxPlayerCount; i++)
        {
            Transform play = GetComponent<Transform>().FindChild("play" + i.ToString()).GetComponent<Transform>();
            Qzhuang[i] = play.FindChild("qiangz").GetComponent<Transform>();
        }
        Hide();
	}

    public void Hide()
    {
        foreach (Transform t in Qzhuang)
        {
            t.gameObject.SetActive(false);
        }
    }


    void LightSh(UISprite light, byte fromalpha, byte toalpha, float time)
    {
        StartCoroutine(lgtshine(light, fromalpha, toalpha, time));
    }
    IEnumerator lgtshine(UISprite light, byte fromalpha, byte toalpha, float time)
    {
        // Enabled is checked only between passes, so a pass already started finishes even after
        // the sprite is disabled.
        while (light.enabled)
        {
            ShineLight(light, fromalpha, toalpha, time);
            yield return new WaitForSeconds(time * 2);
        }
    }

    void ShineLight(UISprite light, byte fromalpha, byte toalpha, float time)
    {
        StartCoroutine(shinelight(light, fromalpha, toalpha, time));
    }

    /// <summary>
    /// Alpha goes from fromalpha to toalpha over time and then back, timed with Time.time, while
    /// RGB is forced to white. On the last frame smoothval can exceed 1, but Lerp clamps it.
    /// Yielding a plain value waits one frame.
    /// </summary>
    IEnumerator shinelight(UISprite light, byte fromalpha, byte toalpha, float time)
    {
        float bTime = Time.time;
        float smoothval = 0;
        float val = 0;
        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            light.color = new Color32(255, 255, 255, (byte)Mathf.Lerp(fromalpha, toalpha, smoothval));
            yield return 2;
        }

        bTime = Time.time;
        smoothval = 0;
        val = 0;
        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            light.color = new Color32(255, 255, 255, (byte)Mathf.Lerp(toalpha, fromalpha, smoothval));
            yield return 2;
        }
    }

}
