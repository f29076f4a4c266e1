/*
 * Static wrapper that keeps the I2 LocalizationManager's language in sync with SaveManager. Init
 * copies a non-empty saved language into the manager, or otherwise saves the manager's current
 * language. Most accessors call Init first. SwitchLanguage changes the language, saves it and
 * raises OnLanguageChanged.
 */
using System.Collections.Generic;

public class Language
{
    public delegate void OnLaguageChangedDelegate(string language);
    public static OnLaguageChangedDelegate OnLanguageChanged;

    public static bool initialised
    {
        get
        {
            // Reading this property runs Init, so it can change the manager's language as a side
            // effect.
            Init();
            return I2.Loc.LocalizationManager.CurrentLanguage != null;
        }
    }

    public static List<string> GetAllLanguages()
    {
        Init();
        return I2.Loc.LocalizationManager.GetAllLanguages();
    }

    public static void Init()
    {
        if (!string.IsNullOrEmpty(SaveManager.CurrentLanguage))
        {
            I2.Loc.LocalizationManager.CurrentLanguage = SaveManager.CurrentLanguage;
        }
        else
        {
            SaveManager.CurrentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        }
    }

    public static List<string> GetTermsList()
    {
        Init();
        return I2.Loc.LocalizationManager.GetTermsList();
    }

    public static void SwitchLanguage(string language)
    {
        if (I2.Loc.LocalizationManager.CurrentLanguage == language)
            return;

        // A null argument skips the assignment but still saves and notifies, unless the current
        // language is also null, which returns early above.
        if (language != null)
            I2.Loc.LocalizationManager.CurrentLanguage = language;
        // Stores the manager's resulting value rather than the argument.
        SaveManager.CurrentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
        if (OnLanguageChanged != null)
            OnLanguageChanged(I2.Loc.LocalizationManager.CurrentLanguage);
    }

    public static string CurrentLaguage()
    {
        Init();
        return I2.Loc.LocalizationManager.CurrentLanguage;
    }

    public static string CurrentLanguageCode()
    {
        Init();
        return I2.Loc.LocalizationManager.GetLanguageCode(I2.Loc.LocalizationManager.CurrentLanguage);
    }

    public static string Get(string key)
    {
        Init();
        // Init still runs for a null key before null is returned.
        if (key == null)
            return null;

        return I2.Loc.LocalizationManager.GetTermTranslation(key);
    }
}
