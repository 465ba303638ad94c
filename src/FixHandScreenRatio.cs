/*
 * Applies the same aspect-based rate to an orthographic camera: its size, its local height and its
 * pitch all scale with the rate.
 */
using System;
using UnityEngine;

public class FixHandScreenRatio : MonoBehaviour
{
    Camera _camera;

    void Start()
    {
        int SC_X = 1280;
        int SC_Y = 720; //720p
        int referenceHeight; //参考高度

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
        // Example: rate 1.333 on a 1280×960 screen gives a size of about 0.175 and a pitch of
        // about 10.7 degrees. Y is scaled from its current value, so running this more than once
        // would compound it.
        _camera.orthographicSize = 0.131f * rate;
        _camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x, _camera.transform.localPosition.y * rate, _camera.transform.localPosition.z);
        _camera.transform.localRotation = Quaternion.Euler(8f * rate, 0f, 0f);
    }
}
