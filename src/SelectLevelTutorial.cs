/*
 * Guides the first level selection in the main menu. It skips itself after the basic lessons or
 * once Level1Learned is set, then activating NextLevelTutorial if one is assigned. When the first
 * step is prepared, it adds a click trigger to the select sprite. That trigger calls
 * EndofTutorial, which removes it, cancels the collider request, hides the sprite and starts the
 * game through LevelDataView. Finishing saves nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectLevelTutorial : MainMenuTutorial
{
    public GameObject NextLevelTutorial;
    EventDelegate _cachedDelegate;

    /// <summary>
    /// Replaces the base Awake entirely, so no save file is read.
    /// </summary>
    protected override void Awake()
    {
        if (UserManager.Instance.userProfile.BasicLearnsCompleted)
        {
            Destroy(base.gameObject);
        }
        else if (UserManager.Instance.userProfile.Level1Learned && NextLevelTutorial != null)
        {
            Destroy(base.gameObject);
            NextLevelTutorial.gameObject.SetActive(true);
        }
        else if (UserManager.Instance.userProfile.Level1Learned)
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

    protected override void CheckStep()
    {
        if (CurrentStep == 0)
        {
            // The delegate finds EndofTutorial by name, so renaming that method breaks the link.
            _cachedDelegate = new EventDelegate(this, "EndofTutorial");
            UIEventTrigger trigger = SelectSprite.gameObject.AddComponent<UIEventTrigger>();
            var list = new List<EventDelegate>();
            list.Add(_cachedDelegate);
            trigger.onClick = list;
        }
        base.CheckStep();
    }

    protected override void OnFinishedTraining()
    {
    }

    void EndofTutorial()
    {
        Destroy(SelectSprite.gameObject.GetComponent<UIEventTrigger>());
        if (UITopCollider.Instance != null)
        {
            UITopCollider.Instance.CancelRequest();
        }

        SelectSprite.gameObject.SetActive(false);
        LevelDataView levelDataView = FindObjectOfType<LevelDataView>();
        levelDataView.StartGame(null, true);
    }
}
