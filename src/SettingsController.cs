/// <summary>
/// Stores audio levels and control and quality choices in the settings entity; each setter writes
/// one field, then informs listeners and saves through SettingsModel.
/// </summary>
public class SettingsController : BaseController<SettingsEntity> {

    public SettingsController()
    {
        _model=new SettingsModel();
        promise = _model.LoadData();
        InformAll();
    }

    public void SoundValueChange(float newValue)
    {
        Data.SoundLevel = newValue;
        UpdateView();
    }

    public void MusicValueChange(float newValue)
    {
        Data.MusicLevel = newValue;
        UpdateView();
    }

    public void AccelerationToggleChange(int newIndex)
    {
        // Toggle indexes are cast straight to the enums, so toggle order must follow enum order:
        // index 1 means the enum value numbered 1.
        Data.AccerationType = (AccelerationType)newIndex;
        UpdateView();
    }

    public void SteeringToggleChange(int newIndex)
    {
        Data.SteeringType = (SteeringType)newIndex;
        UpdateView();
    }

    public void QualityToggleChange(int newIndex)
    {
        Data.QulityType = (QualityType)newIndex;
        UpdateView();
    }

    public void QualityChange(QualityType qualityType)
    {
        Data.QulityType = qualityType;
        UpdateView();
    }

    private void UpdateView()
    {
        InformAll();
        _model.SaveData(Data);
    }

    private readonly SettingsModel _model;
}
