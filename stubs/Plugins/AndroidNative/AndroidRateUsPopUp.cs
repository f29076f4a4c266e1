// Stand-in for the Android native plugin's rate-us popup: Create makes a popup object that waits for an answer (Answer); YES opens the store URL.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, REMIND, DECLINED }

public class AndroidRateUsPopUp : MonoBehaviour
{
    public string url;

    public Action<AndroidDialogResult> ActionComplete = delegate { };

    public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
    {
        AndroidRateUsPopUp popup = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
        popup.url = url;
        return popup;
    }

    // What the user picked: tells the listeners and closes the popup.
    public void Answer(AndroidDialogResult result)
    {
        if (result == AndroidDialogResult.YES)
            Application.OpenURL(url);
        ActionComplete(result);
        Destroy(gameObject);
    }
}
