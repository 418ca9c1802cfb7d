/*
 * Added to the UIRoot object by StartTutorial, but only in the MainLevel scene. On Awake it takes
 * a UITopCollider request, and eight seconds later it releases it and shows an OK-only message.
 * Confirming that message sets the main menu to open on the Achievement panel and loads MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementTutorial : MonoBehaviour
{
    /// <summary>
    /// نمایش دستاوردها رو بعد از به پایان رسیدن هر مرحله داستانی صدا بزن
    /// </summary>
    private void Awake()
    {
        UITopCollider.Instance.Request();
        // Invoke finds the method by its string name, so renaming ShowAchievementTutorialMessage
        // stops the message from appearing without any compile error.
        Invoke("ShowAchievementTutorialMessage", 8);
    }

    private void ShowAchievementTutorialMessage()
    {
        UITopCollider.Instance.CancelRequest();
        EzMessageBox.Show(Localization.Get("TUTORIAL_ACHIVEMENT_DESC"), Localization.Get("GOOD_JOB"), EzMessageBox.ButtonsModes.OkOnly, false)
            .OnResult = (buttons =>
            {
                GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Achievement;
                AchievementCardManager.InitialType = Achievements.NotificationType.Level_10_3Stars;
                LevelChange.LoadLevelAsync("MainMenu");
            });
    }

    public static void StartTutorial()
    {
        if (SceneManager.GetActiveScene().name == "MainLevel")
        {
            FindObjectOfType<UIRoot>().gameObject.AddComponent<AchievementTutorial>();
        }
    }
}
