/*
 * Holds endless-mode and story-mode hint strings behind a static Instance set by the first Awake.
 * Later copies only log an error and stay enabled.
 */
using UnityEngine;

public class HintDatabase : MonoBehaviour {


    public string[] EndlessModeHints;
    public string[] StoryModeHints;

    public static HintDatabase Instance;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }else{
			Debug.LogError("Please remove additional instance of HintDatabase");
        }
    }
}
