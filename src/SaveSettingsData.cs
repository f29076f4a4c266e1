using UnityEngine;


/// <summary>
/// Save settings data.
/// </summary>
public class SaveSettingsData
{
    public float musicVolume = 1;
    public float soundVolume = 1;
	/// <summary>
	/// Pixels moved per frame at full stick deflection on gamepads.
	/// </summary>
	public float cursorSensitivity = 20;
	
    public string language;
    public GraphicsSettings graphics = GraphicsSettings.HIGH;

    public bool postprocess;
    public int reflections;
    public int antialiasing;

    public string recordService;

    /// Initializes a new instance of the <see cref="SaveSettingsData"/> class.
    public SaveSettingsData()
    {
    }

    /// Initializes a new instance of the <see cref="SaveSettingsData"/> class.
    /// <param name="language">Language.</param>
    /// <param name="musicVolume">Music volume.</param>
    /// <param name="soundVolume">Sound volume.</param>
    /// <param name="graphics">Graphic quality.</param>
    public SaveSettingsData(string language, float musicVolume, float soundVolume, GraphicsSettings graphics)
    {
        this.language = language;
        this.musicVolume = musicVolume;
        this.soundVolume = soundVolume;
        this.graphics = graphics;
        this.recordService = null;
    }
}
