/*
 * Shows a duty briefing box in two forms: one for FruitLoadDuty entries that includes a level
 * title and a time, and one for MissionStatus entries that blanks those fields and hides the time
 * icon. Each Show clones the same prefab, deactivates OK for two seconds, runs the base Init with
 * empty texts and fills the labels. It then parents the box under CommonPanel and resets its scale
 * and position.
 */
using System;
using UnityEngine;


public class EzDutyMessageBox : EzMessageBox {
    public UIDutyPage DutyPage;
    public UILabel GameModeDescLabel;
    public UILabel DutyDescLabel;
    public UILabel GameModeTitleLabel;
    public UILabel LevelTitleLabel;
    public UISprite TimeSprite;
    public UILabel TimeLabel;
    public MessageButton OkButton;


    public static EzDutyMessageBox Show(FruitLoadDuty[] duties, string gameModeDesc, string dutyDesc, string gameModeTitle, string levelTitle, string levelTime) {

        var newBox = Instantiate(Resources.Load<EzDutyMessageBox>("Prefabs/DutyMessageBoxPanel"));
        // This runs on the fresh clone before Init and setup, so the two-second hold starts as
        // soon as the box exists.
        newBox.OkButton.DeactivateForSeconds(2.0f);

        newBox.Init(string.Empty, string.Empty);

        newBox.SetupDutyMessage(duties, gameModeDesc, dutyDesc, gameModeTitle, levelTitle, levelTime);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    public static EzDutyMessageBox Show(MissionStatus[] duties, string gameModeDesc, string dutyDesc, string gameModeTitle) {

        var newBox = Instantiate(Resources.Load<EzDutyMessageBox>("Prefabs/DutyMessageBoxPanel"));
        newBox.OkButton.DeactivateForSeconds(2.0f);

        newBox.Init(string.Empty, string.Empty);

        newBox.SetupDutyMessage(duties, gameModeDesc, dutyDesc, gameModeTitle);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    public void SetupDutyMessage(FruitLoadDuty[] duties, string gameModeDesc, string dutyDesc, string gameModeTitle, string levelTitle, string levelTime) {
        DutyPage.Init(duties,highDetail: true);
        GameModeDescLabel.text = gameModeDesc;
        DutyDescLabel.text     = dutyDesc;
        GameModeTitleLabel.text = gameModeTitle;
        LevelTitleLabel.text    = levelTitle;
        // levelTime arrives as a string and is passed as the format argument to the localized
        // SECOND_COUNT template, so the template needs a {0} placeholder for the time to appear.
        TimeLabel.text          = string.Format(Localization.Get("SECOND_COUNT"), levelTime);
        TimeSprite.gameObject.SetActive(true);
        CenterButton.Label.text = Localization.Get("OK_LETS_GO");
    }

    public void SetupDutyMessage(MissionStatus[] duties, string gameModeDesc, string dutyDesc, string gameModeTitle) {
        DutyPage.Init(duties, highDetail: true);
        GameModeDescLabel.text = gameModeDesc;
        DutyDescLabel.text = dutyDesc;
        GameModeTitleLabel.text = gameModeTitle;
        // The MissionStatus form has no level title or time, so it clears both labels and hides
        // the clock sprite that the other overload shows; CenterButton, from the base class, gets
        // the same OK text in both forms.
        LevelTitleLabel.text = String.Empty;
        TimeLabel.text = String.Empty;
        TimeSprite.gameObject.SetActive(false);
        CenterButton.Label.text = Localization.Get("OK_LETS_GO");
    }
}
