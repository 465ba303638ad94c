/*
 * Captures what this object's camera renders into a file and passes the file path to GameBridge
 * for sharing to WeChat. CaptureShare sets the camera depth and starts a coroutine unless one is
 * already running. The coroutine waits, renders the camera into a temporary RenderTexture, reads
 * the pixels back and writes them under FileSavePath. It clears the busy flag before handing off
 * the path.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class UICaptureShare : MonoBehaviour
{
    const string shareImg = "nnShare.png";

    static UICaptureShare self;
    bool IsSharing;

    public static UICaptureShare Self
    {
        get { return self; }
    }

    // Use this for initialization
    void Awake()
    {
        // Only the first instance becomes Self; later instances are not reachable through the
        // static accessor.
        if (null == self)
        {
            self = this;
        }
    }


    public void SetVisible(bool visible)
    {
        if (!visible)
        {
            // Hiding only resets the local position; passing true does nothing.
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// InGame ? 游戏中截屏分享 : 大厅 | 排行榜截屏分享
    /// </summary>
    public void CaptureShare(bool InGame)
    {
        print("fileSavePath=" + FileSavePath);

        // Depth 10 in game and 4 elsewhere decides which cameras this one draws above. The depth
        // is set even when a capture is already running.
        GetComponent<Camera>().depth = InGame ? 10 : 4;

        if (!IsSharing)
        {
            // At scale 1 the capture rectangle is the full screen size in pixels.
            float resoultionScale = 1.0f;
            Camera camera = GetComponent<Camera>();
            Rect rect = new Rect(0, 0, Screen.width * resoultionScale, Screen.height * resoultionScale);
           
            StartCoroutine(CaptureToShare(camera, rect));
        }
    }

    /// <summary>
    /// 点击截图按钮后开始截图
    /// </summary>
    IEnumerator CaptureToShare(Camera camera, Rect rect)
    {
        // IsSharing makes CaptureShare skip new captures until this coroutine reaches its end.
        IsSharing = true;
        yield return new WaitForSeconds(1);//等待一秒
            yield return new WaitForEndOfFrame();//等待渲染结束

            // A 24-bit depth buffer lets the camera depth-test while rendering into the texture.
            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);//获得renderTexture，以便读取屏幕的像素信息
            camera.targetTexture = rt;
            camera.Render();
            yield return new WaitForEndOfFrame();
            print("1");
            RenderTexture.active = rt;//激活这个rt，并从中中读取像素。
            Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            // ReadPixels copies from RenderTexture.active, so rt must be active at this point;
            // Apply uploads the copied pixels into the texture.
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();

            camera.targetTexture = null;//解除绑定
            RenderTexture.active = null;//解除激活状态
            Destroy(rt);//销毁rendertexture

        yield return new WaitForEndOfFrame();
        
        byte[] bytes =screenShot.EncodeToJPG();

            if (!Directory.Exists(FileSavePath))
            {
                Directory.CreateDirectory(FileSavePath);
            }
            // Every capture writes to the same file name, so only the latest shot is kept.
            File.WriteAllBytes(FileSavePath + shareImg, bytes);
            Destroy(screenShot);
        screenShot = null;
        IsSharing = false;
        GameBridge.Instance.ShareImgToWechat(FileSavePath + shareImg);
    }

    /// <summary>
    /// 图片保存路径
    /// </summary>
    public string FileSavePath
    {
        get
        {
            if (Application.isMobilePlatform)
            {
                // The trailing slash lets callers append the file name directly. Mobile builds use
                // persistentDataPath and other platforms use streamingAssetsPath.
                return Application.persistentDataPath + "/";
            }
            else
            {
                return Application.streamingAssetsPath + "/";
            }
        }
    }
}
