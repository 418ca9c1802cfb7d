/*
 * Three context-menu actions write ExperienceCalculator results into Label: GetCurrentLevel for
 * Xp, and GetMaxXpOfLevel and TotalXpOfLevel for Level.
 */
using UnityEngine;

public class Test_Xp : MonoBehaviour
{
    public UILabel Label;

    public int Xp;
    public int Level;

    [ContextMenu("CalcLevel")]
    public void CalcLevel()
    {
        Label.text = ExperienceCalculator.GetCurrentLevel(Xp).ToString();
    }

    [ContextMenu("CalcXpRequired")]
    public void CalcXpRequired()
    {
        Label.text = ExperienceCalculator.GetMaxXpOfLevel(Level).ToString();
    }

    [ContextMenu("CalcXpRequiredFromBegining")]
    public void CalcXpRequiredFromBegining()
    {
        Label.text = ExperienceCalculator.TotalXpOfLevel(Level).ToString();
    }
}
