using System;

/// <summary>
/// Holds the player's profile, kept in the save file as Profile.data.
/// </summary>
public class UserManager : DataBasedSingleton, IEzSaver
{
    const string FileName = "Profile.data";

    private static UserManager instance;

    public UserProfile userProfile;

    public static UserManager Instance
    {
        get
        {
            if (instance == null)
                instance = new UserManager();
            return instance;
        }
    }

    private UserManager()
    {
        LoadData();
    }

    public override void UpdateData()
    {
        LoadData();
    }

    /// <summary>
    /// A new profile belongs to the current user and starts a new play-through.
    /// </summary>
    void LoadData()
    {
        userProfile = this.ReadFromFile<UserProfile>(FileName);
        if (string.IsNullOrEmpty(userProfile.UniqueId))
            userProfile.UniqueId = GameManager.Instance.UserName;
        if (string.IsNullOrEmpty(userProfile.PlayThroughId))
            userProfile.PlayThroughId = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// With sendReport the save file is written out at once, which also sends it to the cloud save.
    /// </summary>
    public void SaveToFile(bool sendReport = true)
    {
        this.WriteToFile(userProfile, FileName);
        if (sendReport)
            FileHelper.WriteToDisk();
    }
}
