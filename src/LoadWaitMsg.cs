using UnityEngine;

/// <summary>
/// Waiting overlay on a panel's "LoadWait" child. Shows its text on the "Label" child; when it is
/// still shown after the timeout it hides itself and runs the timeout callback.
/// </summary>
public class LoadWaitMsg : MonoBehaviour
{
    UILabel lbMsg;
    ExeFunction timeoutCall;
    float timeLeft = 0f;
    bool isInit = false;

    public void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        lbMsg = transform.FindChild("Label").GetComponent<UILabel>();
        lbMsg.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void ShowWaitingMsg(string msg, float timeout, ExeFunction callback)
    {
        Init();
        lbMsg.text = msg;
        timeLeft = timeout;
        timeoutCall = callback;
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        Init();
        timeoutCall = null;
        timeLeft = 0f;
        lbMsg.text = string.Empty;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (timeLeft <= 0)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            ExeFunction call = timeoutCall;
            HideUI();
            if (call != null)
            {
                call();
            }
        }
    }
}
