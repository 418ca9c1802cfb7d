using System.Collections;
using UnityEngine;

public class TakePicture : MonoBehaviour {

    public GameObject WhiteFlash;
    public UIWidget LoadingSprite;
    public GameObject[] HideInShot;

    private string NormalSprite;
    private Collider button;

    // Use this for initialization
    void Start ()
    {
        button = GetComponent<Collider>();
        ScreenshotManager.ScreenshotFinishedSaving += OnFinish;
        if(WhiteFlash != null)
            WhiteFlash.SetActive(false);
        if(LoadingSprite != null)
            LoadingSprite.enabled = false;
    }

    private void OnDestroy()
    {
        ScreenshotManager.ScreenshotFinishedSaving -= OnFinish;
    }

    public void OnClick()
    {
        button.enabled = false;
        if (LoadingSprite != null)
            LoadingSprite.enabled = true;
        for (int i = 0; HideInShot != null && i < HideInShot.Length; i++)
        {
            HideInShot[i].SetActive(false);
        }
        StartCoroutine(Flash());
    }

    public void Flashfinish()
    {
        WhiteFlash.SetActive(false);
    }

    IEnumerator Flash()
    {
        var firstTime = Time.unscaledTime;
        while (Time.unscaledTime < firstTime + 0.1f)
        {
            yield return null;
        }
        if (WhiteFlash != null)
        {
            WhiteFlash.SetActive(true);
            var alpha = WhiteFlash.GetComponent<TweenAlpha>();
            alpha.tweenFactor = 0;
            alpha.PlayForward();
            while (alpha.tweenFactor < 1)
            {
                yield return null;
            }

            alpha.Sample(0, true);
        }
        StartCoroutine(ScreenshotManager.Save("Shot", "Vaneti", true));

    }

    private void OnFinish(string path)
    {
        button.enabled = true;
        Debug.Log("OnFinish take picture was called.");
        for (int i = 0; HideInShot != null && i < HideInShot.Length; i++)
        {
            HideInShot[i].SetActive(true);
        }
        if (LoadingSprite != null)
            LoadingSprite.enabled = false;
        var messageBox = EzMessageBox.Show(Localization.Get("PHOTO_TAKEN"), string.Empty, EzMessageBox.ButtonsModes.OkOnly, null, null, false);
        messageBox.OnResult = (EzMessageBox.Buttons buttons) =>
        {
            string appID = Application.identifier;
                    string message = "  http://cafebazaar.ir/app/?id=" + appID;

#if UNITY_ANDROID
                    if (Application.platform == RuntimePlatform.Android) {
                        string bodyMessage = string.Empty;
                        if (GameManager.Instance.GameMode == GameMode.Endless) {
                            bodyMessage = Localization.Get("SHARE_RECORD_ENDLESS") + message;
                        } else {
                            bodyMessage = Localization.Get("SHARE_RECORD_STORY") + string.Format(Localization.Get("SEASON"), GameManager.Instance.CurrentSeasonNumber) + " " + string.Format(Localization.Get("STAGENUMBER"), GameManager.Instance.CurrentLevelNumber) + " " + message;
                        }
                        AndroidHelper.Instance.ShareImage(path, bodyMessage);
                        
                    }

#endif
        };
    }
}
