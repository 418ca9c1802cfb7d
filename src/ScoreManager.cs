/// <summary>
/// The player's best scores, kept in the save file as UserData.
/// </summary>
public class ScoreManager : DataBasedSingleton, IEzSaver
{
    const string FileName = "UserData.data";

    private static ScoreManager instance;

    private UserData data;

    public static ScoreManager Instance
    {
        get
        {
            if (instance == null)
                instance = new ScoreManager();
            return instance;
        }
    }

    private ScoreManager()
    {
        UpdateData();
    }

    public override void UpdateData()
    {
        // Replaces the cached data with the file's contents. The getters below read only this
        // cache.
        data = this.ReadFromFile<UserData>(FileName);
    }

    public float ClassicHighScoreDistance
    {
        get { return data.ClassicTotalScoreDistance; }
        // Each set writes the whole UserData to the file.
        set
        {
            data.ClassicTotalScoreDistance = value;
            this.WriteToFile(data, FileName);
        }
    }

    public int StoryHighScoreStars
    {
        // The value is converted to float and then to int, which truncates toward zero, so 4.9
        // stars reads as 4.
        get { return (int)(float)data.StoryTotalScoreStars; }
        set
        {
            data.StoryTotalScoreStars = value;
            this.WriteToFile(data, FileName);
        }
    }
}
