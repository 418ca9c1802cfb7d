/// <summary>
/// The player's level from XP: each level takes XpPerLevel more XP than the one before it, starting
/// with XpPerLevel for level 1. A player starts at level 1 with no XP.
/// </summary>
public static class ExperienceCalculator
{
    const int XpPerLevel = 500;

    /// <summary>
    /// The level reached with this much XP in all.
    /// </summary>
    public static float GetCurrentLevel(int xp)
    {
        int level = 1;
        while (xp >= TotalXpOfLevel(level + 1))
            level++;
        return level;
    }

    /// <summary>
    /// The XP that a level takes to pass to the next.
    /// </summary>
    public static float GetMaxXpOfLevel(float level)
    {
        return XpPerLevel * (int)level;
    }

    /// <summary>
    /// The XP earned within the current level.
    /// </summary>
    public static float GetCurrentXp(int xp)
    {
        return xp - TotalXpOfLevel((int)GetCurrentLevel(xp));
    }

    /// <summary>
    /// The XP from the beginning that reaching a level takes: 0, 500, 1,500, 3,000, ...
    /// </summary>
    public static int TotalXpOfLevel(int level)
    {
        return XpPerLevel * level * (level - 1) / 2;
    }
}
