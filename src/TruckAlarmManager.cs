/*
 * A scene singleton that shows at most one of Lines at a time, tinted with a given color. It
 * remembers the shown index so that Clear can hide that line.
 */
using UnityEngine;

public class TruckAlarmManager : MonoBehaviour
{
    public GameObject[] Lines;

    public static TruckAlarmManager Instance;

    private int _currentSelectedIndex;

    void Awake()
    {
        Instance = this;
        foreach (var line in Lines)
        {
            line.SetActive(false);
        }
        _currentSelectedIndex = -1;
    }

    public void ShowLine(int index, Color color)
    {
        Clear();

        // A negative index only hides the current line and records that no line is shown; a
        // non-negative index must be below Lines.Length.
        _currentSelectedIndex = index;
        if (index >= 0)
        {
            Lines[index].GetComponent<Renderer>().material.SetColor("_TintColor", color);
            Lines[index].SetActive(true);
        }
    }

    public void Clear()
    {
        HideLine(_currentSelectedIndex);
    }

    private void HideLine(int index)
    {
        if (index >= 0)
        {
            Lines[index].SetActive(false);
        }
    }
}
