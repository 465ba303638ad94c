// Stand-in for NGUI 3.x's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor): linear, played
// once. Unlike a tween enabled in an edited scene, one here moves only after PlayForward/PlayReverse.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    float mFactor;
    float mDirection = 1f;
    bool mPlaying;

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        mPlaying = true;
        enabled = true;
        Advance(0f);
    }

    // Back to the start of the last played direction (from when played forward, to when played in reverse).
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    protected void Update()
    {
        if (mPlaying)
        {
            Advance(Time.deltaTime);
        }
    }

    void Advance(float delta)
    {
        mFactor = duration > 0f ? mFactor + mDirection * delta / duration : (mDirection > 0f ? 1f : 0f);
        bool done = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
        if (done)
        {
            mFactor = mDirection > 0f ? 1f : 0f;
            mPlaying = false;
            enabled = false;
        }
        OnUpdate(mFactor, done);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
    [SerializeField] Vector3 mFrom;
    [SerializeField] Vector3 mTo;
    [SerializeField] bool mSet;

    public Vector3 from
    {
        get { return mFrom; }
        set { mFrom = value; mSet = true; }
    }

    public Vector3 to
    {
        get { return mTo; }
        set { mTo = value; mSet = true; }
    }

    // A tween nobody gave values to keeps the object where it is (the editor would have filled them so).
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (!mSet)
        {
            mFrom = mTo = transform.localPosition;
            mSet = true;
        }
        transform.localPosition = Vector3.Lerp(mFrom, mTo, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIRect.AlphaTarget(gameObject).alpha = from + (to - from) * factor;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        GetComponent<UIWidget>().color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }
}
