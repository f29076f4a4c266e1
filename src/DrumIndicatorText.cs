/*
 * Takes the first grandchild Text under each of this object's children, one per indicator child.
 * It sets that Text's alpha to 1 within 0.1 of the scroller position and to 0.5 otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class DrumIndicatorText : DrumIndicator {
	
	protected Text[] buttonTexts;
	
	protected override void OnEnable() {
		base.OnEnable();

		buttonTexts = new Text[componentCount];		
		for(int i = 0; i < componentCount; i++) {
			// Children are read from this component's own transform, while componentCount came
			// from the indicator's transform.
			buttonTexts[i] = transform.GetChild(i).transform.GetChild(0).GetComponent<Text>();
		}
	}	

	protected override void chageColors(float value) {
		if(buttonTexts != null) {
			float state;
			float lenght = buttonTexts.Length - 1;
			for(int i = 0; i < buttonTexts.Length; i++) {
				if (buttonTexts[i] == null)
					continue;

				state = ((float)(i) / lenght);
				Color c = buttonTexts[i].color;
				if(Mathf.Abs(state - value) <= 0.1f) {
					c.a = 1;
				} else {
					c.a = 0.5f;
				}
				buttonTexts[i].color = c;
			}
		}
	}
}
