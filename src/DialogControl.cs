/*
 * Runs a modal dialog screen: show() hides every control, re-enables the ones its DIALOG_TYPE
 * needs, sets the caption, enables the canvas and stores the switcher and callbacks. Each button
 * handler calls its stored callback, if any, and then asks the switcher to
 * showCurrentScreen(false).
 */
using Melderel;
using UnityEngine;
using UnityEngine.UI;

public class DialogControl : ScreenControl {

    public delegate void OnActionDelegate(DialogControl popup);

	public Text textField;
	public Button okButton;
	public Button cancelButton;
	public RectTransform progressBar;
	protected bool overlays = false;

    public OnActionDelegate OnTapOkButton;
    public OnActionDelegate OnTapCancelButton;
    public DIALOG_TYPE type;

	void Update()
	{
        if (progressBar.gameObject.activeInHierarchy)
        {
            // The angle is -360 times the real seconds since startup, so the bar turns clockwise
            // once per second regardless of Time.timeScale; at 2.25 s it sits at -810, the same as
            // -90 degrees.
            progressBar.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Time.realtimeSinceStartup * -360);
        }
	}

	public bool isOverlaying() 	{
		return false;
	}

    public void show(CanvasSwitcher switcher, DIALOG_TYPE type, string caption, OnActionDelegate onOk = null, OnActionDelegate onCancel = null)
    {
        Debug.Log("Show Dialog type: " + type + ", caption: " + caption);

        this.type = type;

        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);

        switch (type)
        {
            case DIALOG_TYPE.OK: okButton.gameObject.SetActive(true); break;
            case DIALOG_TYPE.OK_CANCEL: okButton.gameObject.SetActive(true); cancelButton.gameObject.SetActive(true); break;
            // A progress dialog has no buttons, and clearing escapeButton leaves it with no escape
            // button either.
            case DIALOG_TYPE.PROGRESS: escapeButton = null; progressBar.gameObject.SetActive(true); break;
        }

        textField.text = caption;
        canvas.enabled = true;
        this.switcher = switcher;
        // Both callbacks are overwritten on every show, so passing null drops those of an earlier
        // dialog.
        OnTapOkButton = onOk;
        OnTapCancelButton = onCancel;
    }

	// Popup have own buttons
	public void onCancel() 
	{
		if(OnTapCancelButton != null)
			OnTapCancelButton(this);
		switcher.showCurrentScreen(false);
	}
	
	
	public void onOk()
	{
		if(OnTapOkButton != null)
			OnTapOkButton(this);
		switcher.showCurrentScreen(false);
	}

}
