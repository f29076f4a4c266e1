/*
 * Snaps a Scrollbar value to one of screenSize evenly spaced positions when it lies within a
 * quarter step, and setScreen jumps to a screen by index. Both need Start to have built the
 * positions first.
 */
using UnityEngine;

using UnityEngine.UI;


public class ScrollbarSnap : MonoBehaviour {

	public Scrollbar mainScrollbar;
    public int screenSize = 9;
	private float screenSteps;

    private int snapValue = 4;

	private float[] screenScrollValue;


	void Start () {
        // A screenSize of 9 gives steps of 1/8, so the positions run 0, 0.125 and so on up to 1.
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
        for (int i = 0; i < screenScrollValue.Length; i++)
        {
            if (mainScrollbar.value <= screenScrollValue[i] + (screenSteps / snapValue) && mainScrollbar.value >= screenScrollValue[i] - (screenSteps / snapValue))
            {
                mainScrollbar.value = screenScrollValue[i];
            }
        }
    }

    public void setScreen(int index) {
        // Out-of-range indexes are clamped, so -3 selects screen 0 and 12 selects the last.
        if (index >= screenScrollValue.Length) {
            index = screenScrollValue.Length - 1;
        }
        if(index < 0) {
            index = 0;
        }
        mainScrollbar.value = screenScrollValue[index];
    }
}
