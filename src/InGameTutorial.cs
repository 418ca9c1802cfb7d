/*
 * Base for in-game lessons that polls the current step each frame, passing the HUD popup, the
 * player's CarMove and the step's start time. Startup waits 0.5 s before the base start runs, and
 * steps are polled only 2 s after that. When a step reports done, CheckStep initialises the next
 * one. Past the last step it saves through OnFinishedTraining, raises OnFinish and removes the
 * component. The game ending destroys the whole object.
 */
using UnityEngine;
using System.Linq;

public abstract class InGameTutorial : BaseTutorial
{
    protected CarMove carMove;
    protected const float WaitTime = 2;
    protected float StartTime = 0;

    private const float StartDelay = 0.5f;
    protected TutorialPopUp tutPopUp;

    protected override void Start()
    {
        Invoke("StartTutorial", StartDelay);
    }

    private void StartTutorial()
    {
        base.Start();

        tutPopUp = HUDPanel.Instance.TutorialPopup;
        GameManager.Instance.OnGameEnded += GameEnded;

        LastTimeUsed = 0f;
        GameManager.Instance.TutorialPaused = false;

        StartTime = Time.time;
    }

    private void FindCarMove()
    {
        if (carMove == null)
        {
            // Looked up only while not cached: the first CarMove on an object tagged Player, or
            // null if none exists.
            carMove = FindObjectsOfType<CarMove>().FirstOrDefault(p => p.gameObject.CompareTag("Player"));
        }
    }

    protected virtual void OnDestroy()
    {
        GameManager.Instance.OnGameEnded -= GameEnded;
    }

    protected override void Update()
    {
        if (CurrentStep == -1 || Time.time < StartTime + WaitTime)
        {
            return;
        }

        // The first step is passed 0 as its fire time instead of LastTimeUsed.
        if(CurrentStep == 0 && Steps.Length > 0 && Steps[CurrentStep].DoStep(tutPopUp, carMove, 0))
        {
            CurrentStep++;
            CheckStep();
        }
        else if (CurrentStep < Steps.Length && Steps[CurrentStep].DoStep(tutPopUp, carMove, LastTimeUsed))
        {
            CurrentStep++;
            CheckStep();
        }
    }

    protected void GameEnded()
    {
        enabled = false;
        Destroy(gameObject);
    }

    protected override void CheckStep()
    {
        if (CurrentStep < Steps.Length)
        {
            FindCarMove();

            Steps[CurrentStep].Init(carMove);
            LastTimeUsed = Time.unscaledTime;
        }
        else
        {
            OnFinishedTraining();
            OnFinish();
            Destroy(this);
        }
    }
}
