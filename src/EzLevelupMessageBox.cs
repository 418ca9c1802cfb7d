/*
 * Shows a level-up box with the old and new levels. Setup starts the tweens in TweenQueue through
 * Utilities.PlayTweenerQueue and passes PlayCheerSound as its callback. PlayNewLevelEffects waits
 * 0.1 seconds and then plays the beat sound, the star particles and a UI camera shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EzLevelupMessageBox : EzMessageBox {
    public UILabel OldLevelLabel;
    public UILabel NewLevelLabel;

    public UITweener[] TweenQueue;
    public ParticleSystem StarParticle;

    public PlaySFX BeatSound;

    public static EzLevelupMessageBox Show(int oldLevel, int newLevel) {

        var newBox = Instantiate(Resources.Load<EzLevelupMessageBox>("Prefabs/LevelupMessageBoxPanel"));

        newBox.Init(string.Empty, string.Empty);

        newBox.SetupLevelupMessage(oldLevel, newLevel);
        CommonPanel.AddChild(newBox.transform);

        newBox.transform.localScale = Vector3.one;
        newBox.transform.localPosition = Vector3.zero;

        return newBox;
    }

    public void PlayCheerSound() {
        SfxHelper.Instance.Play(SfxEvent.Cheers);
    }

    public void PlayNewLevelEffects() {
        StartCoroutine(PlayNewLevelEffectsRoutine());
    }

    IEnumerator PlayNewLevelEffectsRoutine() {
        yield return new WaitForSeconds(0.1f);
        BeatSound.Play(1);
        StarParticle.Play();
        EzShakeCamera.ShakeUICamera(6);
    }

    public void SetupLevelupMessage(int oldLevel, int newLevel) {
        OldLevelLabel.text = oldLevel.ToString();
        NewLevelLabel.text = newLevel.ToString();
        // The coroutine runs on this box, so it stops if the box is destroyed or deactivated
        // before the queue finishes, and the cheer callback may then never fire.
        StartCoroutine(Utilities.PlayTweenerQueue(TweenQueue, PlayCheerSound));
    }
}
