/*
 * Keeps one of several tabs visible. ChangeTab deselects every tab and then selects the requested
 * one, ignoring a request for the tab that is already current. Selecting a tab shows its content
 * and drives its button tweener, and any scroll view inside the newly shown content is switched
 * off and back on after two frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITabController : MonoBehaviour {
    [Serializable]
    public class UITab {
        public UITweener buttonTweener;
        public GameObject Tab;
        public UITab(UITweener btnTweener, GameObject tab) {
            this.buttonTweener = btnTweener;
            this.Tab = tab;
        }
        public void SetStat(bool selected) {
            if (buttonTweener != null) {
                // When the tweener's object is inactive or the tweener is disabled, Sample jumps
                // straight to the end state, 1 when selected and 0 when not, instead of playing
                // the tween.
                if (!buttonTweener.isActiveAndEnabled)
                    buttonTweener.Sample(!selected ? 0f : 1f, true);
                else
                    buttonTweener.Play(selected);
            }
            if (Tab != null) {
                Tab.SetActive(selected);
            }
        }
    }

    public UITab[] Tabs;
    /// <summary>
    /// The index starts at 0, so ChangeTab(0) does nothing until another tab has been chosen.
    /// </summary>
    private int _selectedIndex = 0;

    public void ChangeTab(int index) {
        if (_selectedIndex == index)
            return;
        _selectedIndex = index;
        foreach (UITab tab in Tabs)
            HideTab(tab);

        ShowTab(Tabs[index]);
    }

    private void HideTab(UITab tab) {
        tab.SetStat(false);
    }

    private void ShowTab(UITab tab) {
        tab.SetStat(true);

        //refresh scroll view after tab is opned
        if (tab.Tab != null) {
            var sv = tab.Tab.GetComponentInChildren<UIScrollView>();
            if (sv != null && isActiveAndEnabled)
                StartCoroutine(RefreshScrollView(sv));
        }
    }

    IEnumerator RefreshScrollView(UIScrollView scrollView) {
        scrollView.gameObject.SetActive(false);

        yield return null;
        yield return null; //wait 2 frames before update reposition


        scrollView.gameObject.SetActive(true);
    }
}
