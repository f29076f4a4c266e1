/*
 * Serializable record of one achievement: its name and icon, a general ID, per-platform store IDs,
 * language keys for caption, description and pre-earned text, and a hidden flag.
 */
using System;
using UnityEngine;
using SVGImporter;
using UnityEngine.Serialization;

[Serializable]
public class Achievement
{
    public string name;
    public VrSVGAsset icon;
    public string ID;
    public string AppleID;
    public string MacID;
    public string SteamID;
    public string GooglePlayID;
    [LanguageKeyProperty]public string captionKey;
    [LanguageKeyProperty]public string descriptionKey;
    [LanguageKeyProperty]public string preEarnedKey;
    public bool hidden;
}
