/*
 * Shows a loading overlay with a tip text, a spinning icon and an optional timeout. Every member
 * is static and refers to the instance set in Awake, so nothing here may run before Awake. ShowMsg
 * starts the spin coroutine, and SetMsgTimer arms the countdown that this coroutine decrements.
 * When the countdown expires, the coroutine stops and runs the stored callback while the overlay
 * stays visible.
 */
using UnityEngine;
using System.Collections;

public class UILoading : MonoBehaviour
{

    static UILoading self;
    static UILabel tipMsgLabel;
    static GameObject selfObj = null;
    static Transform iconTran;


    //动画效果
    static bool IsShow = false;

    //超时控制
    static ExeFunction callbackFn;
    static float RequstTimeLimit;

    // Use this for initialization
    void Awake()
    {
        self = this;
        selfObj = gameObject;
        tipMsgLabel = transform.FindChild("Bg/Label").GetComponent<UILabel>();
        iconTran = transform.FindChild("Bg/icon");
        Hide();
    }

    public static void ShowMsg(string tipMsg)
    {
        tipMsgLabel.text = tipMsg;
       
        // When the overlay is already shown, only the text changes, so no second spin coroutine
        // starts.
        if (IsShow)
            return;
        selfObj.SetActive(true);
        IsShow = true;
        self.StartCoroutine(self.RotationLoading());
    }

    public static void ShowMsgTimer(string tipMsg, float time, ExeFunction timeoutCall)
    {
        ShowMsg(tipMsg);
        // The timer is armed after ShowMsg, so the countdown applies to the coroutine already
        // running.
        SetMsgTimer(time, timeoutCall);
    }

    public static void SetMsgTimer(float time, ExeFunction timeoutCall)
    {
        RequstTimeLimit = time;
        callbackFn = timeoutCall;
    }

    public static void StopTimerOutEvent()
    {
        RequstTimeLimit = 0;
        callbackFn = null;
    }


    public static void Hide()
    {
        // Coroutines are stopped first, so a pending timeout callback never fires after Hide.
        self.StopAllCoroutines();
        selfObj.SetActive(false);
        callbackFn = null;
        IsShow = false;
        RequstTimeLimit = 0;
    }

    IEnumerator RotationLoading()
    {
        float tm = 0f;
        while (selfObj.activeSelf)
        {
            // A limit of 0 means no timeout. For example, a limit of 5 at 60 fps reaches 0 after
            // about 300 frames, and the loop then breaks.
            if (RequstTimeLimit > 0)
            {
                RequstTimeLimit -= Time.deltaTime;

                if (RequstTimeLimit <= 0)
                {
                    break;
                }
            }
            tm += Time.deltaTime;
            iconTran.localRotation *= Quaternion.Euler(0, 0, -10);
            // Yielding a number waits one frame, so the icon turns 10 degrees per frame.
            yield return 5;
        }

        if (callbackFn != null)
        {
            callbackFn();
        }
        yield break;
    }
}
