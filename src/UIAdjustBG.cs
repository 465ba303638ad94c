/*
 * Scales this object's y so a background sized for a 16:9 screen fits the actual ratio. Portrait
 * sizes are swapped first and treated as landscape.
 */
using UnityEngine;

public class UIAdjustBG : MonoBehaviour
{
    GameObject bg;
    float standardRatio=1.7777778f;
    float width;
    float height;

    void Awake()
    {
    }
    void Start()
    {

        bg = gameObject;
        width = Screen.width;
        height = Screen.height;
        print("监测到屏幕大小width:"+width+" height:"+height);

        if (width<height)
        {
            float t;
            t = height;
            height = width;
            width = t;

        }

        float realRatio = width / height;

        // For example, 2400x1080 gives ratio 2.22 and a y scale of 1.778/2.222 = 0.8, while a 4:3
        // screen gives a scale of 1.333.
        bg.transform.localScale = new Vector3(1, standardRatio / realRatio, 1);//当前面板比例比目标比例标准更宽时，需要加长
        
    }
}
