using UnityEngine;

/// <summary>
/// Turns the level map one season page at a time: the page beside the centred one is centred.
/// </summary>
public class PageScrollView : MonoBehaviour
{
    public UICenterOnChild CenterOnChild;

    private int _currentPage;

    void Start()
    {
        CenterOnChild.onCenter += OnCenter;
    }

    private void OnCenter(GameObject centeredObject)
    {
        if (centeredObject != null)
        {
            _currentPage = centeredObject.transform.GetSiblingIndex();
        }
    }

    public void NextPage()
    {
        GotoPage(_currentPage + 1);
    }

    public void PreviousPage()
    {
        GotoPage(_currentPage - 1);
    }

    private void GotoPage(int index)
    {
        // There is no page before the first or after the last.
        if (index < 0 || index >= CenterOnChild.transform.childCount) return;
        CenterOnChild.transform.GetChild(index).GetComponent<SeasonItem>().CenterOn();
    }
}
