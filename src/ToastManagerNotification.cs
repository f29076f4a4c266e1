using System;

using UnityEngine;

using SVGImporter;

/// <summary>
/// Serializable structure storing a toast notificaiton to walk through.
/// </summary>
public class ToastManagerNotification {
    public VrSVGAsset icon;
    public string text;
    public AudioClip sound;

    /// <summary>
    /// Only the text is required. Icon and sound default to null, so a toast may carry neither.
    /// </summary>
    public ToastManagerNotification(string text, VrSVGAsset icon = null, AudioClip sound = null) {
        this.icon = icon;
        this.text = text;
        this.sound = sound;
    }
}
