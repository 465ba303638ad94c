// Stand-in for NGUI 3.x's helpers NGUIMath and BetterList<T>. Widget bounds use each widget's width/height
// centred on its position, through the parents' local positions and scales (rotation is ignored).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives linear interpolation, a box around the corners of the enabled widgets under a transform,
/// mapped by position and scale into another transform's space, and an array-backed list whose size
/// field counts its used slots.
/// </summary>
public static class NGUIMath
{
    public static float Lerp(float from, float to, float factor)
    {
        return from * (1f - factor) + to * factor;
    }

    // Bounds of the active widgets in `content` and below, in the local space of `relativeTo`.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        bool any = false;
        Collect(relativeTo, content, ref min, ref max, ref any);
        return any ? new Bounds((min + max) * 0.5f, max - min) : new Bounds(Vector3.zero, Vector3.zero);
    }

    static void Collect(Transform relativeTo, Transform t, ref Vector3 min, ref Vector3 max, ref bool any)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        foreach (Component c in t.gameObject.GetComponents<Component>())
        {
            UIWidget w = c as UIWidget;
            if (w == null || !w.enabled)
            {
                continue;
            }
            for (int i = 0; i < 4; i++)
            {
                Vector3 corner = new Vector3((i % 2 == 0 ? -0.5f : 0.5f) * w.width, (i < 2 ? -0.5f : 0.5f) * w.height, 0f);
                Vector3 p = ToSpace(relativeTo, t, corner);
                if (!any)
                {
                    min = max = p;
                    any = true;
                }
                min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
                max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(relativeTo, t.GetChild(i), ref min, ref max, ref any);
        }
    }

    // A point in the space of `from`, expressed in the space of `to`.
    static Vector3 ToSpace(Transform to, Transform from, Vector3 p)
    {
        for (Transform t = from; t != null; t = t.parent)
        {
            if (t == to)
            {
                return p;
            }
            p = Up(t, p);
        }
        Stack<Transform> chain = new Stack<Transform>();
        for (Transform t = to; t != null; t = t.parent)
        {
            chain.Push(t);
        }
        foreach (Transform t in chain)
        {
            Vector3 s = t.localScale;
            Vector3 d = p - t.localPosition;
            p = new Vector3(s.x != 0f ? d.x / s.x : 0f, s.y != 0f ? d.y / s.y : 0f, s.z != 0f ? d.z / s.z : 0f);
        }
        return p;
    }

    static Vector3 Up(Transform t, Vector3 p)
    {
        Vector3 s = t.localScale;
        return new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
    }
}

public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    /// <summary>
    /// Read-only in this stub, unlike NGUI's BetterList, whose indexer can also be set.
    /// </summary>
    public T this[int i]
    {
        get { return buffer[i]; }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            System.Array.Resize(ref buffer, size == 0 ? 32 : size * 2);
        }
        buffer[size++] = item;
    }

    public bool Remove(T item)
    {
        int i = buffer == null ? -1 : System.Array.IndexOf(buffer, item, 0, size);
        if (i < 0)
        {
            return false;
        }
        size--;
        System.Array.Copy(buffer, i + 1, buffer, i, size - i);
        buffer[size] = default(T);
        return true;
    }

    public T Pop()
    {
        if (size == 0)
        {
            return default(T);
        }
        T item = buffer[--size];
        buffer[size] = default(T);
        return item;
    }

    public bool Contains(T item)
    {
        return buffer != null && System.Array.IndexOf(buffer, item, 0, size) >= 0;
    }

    public void Clear()
    {
        size = 0;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++)
        {
            yield return buffer[i];
        }
    }
}
