/*
 * Runs a menu walkthrough built from the Items set on the object, one MainMenuTutorialStep per
 * item, all sharing the SelectSprite highlighter. Completion lives in its own save file named by
 * StorageSaveName. On wake-up it destroys its object if the basic lessons are done or that file
 * says trained; otherwise it requests the top UI collider. After the last step it cancels that
 * request, writes the trained flag and, when DestroyAfterComplete is set, destroys the object.
 */
using UnityEngine;

public class MainMenuTutorial : BaseTutorial, IEzSaver
{
    public UISprite SelectSprite;
    public MenuTutorialItem[] Items;
    public string StorageSaveName;
    protected MainMenuTutorialData data;
    public bool DestroyAfterComplete = true;

    protected virtual void Awake()
    {
        data = this.ReadFromFile<MainMenuTutorialData>(StorageSaveName);
        if (UserManager.Instance.userProfile.BasicLearnsCompleted || data.isTrained)
        {
            Destroy(base.gameObject);
        }
        else
        {
            if (UITopCollider.Instance != null)
            {
                UITopCollider.Instance.Request();
            }
        }
    }

    protected override TutorialStep[] GetSteps()
    {

        var stps = new TutorialStep[Items.Length];

        for (int i = 0; i < Items.Length; i++)
        {
            stps[i] = new MainMenuTutorialStep
            {
                Marker = SelectSprite,
                Message = Items[i].GetMessage,
                Pointer = Items[i].Pointer,
                SelectWidget = Items[i].TargetSprite,
                DisableButton = Items[i].DisableButton,
                Place = Items[i].Place,
                DontHideMessage = Items[i].DontHideMessage
            };
        }

        return stps;
    }

    protected override void CheckStep()
    {
        if (CurrentStep < Steps.Length)
        {
            // Menu steps need no car, so Init gets null.
            Steps[CurrentStep].Init(null);
            LastTimeUsed = Time.unscaledTime;
        }
        else
        {
            if (UITopCollider.Instance != null)
            {
                UITopCollider.Instance.CancelRequest();
            }
            OnFinishedTraining();

            if (DestroyAfterComplete)
            {
                // Destroy takes effect only at the end of the frame, so disabling first stops
                // further updates meanwhile.
                enabled = false;
                Destroy(gameObject);
            }
        }
    }

    protected override void OnFinishedTraining()
    {
        data.isTrained = true;
        this.WriteToFile(data, StorageSaveName, false);
    }

    public class MainMenuTutorialData
    {
        public bool isTrained;
    }
}
