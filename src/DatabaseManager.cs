/*
 * Whenever this object is enabled, it creates a copy of every database prefab as its child and
 * marks each copy to survive scene loads.
 */
using UnityEngine;

public class DatabaseManager : MonoBehaviour {

    public GameObject LevelDatabase;
    public GameObject CarDatabase;
    public GameObject CharacterDatabase;
    public GameObject MissionDatabase;
    public GameObject AchievementDatabase;
    public GameObject HintDatabase;

    private void OnEnable()
    {
        // This runs on every enable, and each run instantiates a fresh copy of every prefab. Each
        // database's own Awake keeps its first copy as Instance.
        DontDestroyOnLoad(Instantiate(LevelDatabase, transform));
        DontDestroyOnLoad(Instantiate(CarDatabase, transform));
        DontDestroyOnLoad(Instantiate(CharacterDatabase, transform));
        DontDestroyOnLoad(Instantiate(MissionDatabase, transform));
        DontDestroyOnLoad(Instantiate(AchievementDatabase, transform));
        DontDestroyOnLoad(Instantiate(HintDatabase, transform));
    }

    void Awake () {
    }
}
