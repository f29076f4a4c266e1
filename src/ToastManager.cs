/*
 * Shows queued toast notifications one at a time by sliding a panel with a curve-driven tween.
 * ShowToast creates a single persistent instance from a Resources prefab and appends to a shared
 * static queue. When each tween completes, the head of the queue is removed and the next toast
 * plays, or everything is torn down once the queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToastManager : UIBehaviour {

    private static ToastManager Instance;

    public delegate void OnActionDelegate(ToastManager popup);
    private static List<ToastManagerNotification> notifications;

    public float duration = 2f;
    public RectTransform toastTransform;
    public string text;
    public SVGImporter.VrSVGImage icon;
    public Text title;
    public AnimationCurve showCurve;

    private TinyTween tween;
    private Vector2 startPosition, endPosition;
    private bool _isDestroyed;

    protected override void Awake() {
        // make sure that we do not destroy the UI accross scenes
        DontDestroyOnLoad(gameObject);
        base.Awake();
        _isDestroyed = false;
    }

    // Use this for initialization
    void Start() {
        // The start offset is one panel height along y; for example, a panel 120 units tall starts
        // at y = 120 and ends at y = 0.
        startPosition = toastTransform.anchoredPosition;
        startPosition.y = toastTransform.rect.height;

        endPosition = toastTransform.anchoredPosition;
        endPosition.y = 0;

        toastTransform.anchoredPosition = startPosition;

        tween = new TinyTween(duration, null, TinyTween.WrapMode.ONCE, null, (tinyTween) => {
            // Curve value 0 gives startPosition and 1 gives endPosition, so the curve shape sets
            // the easing.
            toastTransform.anchoredPosition = startPosition + (endPosition - startPosition) * showCurve.Evaluate(tween.normalizedProgress);
        }, (tinyTween) => {
            PlayNextNotification();
        });
        tween.unscaledTime = true;
        tween.target = this;

        // start
        StartNotification();
    }

    /// <summary>
    /// Reads the head of the queue, so the queue must not be empty. Start runs after the ShowToast
    /// call that created the instance has already added its entry.
    /// </summary>
    void StartNotification() {
        if (icon != null)
            icon.vectorGraphics = notifications[0].icon;
        if (title != null)
            title.text = notifications[0].text;
        tween.Restart();
    }

    void PlayNextNotification() {
        // The finished toast stays at index 0 until this point, so a count of one means nothing is
        // left to play.
        if (notifications.Count <= 1)
            DestroyAll();
        else {
            notifications.RemoveAt(0);
            StartNotification();
        }
    }

    public void DestroyAll() {
        // make sure that any child destroy functions are not invoked twice!
        if (_isDestroyed)
            return;
        _isDestroyed = true;
        // remove all notifications
        if (notifications != null) {
            notifications.Clear();
            // Nulling the static list lets CreateInstance allocate a fresh queue for the next
            // toast.
            notifications = null;
        }

        if (tween != null) {
            tween.Destroy();
            tween = null;
        }

        Destroy(gameObject);
        Instance = null;
    }

    // will be set to true when DestroyAll is invoked
    public bool isDestroyed {
        get {
            return _isDestroyed;
        }
    }

    public static void HidePopup() {
        if (Instance != null) {
            Instance.DestroyAll();
        }
    }

    public static void ShowToast(string title) {
        Debug.Log("ShowToast: " + title);
        CreateInstance("ToastManager");
        notifications.Add(new ToastManagerNotification(title, null, null));
    }
    public static void ShowToast(string title, SVGImporter.VrSVGAsset icon) {
        Debug.Log("ShowToast: " + title + " has sprite: " + (icon != null));
        CreateInstance("ToastManager");
        notifications.Add(new ToastManagerNotification(title, icon, null));
    }
    public static void ShowToast(string title, SVGImporter.VrSVGAsset icon, AudioClip sound) {
        Debug.Log("ShowToast: " + title + " has sprite: " + (icon != null) + " has sound: " + (sound != null));
        CreateInstance("ToastManager");
        notifications.Add(new ToastManagerNotification(title, icon, sound));
    }


    /// <summary>
    /// The queue is allocated before the early return so that ShowToast can always add to it. An
    /// existing instance is reused, so later toasts join the running queue instead of spawning
    /// another panel.
    /// </summary>
    private static ToastManager CreateInstance(string resourceName) {

        if (notifications == null)
            notifications = new List<ToastManagerNotification>();

        if (Instance != null) {
            return Instance;
        }

        GameObject prefab = Resources.Load<GameObject>(resourceName);
        GameObject newGameObject = GameObject.Instantiate(prefab);

        Instance = newGameObject.GetComponent<ToastManager>();

        return Instance;
    }

}
