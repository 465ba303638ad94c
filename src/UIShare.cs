/*
 * Share panel that starts hidden and comes up through Show. Each share button hands its click to
 * GameBridge after a click sound, and tapping the mask hides the panel again.
 */
using UnityEngine;

/// <summary>
/// Share panel; note that the WeChatFriends button shares to friends and the WeChatMoments button,
/// held in btnWeChatMoments, shares to Moments.
/// </summary>
public class UIShare : MonoBehaviour
{	
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed instance.
    /// </summary>
    public static UIShare Self;

    private UIShare()
    {
        Self = this;
    }

    bool isInit = false;
    public void Start()
    {
        // The guard makes any later call of the public Start do nothing, so the handlers are bound
        // only once.
        if (!isInit)
        {
            isInit = true;
            GameObject btnWeChatFriends = base.transform.Find("WeChatFriends").gameObject;
            GameObject btnWeChatMoments = base.transform.Find("WeChatMoments").gameObject;
            GameObject mask = base.transform.Find("Mask").gameObject;

            UIEventListener.Get(btnWeChatFriends).onClick = ShareWechatOnClick;
            UIEventListener.Get(btnWeChatMoments).onClick = ShareMomentOnClick;
            UIEventListener.Get(mask).onClick = HideOnClick;

            Hide();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void ShareWechatOnClick(GameObject go)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0f);
        GameBridge.Instance.ShareToWeChatFriends();
    }

    void ShareMomentOnClick(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0f);
        GameBridge.Instance.ShareToWeChatMoments();
    }

    /// <summary>
    /// The mask hides the panel without the click sound that the share buttons play.
    /// </summary>
    void HideOnClick(GameObject go)
    {
        Hide();
    }
}
