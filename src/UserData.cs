/*
 * Serializable holder for three score totals stored as safeFloat.
 */
using System;

[Serializable]
public class UserData
{
    public safeFloat ClassicTotalScore;
    public safeFloat ClassicTotalScoreDistance;
    public safeFloat StoryTotalScoreStars;
}
