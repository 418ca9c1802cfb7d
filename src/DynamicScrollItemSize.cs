/*
 * Sizes a wrapping grid from a sample widget and reports the centered upgrade item to the parent
 * CarDataView. Components are cached in Awake, and Start hooks the center callback and applies the
 * cell size.
 */
using UnityEngine;

public class DynamicScrollItemSize : MonoBehaviour
{
    public UIWidget Sample;
    public Transform UpgradeBottomGrid;

    UIWrapContent _wrapContent;
    UIGrid _grid;
    UICenterOnChild _centerOnChild;
    CarDataView _carDataView;

    void Awake()
    {
        _wrapContent = GetComponent<UIWrapContent>();
        _grid = GetComponent<UIGrid>();
        _centerOnChild = GetComponent<UICenterOnChild>();
        _carDataView = GetComponentInParent<CarDataView>();
    }
    void Start()
    {
        _centerOnChild.onCenter += OnChildCenter;

        SetNewSize();
    }

    void OnChildCenter(GameObject CenteredObject)
    {
        // A null centered object is ignored, so no upgrade type is set.
        if (CenteredObject == null)
            return;
        UpgradeType type = CenteredObject.GetComponent<CenterOnClickUpgrades>().upgradeType;
        _carDataView.SetUpgradeType(type);
    }

    /// <summary>
    /// The grid and wrap content are enabled only after both have taken Sample.width as their cell
    /// size.
    /// </summary>
    public void SetNewSize()
    {
        _grid.cellWidth = Sample.width;
        _wrapContent.itemSize = Sample.width;
        _grid.enabled = true;
        _wrapContent.enabled = true;
    }
}
