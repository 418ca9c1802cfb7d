/*
 * Stores the player's saved state: identifiers, tutorial and promotion flags, ad-watch counts, XP
 * and two sets of best-run records. A new profile starts from the field defaults shown here.
 * ParkPlaceRejected uses the PprCount and PprSum counters to decide when to clear
 * ParkPlaceRejectTrained. The RecordData update methods only ever raise a stored best, and a new
 * distance record is also passed to the score manager. XP is kept in a safeInt field and read or
 * written as a plain int.
 */
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Saved player profile, serialized with Json.NET.
/// </summary>
public class UserProfile
{
    public long id = -1;
    public string language = "Farsi";
    public string GoogleUniqueId;
    public string Market;
    public string Version;
    public string UniqueId;
    public bool FirstTimeLaunchingTheApp = true;
    public string PlayThroughId;
    public bool PaymentHacked = false;
    public bool GoogleSignedIn = false;
    public bool GameControlsTrained = false;
    public bool ClassicGamePlayTrained = false;
    public bool CareerGamePlayTrained = false;
    public bool FuelingTrained = false;
    public bool GameEventsTrained = false;
    public bool ParkPlaceRejectTrained = false;

    public int TotalVidoeAdWatched = 0;

    /// <summary>
    /// Each time the count reaches 1 + PprSum the hint is shown again, so gaps grow 1, 2, ... to 6
    /// rejections then stay there.
    /// </summary>
    public void ParkPlaceRejected()
    {
        PprCount++;
        // With PprSum at 2, the third rejection makes PprCount 3, which meets 1 + 2, so the count
        // resets, PprSum becomes 3 and the trained flag clears.
        if(PprCount >= 1 + PprSum)
        {
            PprCount = 0;
            if (PprSum < 5) PprSum++;
            ParkPlaceRejectTrained = false;
        }
    }

    public bool HaveFirstDeal = false;
    public bool UsedReverseGear = false;

    public bool PromotionPack_1_Give = false;
    public bool PromotionPack_2_Give = false;
    public bool PromotionPack_Jafar_Nissan_Give = false;
    public bool PromotionPack_Blazer_Fj40 = false;

    public bool AllLevelsUnlocked = false;

    /// <summary>
    /// Only ParkPlaceRejected changes this, and it stops growing at 5.
    /// </summary>
    public int PprSum = 0;
    public int PprCount = 0;

    public bool LowSpeedTrained = false;
    public bool LevelProgressBarTrained = false;
    public bool HealthTrained = false;
    public bool ParkPlaceTrained = false;
    public bool BasicLearnsCompleted = false;


    public bool PrimaryLearned = false;
    public bool TutorialLevelLearned = false;
    public bool GarageLearned = false;
    public bool BuyCarLearned = false;
    public bool Level1Learned = false;
    /// <summary>
    /// Defaults to true, unlike the other learned flags.
    /// </summary>
    public bool Level2Learned = true;
    public bool UpgradeLearned = false;
    public bool SpecialTruckLevelLearned = false;

    public int LastSeasonUnlocked = 0;


    //General games play
    public bool RatedGame = false;
    public bool NoAds = false;
    public bool HasReversGear = false;

    public bool UniqueIdSyncedWithServer = true;
    public string OldUniqueId = null;

    public RecordData UserRecordData = new RecordData();
    public RecordData SpecialLevelRecordData = new RecordData();

    [System.Serializable]
    public class RecordData
    {
        public float DistanceRecord;
        public int DodgeRecord;
        public int HornRecord;
        public int NearMissRecord;
        public int LoadRecord;

        /// <summary>
        /// Only a longer distance counts; it also pushes the value to the score manager and reports
        /// true.
        /// </summary>
        public bool UpdateDistance(float value)
        {
            // An equal or shorter distance returns false and leaves both the record and the score
            // manager unchanged.
            if (value > DistanceRecord)
            {
                ScoreManager.Instance.ClassicHighScoreDistance = value;
                DistanceRecord = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each of these updates keeps the larger of the stored and new values, so a worse run
        /// never lowers a record.
        /// </summary>
        public void UpdateDodge(int value)
        {
            DodgeRecord = Mathf.Max(DodgeRecord, value);
        }

        public void UpdateHorn(int value)
        {
            HornRecord = Mathf.Max(HornRecord, value);
        }

        public void UpdateNearMiss(int value)
        {
            NearMissRecord = Mathf.Max(NearMissRecord, value);
        }

        public void UpdateLoad(int value)
        {
            LoadRecord = Mathf.Max(LoadRecord, value);
        }
    }

    /// <summary>
    /// Stored as safeInt but serialized as a plain int through this property.
    /// </summary>
    [JsonProperty]
    public int XP {
        get { return (int)_xp; }
        set { _xp = (safeInt)value; }
    }

    public void IncreaseTotalVideoAdWatched()
    {
        TotalVidoeAdWatched++;
        // The counter is raised before the achievement check, so the check sees the new total.
        Achievements.Instance.CheckVideoAdWatched();
    }

    safeInt _xp;
}
