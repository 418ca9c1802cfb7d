/*
 * Builds a stack of duty pages from a prefab and forwards progress only to the current page,
 * skipping it on special levels. Pages are laid out downward, each two depth steps below the one
 * before it. NextPage advances to the next page.
 */
using UnityEngine;

public class UIDutyPageList : MonoBehaviour
{
    public UIDutyPage PagePrefab;                                   
    public PlaySFX DutyCompletedSfx;

    private int _currentIndex;
    private UIWidget _widget;

    public UIDutyPage[] PageList { get; private set; }
    public UIDutyPage CurrentPage { get { return PageList[_currentIndex]; } }

    void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    /// <summary>
    /// CreatePageList must run before the pages' Init, so each page's OnEachDutyDone already holds
    /// the sound handler when its rows copy it. allSteps must not be longer than numberOfPages, and
    /// pages past allSteps are left unfilled.
    /// </summary>
    public void Init(int numberOfPages, FruitLoadDuty[][] allSteps)
    {
        CreatePageList(numberOfPages);
        for (int i = 0; i < allSteps.Length; i++)
        {
            PageList[i].Init(allSteps[i]);
        }
    }

    public void Init(MissionStatus[] firstDuties)
    {
        CreatePageList(1);
        PageList[0].Init(firstDuties);
    }

    public void UpdateStepTwoDuty(FruitType fruitType, int newValue, int totalFruits)
    {
        if (GameManager.Instance.IsSpecialLevel)
        {
            return;
        }
        CurrentPage.UpdateStepTwoDuty(fruitType, newValue, totalFruits);
    }

    public void UpdateDuty(FruitType fruitType, int newValue, int totalFruits)
    {
        if (GameManager.Instance.IsSpecialLevel)
        {
            return;
        }
        CurrentPage.UpdateDuty(fruitType, newValue, totalFruits);
    }

    public void UpdateDuty(MissionType missionType, int newValue)
    {
        if (GameManager.Instance.IsSpecialLevel)
        {
            return;
        }
        CurrentPage.UpdateDuty(missionType, newValue);
    }

    public void NextPage()
    {
        if (NextPageExists())
        {
            _currentIndex++;
            // Starts Utilities.LerpLocalPositionRoutine on the new current page with target
            // Vector3.one. When no page follows, the last page stays current.
            StartCoroutine(Utilities.LerpLocalPositionRoutine(CurrentPage.transform, Vector3.one, 2));           
        }
    }

    private bool NextPageExists()
    {
        return PageList.Length > _currentIndex + 1;
    }

    private void CreatePageList(int numberOfPages)
    {
        PageList = new UIDutyPage[numberOfPages];
        _currentIndex = 0;
        // Uses the widget cached in Awake. Example with a starting depth of 20: the pages get 20,
        // 18 and 16 and sit at local y 0, -10 and -20.
        int currentDepth = _widget.depth;
        for (int i = 0; i < numberOfPages; i++) {
            PageList[i] = Instantiate(PagePrefab);
            PageList[i].transform.parent = transform;
            PageList[i].transform.localScale = Vector3.one;
            PageList[i].transform.localPosition = new Vector3(0, -10 * i, 0);
            PageList[i].SetDepth(i == 0 ? currentDepth : (currentDepth -= 2));
            if (DutyCompletedSfx != null) 
            {
                PageList[i].OnEachDutyDone += PlayDutyCompletedSfx;
            }
        }
    }

    private void PlayDutyCompletedSfx()
    {
        DutyCompletedSfx.Play(1);
    }
}
