/*
 * Changes a UIGrid's arrangement and cell size and repositions it, applying the new setting one
 * frame after Set is called.
 */
using System.Collections;
using UnityEngine;

public class UIGridRegulator : MonoBehaviour
{
    private UIGrid _grid;

    [System.Serializable]
    public class UIGridSetting
    {
        public UIGrid.Arrangement Arrangement;
        public float Height;
        public float Width;
    }

    private void Awake()
    {
        _grid = GetComponent<UIGrid>();
    }

    public void Set(UIGridSetting newSetting)
    {
        // Set can run before this object's Awake, so the grid is fetched here if it is still
        // missing.
        if (_grid == null)
            Awake();
        StartCoroutine(SettingRoutine(newSetting));
    }

    private IEnumerator SettingRoutine(UIGridSetting newSetting)
    {
        yield return null;
        _grid.arrangement = newSetting.Arrangement;
        _grid.cellHeight = newSetting.Height;
        _grid.cellWidth = newSetting.Width;
        _grid.Reposition();
    }
}
