/*
 * Shows or hides a rules panel. Start binds the close button and the mask to Hide and hides the
 * panel, and Show reactivates it.
 */
using UnityEngine;

public class UIRule : MonoBehaviour
{	
    public static UIRule Self;

    private UIRule()
    {
        Self = this;
    }

    /// <summary>
    /// The guard makes any later call of the public Start do nothing, so the handlers are bound
    /// only once.
    /// </summary>
    bool isInit = false;
    public void Start()
    {
        if (!isInit)
        {
            isInit = true;
            GameObject btnClose = base.transform.Find("BtnClose").gameObject;
            GameObject mask = base.transform.Find("Mask").gameObject;
            // Set click events here
            UIEventListener.Get(btnClose).onClick = OnClick;
            UIEventListener.Get(mask).onClick = OnMaskClick;
            Hide();
        }
    }

    void OnClick(GameObject go)
    {
        // Only the close button plays the click sound; the mask hides silently.
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound, 0f);
        Hide();
    }

    void OnMaskClick(GameObject go)
    {
        Hide();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

}
