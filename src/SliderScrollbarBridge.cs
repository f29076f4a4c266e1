/*
 * Mirrors a Slider and a Scrollbar onto each other, writing each control's new value into the
 * other whenever either one changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderScrollbarBridge : MonoBehaviour
{
	public Scrollbar scrollbar;
	public Slider slider;

	public void Awake () 
	{
		slider.onValueChanged.AddListener(onSliderChange);
		scrollbar.onValueChanged.AddListener(onScrollbarChange);
	}

    public void onSliderChange(float val)
    {
    	scrollbar.value = val;
    }

    public void onScrollbarChange(float val)
    {
    	slider.value = val;
    }
}
