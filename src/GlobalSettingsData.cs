/// <summary>
/// Serializable data structure storing data shared with all user profiles.
/// </summary>
public class GlobalSettingsData {

    public bool premium;
    public int currentSlot;

    public bool useEveryPlay;
    public bool useCamera;
    public bool useMicrophone;

    public bool vsync = true;
    public bool fullscreen = true;
    /// <summary>
    /// Defaults to -1. Neither constructor touches this or the other initialized flags.
    /// </summary>
    public int resolution = -1;

    public bool showRateUsPopup = true;

    /// <summary>
    /// The parameterless form starts on slot zero, the same as passing 0 to the other constructor.
    /// </summary>
    public GlobalSettingsData() {
        currentSlot = 0;
    }

    public GlobalSettingsData(int currentSlot) {
        this.currentSlot = currentSlot;
    }

}
