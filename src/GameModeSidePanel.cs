/*
 * Fills a side panel with a level's stage number, season, distance and time limit, or with
 * distance and load records. When the component is active and enabled, both FillInfo overloads
 * play ItemsTweenAnimation forward and reverse it through Invoker after its delay plus duration.
 * The level overload writes its labels inside that delayed callback, so the text changes while the
 * items are tweened out. When the component is not active and enabled, no tween runs and the level
 * labels are written at once.
 */
using UnityEngine;

public class GameModeSidePanel : MonoBehaviour 
{
    public UILabel LevelNameLabel;
    public UILabel SeasonNameLabel;
    public UILabel DistanceLabel;
    public UILabel TimeLimitLabel;

    public UILabel DistanceRecord;
    public UILabel DistanceRecordLabel;
    public UILabel LoadRecord;
    public UILabel LoadRecordLabel;

    public UIGrid DutyGrid;
    public GameObject DutyContainerPrefab;

    public UITweener ItemsTweenAnimation;

    public void FillInfo(int levelIndex, int distance, int time)
    {
        // Record labels are hidden for level info; the records overload turns them back on.
        DistanceRecord.gameObject.SetActive(false);
        LoadRecord.gameObject.SetActive(false);

        DistanceRecordLabel.gameObject.SetActive(false);
        LoadRecordLabel.gameObject.SetActive(false);

        // The Invoker callback and the tween are skipped on an inactive panel, so it is filled
        // directly.
        if (!this.isActiveAndEnabled)
        {
            FillStoryInfo(levelIndex, distance, time);
        }
        else
        {
            ItemsTweenAnimation.PlayForward();

            // Waiting delay plus duration lets the forward tween finish before the labels change
            // and the reverse tween starts.
            Invoker.InvokeDelayed(()=>
            {
                FillStoryInfo(levelIndex, distance, time);
                ItemsTweenAnimation.PlayReverse();
            }, ItemsTweenAnimation.duration + ItemsTweenAnimation.delay);
        }
    }

    public void FillInfo(float distanceRecord, int loadRecord)
    {
        DistanceRecord.gameObject.SetActive(true);
        LoadRecord.gameObject.SetActive(true);

        DistanceRecordLabel.gameObject.SetActive(true);
        LoadRecordLabel.gameObject.SetActive(true);

        DistanceRecordLabel.text = string.Format(Localization.Get("DISTANCE_COUNT"), distanceRecord.ToString("0.00"));
        LoadRecordLabel.text = string.Format(Localization.Get("WEIGHT_COUNT"), loadRecord);

        // Record texts are set even when inactive; only the animation is skipped.
        if (!this.isActiveAndEnabled) return;
        ItemsTweenAnimation.PlayForward();

        Invoker.InvokeDelayed(() =>
        {
            ItemsTweenAnimation.PlayReverse();
        }, ItemsTweenAnimation.duration + ItemsTweenAnimation.delay);
    }

    public void FillStoryInfo(int levelIndex, int distance, int time)
    {
        // levelIndex is zero-based, so index 0 shows stage 1.
        LevelNameLabel.text = string.Format(Localization.Get("STAGENUMBER"), levelIndex + 1);
        SeasonNameLabel.text = string.Format(Localization.Get("SEASON"), Utilities.LevelIndexToSeason(levelIndex));

        // A zero or negative distance shows "-" and skips the meter conversion below.
        if (distance > 0)
        {
            DistanceLabel.text = string.Format(Localization.Get("DISTANCE_COUNT"), distance);
        }
        else
        {
            DistanceLabel.text = "-";
        }

        TimeLimitLabel.text = Utilities.LevelTimeToString(time);

        if (distance > 0)
        {
            // Each distance unit counts as 120 meters; for example 5 becomes 600, which is under
            // 1000 and shows as a meter count.
            distance *= 120;

            if (distance < 1000)
            {
                DistanceLabel.text = string.Format(Localization.Get("DISTANCE_METER_COUNT"), distance);
            }
            else
            {
                // From 1000 meters on, the value is shown in kilometers with one decimal: 10 units
                // gives 1200, split into 1 and 200, so 1.2; 25 units gives 3000, so 3.0.
                int meterPart = distance % 1000;
                int kiloPart = distance / 1000;
                float result = kiloPart + meterPart / 1000.0f;
                string resultStr = result.ToString("0.0");

                // Whole kilometer values drop the decimal, so 3000 meters shows "3" rather than
                // "3.0".
                if (result % 1 == 0)
                {
                    resultStr = ((int)result).ToString();
                }

                DistanceLabel.text = string.Format(Localization.Get("DISTANCE_COUNT"), resultStr);
            }


        }
    }
}
