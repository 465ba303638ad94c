/*
 * Runs the round countdown clock. RunClock shows the clock and starts ShowRunClock, which uses
 * real time to empty a fill sprite and count down a seconds label. It plays a tick sound in the
 * last seconds of certain phases and hides the clock when the time is up. isflg blocks a second
 * countdown while one runs, and HideClock stops the coroutines and clears that flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 倒计时
/// </summary>
public class UITimeCount : MonoBehaviour
{
    public static UITimeCount Self = null;
    [HideInInspector]
    public bool	isflg;		//控制是否可以开始计时开关，防止重入

    // 警告倒计时线，单位秒
    private int warningTimeLine = 3;

    UILabel lbTime;
    UISprite spForeground;
    UISprite spBackground;
    Transform tfParent;

    void Start()
    {
        // Only the first instance registers itself and caches its parts; any later instance keeps
        // null fields.
        if (Self == null)
        {
            Self = this;
            tfParent = transform.Find("Parent");
            spBackground = tfParent.FindChild("Background").GetComponent<UISprite>();
            spForeground = tfParent.FindChild("Foreground").GetComponent<UISprite>();
            lbTime = tfParent.FindChild("Label").GetComponent<UILabel>();

            HideClock();
        }
    }

    /// <summary>
    /// 隐藏倒计时
    /// </summary>
    public void HideClock()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
        isflg = false;
    }

    /// <summary>
    /// 执行倒计时
    /// </summary>
    /// <param name="djs"></param>
    /// <param name="opt"></param>
    public void RunClock(byte djs, byte opt = 0)
    {
        // The clock never shows to a player without a seat, matching the report-button rule in
        // UIStart.
        if (Desk.Me.playState.playState < UserState.U_STATE_IN_DESK)
        {
            return;
        }
        gameObject.SetActive(true);
        // djs is a byte, so this branch means exactly zero, which hides the clock at once after it
        // was just activated.
        if (djs <= 0)
        {
            HideClock();
        }
        else
        {
            // While a countdown runs, new calls are ignored and the time is not restarted;
            // HideClock must run first to allow a new one.
            if (!isflg)
            {
                lbTime.text = ": " + djs +"  ";
                spForeground.fillAmount = 1f;
                StartCoroutine(ShowRunClock(djs));
            }
        }
    }

    IEnumerator ShowRunClock(byte djstime)
    {
        int timenum = djstime;
        isflg = true;
        // realtimeSinceStartup ignores Time.timeScale, so the countdown keeps going when game time
        // is slowed or paused.
        float bTime = Time.realtimeSinceStartup;
        float numbTime = bTime;

        float smoothval = 0f;
        float val = 0;
        float numval = 0;
        while (val < djstime)
        {
            val = Time.realtimeSinceStartup - bTime;

            numval = Time.realtimeSinceStartup - numbTime;
            // The label goes down by one for each full second; with djs 10 it reads 9 after about
            // 1 s.
            if (numval >= 1f)
            {
                numbTime = Time.realtimeSinceStartup;
                timenum--;
                lbTime.text = ": " + timenum + "  ";
                // 警告倒计时
                if (timenum <= warningTimeLine)
                {
                    // The tick plays only from 3 seconds down, and only while the current tip is
                    // the grab-banker, bet or show-pattern text.
                    if (UIGameTips.Self.GetCurTip().Equals(GameString.cnString.getBanker)
                        || UIGameTips.Self.GetCurTip().Equals(GameString.cnString.bet)
                        || UIGameTips.Self.GetCurTip().Equals(GameString.cnString.showPattern))
                    {
                        SoundHelper.Self.PlayOneShot("timecount", SoundType.uiSound);
                    }
                }
            }

            // With djs 10 and 4 s elapsed the ratio is 0.4, so the fill shows 0.6 of the bar.
            smoothval = val / djstime;
            spForeground.fillAmount = 1f - smoothval;
            // Yielding any non-null value that Unity does not treat specially waits one frame,
            // like yield return null.
            yield return 2;
        }

        HideClock();
    }

    public void SetBankerView(bool isBankerView)
    {
    }
}
