// Stand-in for NGUI (UI toolkit, not shipped): buttons, event triggers, play-tween, sliders and the UI camera.
using System.Collections.Generic;
using UnityEngine;

// Runs onClick when the OnClick message arrives and the button is enabled.
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Enabled when the component is enabled and its collider (if it has one) is enabled.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    protected void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    static UIEventTrigger current;

    protected void OnClick()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

// On click, plays forward the tweens of tweenGroup on tweenTarget and runs onFinished once all of them end.
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive;
    UITweener[] mTweens;
    EventDelegate mDone;

    protected void OnClick()
    {
        if (enabled) Play(true);
    }

    public void Play(bool forward)
    {
        if (mDone == null) mDone = new EventDelegate(OnTweenFinished);
        if (mTweens != null) foreach (UITweener tw in mTweens) if (tw != null) tw.onFinished.Remove(mDone);
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        mActive = 0;
        foreach (UITweener tw in mTweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            mActive++;
            tw.onFinished.Add(mDone);
        }
        if (mActive == 0) EventDelegate.Execute(onFinished);
        foreach (UITweener tw in mTweens) if (tw.tweenGroup == tweenGroup) tw.Play(forward);
    }

    void OnTweenFinished()
    {
        if (UITweener.current != null) UITweener.current.onFinished.Remove(mDone);
        if (--mActive == 0) EventDelegate.Execute(onFinished);
    }
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    // Setting the value fills the foreground sprite to the same fraction; a change runs onChange,
    // as a drag of the thumb does.
    public float value
    {
        get { return mValue; }
        set
        {
            float before = mValue;
            mValue = Mathf.Clamp01(value);
            UISprite sprite = foregroundWidget as UISprite;
            if (sprite != null) sprite.fillAmount = mValue;
            if (before != mValue) EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    public static BetterList<UICamera> list = new BetterList<UICamera>();
    public static Camera currentCamera;
    public static int currentTouchID = -100;
    public static ControlScheme currentScheme = ControlScheme.Touch;

    public LayerMask eventReceiverMask = -1;

    protected void OnEnable() { list.Add(this); }
    protected void OnDisable() { list.Remove(this); }

    // The first UI camera handles the events, so it is the current one while it runs.
    protected void Update()
    {
        if (list.size > 0 && list[0] == this) currentCamera = GetComponent<Camera>();
    }

    // True when a collider seen by a UI camera lies under the screen position.
    public static bool Raycast(Vector3 inPos)
    {
        for (int i = 0; i < list.size; i++)
        {
            UICamera ui = list[i];
            Camera cam = ui.GetComponent<Camera>();
            if (cam == null || !cam.enabled || !ui.enabled) continue;
            Vector3 vp = cam.ScreenToViewportPoint(inPos);
            if (vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f) continue;
            RaycastHit hit;
            int mask = cam.cullingMask & ui.eventReceiverMask.value;
            if (Physics.Raycast(cam.ScreenPointToRay(inPos), out hit, cam.farClipPlane - cam.nearClipPlane, mask)) return true;
        }
        return false;
    }
}
