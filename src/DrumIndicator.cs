/*
 * Keeps a horizontal row of icons aligned with a DrumScroller. On enable it sizes the row to fit
 * its children, subscribes to the scroller and applies the current position. Each scroll change
 * calls chageColors, which is empty here and overridden by subclasses, then chagePosition, which
 * slides the row so the icon at the normalized position sits at the anchor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class DrumIndicator : MonoBehaviour {

	public HorizontalLayoutGroup indicator;
	public DrumScroller scroller;

	public float iconSize = 60f;
	protected int componentCount = 0;

	protected RectTransform indicatorTransform;

	protected float segment;
	protected float slideOffset;
	protected float slideFirstToLastLength;

	private float rectWidth;
		
	protected virtual void OnEnable() {

		indicatorTransform = (RectTransform)indicator.transform;
		componentCount = indicatorTransform.childCount;

		// Width is n icons plus n-1 gaps plus padding; e.g. 3 icons of 60, spacing 10 and padding
		// 5+5 gives 3*70-10+10 = 210.
		rectWidth = ((iconSize + indicator.spacing) * componentCount) - indicator.spacing + indicator.padding.left + indicator.padding.right;
		indicatorTransform.sizeDelta = new Vector2(rectWidth * 1f, indicatorTransform.sizeDelta.y);

		scroller.onValueChanged.AddListener(onDrumScrollerChange);

		onDrumScrollerChange(scroller.normalizedPosition);
	}

	protected virtual void OnDisable() {
		scroller.onValueChanged.RemoveListener(onDrumScrollerChange);
	}

	protected virtual void chageColors(float value) {}

	protected void chagePosition(float value) {
		if(componentCount > 0) {
			// Value 0 centres the first icon; each unit of value shifts by the inner width minus
			// one icon, which is (n-1) icon-plus-spacing steps, so value 1 centres the last. With
			// the numbers above, 0 gives 105-30-5 = 70 and 1 gives 70-140 = -70.
			indicatorTransform.anchoredPosition = new Vector2(
				(rectWidth * 0.5f) - (iconSize * 0.5f) - indicator.padding.left // move startpoint to 0
				- (rectWidth - iconSize - indicator.padding.left - indicator.padding.right) * (value), // scroll thru the width
				0.5f);
		}
	}

	protected void onDrumScrollerChange(Vector2 value) {
		chageColors(value.x);
		chagePosition(value.x);
	}
}
