/*
 * Steps the I2 Localization current language backward or forward through all languages, wrapping
 * at both ends, and shows its name in a Text label.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Rewired;

public class LanguageSettings : MonoBehaviour
{
    public Text languageLabel;

    void Awake()
    {
        languageLabel.text = LocalizationManager.CurrentLanguage;
    }

    public void PreviousLanguage()
    {
        int index = LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage);
        index--;
        // Going below zero jumps to the last language.
        if (index < 0)
            index = LocalizationManager.GetAllLanguages().Count - 1;
        LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[index];
        languageLabel.text = LocalizationManager.CurrentLanguage;
    }
    public void NextLanguage()
    {
        // Modulo wraps past the end: with 3 languages, index 2 gives (2+1)%3 = 0, the first.
        LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[((LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage) + 1) % LocalizationManager.GetAllLanguages().Count)];
        languageLabel.text = LocalizationManager.CurrentLanguage;
    }
}
