using UnityEngine;

/// <summary>
/// Tweens the widget it sits on onto the Target widget: from where it stands when the target is
/// set to the target's place and size.
/// </summary>
public class TweenWidget : UITweener
{
    UIWidget _target;
    UIWidget _widget;
    Vector3 _fromPosition;
    Vector2 _fromSize;

    public UIWidget Target
    {
        set
        {
            _target = value;
            _widget = GetComponent<UIWidget>();
            _fromPosition = transform.position;
            if (_widget != null)
                _fromSize = new Vector2(_widget.width, _widget.height);
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (_target == null)
            return;
        transform.position = Vector3.Lerp(_fromPosition, _target.transform.position, factor);
        if (_widget != null)
        {
            _widget.width = Mathf.RoundToInt(Mathf.Lerp(_fromSize.x, _target.width, factor));
            _widget.height = Mathf.RoundToInt(Mathf.Lerp(_fromSize.y, _target.height, factor));
        }
    }
}
