/*
 * One page marker that ScrollMarkerParent creates and initializes with its page index, itself and
 * the matching SeasonItem. Clicking selects that page in the markers and centers the season item.
 */
using UnityEngine;

public class PageScrollMarker : MonoBehaviour
{
    private ScrollMarkerParent _scrollMarkerParent;
    private SeasonItem _seasonItem;
    private int _index = -1;

	// Use this for initialization
	public void Init (int index, ScrollMarkerParent scrollmarkerparent, SeasonItem seasonItem)
	{
        _index = index;
	    _scrollMarkerParent = scrollmarkerparent;
	    _seasonItem = seasonItem;
	}
	
    void OnClick()
    {
        // Clicks before Init do nothing.
        if (_scrollMarkerParent != null && _seasonItem != null)
        {
            _scrollMarkerParent.GotoPage(_index);
            _seasonItem.CenterOn();
        }
    }
}
