using UnityEngine;

public class UITip : MonoBehaviour
{
    public static UITip Self;
    UILabel lbText;
    UISprite spLoading;
    GameObject objMask;

    int normalLength=980;
    int loadingLength=770;

    // Use this for initialization
    void Start()
    {
        // Only the first instance initialises; later copies keep null fields and stay active.
        if (Self == null)
        {
            Self = this;
            lbText = transform.Find("Label").GetComponent<UILabel>();
            spLoading = transform.Find("Icon").GetComponent<UISprite>();
            objMask = transform.Find("Mask").gameObject;
            objMask.SetActive(false);

            gameObject.SetActive(false);
        }
    }

    public void ShowTip(string desc,bool isMask=false)
    {
        print("ShowTip "+desc);
        objMask.SetActive(isMask);
        gameObject.SetActive(true);
        spLoading.gameObject.SetActive(false);
        lbText.width = normalLength;
        lbText.text = desc;
        // Hides after 3 seconds; an older tip's pending hide is cancelled first, so it cannot hide
        // this tip early.
        this.CancelInvoke("Hide");
        this.Invoke("Hide", 3);
    }

    /// <summary>
    /// No automatic hide here, and an earlier tip's pending hide is cancelled; the tip stays until
    /// Hide is called or it is clicked.
    /// </summary>
    public void ShowConnectSever(string desc,bool isMask = false)
    {
        print("ShowConnectSever " + desc);
        this.CancelInvoke("Hide");
        objMask.SetActive(isMask);
        gameObject.SetActive(true);
        spLoading.gameObject.SetActive(true);
        // The label is 210 units narrower when the loading icon is shown, which leaves room for
        // the icon.
        lbText.width = loadingLength;
        lbText.text = desc;
    }

    public void Hide()
    {
        transform.GetComponent<UIPanel>().alpha = 1f;
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        Hide();
    }

}
