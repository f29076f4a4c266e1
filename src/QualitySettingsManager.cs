/*
 * Holds the graphics settings as static properties stored in SaveManager, applies them to Unity's
 * QualitySettings and raises an event for each change. Setting Quality runs UpdateQuality, which
 * writes each preset's values through the postprocess, reflections and antialiasing setters, so
 * their own events fire before OnUpdateQuality. Init creates a persistent manager object once,
 * sets the frame rate and picks the starting quality from SaveManager.GraphicsDetail. Hardware
 * antialiasing is applied right away from the menus and, in game, when a level loads.
 */
using System;
using UnityEngine;

public class QualitySettingsManager : MonoBehaviour
{
    public static bool postprocess
    {
        get
        {
            return SaveManager.postprocess;
        }
        set
        {
            // The value is saved before the event fires, so handlers reading the getter see the
            // new value.
            SaveManager.postprocess = value;
            if (QualitySettingsManager.onPostgprocessChanged != null)
            {
                QualitySettingsManager.onPostgprocessChanged(value);
            }
        }
    }

    public static int reflections
    {
        get
        {
            return SaveManager.reflections;
        }
        set
        {
            SaveManager.reflections = value;
            if (QualitySettingsManager.onReflectionChanged != null)
            {
                QualitySettingsManager.onReflectionChanged(value);
            }
        }
    }

    
    public static int antialiasing
    {
        get
        {
            return SaveManager.antialiasing;
        }
        set
        {
            SaveManager.antialiasing = value;
            // Applied at once only outside the game, as judged by CanvasSwitcher.isGame. In game,
            // CanvasSwitcher.levelLoaded applies it when a level loads, and only if
            // post-processing is off.
            if (!CanvasSwitcher.isGame)
            {
                QualitySettingsManager.UpdateAntialiasing(SaveManager.antialiasing);
            }
            if (QualitySettingsManager.onAntialiasingChanged != null)
            {
                QualitySettingsManager.onAntialiasingChanged(value);
            }
        }
    }

    
    public static QualitySettingsManager.QualityState Quality
    {
        get
        {
            return QualitySettingsManager._Quality;
        }
        set
        {
            // Setting this always reapplies the preset, even when the value is unchanged.
            QualitySettingsManager._Quality = value;
            QualitySettingsManager.UpdateQuality();
        }
    }

    public static void UpdateQuality()
    {
        // MEDIUM and HIGH set identical values, and LOW differs only by antialiasing 0. CUSTOM
        // matches no case, so the saved individual values stay and only OnUpdateQuality is raised.
        switch (QualitySettingsManager._Quality)
        {
            case QualitySettingsManager.QualityState.LOW:
                // Vsync is set in Unity and saved as on for all three presets.
                QualitySettings.vSyncCount = 1;
                SaveManager.globalSettings.vsync = true;
                QualitySettingsManager.postprocess = false;
                QualitySettingsManager.reflections = 0;
                QualitySettingsManager.antialiasing = 0;
                break;
            case QualitySettingsManager.QualityState.MEDIUM:
                QualitySettings.vSyncCount = 1;
                SaveManager.globalSettings.vsync = true;
                QualitySettingsManager.postprocess = false;
                QualitySettingsManager.reflections = 0;
                QualitySettingsManager.antialiasing = 1;
                break;
            case QualitySettingsManager.QualityState.HIGH:
                QualitySettings.vSyncCount = 1;
                SaveManager.globalSettings.vsync = true;
                QualitySettingsManager.postprocess = false;
                QualitySettingsManager.reflections = 0;
                QualitySettingsManager.antialiasing = 1;
                break;
        }
        if (QualitySettingsManager.OnUpdateQuality != null)
        {
            QualitySettingsManager.OnUpdateQuality(QualitySettingsManager._Quality);
        }
    }

    public static QualitySettingsManager.DeviceSize GetDeviceSize()
    {
        // Device size is fixed at phone, with no measurement of the screen.
        return QualitySettingsManager.DeviceSize.phone;
    }

    public static bool SupportsVideoPlayback()
    {
        return true;
    }

    protected static QualitySettingsManager.QualityState GetQualityIOS()
    {
        return QualitySettingsManager.QualityState.HIGH;
    }

    protected static QualitySettingsManager.QualityState GetQualityStandalone()
    {
        // Shader level is Unity's shader model times ten, so below 30 means under Shader Model
        // 3.0, and memory is in megabytes. For example, level 45 with 8192 MB gives HIGH and with
        // 4096 MB gives MEDIUM, while level 20 with 4096 MB gives MEDIUM.
        if (SystemInfo.graphicsShaderLevel < 30)
        {
            if (SystemInfo.systemMemorySize > 3000)
            {
                return QualitySettingsManager.QualityState.MEDIUM;
            }
            return QualitySettingsManager.QualityState.LOW;
        }
        else
        {
            if (SystemInfo.systemMemorySize > 7000)
            {
                return QualitySettingsManager.QualityState.HIGH;
            }
            return QualitySettingsManager.QualityState.MEDIUM;
        }
    }

    protected static QualitySettingsManager.QualityState GetQualityAndroid()
    {
        // Same split with lower memory thresholds: level 30 with 2048 MB gives HIGH and with 1536
        // MB gives MEDIUM, while level 20 with 512 MB gives LOW.
        if (SystemInfo.graphicsShaderLevel < 30)
        {
            if (SystemInfo.systemMemorySize > 1000)
            {
                return QualitySettingsManager.QualityState.MEDIUM;
            }
            return QualitySettingsManager.QualityState.LOW;
        }
        else
        {
            if (SystemInfo.systemMemorySize > 1800)
            {
                return QualitySettingsManager.QualityState.HIGH;
            }
            return QualitySettingsManager.QualityState.MEDIUM;
        }
    }

    public static void UpdateAntialiasing(int antialiasing)
    {
        // Maps the saved level to an MSAA sample count: 1 gives 2, 2 gives 4 and 3 gives 8. Level
        // 0 and any other value give 0, which turns MSAA off.
        int sampleCount = 0;
        if (antialiasing == 1)
        {
            sampleCount = 2;
        }
        else if (antialiasing == 2)
        {
            sampleCount = 4;
        }
        else if (antialiasing == 3)
        {
            sampleCount = 8;
        }
        QualitySettings.antiAliasing = sampleCount;
    }

    public static void UpdateFullScreen()
    {
    }

    public static void UpdateVSync()
    {
        // Only fixes the frame-rate target at 60 frames per second. vSyncCount is set by
        // UpdateQuality.
        Application.targetFrameRate = 60;
    }

    public static Resolution GetResolution(int resolutionIndex)
    {
        Resolution[] resolutions = Screen.resolutions;
        // An index of -1 means the current resolution. Other indices are clamped into the list, so
        // 10 with five entries returns entry 4.
        if (resolutionIndex == -1)
        {
            return Screen.currentResolution;
        }
        resolutionIndex = Mathf.Clamp(resolutionIndex, 0, resolutions.Length - 1);
        return resolutions[resolutionIndex];
    }

    public static int GetResolutionIndex()
    {
        Resolution[] resolutions = Screen.resolutions;
        Resolution currentResolution = Screen.currentResolution;
        for (int i = 0; i < resolutions.Length; i++)
        {
            // Matches on width and height only, ignoring refresh rate, and takes the first match.
            // With no match, the last entry's index is returned.
            if (resolutions[i].width == currentResolution.width && resolutions[i].height == currentResolution.height)
            {
                return i;
            }
        }
        return resolutions.Length - 1;
    }

    public static void UpdateResolution()
    {
        UnityEngine.Debug.Log("Cannot Change Resolution on this device!");
    }

    public static void Init()
    {
        // The manager object is created only once, and later calls just reapply the settings.
        if (QualitySettingsManager._instance == null)
        {
            GameObject go = new GameObject("Quality Settings Manager");
            QualitySettingsManager._instance = go.AddComponent<QualitySettingsManager>();
        }
        QualitySettingsManager.UpdateVSync();
        QualitySettingsManager.UpdateFullScreen();
        QualitySettingsManager.UpdateResolution();
        switch (SaveManager.GraphicsDetail)
        {
            case GraphicsSettings.AUTO:
                // AUTO uses the Android memory and shader heuristic.
                QualitySettingsManager.Quality = QualitySettingsManager.GetQualityAndroid();
                break;
            case GraphicsSettings.CUSTOM:
                // CUSTOM keeps the saved individual values, since UpdateQuality has no case for
                // it.
                QualitySettingsManager.Quality = QualitySettingsManager.QualityState.CUSTOM;
                break;
            case GraphicsSettings.LOW:
                QualitySettingsManager.Quality = QualitySettingsManager.QualityState.LOW;
                break;
            case GraphicsSettings.MEDIUM:
                QualitySettingsManager.Quality = QualitySettingsManager.QualityState.MEDIUM;
                break;
            case GraphicsSettings.HIGH:
                QualitySettingsManager.Quality = QualitySettingsManager.QualityState.HIGH;
                break;
        }
    }

    private void Awake()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }


    public static Action<QualitySettingsManager.QualityState> OnUpdateQuality;


    public static Action<bool> onPostgprocessChanged;


    public static Action<int> onReflectionChanged;


    public static Action<int> onAntialiasingChanged;


    /// <summary>
    /// Starts at HIGH until Init or the Quality setter changes it. Assigning this field directly
    /// applies nothing.
    /// </summary>
    protected static QualitySettingsManager.QualityState _Quality = QualitySettingsManager.QualityState.HIGH;


    protected static QualitySettingsManager _instance;


    public enum DeviceSize
    {

        phone,

        phablet,

        tablet,

        screen
    }

    public enum QualityState
    {

        LOW,

        MEDIUM,

        HIGH,

        CUSTOM
    }
}
