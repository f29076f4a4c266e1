/*
 * Activates only the scroller children visible around the current horizontal position, refreshing
 * on every value change and on re-enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrumScrollerHider : MonoBehaviour {

	public DrumScroller scroller;

	void Start() {
		scroller.onValueChanged.AddListener(onDrumScrollerChange);
	}

	void OnEnable() {
		onDrumScrollerChange(scroller.normalizedPosition);
	}

	protected void onDrumScrollerChange(Vector2 value) {
		int childCount = scroller.children.Length;
		// Maps the normalized position to a fractional child index; e.g. 0.6 with 6 children gives
		// 3.0.
		float position = scroller.horizontalNormalizedPosition * (childCount - 1);

		int nearest = Mathf.RoundToInt(position);
		int minimum = Mathf.FloorToInt(position);
		int maximium = Mathf.CeilToInt(position);

		float nearestDistance = Mathf.Abs(nearest - position);

		// Within 0.01 of a whole index only that child stays active; otherwise the two neighbours
		// are active, e.g. 2 and 3 for 2.4.
		if (nearestDistance < 0.01f) {
			for(int i = 0; i < childCount; i++) {
				scroller.children[i].gameObject.SetActive(i == nearest);
			}	
		} else {
			for(int i = 0; i < childCount; i++) {
				scroller.children[i].gameObject.SetActive(i >= minimum && i <= maximium);
			}	
		}
	}

}
