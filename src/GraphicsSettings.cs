/// <summary>
/// Graphics detail chosen in the settings; kept in SaveSettingsData.graphics.
/// </summary>
public enum GraphicsSettings
{
    LOW,
    MEDIUM,
    HIGH,
    AUTO,
    CUSTOM
}
