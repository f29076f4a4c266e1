/*
 * Settings row that steps the I2 Localization current language backwards or forwards through
 * LocalizationManager's language list, wrapping at both ends. After each change and on enable it
 * refreshes a label with the localized UI LANGUAGE term. Its two buttons link to each other
 * horizontally and take their outer links from the navigation they are given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LanguageSettingsModule : SettingsModule
{

    public Button previousLanguageButton;
    public Button nextLanguageButton;
    public Text languageLabel;

    public override void UpdateNavigation(Navigation navigation)
    {
        var previousNav = previousLanguageButton.navigation;
        previousNav.selectOnUp = navigation.selectOnUp;
        previousNav.selectOnDown = navigation.selectOnDown;
        previousNav.selectOnLeft = navigation.selectOnLeft;
        previousNav.selectOnRight = nextLanguageButton;
        previousLanguageButton.navigation = previousNav;

        var nextNav = nextLanguageButton.navigation;
        nextNav.selectOnUp = navigation.selectOnUp;
        nextNav.selectOnDown = navigation.selectOnDown;
        nextNav.selectOnLeft = previousLanguageButton;
        nextNav.selectOnRight = navigation.selectOnRight;
        nextLanguageButton.navigation = nextNav;

    }
    void OnEnable()
    {
        languageLabel.text = ScriptLocalization.UI.LANGUAGE;
    }

    public void PreviousLanguage()
    {
        // From position 0 this gives -1, which wraps to Count - 1; an unlisted current language
        // (IndexOf -1) gives -2 and wraps the same way.
        int index = LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage) - 1;

        if (index < 0)
        {
            index = LocalizationManager.GetAllLanguages().Count - 1;
        }
        LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[index];
        languageLabel.text = ScriptLocalization.UI.LANGUAGE;
    }

    public void NextLanguage()
    {
        // Modulo wraps past the end: with 3 languages at index 2, (2+1)%3 = 0. An unlisted current
        // language (IndexOf -1) goes to index 0.
        LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[(LocalizationManager.GetAllLanguages().IndexOf(LocalizationManager.CurrentLanguage) + 1) % LocalizationManager.GetAllLanguages().Count];
        languageLabel.text = ScriptLocalization.UI.LANGUAGE;
    }

    public void Scroll(RectTransform rectTransform)
    {
        moduleManager.scrollRect.ScrollToVertical(rectTransform);
    }

}
