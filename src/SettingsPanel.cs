using System;
using UnityEngine;

/// <summary>
/// The settings screen: sliders for the sound and music levels and selectors for the gas,
/// steering and quality. It shows the saved settings, and each change goes to the settings
/// controller, which saves it.
/// </summary>
public class SettingsPanel : MonoBehaviour
{
    public UISlider SoundSlider;
    public UISlider MusicSlider;
    public ToggleGroupController AccelerationToggle;
    public ToggleGroupController SteeringToggle;
    public ToggleGroupController QualityToggle;

    void Start()
    {
        SettingsController controller = GameSettings.Controller;
        SettingsEntity data = controller.Data;
        // The saved values are shown before the change handlers are joined, so showing them saves
        // nothing.
        SoundSlider.value = data.SoundLevel;
        MusicSlider.value = data.MusicLevel;
        SoundSlider.onChange.Add(new EventDelegate(() => controller.SoundValueChange(SoundSlider.value)));
        MusicSlider.onChange.Add(new EventDelegate(() => controller.MusicValueChange(MusicSlider.value)));
        Fill(AccelerationToggle, SettingsEntity.GetAccelerationTypeNames(), (int)data.AccerationType, controller.AccelerationToggleChange);
        Fill(SteeringToggle, SettingsEntity.GetSteeringTypeNames(), (int)data.SteeringType, controller.SteeringToggleChange);
        Fill(QualityToggle, SettingsEntity.GetQualityTypeNames(), (int)data.QulityType, controller.QualityToggleChange);
    }

    static void Fill(ToggleGroupController toggle, string[] values, int index, Action<int> change)
    {
        toggle.Init(values);
        toggle.Index = index;
        toggle.onChange.Add(new EventDelegate(() => change(toggle.Index)));
    }
}
