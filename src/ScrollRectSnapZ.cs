/*
 * Snaps a horizontal ScrollRect to the nearest of screenSize evenly spaced positions when
 * ScreenSnap runs, but only if the current position lies within a quarter step of one.
 */
using UnityEngine;

using UnityEngine.UI;


public class ScrollRectSnapZ : MonoBehaviour {

	public Scrollbar mainScrollbar;
	public ScrollRect mainScrollRect;
    public int screenSize = 9;
	private float screenSteps;

    private int snapValue = 4;

	private float[] screenScrollValue;


	void Start () {
        screenSteps = 1 / (screenSize - 1.0f);

        screenScrollValue = new float[screenSize];

        for (int i = 0; i < screenScrollValue.Length; i++)
        {
            screenScrollValue[i] = i * screenSteps;
        }
	}

	void Update() {
	}

    public void ScreenSnap() {
        Debug.Log("NormalizedPosition: " + mainScrollRect.horizontalNormalizedPosition.ToString());
        for (int i = 0; i < screenScrollValue.Length; i++)
        {
            // With 9 screens the step is 0.125 and the window is ±0.03125. A position of 0.26
            // therefore snaps to 0.25, while 0.30 stays where it is.
            if (mainScrollRect.horizontalNormalizedPosition <= screenScrollValue[i] + (screenSteps / snapValue) && mainScrollRect.horizontalNormalizedPosition >= screenScrollValue[i] - (screenSteps / snapValue))
            {
                mainScrollRect.horizontalNormalizedPosition = screenScrollValue[i];
            }
        }
    }
}
