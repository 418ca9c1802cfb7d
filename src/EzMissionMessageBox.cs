/*
 * Shows a list of mission texts while the game is paused. Show pauses GameManager before building
 * the box, and OkButtonClick resumes it before passing the OK click to the base handler. Each
 * MissionStatus becomes one grid row, whose text comes from EzPopupMessageBox.GetTextFromMission.
 */
using UnityEngine;

public class EzMissionMessageBox : EzMessageBox {
    public UIGrid MissionGrid;
    public GameObject MissionMessageItemPrefab;

    public static EzMissionMessageBox Show(MissionStatus[] missions) {
        GameManager.Instance.Pause();

        var newBox = Instantiate(Resources.Load<EzMissionMessageBox>("Prefabs/MissionMessageBoxPanel"));

        newBox.Init(string.Empty, Localization.Get("MISSION_MESSAGE"));

        newBox.SetupMissions(missions);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    public void SetupMissions(MissionStatus[] missions) {
        foreach (var item in missions) {
            var listItem = Instantiate(MissionMessageItemPrefab, MissionGrid.transform);
            listItem.transform.localScale = Vector3.one;
            string message = EzPopupMessageBox.GetTextFromMission(item);
            listItem.GetComponent<DutyMessageItem>().Init(message);
        }
        MissionGrid.repositionNow = true;

        CenterButton.Label.text = Localization.Get("OK_LETS_GO");
    }

    /// <summary>
    /// This is the only place in the box that resumes the game, so the pause taken in Show lasts
    /// until this handler runs.
    /// </summary>
    public void OkButtonClick() {
        GameManager.Instance.Resume();
        OnButtonClick(Buttons.OkButton);
    }
}
