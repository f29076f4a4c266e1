/*
 * Extends the drum indicator for children carrying a LevelButton. On enable it collects each
 * child's LevelButton and sets its crown from the saved completion of the matching level. On
 * scroll it gives full alpha to buttons whose slot lies within 0.1 of the scroller position and
 * half alpha to the rest.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class DrumIndicatorSVG : DrumIndicator {
	
	protected LevelButton[] buttonImages;
	
	protected override void OnEnable() {
		base.OnEnable();

		buttonImages = new LevelButton[componentCount];
		int levelIndex;
		for(int i = 0; i < componentCount; i++) {
			// With the challenge screen shown, child 0 maps to no level and child i to level i-1,
			// so child 0 gets no crown below.
			if (LevelMenu.showChallengeScreen)
				levelIndex = i - 1;
			else
				levelIndex = i;

			buttonImages[i] = indicator.transform.GetChild(i).GetComponent<LevelButton>();
			if (buttonImages[i] == null)
				continue;
			
			if (i > 0 || !LevelMenu.showChallengeScreen)
				buttonImages[i].setCrown(SaveManager.LevelCompleted(GameAsset.Instance.levels[levelIndex].guid));
		}
	}	

	protected override void chageColors(float value) {
		if(buttonImages != null) {
			float state;
			float lenght = buttonImages.Length - 1;
			for(int i = 0; i < buttonImages.Length; i++) {
				if (buttonImages[i] == null)
					continue;
					
				// Slot i sits at i/(n-1); e.g. 5 buttons put slot 2 at 0.5.
				state = ((float)(i) / lenght);
				if(Mathf.Abs(state - value) <= 0.1f) {
					buttonImages[i].setAlpha(1);
				} else {
					buttonImages[i].setAlpha(0.5f);
				}
			}
		}
	}
}
