/*
 * Scales the camera's field of view by how much taller the screen is than a 1280×720 layout.
 */
using System;
using UnityEngine;

public class Fix3dScreenRatio : MonoBehaviour
{
    Camera _camera;

    void Start()
    {
        int SC_X = 1280;
        int SC_Y = 720; //720p
        int referenceHeight; //参考高度

        // Example: a 1280×960 screen is taller than 16:9, so referenceHeight is 960, rate is 1.333
        // and the FOV becomes 40; 16:9 or wider keeps 720 and a FOV of 30.
        if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(SC_Y) / SC_X)
        {
            //高*高度 = f(宽)
            //高 = f(宽) / 高度
            referenceHeight = Mathf.RoundToInt(Convert.ToSingle(SC_X) / Screen.width * Screen.height);
        }
        else
        {
            referenceHeight = SC_Y;
        }

        _camera = GetComponent<Camera>();

        UIRoot root = FindObjectOfType<UIRoot>();
        float rate = referenceHeight / 720f;
		_camera.fieldOfView = 30f * rate;
    }
}
