/*
 * Resizes the attached Camera's viewport once in Start so that it keeps a 1280:720 aspect, centred
 * with bars on the two sides that don't fit.
 */
using UnityEngine;
//图片填充摄像头后出现的黑边
public class FixScreenCameraRatio : MonoBehaviour
{
    private int _oldScreenWidth;
    private int _oldScreenHeight;

    //默认以1280x720进行
    private readonly float FixScreenRatioW = 1280f;
    private readonly float FixScreenRatioH = 720f;
    private bool IsFix = true;

    void Start()
    {
        _oldScreenWidth = Screen.width;
        _oldScreenHeight = Screen.height;

        if (IsFix)
        {
            Scale();
        }
    }

    private void Scale()
    {
        float designRatio = FixScreenRatioW / FixScreenRatioH;
        float screenRatio = Screen.width / (float)Screen.height;
        // Ratio of screen aspect to design aspect. A 1280x960 screen gives 1.333/1.778 = 0.75, so
        // height becomes 0.75 with y = 0.125, leaving bars top and bottom.
        float result = screenRatio / designRatio;
        var cm = GetComponent<Camera>();

        if (result < 1f)
        {
            Rect rect = cm.rect;
            rect.width = 1f;
            rect.height = result;
            rect.x = 0;
            rect.y = (1f - result) / 2f;
            cm.rect = rect;
        }
        else
        {
            // Wider screens fit by height. At 2560x1080, result ≈ 1.333, so width is 0.75 and x is
            // 0.125.
            float resultWidth = 1 / result;
            Rect rect = cm.rect;
            rect.width = resultWidth;
            rect.height = 1;
            rect.x = (1 - resultWidth) / 2f;
            rect.y = 0;
            cm.rect = rect;
        }
    }
}
