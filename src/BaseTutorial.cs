using System;
using UnityEngine;

/// <summary>
/// Steps through a tutorial in order. Each frame it calls DoStep on the current step and moves on
/// when that returns true.
/// </summary>
public abstract class BaseTutorial : MonoBehaviour 
{
    public float StartupDelay = 0.2f;

    /// <summary>مراحل آموزشی</summary>
    protected TutorialStep[] Steps = new TutorialStep[] { new GasStep() };

    /// <summary>شماره ی مرحله جاری</summary>
    protected int CurrentStep = -1;

    /// <summary>
    /// واسه مواقعی که لازمه بعضی از کارها رو یه بار انجام بدیم! مانتد ایجاد یه چالش ساختکی برای نمایش هشدار
    /// </summary>
    protected float LastTimeUsed;

    [HideInInspector]
    public Action OnFinish = () =>{};

    protected abstract TutorialStep[] GetSteps();

    protected abstract void OnFinishedTraining();

    /// <summary>
    /// Steps are loaded after StartupDelay; until then CurrentStep is -1 and Update does nothing.
    /// </summary>
    protected virtual void Start()
    {
        CurrentStep = -1;
        Invoke("StartUp", StartupDelay);
    }

    private void StartUp()
    {
        Steps = GetSteps();
        CurrentStep = 0;
        CheckStep();
    }

    //هسته ی اصلی حرکت مراحل از قبلی به بعدی
    protected virtual void Update()
    {
        if (CurrentStep == -1)
        {
            return;
        }

        bool completed = Steps[CurrentStep].DoStep(null, null, LastTimeUsed);

        if (completed) // اگه مرحله جاری کار خودش رو به درستی انجام داده باشه
        {
            CurrentStep += 1;
            CheckStep();
        }
    }

    /// <summary>مقدار دهی اولیه مرحله بعدی</summary>
    protected virtual void CheckStep()
    {
        if (CurrentStep < Steps.Length)
        {
            Steps[CurrentStep].Init(null); //مقداردهی اولیه مرحله بعدی
            LastTimeUsed = Time.unscaledTime;
        }
        else
        {
            OnFinishedTraining();
            OnFinish();
            enabled = false;
            Destroy(gameObject);
        }
    }
}
