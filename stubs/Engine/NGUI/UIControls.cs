// Stand-in for NGUI 3.x's controls (UIToggle, UIButton, UIGrid, UIProgressBar/UISlider/UIScrollBar, UIInput,
// UIScrollView, UITextList, UIRoot, UISpriteAnimation): they hold their values and react to the messages
// (OnClick, OnDrag, OnDragEnd) that UICamera.Notify delivers, without drawing anything.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    [SerializeField] bool mIsActive;
    [SerializeField] UIWidget mActiveSprite;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            if (mActiveSprite != null)
            {
                mActiveSprite.alpha = value ? 1f : 0f;
            }
        }
    }

    // The check mark; when none was set, a child "Checkmark" with a UISprite is made on first use.
    public UIWidget activeSprite
    {
        get
        {
            if (mActiveSprite == null)
            {
                mActiveSprite = transform.Find("Checkmark").GetComponent<UISprite>();
                mActiveSprite.alpha = mIsActive ? 1f : 0f;
            }
            return mActiveSprite;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}

public class UIButton : MonoBehaviour
{
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    // Lays the active children out in child order, cell by cell, as NGUI's unsorted grid does.
    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform t = transform.GetChild(c);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int pos = maxPerLine > 0 ? i % maxPerLine : i;
            float z = t.localPosition.z;
            t.localPosition = new Vector3(pos * cellWidth, -line * cellHeight, z);
            i++;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    // A change runs onChange, as NGUI does while the bar is active.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = System.Math.Clamp(value, 0f, 1f);
            if (mValue == v)
            {
                return;
            }
            mValue = v;
            if (enabled && gameObject.activeInHierarchy)
            {
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField] string mValue = "";
    [SerializeField] UILabel mLabel;
    [SerializeField] string mDefaultText;
    bool mSelected;

    // The label showing the value: the one set, else the first UILabel on this object or below it.
    public UILabel label
    {
        get
        {
            if (mLabel == null)
            {
                mLabel = FindLabel(transform);
                if (mLabel != null && mDefaultText == null)
                {
                    mDefaultText = mLabel.text;
                }
            }
            return mLabel;
        }
    }

    // The typed text; the label shows it, or its starting text while the value is empty.
    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            UILabel lb = label;
            if (lb != null)
            {
                lb.text = mValue.Length > 0 ? mValue : (mDefaultText ?? "");
            }
        }
    }

    public bool isSelected
    {
        get { return mSelected; }
        set { mSelected = value; }
    }

    static UILabel FindLabel(Transform t)
    {
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            if (c is UILabel lb)
            {
                return lb;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            UILabel lb = FindLabel(t.GetChild(i));
            if (lb != null)
            {
                return lb;
            }
        }
        return null;
    }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    [System.NonSerialized] public OnDragNotification onDragFinished;

    Vector3 mRestPosition;
    bool mMoved;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    public Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
    }

    // Puts the content back where it was before it was dragged.
    public void ResetPosition()
    {
        if (mMoved)
        {
            transform.localPosition = mRestPosition;
            mMoved = false;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!mMoved)
        {
            mRestPosition = transform.localPosition;
            mMoved = true;
        }
        transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
    }

    void OnDragEnd()
    {
        if (onDragFinished != null)
        {
            onDragFinished();
        }
    }
}

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;

    List<string> mParagraphs = new List<string>();

    public void Add(string text)
    {
        mParagraphs.Add(text);
        if (mParagraphs.Count > paragraphHistory)
        {
            mParagraphs.RemoveAt(0);
        }
        if (textLabel != null)
        {
            textLabel.text = string.Join("\n", mParagraphs);
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField] int mIndex;

    public int frameIndex
    {
        get { return mIndex; }
        set { mIndex = value; }
    }

    public void Play()
    {
    }
}
