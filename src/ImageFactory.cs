/*
 * Caches head textures by uid, downloading each from a URL template and falling back to a default
 * texture from Resources. DownloadImage calls back at once on a cache hit; otherwise its coroutine
 * stores the downloaded texture, or the default if the download fails, and then calls back. A
 * failed uid keeps the default until ClearAll empties the cache. GetCacheImage returns the default
 * for any uid not yet cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class ImageFactory : MonoBehaviour {

    Dictionary<int, Texture2D> CacheImages = new Dictionary<int, Texture2D>();
    Texture2D defaultImage;

    static ImageFactory self;
    public static ImageFactory Self
    {
        get
        {
            return self;
        }
    }

    void Awake()
    {
        // Only the first instance becomes Self, but every instance loads its own default texture.
        if (self == null)
        {
            self = this;
        }
        Init();
    }
    public void Init()
    {
        if (null == defaultImage)
            defaultImage = Resources.Load<Texture2D>("Head/hp_default");
    }



    public Texture2D GetCacheImage(int uid)
    {
        if (CacheImages.ContainsKey(uid))
        {
            return CacheImages[uid];
        }
        return defaultImage;
    }



    public void DownloadImage(int uid, ExeFunction callback)
    {
        if (CacheImages.ContainsKey(uid))
        {
            if (callback != null)
            {
                callback();
            }
        }
        else{
            StartCoroutine(CreateDownload(uid, callback));
        }
    }

    IEnumerator CreateDownload(int uid, ExeFunction callback)   
    {  
        string url=string.Format(GameConfig.URL_WECHAT_HEAD,uid);
        // Appending the current ticks makes the request URL different on every call.
        WWW www = new WWW(url+"?t="+DateTime.Now.Ticks);
        yield return www;
        Debug.Log ("ImageFactory download:uid="+uid+",result="+www.text);
        if (www.error == null)
        {
            // Two downloads for one uid can run at once; whichever finishes first fills the cache,
            // and the later one leaves it as it is.
            if (!CacheImages.ContainsKey(uid))
            {
                CacheImages.Add(uid, www.texture);
            }
        }
        else
        {
            if (!CacheImages.ContainsKey(uid))
                CacheImages.Add(uid, defaultImage);
        }
        if (callback != null)
            callback();
    }

    public void ClearAll()
    {
        // Stopping the pending downloads means their callbacks never run.
        StopAllCoroutines();
        CacheImages.Clear();
    }
}
