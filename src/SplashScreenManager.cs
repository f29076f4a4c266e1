using UnityEngine;
using UnityEngine.SocialPlatforms;
using Parse;
using UnityEngine.CrashLog;

public class SplashScreenManager : MonoBehaviour {
    public const string GAME_PERFORMANCE_ID = "YOUR_GAME_PERFORMANCE_ID";

    // Use this for initialization
    private void Awake()
    {
        // Awake runs before Start, so crash reporting is active before any of the setup calls
        // below.
        CrashReporting.Init(GAME_PERFORMANCE_ID, "2.02.0", "User");
    }

	void Start () {
        PlayerCursor.ShowHWNormal();

        IAP.Instance.InitializePurchasing();
        BlackCam.Create();
        SaveManager.Load();
        AnalyticsManager.Init();
        AchievementBridge.Init();
        QualitySettingsManager.Init();

        // Time.timeScale persists across scene loads, so it is reset here before the menu opens.
        Time.timeScale = 1;
        // The menu is loaded only after every setup call above has run.
        Application.LoadLevel("menu");
	}	
}
