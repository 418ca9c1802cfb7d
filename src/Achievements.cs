/*
 * Tracks the player's achievements and saves them to "AchivementsNEW.data". Per-game counters
 * (distance, near misses, truck dodges) are set through properties whose setters check the
 * thresholds. Other game code calls one-shot methods for levels, seasons, purchases, videos and
 * reverse gear. Every award goes through AchievementGot, which skips earned ones, plays a sound,
 * reports to Google Play, marks the unit and saves. Start keeps the first instance in the static
 * Instance and destroys later copies, and Init loads the saved data before anything else. Static
 * helpers give the localized titles, progress values and targets for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
[System.Serializable]
[HideInInspector]
public class AchivementData
{
    /// <summary>
    /// Only ever raised, never lowered, by CheckGoDistance. GetProgressCount reports it as progress
    /// for all four distance achievements.
    /// </summary>
    public float MaxDistanceTraveledInOneGame;
    public int MaxNearMissInOneGame;
    public int MaxDodgeTruckInOneGame;
    public Dictionary<Achievements.NotificationType, Achievements.AchivementUnit> AchivementState
        = new Dictionary<Achievements.NotificationType, Achievements.AchivementUnit>();
    /// <summary>
    /// Never returns a missing entry: an unknown type gets a fresh default unit, which is stored.
    /// So just reading a type adds it to AchivementState, and it is written out on the next Save.
    /// </summary>
    public Achievements.AchivementUnit this[Achievements.NotificationType type]
    {
        get
        {
            if (AchivementState.ContainsKey(type))
            {
                return AchivementState[type];
            }
            AchivementState.Add(type, new Achievements.AchivementUnit());
            return AchivementState[type];

        }
    }
}
public class Achievements : MonoBehaviourSingleton, IPaymentListener, IEzSaver
{
    #region Sigglton and Variable

    /// <summary>
    /// Assigned in Start. The static GetProgressCount reads Instance.data, so it needs Start to
    /// have run first.
    /// </summary>
    public static Achievements Instance;
    
    [UnityEngine.HideInInspector]
    public AchivementData data;
        #region Achievement Type

    public enum NotificationType
    {
        Go_5_KM,
        Go_15_KM,
        Go_50_KM,
        Go_100_KM,
        Watch_25_Video,
        Watch_50_Video,
        Level_10_3Stars,
        Level_20_3Stars,
        Level_30_3Stars,
        Season1_Complete_3Stars,
        Season2_Complete_3Stars,
        Season3_Complete_3Stars,
        First_Deal,
        Use_Reverse_Gear,
        Buy_All_Cars,
        Buy_All_Drivers,
        NearMiss_50,
        NearMiss_200,
        NearMiss_1000,
        Truck_Dodge_10,
        Truck_Dodge_100,
        Truck_Dodge_500,
        /// <summary>
        /// None has no case in the display helpers, so its title is empty and its progress and
        /// target are 0.
        /// </summary>
        None = -1
    }

    

    #endregion
    /// <summary>
    /// Set in the inspector. Init copies each row into RewardDic, and a duplicate type makes
    /// Dictionary.Add throw and stops the copy.
    /// </summary>
    public AchievementKey[] AchievementList;

    /// <summary>
    /// Icons, Keys and DescKeys are created empty by Init, and only when AchievementList is set.
    /// </summary>
    [UnityEngine.HideInInspector]
    public Dictionary<NotificationType, string> Icons;
    [UnityEngine.HideInInspector]
    public Dictionary<NotificationType, string> Keys;
    [UnityEngine.HideInInspector]
    public Dictionary<NotificationType, string> DescKeys;
    [UnityEngine.HideInInspector]
    public Dictionary<Achievements.NotificationType, ItemMaster.ItemComplex> RewardDic;

    safeFloat _distance = (safeFloat)0f;
    public float Distance
    {
        get
        {
            return (float)_distance;
        }
        set
        {
            
            // The threshold check runs only when the value actually changes. Even so, resetting to
            // 0 in OnGameLevelLoaded still triggers one check.
            if ((float)_distance != value)
            {
                _distance = (safeFloat)value;
                CheckGoDistance();
            }
        }
    }
    int _nearMiss;
    public int NearMiss
    {
        get
        {
            return _nearMiss;
        }
        set
        {
            // Same change-only pattern as Distance: assigning the current value again runs no
            // check and no save.
            if (_nearMiss != value)
            {
                _nearMiss = value;
                CheckNearMiss();
            }
        }
    }
    int _dodgeTruck;
    public int DodgeTruck
    {
        get
        {
            return _dodgeTruck;
        }
        set
        {
            if (_dodgeTruck != value)
            {
                _dodgeTruck = value;
                CheckDodgeTruck();
            }
        }
    }

    #endregion

    #region Achievement Check

    /// <summary>
    /// Season index 0, 1 and 2 map to the level 10, 20 and 30 achievements; any other index is
    /// ignored.
    /// </summary>
    public void BossLevelCompleted(int seasonIndex)
    {
        switch (seasonIndex)
        {
            case 0:
                AchievementGot(NotificationType.Level_10_3Stars);
                break;
            case 1:
                AchievementGot(NotificationType.Level_20_3Stars);
                break;
            case 2:
                AchievementGot(NotificationType.Level_30_3Stars);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Same index mapping as BossLevelCompleted, but it grants the whole-season achievements.
    /// </summary>
    public void SeasonCompletedPerfect(int seasonIndex)
    {
        switch (seasonIndex)
        {
            case 0:
                AchievementGot(NotificationType.Season1_Complete_3Stars);
                break;
            case 1:
                AchievementGot(NotificationType.Season2_Complete_3Stars);
                break;
            case 2:
                AchievementGot(NotificationType.Season3_Complete_3Stars);
                break;
            default:
                break;
        }
    }
    // Use this for initialization
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Reloads from disk, so any in-memory changes that have not been saved are discarded.
    /// </summary>
    public override void UpdateData()
    {
        LoadData();
    }
    /// <summary>
    /// Counts only in Classic mode. Tiers are tested highest first, so one call grants at most one
    /// tier. For example, a value of 250 grants NearMiss_200 only, and NearMiss_50 is granted only
    /// by a call that saw a value from 50 to 199.
    /// </summary>
    public void CheckNearMiss()
    {
        if (GameManager.Instance.GameMode == GameMode.Classic)
        {
            bool NeedSave = false;
            if (NearMiss >= 1000)
            {
                AchievementGot(NotificationType.NearMiss_1000);
                NeedSave = true;
            }
            else if (NearMiss >= 200)
            {
                AchievementGot(NotificationType.NearMiss_200);
                NeedSave = true;
            }
            else if (NearMiss >= 50)
            {
                AchievementGot(NotificationType.NearMiss_50);
                NeedSave = true;
            }
            // The best-per-game record is updated even when no tier is reached. One Save then
            // covers both the tier and the record.
            if (data.MaxNearMissInOneGame < NearMiss)
            {

                data.MaxNearMissInOneGame = NearMiss;
                NeedSave = true;
            }
            if (NeedSave)
                Save();
        }
    }
    /// <summary>
    /// Same pattern as CheckNearMiss, with tiers at 10, 100 and 500.
    /// </summary>
    public void CheckDodgeTruck()
    {
        if (GameManager.Instance.GameMode == GameMode.Classic)
        {
            bool NeedSave = false;
            if (DodgeTruck >= 500)
            {
                AchievementGot(NotificationType.Truck_Dodge_500);
                NeedSave = true;
            }
            else if (DodgeTruck >= 100)
            {
                AchievementGot(NotificationType.Truck_Dodge_100);
                NeedSave = true;
            }
            else if (DodgeTruck >= 10)
            {
                AchievementGot(NotificationType.Truck_Dodge_10);
                NeedSave = true;
            }
            if (data.MaxDodgeTruckInOneGame < DodgeTruck)
            {
                data.MaxDodgeTruckInOneGame = DodgeTruck;
                NeedSave = true;
            }
            if (NeedSave)
                Save();
        }
    }
    /// <summary>
    /// Same pattern with tiers at 5, 15, 50 and 100. A call with Distance 20 grants Go_15_KM only.
    /// </summary>
    public void CheckGoDistance()
    {
        if (GameManager.Instance.GameMode == GameMode.Classic)
        {
            bool NeedSave = false;
            if (Distance >= 100)
            {
                AchievementGot(NotificationType.Go_100_KM);
                NeedSave = true;
            }
            else if (Distance >= 50)
            {
                AchievementGot(NotificationType.Go_50_KM);
                NeedSave = true;
            }
            else if (Distance >= 15)
            {
                AchievementGot(NotificationType.Go_15_KM);
                NeedSave = true;
            }
            else if (Distance >= 5)
            {
                AchievementGot(NotificationType.Go_5_KM);
                NeedSave = true;
            }

            if (data.MaxDistanceTraveledInOneGame < Distance)
            {
                data.MaxDistanceTraveledInOneGame = Distance;
                NeedSave = true;
            }
            if (NeedSave)
                Save();
        }
    }
    /// <summary>
    /// Uses the lifetime total from the user profile rather than a per-game count, and is not
    /// limited to Classic mode. Below 25 it returns without saving.
    /// </summary>
    public void CheckVideoAdWatched()
    {
        int total = UserManager.Instance.userProfile.TotalVidoeAdWatched;
        if (total >= 50)
            AchievementGot(NotificationType.Watch_50_Video);
        else if (total >= 25)
            AchievementGot(NotificationType.Watch_25_Video);
        else
            return;
        Save();
    }
    public void CheckFirstDeal()
    {
        // The profile flag is set and written to file before the award, so the achievement fires
        // once per profile.
        if (!UserManager.Instance.userProfile.HaveFirstDeal)
        {
            UserManager.Instance.userProfile.HaveFirstDeal = true;
            UserManager.Instance.SaveToFile();
            AchievementGot(NotificationType.First_Deal);
        }
    }
    public void CheckReverseGear()
    {
        if (!UserManager.Instance.userProfile.UsedReverseGear)
        {
            UserManager.Instance.userProfile.UsedReverseGear = true;
            UserManager.Instance.SaveToFile();
            AchievementGot(NotificationType.Use_Reverse_Gear);
        }
    }
    public void AllCarsBuy() {
        AchievementGot(NotificationType.Buy_All_Cars);
    }
    public void AllDriversBuy()
    {
        AchievementGot(NotificationType.Buy_All_Drivers);
    }
    /// <summary>
    /// Central award path used by every trigger above. The indexer always returns a unit, so the
    /// early return depends only on Got. Got is set before ShowNotify and Save, so a repeat call
    /// within the same run is a no-op.
    /// </summary>
    void AchievementGot(NotificationType type)
    {
        if (data[type] != null && data[type].Got)
            return;
        // Play Sound
        SfxHelper.Instance.Play(SfxEvent.Cheers);
        // Submit Achievement
        SubmitAchievement(type);
        // Mark Achievement
        data[type].Got = true;
        // Show notification
        ShowNotify(type);
        Save();
    }

    /// <summary>
    /// Initializes the Google Play wrapper on first use. It sends only when the player is logged
    /// in; otherwise the award is recorded locally only.
    /// </summary>
    void SubmitAchievement(NotificationType type)
    {
        if(!GooglePlayWrapper.IsInitialized)
        {
            GooglePlayWrapper.Init();
        }
        if (GooglePlayWrapper.IsLoggedIn)
        {
           GooglePlayWrapper.GiveAchievement(type);
        }
    }
    #region Notification

    public void ShowNotify(NotificationType type, float? value = null)
    {

    }

    #endregion

    #endregion

    #region Save

    public void Save()
    {
        // Writes the whole AchivementData to the same file name that LoadData reads.
        this.WriteToFile(data, "AchivementsNEW.data");
    }

    #endregion

    #region Game Life

    public void OnGameLevelLoaded()
    {
        // Only Distance is reset here; NearMiss and DodgeTruck keep their values.
        Distance = 0f;
    }

    #endregion
    #region Not Claimed

    /// <summary>
    /// Holds a single listener: each call to GetNotClaimedCount replaces the previous one.
    /// </summary>
    Action<int> notClaimAction;
    /// <summary>
    /// Counts units that are Got but not Claimed. For example, three earned and one claimed gives
    /// 2, which is passed to the listener if one is set.
    /// </summary>
    public void CalculateNotClaimed() 
    {
        int ncc = 0;
        foreach (var achievement in data.AchivementState)
        {
            if (achievement.Value.Got && !achievement.Value.Claimed)
                ncc++;
        }
        if (notClaimAction != null)
            notClaimAction(ncc);
    }
    /// <summary>
    /// Returns every earned but unclaimed type, in dictionary enumeration order, and an empty list
    /// when there are none.
    /// </summary>
    public List<NotificationType> GetFirstNotClaimedType()
    {
        List<NotificationType> res = new List<NotificationType>();
        foreach (var achievement in data.AchivementState)
        {
            if (achievement.Value.Got && !achievement.Value.Claimed)
                res.Add(achievement.Key);
            
        }
        return res;

        
    }
    Action<int> GetFirstNotClaimAction;
    /// <summary>
    /// Registers the callback and immediately calls it once with the current count.
    /// </summary>
    public void GetNotClaimedCount(Action<int> action) 
    {
        notClaimAction = action;
        CalculateNotClaimed();
    }

    #endregion
    #region Class AchivementUnit

    /// <summary>
    /// Per-achievement state: earned, reward claimed, and a SaveInGoogle flag that nothing in this
    /// class sets.
    /// </summary>
    [System.Serializable]
    public class AchivementUnit
    {
        public bool Got;
        public bool Claimed;
        public bool SaveInGoogle;
        /// <summary>
        /// Operators true and false let a unit be tested directly, as in if (unit), meaning Got.
        /// Unlike operator !, they dereference the unit and throw on null.
        /// </summary>
        public static bool operator true(AchivementUnit unit)
        {
            return unit.Got;
        }
        public static bool operator false(AchivementUnit unit)
        {
            return !unit.Got;
        }
        /// <summary>
        /// A null unit counts as not earned.
        /// </summary>
        public static bool operator !(AchivementUnit unit)
        {
            if (unit == null)
                return true;
            return !unit.Got;
        }
        /// <summary>
        /// Equality looks only at Got and Claimed and ignores SaveInGoogle; GetHashCode uses the
        /// same two fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as AchivementUnit;

            if (item == null)
            {
                return false;
            }

            return this.Got == item.Got && this.Claimed == item.Claimed;
        }

        public override int GetHashCode()
        {
            return this.Got.GetHashCode() ^ this.Claimed.GetHashCode();
        }
        /// <summary>
        /// Comparing a unit with a bool compares Got. A null unit throws here, but comparing with
        /// null still uses reference equality, because null is not a bool.
        /// </summary>
        public static bool operator ==(AchivementUnit unit1, bool value)
        {
            return unit1.Got == value;
        }
        public static bool operator !=(AchivementUnit unit1, bool value)
        {
            return unit1.Got != value;
        }
    }
    #endregion
    /// <summary>
    /// Data is loaded before anything else so that later checks and the indexer work on saved
    /// state. If AchievementList is unset, all four lookup dictionaries stay null.
    /// </summary>
    void Init()
    {
        LoadData();
        PaymentHelper.RegisterPaymentListener(this);

        //Init Notification
        if (AchievementList != null)
        {
            Icons = new Dictionary<NotificationType, string>();
            Keys = new Dictionary<NotificationType, string>();
            DescKeys = new Dictionary<NotificationType, string>();
            RewardDic = new Dictionary<NotificationType, ItemMaster.ItemComplex>();
            for (int i = 0; i < AchievementList.Length; i++)
            {
                RewardDic.Add(AchievementList[i].type, AchievementList[i].rewardObject);
            }
        }
    }
    void LoadData()
    {
        data = this.ReadFromFile<AchivementData>("AchivementsNEW.data");
    }
    #region Market Observer

    
    void OnMarketBuy(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
    }

    #endregion

    #region IPaymentListener Methods

    public string[] GetHandledIds()
    {
        return null;
    }
    public void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
    }

    #endregion

    #region Get Detail

    /// <summary>
    /// Returns a localized format string with the threshold filled in. For example, Go_15_KM
    /// formats GO_MUCH_DISTANCE with 15. Unlisted types return an empty string.
    /// </summary>
    public static string GetTitleFromAchievement(NotificationType type)
    {
        switch (type)
        {
            case NotificationType.Go_5_KM:
                return string.Format(Localization.Get("GO_MUCH_DISTANCE"), 5);
            case NotificationType.Go_15_KM:
                return string.Format(Localization.Get("GO_MUCH_DISTANCE"), 15);
            case NotificationType.Go_50_KM:
                return string.Format(Localization.Get("GO_MUCH_DISTANCE"), 50);
            case NotificationType.Go_100_KM:
                return string.Format(Localization.Get("GO_MUCH_DISTANCE"), 100);
            case NotificationType.Watch_25_Video:
                return string.Format(Localization.Get("WATCH_MUCH_VIDEO_AD"), 25);
            case NotificationType.Watch_50_Video:
                return string.Format(Localization.Get("WATCH_MUCH_VIDEO_AD"), 50);
            case NotificationType.First_Deal:
                return Localization.Get("BUY_ACHIEVEMENT");
            case NotificationType.Use_Reverse_Gear:
                return Localization.Get("USE_REVERSE_GEAR");
            case NotificationType.Buy_All_Cars:
                return Localization.Get("BUY_ALL_CARS");
            case NotificationType.Buy_All_Drivers:
                return Localization.Get("BUY_ALL_DRIVERS");
            case NotificationType.Level_10_3Stars:
                return string.Format(Localization.Get("SOME_STAGE_3STARS"), 10);
            case NotificationType.Season1_Complete_3Stars:
                return Localization.Get("SEASON_ONE_3STARS");
            case NotificationType.Level_20_3Stars:
                return string.Format(Localization.Get("SOME_STAGE_3STARS"), 20);
            case NotificationType.Season2_Complete_3Stars:
                return Localization.Get("SEASON_TWO_3STARS");
            case NotificationType.Level_30_3Stars:
                return string.Format(Localization.Get("SOME_STAGE_3STARS"), 30);
            case NotificationType.Season3_Complete_3Stars:
                return Localization.Get("SEASON_THREE_3STARS");
            case NotificationType.NearMiss_50:
                return string.Format(Localization.Get("DO_MUCH_NEAR_MISS"), 50);
            case NotificationType.NearMiss_200:
                return string.Format(Localization.Get("DO_MUCH_NEAR_MISS"), 200);
            case NotificationType.NearMiss_1000:
                return string.Format(Localization.Get("DO_MUCH_NEAR_MISS"), 1000);
            case NotificationType.Truck_Dodge_10:
                return string.Format(Localization.Get("DODGE_MUCH_TIMES"), 10);
            case NotificationType.Truck_Dodge_100:
                return string.Format(Localization.Get("DODGE_MUCH_TIMES"), 100);
            case NotificationType.Truck_Dodge_500:
                return string.Format(Localization.Get("DODGE_MUCH_TIMES"), 500);
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// Returns the best single-game value for per-game achievements and the lifetime total for
    /// videos. For example, Go_50_KM with a best of 32.5 returns 32.5 against a target of 50.
    /// Level, season and one-off types return 0.
    /// </summary>
    public static float GetProgressCount(NotificationType type)
    {

        switch (type)
        {
            case NotificationType.Go_5_KM:
                return Instance.data.MaxDistanceTraveledInOneGame;
            case NotificationType.Go_15_KM:
                return Instance.data.MaxDistanceTraveledInOneGame;
            case NotificationType.Go_50_KM:
                return Instance.data.MaxDistanceTraveledInOneGame;
            case NotificationType.Go_100_KM:
                return Instance.data.MaxDistanceTraveledInOneGame;
            case NotificationType.Watch_25_Video:
                return UserManager.Instance.userProfile.TotalVidoeAdWatched;
            case NotificationType.Watch_50_Video:
                return UserManager.Instance.userProfile.TotalVidoeAdWatched;
            case NotificationType.NearMiss_50:
                return Instance.data.MaxNearMissInOneGame;
            case NotificationType.NearMiss_200:
                return Instance.data.MaxNearMissInOneGame;
            case NotificationType.NearMiss_1000:
                return Instance.data.MaxNearMissInOneGame;
            case NotificationType.Truck_Dodge_10:
                return Instance.data.MaxDodgeTruckInOneGame;
            case NotificationType.Truck_Dodge_100:
                return Instance.data.MaxDodgeTruckInOneGame;
            case NotificationType.Truck_Dodge_500:
                return Instance.data.MaxDodgeTruckInOneGame;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Repeats the thresholds hard-coded in the Check methods, so a threshold change has to be made
    /// in both places. One-off types return 0.
    /// </summary>
    public static int GetProgressTarget(NotificationType type)
    {

        switch (type)
        {
            case NotificationType.Go_5_KM:
                return 5;
            case NotificationType.Go_15_KM:
                return 15;
            case NotificationType.Go_50_KM:
                return 50;
            case NotificationType.Go_100_KM:
                return 100;
            case NotificationType.Watch_25_Video:
                return 25;
            case NotificationType.Watch_50_Video:
                return 50;
            case NotificationType.NearMiss_50:
                return 50;
            case NotificationType.NearMiss_200:
                return 200;
            case NotificationType.NearMiss_1000:
                return 1000;
            case NotificationType.Truck_Dodge_10:
                return 10;
            case NotificationType.Truck_Dodge_100:
                return 100;
            case NotificationType.Truck_Dodge_500:
                return 500;
            default:
                return 0;
        }
    }
    #endregion
}
/// <summary>
/// One inspector row pairing an achievement type with its reward, copied into RewardDic by Init.
/// </summary>
[Serializable]
public class AchievementKey
{
    public Achievements.NotificationType type;
    public ItemMaster.ItemComplex rewardObject;
}
