using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Add this script to any collider item to start accepting events from a Game Control.
/// </summary>

public class GameControlsEvents : MonoBehaviour
{
    /// <summary>
    /// When true, dragging onto the collider fires the press events as if it had been pressed.
    /// </summary>
    public bool OnDragOverSelect;
    /// <summary>
    /// Event delegates triggered when an item is pressed.
    /// </summary>
    public List<EventDelegate> OnPressEvents = new List<EventDelegate>();
    /// <summary>
    /// Event delegates triggered when an item is released or dragged out.
    /// </summary>
    public List<EventDelegate> OnReleaseEvents = new List<EventDelegate>();

    /// <summary>
    /// NGUI sends OnPress with true on press and false on release.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            EventDelegate.Execute(OnPressEvents);
        }
        else
        {
            EventDelegate.Execute(OnReleaseEvents);
        }
    }

    void OnDragOver()
    {
        if (OnDragOverSelect)
        {
            EventDelegate.Execute(OnPressEvents);
        }
    }

    /// <summary>
    /// Dragging off the collider always counts as a release, whether or not OnDragOverSelect is
    /// set.
    /// </summary>
    void OnDragOut()
    {
        EventDelegate.Execute(OnReleaseEvents);
    }
}
