/*
 * Plays a result celebration on four child widgets that Awake finds by name: StarUp, StarRotate,
 * MoveLight and BgLight. Show activates the object, and Animated restarts every effect at once.
 * The StarUp alpha tween runs immediately, while three coroutines time the rest: the rotating star
 * fades after 1 s, the moving light slides for 1 s while fading in then out, and the background
 * light fades after 0.2 s. Each run resets colors and tweens first, so Show can replay it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
/// <summary>
/// 结果特效脚本(胜利特效,失败特效。。。)
/// </summary>
public class WinEffect : MonoBehaviour
{
    private UISprite spStarRotate;//旋转星星精灵
    private UISprite spMoveLight;//移动光特效
    private UISprite spBgLight;//背景光
    private UIWidget widStarUp;//星星缩小(初始为大星星)
    public Vector3 vMoveLightBeginPos;//移动光特效初始位置
    public Vector3 vMoveLightEndPos;//移动光特效终点位置
    private TweenColor tcMoveLight;//移动光控制脚本
    private TweenColor tcBgLight;//背景光控制脚本
    private TweenColor tcStarRotate;//旋转星星控制脚本
    private TweenAlpha taStarUp;//星星缩小控制脚本
    private void Awake()
    {
        // Each named child must exist with the given component, or Awake throws
        // NullReferenceException; the tweens are read from the same objects.
        widStarUp = transform.Find("StarUp").GetComponent<UIWidget>();
        spStarRotate = transform.Find("StarRotate").GetComponent<UISprite>();
        spMoveLight = transform.Find("MoveLight").GetComponent<UISprite>();
        spBgLight = transform.Find("BgLight").GetComponent<UISprite>();
        taStarUp = widStarUp.GetComponent<TweenAlpha>();
        tcMoveLight = spMoveLight.GetComponent<TweenColor>();
        tcBgLight = spBgLight.GetComponent<TweenColor>();
        tcStarRotate = spStarRotate.GetComponent<TweenColor>();
    }
    /// <summary>
    /// 设定节点激活状态，开始动画
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        Animated();
    }
    private void Hide()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 动画
    /// </summary>
    public void Animated()
    {
        TweenStarUp();
        StartCoroutine(IeStarCtrl());//旋转星星控制
        StartCoroutine(IeMoveLightCtrl());//移动光控制
        StartCoroutine(IeBgLightCtrl());//背景光控制
    }
    /// <summary>
    /// 星星缩小动画
    /// </summary>
    private void TweenStarUp()
    {
        // Alpha and tween are both reset, so a replay starts from full opacity.
        widStarUp.alpha = 1;
        taStarUp.ResetToBeginning();
        taStarUp.PlayForward();
    }
    /// <summary>
    /// 旋转星星控制
    /// </summary>
    /// <returns></returns>
    private IEnumerator IeStarCtrl()
    {
        // The sprite animation restarts from frame 0, and the color is reset to white, since the
        // previous run's color tween changed it.
        spStarRotate.GetComponent<UISpriteAnimation>().frameIndex = 0;
        spStarRotate.GetComponent<UISpriteAnimation>().Play();
        spStarRotate.color = Color.white;
        float disappearTime = 0.3f;
        // The star shows for 1 s, then its color tween runs over 0.3 s.
        yield return new WaitForSeconds(1.0f);
        TweenStarRotate(disappearTime);
    }
    /// <summary>
    /// 旋转星星动画
    /// </summary>
    /// <param name="time"></param>
    private void TweenStarRotate(float time)
    {
        tcStarRotate.ResetToBeginning();
        tcStarRotate.duration = time;
        tcStarRotate.PlayForward();
    }
    /// <summary>
    /// 移动光效果控制
    /// </summary>
    /// <returns></returns>
    private IEnumerator IeMoveLightCtrl()
    {
        spMoveLight.transform.localPosition = vMoveLightBeginPos;
        spMoveLight.color = new Color32(255, 255, 255, 255);
        float showTime = 0.2f;
        float disappearTime = 0.8f;
        // iTween moves the light over showTime + disappearTime = 1.0 s with no delay, so the slide
        // ends as the fade-out does.
        iTween.moveTo(spMoveLight.gameObject, showTime + disappearTime, 0f, vMoveLightEndPos);
        TweenMoveLight(true, showTime);
        // Fades in over 0.2 s, then the same tween plays in reverse over 0.8 s.
        yield return new WaitForSeconds(showTime);
        TweenMoveLight(false, disappearTime);
    }
    /// <summary>
    /// 移动光动画
    /// </summary>
    /// <param name="isShow"></param>
    /// <param name="time"></param>
    private void TweenMoveLight(bool isShow, float time)
    {
        // Forward and reverse share one TweenColor; only the duration changes and nothing resets
        // it, so the reverse starts from where the forward play ended.
        tcMoveLight.duration = time;
        if (isShow)
            tcMoveLight.PlayForward();
        else
            tcMoveLight.PlayReverse();
    }
    /// <summary>
    /// 背景光效果控制
    /// </summary>
    /// <returns></returns>
    private IEnumerator IeBgLightCtrl()
    {
        spBgLight.color = Color.white;
        float disappearTime = 0.8f;
        // The background light stays white for 0.2 s, then its tween runs over 0.8 s, ending at
        // 1.0 s together with the moving light.
        yield return new WaitForSeconds(0.2f);
        TweenBgLight(disappearTime);
    }
    /// <summary>
    /// 背景光动画
    /// </summary>
    /// <param name="time"></param>
    private void TweenBgLight(float time)
    {
        tcBgLight.ResetToBeginning();
        tcBgLight.duration = time;
        tcBgLight.PlayForward();
    }
}
