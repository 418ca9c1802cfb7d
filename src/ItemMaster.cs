using System;
using UnityEngine;

/// <summary>
/// Reads and gives the player's resources.
/// </summary>
public static class ItemMaster
{
    /// <summary>
    /// A reward: an amount of one resource, with the XP that comes with it.
    /// </summary>
    [Serializable]
    public class ItemComplex
    {
        public ResourceType itemType;
        public int Count;
        public int XpAmount;
    }

    public static int GetItemCount(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Coin:
                return UserResource.Instance.CoinCount;
            case ResourceType.Gem:
                return UserResource.Instance.GemCount;
            case ResourceType.Xp:
                return UserManager.Instance.userProfile.XP;
            default:
                Debug.LogError("No count for resource " + type);
                return 0;
        }
    }

    public static void GiveItem(ResourceType type, int count)
    {
        switch (type)
        {
            case ResourceType.Coin:
                GiveCoin(count);
                break;
            case ResourceType.Gem:
                GiveGem(count);
                break;
            case ResourceType.Xp:
                UserManager.Instance.userProfile.XP += count;
                UserManager.Instance.SaveToFile(false);
                break;
            default:
                Debug.LogError("Can not give resource " + type);
                break;
        }
    }

    public static void GiveCoin(int count)
    {
        UserResource.Instance.CoinCount = UserResource.Instance.CoinCount + count;
    }

    public static void GiveGem(int count)
    {
        UserResource.Instance.GemCount = UserResource.Instance.GemCount + count;
    }

    /// <summary>
    /// Gives XP and tells the player's level before and after it.
    /// </summary>
    public static void GiveXp(int amount, out int oldLevel, out int newLevel)
    {
        oldLevel = (int)ExperienceCalculator.GetCurrentLevel(GetItemCount(ResourceType.Xp));
        GiveItem(ResourceType.Xp, amount);
        newLevel = (int)ExperienceCalculator.GetCurrentLevel(GetItemCount(ResourceType.Xp));
    }

    /// <summary>
    /// Shows the level-up box when the level has risen.
    /// </summary>
    public static void CheckForLevelIncreased(int oldLevel, int newLevel)
    {
        if (newLevel > oldLevel)
            EzLevelupMessageBox.Show(oldLevel, newLevel);
    }

    /// <summary>
    /// The sprite that stands for a resource.
    /// </summary>
    public static string GetIcon(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Gem:
                return "Gem_Icon";
            case ResourceType.Xp:
                return "Xp_Icon";
            default:
                return "DollorSign_Icon";
        }
    }
}
