/*
 * In Awake, sets the UIRoot's manualHeight so that a 1280x720 layout fits by width on screens
 * taller than 16:9.
 */
using System;
using UnityEngine;


public class FixScreenRootRatio : MonoBehaviour
{
    //需手动在这里设置UIRoot的manualWidth、manualHeight  
    private readonly int ManualWidth = 1280;
    private readonly int ManualHeight = 720;

    void Awake()
    {
        UIRoot uiRoot = transform.GetComponent<UIRoot>();

        if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(ManualHeight) / ManualWidth)
        {
            // At 1024x768, 0.75 > 0.5625, so manualHeight = 1280/1024*768 = 960.
            uiRoot.manualHeight = Mathf.RoundToInt(Convert.ToSingle(ManualWidth) / Screen.width * Screen.height);
        }
        else
        {
            uiRoot.manualHeight = ManualHeight;
        }
    }
}
