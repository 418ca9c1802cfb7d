// Stand-in for NGUI (UI toolkit, not shipped): grid layout, scroll views, centring on a child, wrapped content and the panel spring.
using System.Collections.Generic;
using UnityEngine;

// Places its children on a grid of cellWidth x cellHeight cells, maxPerLine to a line.
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }

    public Arrangement arrangement = Arrangement.Horizontal;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    bool mReposition;

    // Asks for a reposition on the next Update.
    public bool repositionNow { get { return mReposition; } set { if (value) { mReposition = true; enabled = true; } } }

    protected void Start()
    {
        Reposition();
        enabled = false;
    }

    protected void Update()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>
    /// Children come back in hierarchy order; this UIGrid has no sorting option, unlike NGUI's, so
    /// Reposition never reorders them.
    /// </summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    public void AddChild(Transform trans)
    {
        if (trans == null) return;
        trans.parent = transform;
        Reposition();
    }

    public void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0, maxX = 0, maxY = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else if (arrangement == Arrangement.Horizontal) pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
            else pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
            t.localPosition = pos;
            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot == UIWidget.Pivot.TopLeft || arrangement == Arrangement.CellSnap) return;
        Vector2 po = UIWidget.PivotOffset(pivot);
        bool h = arrangement == Arrangement.Horizontal;
        float fx = Mathf.Lerp(0f, (h ? maxX : maxY) * cellWidth, po.x);
        float fy = Mathf.Lerp(-(h ? maxY : maxX) * cellHeight, 0f, po.y);
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            t.localPosition = new Vector3(pos.x - fx, pos.y - fy, pos.z);
        }
    }
}

/// <summary>
/// Only the movement flags are kept: this UIScrollView has no dragging, momentum, scroll bars or
/// bounds restriction, unlike NGUI's.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }
}

// Moves its panel towards target (local position) with a spring, shifting the clip offset the other way.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    /// <summary>
    /// Unlike NGUI's SpringPanel, this one has no onFinished callback, so nothing is notified when
    /// the spring settles and the component disables itself.
    /// </summary>
    protected void Update()
    {
        float dt = Mathf.Min(1f, Time.unscaledDeltaTime);
        float k = 1f - Mathf.Pow(1f - Mathf.Min(1f, 0.001f * strength), Mathf.Round(dt * 1000f));
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, k);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector2 cr = panel.clipOffset;
            cr.x -= after.x - before.x;
            cr.y -= after.y - before.y;
            panel.clipOffset = cr;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}

// Springs the scroll view so that a child sits at the centre of the panel, and reports the centred child.
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    /// <summary>
    /// This stub has no centeredObject property, onFinished callback or next-page threshold, unlike
    /// NGUI's UICenterOnChild; the centred child is only passed to onCenter.
    /// </summary>
    public float springStrength = 8f;
    public OnCenterCallback onCenter;

    bool mStarted;

    protected void Start()
    {
        mStarted = true;
        Recenter();
    }

    protected void OnEnable() { if (mStarted) Recenter(); }

    // Centres on the active child nearest to the panel's centre.
    void Recenter()
    {
        UIPanel panel = ScrollPanel();
        if (panel == null || transform.childCount == 0) return;
        Vector3 center = panel.WorldCenter();
        Transform closest = null;
        float min = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (t.position - center).sqrMagnitude;
            if (d < min) { min = d; closest = t; }
        }
        CenterOn(closest, panel);
    }

    UIPanel ScrollPanel()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        return sv != null ? sv.GetComponent<UIPanel>() : null;
    }

    public void CenterOn(Transform target)
    {
        UIPanel panel = ScrollPanel();
        if (panel != null) CenterOn(target, panel);
    }

    void CenterOn(Transform target, UIPanel panel)
    {
        GameObject centered = null;
        if (target != null)
        {
            UIScrollView sv = panel.GetComponent<UIScrollView>();
            Transform pt = panel.cachedTransform;
            Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(panel.WorldCenter());
            if (!sv.canMoveHorizontally) offset.x = 0f;
            if (!sv.canMoveVertically) offset.y = 0f;
            offset.z = 0f;
            SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, springStrength);
            centered = target.gameObject;
        }
        if (onCenter != null) onCenter(centered);
    }
}

// Lays its children itemSize apart along the scroll direction and wraps them around as the panel moves.
public class UIWrapContent : MonoBehaviour
{
    /// <summary>
    /// This UIWrapContent has no onInitializeItem callback and no minimum or maximum index, unlike
    /// NGUI's, so wrapped children only move and never get new content.
    /// </summary>
    public int itemSize = 100;

    protected void Start()
    {
        bool h = Horizontal();
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
        list.Sort((a, b) => h ? a.localPosition.x.CompareTo(b.localPosition.x) : b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < list.Count; i++)
            list[i].localPosition = h ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        WrapContent();
    }

    protected void LateUpdate() { WrapContent(); }

    bool Horizontal()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        return sv == null || sv.canMoveHorizontally;
    }

    void WrapContent()
    {
        UIScrollView sv = GetComponentInParent<UIScrollView>();
        UIPanel panel = sv != null ? sv.GetComponent<UIPanel>() : null;
        int count = transform.childCount;
        if (panel == null || count == 0 || itemSize <= 0) return;
        bool h = sv.canMoveHorizontally;
        float extents = itemSize * count * 0.5f;
        Vector3 center = transform.InverseTransformPoint(panel.WorldCenter());
        for (int i = 0; i < count; i++)
        {
            Transform t = transform.GetChild(i);
            Vector3 pos = t.localPosition;
            float d = h ? pos.x - center.x : pos.y - center.y;
            float shift = d < -extents ? extents * 2f : d > extents ? -extents * 2f : 0f;
            if (shift == 0f) continue;
            if (h) pos.x += shift; else pos.y += shift;
            t.localPosition = pos;
        }
    }
}
