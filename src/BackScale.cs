/*
 * Stretches this object's x scale with the screen's aspect ratio, and recomputes only on frames
 * where the width or height differs from the last size seen.
 */
using UnityEngine;

public class BackScale : MonoBehaviour
{

    float maxscale=4 ;
    float minscale = 1;

    int lastwidth = 1;
    int lastheight = 1;

    void Update()
    {
        if (lastwidth != Screen.width || lastheight != Screen.height)
        {
            float ratio = (float)Screen.width / Screen.height;
            lastwidth = Screen.width;
            lastheight = Screen.height;
            // Ratios are clamped to 1..4. For example, 1920x1080 gives ratio 1.78 and t 0.26, so
            // the scale between minscale 1 and maxscale 4 comes out as 1.78.
            float t= Mathf.InverseLerp(1 , 4 , ratio);
            float scale = Mathf.Lerp(minscale, maxscale, t);
            gameObject.transform.localScale = new Vector3(scale, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        }
    }

}
