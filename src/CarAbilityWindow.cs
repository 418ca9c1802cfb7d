/*
 * Draws a car's four ability bars: capacity, power, handling and braking. Each bar has a
 * current-value slider, a green slider that previews an upgrade, a total slider marking the car's
 * own cap, an amount label and an increment label. UpdateInformations fills all four bars from the
 * car's stats and then, outside init, calls Show for the selected upgrade type. Show clears every
 * increment and redraws that one bar with its increment. FillInfo scales each value by the
 * database's full value for that ability and either sets sliders at once or animates them with one
 * coroutine per ability.
 */
using System.Collections;
using UnityEngine;

public class CarAbilityWindow : MonoBehaviour
{
    [Header("Capacity")]
    public UISlider CapacitySlider;
    public UISlider CapacityGreenSlider;
    public UISlider CapacityTotalSlider;
    public UILabel CapacityAmountLabel;
    public UILabel CapacityIncrementLabel;
    /// <summary>
    /// The four particle objects are hidden whenever their bar's animation restarts.
    /// SliderAnimation plays them briefly when the bar grows for the type that was last upgraded.
    /// </summary>
    public GameObject PowerParticle;
    public GameObject HandlingParticle;
    public GameObject BrakingParticle;
    public GameObject CapacityParticle;
    [Header("Power")]
    public UISlider PowerSlider;
    public UISlider PowerGreenSlider;
    public UISlider PowerTotalSlider;
    public UILabel PowerAmountLabel;
    public UILabel PowerIncrementLabel;
    [Header("Handling")]
    public UISlider HandlingSlider;
    public UISlider HandlingGreenSlider;
    public UISlider HandlingTotalSlider;
    public UILabel HandlingAmountLabel;
    public UILabel HandlingIncrementLabel;
    [Header("Braking")]
    public UISlider BrakingSlider;
    public UISlider BrakingGreenSlider;
    public UISlider BrakingTotalSlider;
    public UILabel BrakingAmountLabel;
    public UILabel BrakingIncrementLabel;

    /// <summary>
    /// _mode starts as Normal, the enum default, so a first SwitchNormalMode call does nothing and
    /// the preview widgets keep their scene state.
    /// </summary>
    private Mode _mode;
    /// <summary>
    /// One running animation per ability. FillInfo stops the previous one before starting a new
    /// one, so two coroutines never lerp the same slider.
    /// </summary>
    Coroutine PowerSliderRoutine;
    Coroutine HandlingSliderRoutine;
    Coroutine BrakingSliderRoutine;
    Coroutine CapacitySliderRoutine;
    enum Mode
    {
        Normal,Upgrade
    }

    /// <summary>
    /// Increments are cleared on all four bars first, so only the bar for currentUpgrade ends up
    /// with a green preview and a "+ n" label.
    /// </summary>
    void Show(int amount, int increment, int total, UpgradeType currentUpgrade, int extraDetail = -1)
    {
        ClearIncrements();
        FillInfo(currentUpgrade, amount, increment, total, extraDetail: extraDetail);
    }

    /// <summary>
    /// Picks the widget set for upgradeType and the database full value used as the denominator. An
    /// unmatched type returns without touching anything.
    /// </summary>
    void FillInfo(UpgradeType upgradeType,int amount, int increment, int total,bool init = false, int extraDetail = -1)
    {
        UILabel upgradeLabel;
        UILabel incrementLabel;
        UISlider slider;
        UISlider greenSlider;
        UISlider totalSlider;
        int max = 0;
        if(upgradeType == UpgradeType.Capacity)
        {
            upgradeLabel = CapacityAmountLabel;
            incrementLabel = CapacityIncrementLabel;
            slider = CapacitySlider;
            greenSlider = CapacityGreenSlider;
            totalSlider = CapacityTotalSlider;
            max = CarDatabase.Instance.FullCapacity;
        }
        else if (upgradeType == UpgradeType.Power)
        {
            upgradeLabel = PowerAmountLabel;
            incrementLabel = PowerIncrementLabel;
            totalSlider = PowerTotalSlider;
            slider = PowerSlider;
            greenSlider = PowerGreenSlider;
            max = CarDatabase.Instance.FullPower;
        }
        else if (upgradeType == UpgradeType.Handling)
        {
            upgradeLabel = HandlingAmountLabel;
            incrementLabel = HandlingIncrementLabel;
            totalSlider = HandlingTotalSlider;
            slider = HandlingSlider;
            greenSlider = HandlingGreenSlider;
            max = CarDatabase.Instance.FullHandling;
        }
        else if (upgradeType == UpgradeType.Braking)
        {
            upgradeLabel = BrakingAmountLabel;
            incrementLabel = BrakingIncrementLabel;
            slider = BrakingSlider;
            greenSlider = BrakingGreenSlider;
            totalSlider = BrakingTotalSlider;
            max = CarDatabase.Instance.FullBraking;
        }
        else
        {
            return;
        }

        // A zero full value would divide by zero, so the bar is left as it is.
        if (max == 0)
        {
            return;
        }

        // Example: amount 6 with a full value of 20 gives fill 0.3. With increment 2 the green
        // fill is (6 + 2) / 20 = 0.4, so the green slider extends past the main one by the
        // upgrade's share.
        float fill;
        if (amount < 1)
        {
            fill = 0;
        }
        else
        {
            fill = (float)amount / (float)max;
        }

        float greenFill;
        if (increment < 1)
        {
            greenFill = 0;
        }
        else
        {
            greenFill = (float)(amount + increment) / (float)max;
        }


        // An extraDetail of -1 means none. Otherwise, for amount 6 and extraDetail 3, the label
        // reads "(6 + 3)" and the total is appended next, e.g. "(6 + 3)/15".
        if (extraDetail != -1)
        {
            upgradeLabel.text = "(" + amount + " + " + extraDetail + ")";
        }
        else
        {
            upgradeLabel.text = amount.ToString();
        }

        upgradeLabel.text += "/" + total;
        // The increment label is only written for positive increments; otherwise it keeps its
        // text, which ClearIncrements empties.
        if (increment > 0)
        {
            incrementLabel.text = "+ " + increment.ToString();
        }
        // The total slider marks the car's own cap against the full value, e.g. total 15 of 20
        // gives 0.75. It is set immediately even when the other sliders animate.
        totalSlider.value = (float)total/(float)max;

        // init sets the values at once. Otherwise an animation only starts while this component is
        // active and enabled, since StartCoroutine needs that; if it is not, the sliders stay
        // unchanged.
        if (init)
        {
            slider.value = fill;
            if (incrementLabel != null)
            {
                greenSlider.value = greenFill;
            }
        }
        else
        {
            if (isActiveAndEnabled)
            {
                // The slider reference picks which per-ability coroutine field to replace. Its
                // particle is hidden first, so a restarted animation begins without a leftover
                // effect.
                if(slider == PowerSlider)
                {
                    PowerParticle.gameObject.SetActive(false);
                    if (PowerSliderRoutine != null)
                    {
                        StopCoroutine(PowerSliderRoutine);
                    }
                    PowerSliderRoutine = StartCoroutine(SliderAnimation(slider, fill, greenSlider, greenFill, upgradeType));
                }
                else if(slider == HandlingSlider)
                {
                    HandlingParticle.gameObject.SetActive(false);
                    if (HandlingSliderRoutine != null)
                    {
                        StopCoroutine(HandlingSliderRoutine);
                    }
                    HandlingSliderRoutine = StartCoroutine(SliderAnimation(slider, fill, greenSlider, greenFill, upgradeType));
                }
                else if (slider == BrakingSlider)
                {
                    BrakingParticle.gameObject.SetActive(false);
                    if (BrakingSliderRoutine != null)
                    {
                        StopCoroutine(BrakingSliderRoutine);
                    }
                    BrakingSliderRoutine = StartCoroutine(SliderAnimation(slider, fill, greenSlider, greenFill, upgradeType));
                }
                else if (slider == CapacitySlider)
                {
                    CapacityParticle.gameObject.SetActive(false);
                    if (CapacitySliderRoutine != null)
                    {
                        StopCoroutine(CapacitySliderRoutine);
                    }
                    CapacitySliderRoutine = StartCoroutine(SliderAnimation(slider, fill, greenSlider, greenFill, upgradeType));
                }

            }
        }
    }

    /// <summary>
    /// Capacity adds the car's forbidden capacity to both amount and total, e.g. capacity 4 with 2
    /// forbidden and MaxCapacity 10 shows 6 of 12. These four calls pass no increment. When init is
    /// false, Show then redraws the selected type with its upgrade increment, which restarts that
    /// bar's animation.
    /// </summary>
    public void UpdateInformations(CarStatus car, UpgradeType upgradeType, bool init = false)
    {
        int power, handling, braking, capacity;
        Utilities.GetAllCarAbilitiesAmounts(car, out power, out handling, out braking, out capacity);
        int forbiddenCapacity = CarDatabase.Instance.GetByCarName(car.CarName).ForbiddenCapacityCount;
        CarData data = CarDatabase.Instance.GetByCarName(car.CarName);
        FillInfo(UpgradeType.Capacity, capacity + forbiddenCapacity, 0, data.MaxCapacity + forbiddenCapacity, init);
        FillInfo(UpgradeType.Power, power, 0, data.MaxPower, init);
        FillInfo(UpgradeType.Handling, handling, 0, data.MaxHandling, init);
        FillInfo(UpgradeType.Braking, braking, 0, data.MaxBraking, init);

        int extraDetail = -1;

        if (init == false)
        {
            Show(UpgradeHelper.GetAmount(car, upgradeType), UpgradeHelper.GetIncrement(car, upgradeType), data.GetMaxUpgrade(upgradeType),upgradeType, extraDetail);
        }
    }

    /// <summary>
    /// Resets the green previews to zero and empties the increment labels on all four bars. It does
    /// not stop running animations.
    /// </summary>
    public void ClearIncrements()
    {
        CapacityGreenSlider.value = 0;
        PowerGreenSlider.value = 0;
        HandlingGreenSlider.value = 0;
        BrakingGreenSlider.value = 0;

        CapacityIncrementLabel.text = string.Empty;
        PowerIncrementLabel.text = string.Empty;
        HandlingIncrementLabel.text = string.Empty;
        BrakingIncrementLabel.text = string.Empty;
    }

    /// <summary>
    /// Plays the ability's particle when the new fill exceeds the current one by more than 0.001
    /// and an UpgradePanel exists, is focused and last upgraded this same type. It then eases both
    /// sliders toward their targets each frame.
    /// </summary>
    IEnumerator SliderAnimation(UISlider slider, float target, UISlider greenSlider, float greenTarget, UpgradeType type)
    {
        var upgradePanel = FindObjectOfType<UpgradePanel>();
        var showParticle = Mathf.Abs(target) - Mathf.Abs(slider.value) > 0.001f &&
                           upgradePanel != null &&
                           upgradePanel.Focused &&
                           type == upgradePanel.LastUpgrade;

        GameObject particle = null;

        switch (type)
        {
            case UpgradeType.Power:
                particle = PowerParticle;
                break;
            case UpgradeType.Handling:
                particle = HandlingParticle;
                break;
            case UpgradeType.Braking:
                particle = BrakingParticle;
                break;
            case UpgradeType.Capacity:
                particle = CapacityParticle;
                break;
        }

        if (showParticle)
        {
            particle.gameObject.SetActive(true);
            // Resetting the time makes the effect replay from its start even if it was stopped
            // partway.
            particle.GetComponent<ParticleSystem>().time = 0;
            particle.GetComponent<ParticleSystem>().Play();
            // Stops and hides the particle after one second through Invoker, however long the
            // slider animation runs.
            Invoker.InvokeDelayed(() =>
            {
                particle.GetComponent<ParticleSystem>().Stop();
                particle.gameObject.SetActive(false);
            }, 1f);
        }
        
        // The loop runs while either slider is below its target. It lerps by unscaled delta time,
        // so it still moves when Time.timeScale is zero, and the green slider uses a factor of 5
        // against the main slider's 2.
        while (slider.value < target || greenSlider.value < greenTarget)
        {
            slider.value = Mathf.Lerp(slider.value, target, Time.unscaledDeltaTime * 2f);
            greenSlider.value = Mathf.Lerp(greenSlider.value, greenTarget, Time.unscaledDeltaTime * 5f);
            yield return null;
        }
    }

    /// <summary>
    /// Hides the green preview sliders and increment labels. The guard on _mode makes repeated
    /// calls do nothing.
    /// </summary>
    public void SwitchNormalMode()
    {
        if (_mode != Mode.Normal)
        {
            PowerGreenSlider.gameObject.SetActive(false);
            HandlingGreenSlider.gameObject.SetActive(false);
            BrakingGreenSlider.gameObject.SetActive(false);
            CapacityGreenSlider.gameObject.SetActive(false);

            PowerIncrementLabel.gameObject.SetActive(false);
            HandlingIncrementLabel.gameObject.SetActive(false);
            BrakingIncrementLabel.gameObject.SetActive(false);
            CapacityIncrementLabel.gameObject.SetActive(false);
            _mode = Mode.Normal;
        }
    }

    /// <summary>
    /// Shows the preview sliders and increment labels again for upgrade previews, under the same
    /// guard.
    /// </summary>
    public void SwitchUpgradeMode()
    {
        if (_mode != Mode.Upgrade)
        {
            PowerGreenSlider.gameObject.SetActive(true);
            HandlingGreenSlider.gameObject.SetActive(true);
            BrakingGreenSlider.gameObject.SetActive(true);
            CapacityGreenSlider.gameObject.SetActive(true);

            PowerIncrementLabel.gameObject.SetActive(true);
            HandlingIncrementLabel.gameObject.SetActive(true);
            BrakingIncrementLabel.gameObject.SetActive(true);
            CapacityIncrementLabel.gameObject.SetActive(true);
            _mode = Mode.Upgrade;
        }
    }
}
