// Stand-in for the Android native plugin's rate-us popup: Create makes a popup object that waits for an answer (Answer); YES opens the store URL.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED, CLOSED }

public class AndroidRateUsPopUp : MonoBehaviour
{
    public string title, message, url, yes, later, no;

    public Action<AndroidDialogResult> ActionComplete = delegate { };

    public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
    {
        AndroidRateUsPopUp popup = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
        popup.title = title;
        popup.message = message;
        popup.url = url;
        popup.yes = yes;
        popup.later = later;
        popup.no = no;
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
