// Stand-in for the project's custom iTween (positional API: object, time, delay, target in local space). Each call
// adds one iTween component to the object that waits out the delay, then moves the value linearly over the time.
// When a tween starts it stops a running tween of the same kind on that object; other kinds run alongside.
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind
    {
        None,
        Move,
        Rotate,
        Scale,
        Fade,
    }

    Kind mKind = Kind.None;
    Vector3 mFrom;
    Vector3 mTo;
    float mTime;
    float mDelay;
    float mElapsed;
    bool mStarted;
    bool mDone;
    GameObject mCallTarget;
    string mOnComplete;
    object mParam;

    public static void moveTo(GameObject go, float time, float delay, Vector3 pos)
    {
        Launch(go, Kind.Move, time, delay, pos, null, null, null);
    }

    // Then calls the method `onComplete(param)` on `target`, or when that is null on the tweened object and its
    // parents (as SendMessageUpwards).
    public static void moveTo(GameObject go, float time, float delay, Vector3 pos, GameObject target, string onComplete, object param)
    {
        Launch(go, Kind.Move, time, delay, pos, target, onComplete, param);
    }

    public static void rotateTo(GameObject go, float time, float delay, Vector3 euler)
    {
        Launch(go, Kind.Rotate, time, delay, euler, null, null, null);
    }

    public static void rotateTo(GameObject go, float time, float delay, float x, float y, float z)
    {
        Launch(go, Kind.Rotate, time, delay, new Vector3(x, y, z), null, null, null);
    }

    public static void scaleTo(GameObject go, float time, float delay, Vector3 scale)
    {
        Launch(go, Kind.Scale, time, delay, scale, null, null, null);
    }

    // Tweens the NGUI alpha of the object's own UIRect (a UIWidget is added to hold it when there is none).
    public static void fadeTo(GameObject go, float time, float delay, float alpha)
    {
        Launch(go, Kind.Fade, time, delay, new Vector3(alpha, 0f, 0f), null, null, null);
    }

    static void Launch(GameObject go, Kind kind, float time, float delay, Vector3 to, GameObject target, string onComplete, object param)
    {
        iTween tw = go.AddComponent<iTween>();
        tw.mKind = kind;
        tw.mTo = to;
        tw.mTime = time;
        tw.mDelay = delay;
        tw.mCallTarget = target;
        tw.mOnComplete = onComplete;
        tw.mParam = param;
        if (delay <= 0f)
        {
            tw.Begin();
        }
    }

    void Update()
    {
        if (mKind == Kind.None)
        {
            // A copy made by Instantiate carries no tween.
            Destroy(this);
            return;
        }
        if (mDone)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        if (!mStarted)
        {
            if (mElapsed < mDelay)
            {
                return;
            }
            mElapsed -= mDelay;
            Begin();
            if (mDone)
            {
                return;
            }
        }
        if (mElapsed >= mTime)
        {
            Finish();
        }
        else
        {
            Apply(mElapsed / mTime);
        }
    }

    void Begin()
    {
        mStarted = true;
        foreach (Component c in gameObject.GetComponents<Component>())
        {
            iTween other = c as iTween;
            if (other != null && other != this && other.mKind == mKind && other.mStarted && !other.mDone)
            {
                other.mDone = true;
                Destroy(other);
            }
        }
        mFrom = Current();
        if (mTime <= 0.001f)
        {
            Finish();
        }
    }

    Vector3 Current()
    {
        switch (mKind)
        {
            case Kind.Move:
                return transform.localPosition;
            case Kind.Rotate:
                return transform.localEulerAngles;
            case Kind.Scale:
                return transform.localScale;
            default:
                return new Vector3(UIRect.AlphaTarget(gameObject).alpha, 0f, 0f);
        }
    }

    void Apply(float t)
    {
        switch (mKind)
        {
            case Kind.Move:
                transform.localPosition = Vector3.Lerp(mFrom, mTo, t);
                break;
            case Kind.Rotate:
                transform.localEulerAngles = new Vector3(Angle(mFrom.x, mTo.x, t), Angle(mFrom.y, mTo.y, t), Angle(mFrom.z, mTo.z, t));
                break;
            case Kind.Scale:
                transform.localScale = Vector3.Lerp(mFrom, mTo, t);
                break;
            default:
                UIRect.AlphaTarget(gameObject).alpha = mFrom.x + (mTo.x - mFrom.x) * t;
                break;
        }
    }

    // Along the shorter way round; the end value is the target as given.
    static float Angle(float from, float to, float t)
    {
        if (t >= 1f)
        {
            return to;
        }
        float d = ((to - from) % 360f + 540f) % 360f - 180f;
        return from + d * t;
    }

    void Finish()
    {
        mDone = true;
        Apply(1f);
        Destroy(this);
        if (string.IsNullOrEmpty(mOnComplete))
        {
            return;
        }
        if (mCallTarget != null)
        {
            mCallTarget.SendMessage(mOnComplete, mParam);
            return;
        }
        for (Transform t = transform; t != null; t = t.parent)
        {
            t.gameObject.SendMessage(mOnComplete, mParam);
        }
    }
}
