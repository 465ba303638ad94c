// Stand-in for NGUI 3.x's drawing classes (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel):
// nothing is drawn; each widget holds its state (text, sprite name, colour, alpha, size, depth) so it reads back exactly.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // Nearest UIRect on an ancestor, as NGUI has it; when no ancestor has one, the direct parent gets a UIWidget.
    public UIRect parent
    {
        get
        {
            Transform p = transform.parent;
            for (Transform t = p; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null)
                {
                    return r;
                }
            }
            return p != null ? p.GetComponent<UIWidget>() : null;
        }
    }

    // The rect whose alpha stands for the object: its own one, or a UIWidget added to hold it.
    internal static UIRect AlphaTarget(GameObject go)
    {
        UIRect r = go.GetComponent<UIRect>();
        return r != null ? r : go.GetComponent<UIWidget>();
    }
}

public class UIWidget : UIRect
{
    public delegate void OnDimensionsChanged();

    [System.NonSerialized] public OnDimensionsChanged onChange;

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            mColor = c;
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            if (mWidth != value)
            {
                mWidth = value;
                if (onChange != null)
                {
                    onChange();
                }
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            if (mHeight != value)
            {
                mHeight = value;
                if (onChange != null)
                {
                    onChange();
                }
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    // No atlas or font here, so the size stays; the position is snapped to whole pixels as NGUI does.
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z));
    }
}

public class UIBasicSprite : UIWidget
{
    [SerializeField] protected float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName = "";

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline,
    }

    [SerializeField] string mText = "";
    [SerializeField] Effect mEffectStyle = Effect.None;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { mEffectStyle = value; }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = System.Math.Clamp(value, 0f, 1f); }
    }

    // There is no clip region without a renderer: content always counts as fitting, so the offset is zero.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        return Vector3.zero;
    }
}
