/*
 * Switches tabController to this object's tab index when the object is clicked.
 */
using UnityEngine;

public class UIChangeTab : MonoBehaviour {
    public UITabController tabController;
    public int index;
    private void OnClick() {
        tabController.ChangeTab(index);
    }
}
