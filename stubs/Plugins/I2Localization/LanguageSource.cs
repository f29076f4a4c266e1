// Stand-in for I2 Localization's LanguageSource: the terms asset (languages and, per term, one text per language), loaded from Resources.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSource : ScriptableObject
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();
    }

    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages;
    }
}
