// Stand-in for I2 Localization's LocalizationManager: current language, language list and term lookup from the Resources asset "I2Languages".
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public const string SourceResourcePath = "I2Languages";

        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        static LanguageSource _source;
        static string _currentLanguage;

        static LanguageSource Source
        {
            get
            {
                if (_source == null)
                {
                    _source = Resources.Load<LanguageSource>(SourceResourcePath);
                    if (_source == null)
                        Debug.LogError("I2 Localization: Resources/" + SourceResourcePath + " not found");
                }
                return _source;
            }
        }

        // The language of the system if the terms have it, otherwise the first one.
        public static string CurrentLanguage
        {
            get
            {
                if (_currentLanguage == null && Source != null && Source.mLanguages.Count > 0)
                {
                    _currentLanguage = FindLanguage(Application.systemLanguage.ToString(), true);
                    if (_currentLanguage == null)
                        _currentLanguage = Source.mLanguages[0].Name;
                }
                return _currentLanguage;
            }
            // The choice is held only in memory here; I2 also saves it to PlayerPrefs and restores
            // it on the next start.
            set
            {
                string language = FindLanguage(value, true);
                if (language == null || language == _currentLanguage)
                    return;
                _currentLanguage = language;
                if (OnLocalizeEvent != null)
                    OnLocalizeEvent();
            }
        }

        /// <summary>
        /// The initialize argument is ignored here; in I2 it makes the manager load its sources
        /// before the check.
        /// </summary>
        public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true)
        {
            return FindLanguage(language, allowDiscardingRegion) != null;
        }

        public static List<string> GetAllLanguages()
        {
            List<string> result = new List<string>();
            if (Source != null)
            {
                foreach (LanguageData data in Source.mLanguages)
                    result.Add(data.Name);
            }
            return result;
        }

        public static List<string> GetTermsList()
        {
            List<string> result = new List<string>();
            if (Source != null)
            {
                foreach (TermData term in Source.mTerms)
                    result.Add(term.Term);
            }
            return result;
        }

        public static string GetLanguageCode(string language)
        {
            if (Source != null)
            {
                foreach (LanguageData data in Source.mLanguages)
                {
                    if (data.Name == language)
                        return data.Code;
                }
            }
            return null;
        }

        // The term's text in the current language; null for an unknown term.
        public static string GetTermTranslation(string term)
        {
            string language = CurrentLanguage;
            if (term == null || language == null)
                return null;
            int index = Source.mLanguages.FindIndex(l => l.Name == language);
            foreach (TermData data in Source.mTerms)
            {
                if (data.Term != term)
                    continue;
                if (data.Languages == null || index < 0 || index >= data.Languages.Length)
                    return null;
                return data.Languages[index];
            }
            return null;
        }

        // Exact name, or (allowDiscardingRegion) the same name once a "(Region)" part is dropped from either side.
        static string FindLanguage(string language, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(language) || Source == null)
                return null;
            foreach (LanguageData data in Source.mLanguages)
            {
                if (data.Name == language)
                    return data.Name;
            }
            if (allowDiscardingRegion)
            {
                string plain = WithoutRegion(language);
                foreach (LanguageData data in Source.mLanguages)
                {
                    if (WithoutRegion(data.Name) == plain)
                        return data.Name;
                }
            }
            return null;
        }

        static string WithoutRegion(string language)
        {
            int index = language.IndexOf('(');
            return (index < 0 ? language : language.Substring(0, index)).Trim();
        }
    }
}
