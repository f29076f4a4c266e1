/*
 * Runs the hint screen for the active hint asset. OnEnable loads the saved HintData. If one exists
 * the screen unlocks, logging analytics and hiding the bulb counter; otherwise it locks and
 * records the distance between drop target and counter. It then builds one hint item per graphic
 * under a radial layout. While locked, Update shows a gamepad or touch unlock panel by input mode;
 * the touch panel loops a tutorial cursor drag and fades the arrow and counter as the two move
 * closer. While unlocked, it fades each hint by its distance from the drum rotation.
 */
using UnityEngine;
using SVGImporter;
using System.Collections.Generic;

public class HintScreenControl : MonoBehaviour
{
	public TutorialCursor tutorialCursor;
	public GameObject rotationHandle;
	public GameObject backButton;
	public RotateUI roateUI;
	public RadialGenieLayoutGroup radialLayout;
    public GameObject hintPrefab;
    public VrSVGImage hintArrow;
    public BulbCounter bulbCounter;
    public Transform dropTarget;

    public bool locked;

    public GameObject lockedContainerTouch;
	public GameObject lockedContainerGamePad;
	public GameObject unlockedContainer;
    public UnityEngine.UI.Button lockedContainerGamePadSelectButton;
    public UnityEngine.UI.Button lockedContainerTouchSelectButton;
    public AnimationCurve fadeCurve = AnimationCurve.Linear(0, 1, 1, 1);
	public AnimationCurve fadeBGCurve = AnimationCurve.Linear(0, 1, 1, 1);

	/// <summary>
	/// Items created by InitHints; ClearHint destroys them and empties the list before each
	/// rebuild.
	/// </summary>
	protected List<HintItemControl> hintItems = new List<HintItemControl>();
    private HintData activeHint;

	/// <summary>
	/// Baseline recorded by Lock that Update divides by, read only in the locked branch.
	/// </summary>
	private float originalDistance;

    private void ClearHint() {
		if(hintItems.Count > 0) {
			// Removing index 0 on each pass drains the list; null entries are removed without a
			// Destroy call.
			while(hintItems.Count > 0) {
				if(hintItems[0] != null)
					Destroy(hintItems[0].gameObject);
				hintItems.RemoveAt(0);
			}
		}
    }
    
    private void InitHints() {
		ClearHint();

		GameObject hint;
		HintItemControl control;
		VrSVGAsset[] hints = Hint.activeHintAsset.hints;
    	
    	// The rotation handle shows only when there is more than one hint to scroll through.
    	if(hints.Length > 1) {
	    	rotationHandle.SetActive(true);
    	} else {
	    	rotationHandle.SetActive(false);
    	}
        for(int i = 0; i < hints.Length; i++) {
			hint = (GameObject)Instantiate(hintPrefab, radialLayout.transform.position, radialLayout.transform.rotation);
			hint.transform.SetParent(radialLayout.transform);
			hint.transform.localPosition = Vector3.zero;
			hint.transform.localScale = Vector3.one;

			control = hint.GetComponent<HintItemControl>();
			hintItems.Add(control);

			control.hint.vectorGraphics = hints[i];

			// Only the first unlockedHints entries are unlocked; without saved data the flag is
			// left as it is.
			if(activeHint != null) {
				if(i < activeHint.unlockedHints) {
					control.locked = false;
				} else {
					control.locked = true;
				}
			}
        }

		// The rotation range covers one spacing step per extra hint plus a margin of 5 on each
		// side; e.g. 3 hints at spacing 30 give -5 to 65.
		float upMax = Mathf.Clamp(hints.Length - 1, 0, int.MaxValue) * Mathf.Abs(radialLayout.spacing) + 5;
		roateUI.minAngle = -5;
		roateUI.maxAngle = upMax;
		roateUI._rotation = 0;
    }

	void OnEnable() {
		activeHint = SaveManager.GetHint(Hint.activeHintAsset);
		if(activeHint != null) {
			UnlockInternal();
		} else {
			Lock();
		}
		// InitHints runs after the lock decision because it reads activeHint for the per-item
		// locks.
		InitHints();
	}

	/// <summary>
	/// Loops the tutorial drag: press, move to the drop target over a duration of 3, release, move
	/// back to the bulb counter over 1, then repeat. Each step checks that the touch panel is still
	/// active, so the loop stops once it is hidden.
	/// </summary>
	void DragAndDropHint()
	{
	    if (lockedContainerTouch.activeInHierarchy)
	    {
	        tutorialCursor.MouseDown(0.1f);
            tutorialCursor.MoveTo(dropTarget.transform.position, 3f, delegate (TinyTween t) {
                if (lockedContainerTouch.activeInHierarchy)
                {
                    tutorialCursor.MouseUp(0.1f);
                    tutorialCursor.MoveTo(bulbCounter.transform.position, 1f, delegate (TinyTween a)
                    {
                        DragAndDropHint();
                    });
                }
            });
	    }
	
	}
	
	void Update ()
	{
        // The gamepad panel shows only when input is focusable and the screen is locked; its
        // select button is reselected every frame to keep focus.
        lockedContainerGamePad.SetActive(PlayerInput.focusable && locked);
        if (lockedContainerGamePad.activeInHierarchy && lockedContainerGamePadSelectButton != null)
        {
            lockedContainerGamePadSelectButton.Select();
        }

	    // The touch panel is toggled only on change, so the drag loop starts once when the panel
	    // appears, not every frame.
	    if (lockedContainerTouch.activeSelf != (!PlayerInput.focusable && locked))
	    {
            lockedContainerTouch.SetActive(!PlayerInput.focusable && locked);
            if (lockedContainerTouch.activeInHierarchy)
	        {
	            DragAndDropHint();
            }
	    }

        if (lockedContainerTouch.activeInHierarchy && lockedContainerTouchSelectButton != null)
        {
            lockedContainerTouchSelectButton.Select();
        }
        backButton.SetActive(true);

        unlockedContainer.SetActive(!locked);

		if(!locked) {
			if(tutorialCursor.gameObject.activeSelf) {
				this.tutorialCursor.gameObject.SetActive(false);
			}

			// Fading applies only with two or more items; the rotation range without its two
			// margins of 5 maps to 0..1.
			if(hintItems != null && hintItems.Count > 1) {
				// adjust drum color
				float normalizedStart = roateUI.minAngle + 5f;
				float normalizedEnd = roateUI.maxAngle - 5f;
				// E.g. min -5, max 65 and rotation 30 give 0.5; with 3 items, item 1 gets delta 0
				// and items 0 and 2 get 0.5, which go into the fade curves.
				float normalized = Mathf.InverseLerp(normalizedStart, normalizedEnd, roateUI._rotation);

				float itemPosition = 0;
				float delta = 0;
				int count = hintItems.Count;
				float maxIndex = count - 1;
				Color c;

				for(int i = 0; i < count; i++) {
					if (maxIndex > 0) {
						itemPosition = ((float)i / maxIndex);
					}
					delta = Mathf.Abs(itemPosition - normalized);

					if (hintItems[i] == null)
						continue;

					c = hintItems[i].hint.color;
					c.a = fadeCurve.Evaluate(delta);
					hintItems[i].hint.color = c;

					c = hintItems[i].background.color;
					c.a = fadeBGCurve.Evaluate(delta);
					hintItems[i].background.color = c;
				}
			}
		} else {
			if(lockedContainerTouch.activeInHierarchy) {
				float d = Vector3.Distance(dropTarget.position, bulbCounter.transform.position);
				// Alpha stays 1 while the distance is at or above its baseline, then drops three
				// times as fast: at 80% of originalDistance alpha is 1-0.6 = 0.4, and at two
				// thirds it reaches 0.
				float alpha = 1f - Mathf.Clamp01((1f - (d / originalDistance)) * 3);
				Color c = hintArrow.color;
				c.a = alpha;
				hintArrow.color = c;

				// Below 75% of the baseline the tutorial cursor hides; otherwise it shows again.
				if((d / originalDistance) < 0.75f) {
					if(tutorialCursor.gameObject.activeSelf) {
						this.tutorialCursor.gameObject.SetActive(false);
					}
				} else {
					if(!tutorialCursor.gameObject.activeSelf) {
						this.tutorialCursor.gameObject.SetActive(true);
					}
				}

				c = bulbCounter.text.color;
				c.a = alpha;
				bulbCounter.text.color = c;
			} else {
				this.tutorialCursor.gameObject.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Persists the active hint through SaveManager, then applies the same unlocked state OnEnable
    /// uses for saved hints.
    /// </summary>
    public void Unlock()
    {
        Debug.Log("Unlock");

        SaveManager.SaveHint(Hint.activeHintAsset);
        UnlockInternal();
    }

    private void UnlockInternal() {
        AnalyticsManager.UseHint(Hint.activeHintAsset.level.name, Hint.activeHintAsset.name);

        locked = false;
    	unlockedContainer.gameObject.SetActive(true);
	    bulbCounter.gameObject.SetActive(false);
    }

	public void Lock()
	{
		// Baseline for the fade and cursor thresholds in Update, taken at lock time.
		originalDistance = Vector3.Distance(dropTarget.position, bulbCounter.transform.position);
		locked = true;
	    unlockedContainer.gameObject.SetActive(false);
	}

	void OnDisable() {
		// Cleared so the next OnEnable re-reads the saved hint.
		activeHint = null;
	}


}
