/*
 * A scene singleton that plays the assigned PlaySFX for each SfxEvent and skips any event whose
 * PlaySFX is unassigned.
 */
using UnityEngine;

public class SfxHelper : MonoBehaviour
{
    public static SfxHelper Instance;

    public PlaySFX MissionCompleted;
    public PlaySFX GameOver;
    public PlaySFX BuyItems;

    public PlaySFX OkButton;
    public PlaySFX CheersSfx;

	void Awake()
	{
		Instance = this;
	}

    public void Play(SfxEvent sfx)
    {
        switch (sfx)
        {
            case SfxEvent.MissionCompleted:
                if (MissionCompleted != null)
                    MissionCompleted.Play();
                break;
            case SfxEvent.GameOver:
                // Game over is the only delayed event: Invoke calls PlayGameOverSound by name two
                // seconds later, and the null check happens at that point.
                Invoke("PlayGameOverSound", 2f);
                break;
            case SfxEvent.BuyItems:
                if (BuyItems != null)
                    BuyItems.Play();
                break;
            case SfxEvent.OkButton:
                if (OkButton != null)
                    OkButton.Play();
                break;
            case SfxEvent.Cheers:
                if (CheersSfx != null)
                    CheersSfx.Play();
                break;
        }
    }

    private void PlayGameOverSound()
    {
        if (GameOver != null)
            GameOver.Play();
    }
}
