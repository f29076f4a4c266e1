/*
 * Binds the settings menu's sound and music sliders and its graphics-quality buttons to values
 * stored on SaveManager. Awake first loads the saved volumes and quality level into the controls
 * and only then attaches listeners, so those first assignments are not written back. A slider
 * change stores its value and asks CanvasSwitcher to refresh the audio mixer. A quality button
 * stores its level, reruns QualitySettingsManager.Init, moves the underline and adjusts the
 * in-game or pause background.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Rewired;

public class SettingsManager : MonoBehaviour 
{
	public Slider soundSlider;
	public Slider musicSlider;
	public QualityButton[] qualityButtons;

	private void Awake () 
	{
		soundSlider.normalizedValue = SaveManager.soundVolume;
		musicSlider.normalizedValue = SaveManager.musicVolume;
		setGraphicsButtonsSelection();

		soundSlider.onValueChanged.AddListener(onSoundSliderValueChange);
		musicSlider.onValueChanged.AddListener(onMusicSliderValueChange);

		for (int i = 0; i < qualityButtons.Length; i++)
		{
			// The copy gives each lambda its own index; capturing i directly would share one
			// variable that equals qualityButtons.Length after the loop.
			int j = i;
			qualityButtons[i].button.onClick.AddListener(() => { OnSelectGraphics((int) qualityButtons[j].quality); });
		}
	}
	
	protected void setGraphicsButtonsSelection () 
	{
		for (int i = 0; i < qualityButtons.Length; i++)
		{
			// Every button whose quality equals the saved level shows its underline, and all
			// others hide theirs.
			bool selected = SaveManager.GraphicsDetail == qualityButtons[i].quality;

			if (selected)
				qualityButtons[i].underline.gameObject.SetActive(true);
			else
				qualityButtons[i].underline.gameObject.SetActive(false);
		}
	}

	private void OnSelectGraphics (int detail) 
	{
		SaveManager.GraphicsDetail = (GraphicsSettings) detail;
		QualitySettingsManager.Init();
		setGraphicsButtonsSelection();
		UpdateMenu();
	}

	private void onSoundSliderValueChange(float value)
	{
		SaveManager.soundVolume = value;
		CanvasSwitcher.instance.UpdateAudioMixer();
	}

	private void onMusicSliderValueChange(float value)
	{
		SaveManager.musicVolume = value;
		CanvasSwitcher.instance.UpdateAudioMixer();
	}
	
	private void UpdateMenu()
	{
		// This applies only in a running game or on the pause screen. Without post-processing the
		// blur is turned off and the plain menu background is shown; with it, the blur replaces
		// the background.
		if (CanvasSwitcher.isGame || CanvasSwitcher.isScreenActive("PAUSE"))
		{
			if (!QualitySettingsManager.postprocess)
			{
				CanvasControl.ShowMenuBackground(true);
				CameraController.BlurEffect(false, 0, null);
			} 
			else
			{
				CanvasControl.ShowMenuBackground(false);
				CameraController.BlurEffect(true, 0, null);
			}
		}
	}
}
