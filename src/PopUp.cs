using UnityEngine;

/// <summary>
/// A box shown over the game. Close hides it and, when ResumeGameOnClose is set, resumes the
/// paused game.
/// </summary>
public class PopUp : MonoBehaviour
{
    public bool ResumeGameOnClose;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (ResumeGameOnClose)
            GameManager.Instance.Resume();
    }
}
