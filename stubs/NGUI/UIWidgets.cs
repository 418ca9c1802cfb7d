// Stand-in for NGUI (UI toolkit, not shipped): rects, widgets, labels, sprites, textures, panels and the UI root keep their state.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
    public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    // Changing the pivot keeps the widget's bottom-left corner where it was on screen, as NGUI does.
    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot == value) return;
            Vector3 before = transform.TransformPoint(LocalMin());
            mPivot = value;
            Vector3 after = transform.TransformPoint(LocalMin());
            Vector3 pos = transform.position;
            pos.x += before.x - after.x;
            pos.y += before.y - after.y;
            transform.position = pos;
        }
    }

    internal static Vector2 PivotOffset(Pivot p)
    {
        int i = (int)p;
        return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
    }

    Vector3 LocalMin()
    {
        Vector2 o = PivotOffset(mPivot);
        return new Vector3(-o.x * mWidth, -o.y * mHeight, 0f);
    }

    // Fits the BoxCollider on this object, if any, to the widget's rectangle.
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector3 min = LocalMin();
        box.center = new Vector3(min.x + mWidth * 0.5f, min.y + mHeight * 0.5f, 0f);
        box.size = new Vector3(mWidth, mHeight, 0f);
    }

    // Snaps the position to whole pixels and the scale to unit size.
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
    }
}

public class UIFont : MonoBehaviour
{
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector4 mClipRange;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    // Centre of the visible (clipped) area in world space.
    internal Vector3 WorldCenter()
    {
        return transform.TransformPoint(new Vector3(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, 0f));
    }
}

// Scales its object so that one local unit is one pixel of a screen manualHeight pixels high.
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    protected void Start()
    {
        float s = 2f / Mathf.Max(2, manualHeight);
        transform.localScale = new Vector3(s, s, s);
    }
}
