/*
 * A message box with either one centered confirm button or a confirm and cancel pair. All state is
 * static and assigned in Start, which also hides the box, so ShowMsgBox works only after Start has
 * run. Each overload shows the box, sets the text and button layout, and stores the callbacks that
 * the click handlers run after closing it.
 */
using UnityEngine;

public class UIMsgBox : MonoBehaviour
{
    static UILabel lbMessage;
    static UILabel lbConfirm;
    static UILabel lbCancel;

    static GameObject btnConfirm;
    static GameObject btnCenterConfirm;
    static GameObject btnCancel;

    static GameObject self;
    static System.Action actConfirm;
    static System.Action actCancel;
    // Use this for initialization
    void Start()
    {
        btnConfirm = transform.Find("BtnConfirm").gameObject;
        btnCenterConfirm = transform.Find("BtnCenterConfirm").gameObject;
        btnCancel = transform.Find("BtnCancel").gameObject;
        lbMessage = transform.Find("Label").GetComponent<UILabel>();
        lbConfirm = Utility.FindChild(btnConfirm, "Label").GetComponent<UILabel>();
        lbCancel = Utility.FindChild(btnCancel, "Label").GetComponent<UILabel>();

        UIEventListener.Get(btnConfirm).onClick = OnClickQuery;
        UIEventListener.Get(btnCenterConfirm).onClick = OnClickQuery;
        UIEventListener.Get(btnCancel).onClick = OnClickCancel;
        self = gameObject;

        SetActive(false);
    }

    static void SetActive(bool b)
    {
        self.SetActive(b);
    }

    public static void ShowMsgBox(string showTip, System.Action CancelFun, System.Action QueryFun)
    {
        // The default labels are the cancel and confirm words; the callbacks are passed cancel
        // first, then confirm.
        ShowMsgBox(showTip, CancelFun, QueryFun, "取消", "确定");
    }
    /// <summary>
    /// cancelText labels the cancel button and confirmText the confirm button; either callback may be null, and
    /// that click then only closes the box.
    /// </summary>
    public static void ShowMsgBox(string showTip, System.Action CancelFun, System.Action QueryFun, string cancelText, string confirmText)
    {
        print("MsgBox :" + showTip);
        SetActive(true);
        lbMessage.text = showTip;
        lbConfirm.text = confirmText;
        lbCancel.text = cancelText;

        btnConfirm.gameObject.SetActive(true);
        btnCenterConfirm.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(true);

        actConfirm = QueryFun;
        // Both callbacks are replaced on every call, so a callback from an earlier box never fires
        // for this one.
        actCancel = CancelFun;
    }

    public static void ShowMsgBox(string showTip, System.Action QueryFun)
    {
        print("MsgBox :" + showTip);
        SetActive(true);
        lbMessage.text = showTip;
        btnConfirm.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);
        btnCenterConfirm.gameObject.SetActive(true);
        // Only actConfirm is replaced. actCancel keeps its earlier value, but the cancel button is
        // hidden and cannot be clicked.
        actConfirm = QueryFun;
    }

    public static void ShowMsgBox(string showTip)
    {
        // Text that already ends in the NGUI closing tag "[-]" is shown as given, as with the
        // login failure message in UIGlobal. Other text is wrapped in a color tag.
        if (!showTip.EndsWith("[-]"))
        {
            showTip = "[7D2F00FF]" + showTip + "[-]";
        }
        
        print("MsgBox :" + showTip);
        SetActive(true);
        lbMessage.text = showTip;
        btnConfirm.gameObject.SetActive(false);
        btnCancel.gameObject.SetActive(false);
        btnCenterConfirm.gameObject.SetActive(true);
        // Clearing actConfirm makes the confirm click only close the box, so an earlier box's
        // callback cannot run again.
        actConfirm = null;

    }

    /// <summary>
    /// The box is hidden before the callback runs, so a callback that opens a new box keeps it
    /// shown.
    /// </summary>
    void OnClickQuery(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        SetActive(false);
        if (actConfirm != null)
            actConfirm();
    }
    void OnClickCancel(GameObject obj)
    {
        SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
        SetActive(false);
        if (actCancel != null)
            actCancel();
    }

    public static void Hide()
    {
        SetActive(false);
    }
}
