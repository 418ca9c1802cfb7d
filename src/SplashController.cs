using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the splash until the start-up jobs are done: each job raises LockLevel while it runs and
/// lowers it when it ends. Then the main menu is loaded, or the tutorial level for a player who has
/// not had the first lessons.
/// </summary>
public class SplashController : MonoBehaviour
{
    public static int LockLevel;

    IEnumerator Start()
    {
        // One frame lets every start-up job take its lock first.
        yield return null;
        while (LockLevel > 0)
            yield return null;
        UserProfile profile = UserManager.Instance.userProfile;
        if (!profile.BasicLearnsCompleted && !profile.PrimaryLearned)
        {
            GameManager.Instance.IsTutorialLevel = true;
            LevelChange.LoadLevelAsync("MainLevel");
        }
        else
            LevelChange.LoadLevelAsync("MainMenu");
    }
}
