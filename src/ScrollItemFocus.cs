using UnityEngine;

/// <summary>
/// Scrolls the scroll view this item sits in so that the item comes to the panel's origin.
/// </summary>
public class ScrollItemFocus : MonoBehaviour
{
    public void SetFocus()
    {
        UIScrollView scrollView = GetComponentInParent<UIScrollView>();
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        // On an axis that cannot scroll, the panel keeps its offset.
        Vector3 target = -panel.cachedTransform.InverseTransformPoint(transform.position);
        if (!scrollView.canMoveHorizontally)
            target.x = panel.cachedTransform.localPosition.x;
        if (!scrollView.canMoveVertically)
            target.y = panel.cachedTransform.localPosition.y;
        SpringPanel.Begin(panel.cachedGameObject, target, 8f);
    }
}
