/*
 * Page in a centered scroll list that reports itself to the page markers. On Start it hooks the
 * parent UICenterOnChild and finds the ScrollMarkerParent under the UIRoot, inactive ones
 * included. When the centerer centers this object, the markers move to this Index; CenterOn asks
 * the centerer to center this transform.
 */
using System;
using UnityEngine;

public class LevelContainer : MonoBehaviour
{

    [HideInInspector]
    public int Index = -1;
    private ScrollMarkerParent _scrollMarkerparent;

    void Start()
    {
        _centerOnChild = GetComponentInParent<UICenterOnChild>();
        _centerOnChild.onCenter += OnCenter;
        _scrollMarkerparent = FindObjectOfType<UIRoot>().GetComponentInChildren<ScrollMarkerParent>(true);
    }

    private void OnCenter(GameObject CenteredObject)
    {
        // Index -1 means no page was assigned, so centering is ignored.
        if (Index < 0)
        {
            return;
        }
        if (CenteredObject == gameObject)
        {
            _scrollMarkerparent.GotoPage(Index);
        }
    }

    private UICenterOnChild _centerOnChild;

    public void CenterOn()
    {
        // _centerOnChild stays null until Start runs.
        if (_centerOnChild != null)
        {
            _centerOnChild.CenterOn(transform);
        }
    }
}
