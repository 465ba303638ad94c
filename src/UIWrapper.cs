/*
 * Sizes the Wrapper widget to surround WrapWidget plus the Widgets list. OnSizeChanged adds up the
 * measured bounds, raises each total to its minimum, adds padding and assigns the width. It runs
 * on enable, on every watched widget's onChange and each frame in Update. Init subscribes to the
 * change events once, and OnDestroy removes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIWrapper : MonoBehaviour
{
    [NonSerialized]
    public bool EnableWrapper = true;

    public int PaddingVertical = 15;

    public int PaddingHorizontal = 15;

    public int MinWidth = 60;

    public int MinHeight = 40;

    public UIWidget WrapWidget;

    public UIWidget Wrapper;//包裹该物体

    public List<UIWidget> Widgets = new List<UIWidget>();

    private bool isInit = false;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// The guard keeps handlers from being added twice, since both Start and OnEnable call this.
    /// </summary>
    void Init()
    {
        if (isInit) return;
        isInit = true;

        AddListener(WrapWidget);

        for (int i = 0; i < Widgets.Count; i++)
        {
            try
            {
                AddListener(Widgets[i]);
            }
            catch (Exception ex)
            {

            }
        }
    }

    void OnEnable()
    {
        Init();
        OnSizeChanged();
    }

    void AddListener(UIWidget widget)
    {
        if (widget)
        {
            widget.onChange += OnSizeChanged;
        }
    }

    void RemoveListener(UIWidget widget)
    {
        if (widget)
        {
            widget.onChange -= OnSizeChanged;
        }
    }

    /// <summary>
    /// Unsubscribes so watched widgets stop calling into a destroyed wrapper.
    /// </summary>
    void OnDestroy()
    {
        RemoveListener(WrapWidget);
        for (int i = 0; i < Widgets.Count; i++)
        {
            try
            {
                RemoveListener(Widgets[i]);
            }
            catch (Exception ex) { }
        }
    }

    void Update()
    {
        OnSizeChanged();
    }
    [ContextMenu("Wrapper")]
    public void OnSizeChanged()
    {
        // Also skips onChange callbacks that arrive while the component is disabled.
        if (enabled == false)
        {
            return;
        }
        int width = 0;
        int height = 0;
        if (WrapWidget)
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, WrapWidget.transform);
            width = (int)bounds.size.x;
            height = (int)bounds.size.y;
        }

        for (int i = 0; i < Widgets.Count; i++)
        {
            // An empty slot or a destroyed widget adds nothing.
            if (!Widgets[i])
            {
                continue;
            }
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, Widgets[i].transform);
            width += (int)bounds.size.x;
            height += (int)bounds.size.y;
        }

        if (width < MinWidth)
        {
            width = MinWidth;
        }
        if (height < MinHeight)
        {
            height = MinHeight;
        }

        width += PaddingHorizontal;
        height += PaddingVertical;

        Wrapper.width = width-20;

    }
}
