using System;
using UnityEngine;

/// <summary>
/// The game's session, kept across scene loads.
/// </summary>
public class GameManager : MonoBehaviour
{
    const string UserNameKey = "UserName";

    private static GameManager instance;

    public GameMode GameMode;
    public int CareerModeLevelIndex;

    /// <summary>
    /// The panel the main menu opens on when it is loaded, and the upgrade that panel starts on.
    /// </summary>
    public MainMenuPanel OnMainMenuShowPanel;
    public UpgradeType UpgradePanelTargetUpgrade;

    /// <summary>
    /// The kind of car the cars panel lists when the main menu opens on it.
    /// </summary>
    public CarDataView.PlayerCarType CarsPanelTargetType;

    /// <summary>
    /// True until the player has played a level in this session.
    /// </summary>
    public bool NotPlayedYet = true;

    /// <summary>
    /// Offers the endless mode to a player who has come far enough in the story.
    /// </summary>
    public static void ShowEndlessModeOffer()
    {
        EzMessageBox.Show(Localization.Get("TUTORIAL_PLAY_ENDLESS"));
    }

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
                new GameObject("GameManager").AddComponent<GameManager>();
            return instance;
        }
    }

    /// <summary>
    /// The player's id on this device and the key of the save file: made on the first read and
    /// kept from then on.
    /// </summary>
    public string UserName
    {
        get
        {
            if (!PlayerPrefs.HasKey(UserNameKey))
            {
                PlayerPrefs.SetString(UserNameKey, Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(UserNameKey);
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
