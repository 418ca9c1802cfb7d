/*
 * Builds one page marker per child of ScrollItemsParent and keeps one of them marked current. Init
 * replaces old markers, creates one from MarkerPrefab for each item with its index and SeasonItem,
 * asks both grids to reposition and marks the stored current page. GotoPage turns the old marker
 * off and the new one on by swapping sprite names and playing its TweenScale back or forward.
 */
using UnityEngine;

public class ScrollMarkerParent : MonoBehaviour
{
    public Transform ScrollItemsParent;
    public GameObject MarkerPrefab;
    private GameObject[] _markers;
    private const string MarkerOnSpriteName = "Scroll_On";
    private const string MarkerOffSpriteName = "Scroll_Off";

    private int _currentIndex;
    private int _count; 

    // Use this for initialization
    public void Init()
    {
        if (transform.childCount > 0)
        {
            // Old markers are taken off and removed before new ones are built for the current item
            // count, so the pages below are the new markers.
            transform.DestroyChildren();
        }

        // Each child of ScrollItemsParent is expected to carry a SeasonItem for its marker.
        this._count = ScrollItemsParent.transform.childCount;
	    for (int i = 0; i < this._count; i++)
	    {
	        var marker = Instantiate(this.MarkerPrefab, Vector3.zero, Quaternion.Euler(Vector3.zero));
            marker.GetComponent<PageScrollMarker>().Init(i, this, ScrollItemsParent.GetChild(i).GetComponent<SeasonItem>());
	        // Assigning parent keeps world scale, so the local scale is set back to 1 afterwards.
	        marker.transform.parent = gameObject.transform;
	        marker.transform.localScale = Vector3.one;
	    }

        ScrollItemsParent.GetComponent<UIGrid>().repositionNow = true;
        GetComponent<UIGrid>().repositionNow = true;

        // _currentIndex is not reset here, so after a rebuild the earlier current index is marked
        // and must be below the new count.
        SetCurrentPage(true);
    }

    public void NextPage()
    {
        GotoPage(_currentIndex + 1);
    }

    public void PreviousPage()
    {
        GotoPage(_currentIndex - 1);
    }

    public void GotoPage(int index)
    {
        // Out-of-range indexes leave the current page unchanged, so NextPage on the last page and
        // PreviousPage on the first do nothing.
        if (index >= _count || index < 0) return;
        SetCurrentPage(false);
        _currentIndex = index;
        SetCurrentPage(true);
    }

    private void SetCurrentPage(bool current)
    {
        if (current)
        {
            transform.GetChild(_currentIndex).GetComponent<UISprite>().spriteName = MarkerOnSpriteName;

            UITweener tween = transform.GetChild(_currentIndex).GetComponent<TweenScale>();
            // The tween is enabled first so it can play; current markers scale forward and others
            // reverse.
            if (!tween.isActiveAndEnabled)
            {
                tween.enabled = true;
            }
            tween.PlayForward();
        }
        else
        {
            transform.GetChild(_currentIndex).GetComponent<UISprite>().spriteName = MarkerOffSpriteName;

            UITweener tween = transform.GetChild(_currentIndex).GetComponent<TweenScale>();
            if (!tween.isActiveAndEnabled)
            {
                tween.enabled = true;
            }
            tween.PlayReverse();
        }
    }
}
