/*
 * Runs the death screen. When enabled, it picks which buttons and screenshot thumbnail to show,
 * then links navigation between the visible buttons. Continue is offered only when a screenshot
 * texture exists and the challenge has not already been continued. ContinueGame shares that
 * screenshot, marks the challenge as continued and goes straight into OnShareCompleted, which
 * resumes and respawns the player. GoPremium and RestartGame both clear the screenshot before
 * leaving, either to the premium screen or to a challenge restart.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class CanvasDeathScreen : MonoBehaviour {
	public CanvasControl canvasControl;

	public Button continueButton;
	public Button goPemiumButton;
	public Button restartButton;
	public Button homeButton;

	public RawImage thumbnail;

	protected static bool continueGameInProgress = false;

	protected DialogControl progressBar;

	/// <summary>
	/// Visibility is set before UpdateNavigation runs, which tests the same premium and screenshot
	/// conditions so that it links only the buttons that are shown.
	/// </summary>
	void OnEnable () {
		goPemiumButton.gameObject.SetActive(!SaveManager.isPremium());
		continueButton.gameObject.SetActive(Screenshot.texture != null && !Melderel.SceneManager.continuedChallengeMode);
		UpdateNavigation();

		if(Screenshot.texture != null) {
			thumbnail.gameObject.SetActive(true);
			thumbnail.texture = Screenshot.texture;

			// p is height over width. A 1920x1080 screenshot gives p = 0.5625, so the thumbnail
			// shows a full-height band 0.5625 of the texture wide, starting at u = 0.140625.
			float p = (1.0f / ((float)Screenshot.texture.width / (float)Screenshot.texture.height));
			thumbnail.uvRect = new Rect(p * 0.25f, 0.0f, p, 1.0f);
		} else {
			thumbnail.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds one of four chains from home down to restart. Continue and go-premium are inserted
	/// only when visible, so selection never moves onto a hidden button. Only the directions
	/// assigned here change; the others keep their existing values.
	/// </summary>
	void UpdateNavigation() {
		Navigation n;
		if(SaveManager.isPremium()) {
			if(Screenshot.texture != null && !Melderel.SceneManager.continuedChallengeMode) {
				n = homeButton.navigation;
				n.selectOnRight = continueButton;
				n.selectOnDown = continueButton;
				homeButton.navigation = n;

				n = continueButton.navigation;
				n.selectOnLeft = homeButton;
				n.selectOnUp = homeButton;
				n.selectOnDown = restartButton;
				continueButton.navigation = n;

				n = restartButton.navigation;
				n.selectOnUp = continueButton;
				n.selectOnLeft = homeButton;
				restartButton.navigation = n;
			} else {
				n = homeButton.navigation;
				n.selectOnRight = restartButton;
				n.selectOnDown = restartButton;
				homeButton.navigation = n;

				n = restartButton.navigation;
				n.selectOnUp = homeButton;
				n.selectOnLeft = homeButton;
				restartButton.navigation = n;
			}
		} else {
			if(Screenshot.texture != null && !Melderel.SceneManager.continuedChallengeMode) {
				n = homeButton.navigation;
				n.selectOnRight = continueButton;
				n.selectOnDown = continueButton;
				homeButton.navigation = n;

				n = continueButton.navigation;
				n.selectOnLeft = homeButton;
				n.selectOnUp = homeButton;
				n.selectOnDown = restartButton;
				continueButton.navigation = n;

				n = goPemiumButton.navigation;
				n.selectOnLeft = homeButton;
				n.selectOnUp = continueButton;
				n.selectOnDown = restartButton;
				goPemiumButton.navigation = n;

				n = restartButton.navigation;
				n.selectOnUp = goPemiumButton;
				n.selectOnLeft = homeButton;
				restartButton.navigation = n;
			} else {
				n = homeButton.navigation;
				n.selectOnRight = restartButton;
				n.selectOnDown = goPemiumButton;
				homeButton.navigation = n;

				n = goPemiumButton.navigation;
				n.selectOnLeft = homeButton;
				n.selectOnUp = homeButton;
				n.selectOnDown = restartButton;
				goPemiumButton.navigation = n;

				n = restartButton.navigation;
				n.selectOnUp = goPemiumButton;
				n.selectOnLeft = homeButton;
				restartButton.navigation = n;
			}
		}
	}

	/// <summary>
	/// Without a connection, only an OK dialog is shown, and the continued flag and screenshot stay
	/// untouched.
	/// </summary>
	public void ContinueGame() {
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			CanvasSwitcher.instance.showConfirmDialog(DIALOG_TYPE.OK, ScriptLocalization.POPUP.NO_INTERNET_CONNECTION, null, null);
			return;
		}

		// While this flag is set, OnEnable keeps the continue button hidden on later deaths.
		Melderel.SceneManager.continuedChallengeMode = true;

		Screenshot.ShareScreenshot("I was born to be cool! #selfie #mimpidreams Play Melderel Dreams! https://game.example/play");
		Screenshot.Clear();

		// The share result is not awaited; continuing always proceeds as a success.
		OnShareCompleted(true, string.Empty);

	}

	protected void OnShareCompleted(bool status, string message) {
		Debug.Log("OnShareCompleted: " + status + ", message: " + message);
		if(status) {
			canvasControl.ResumeGame();

			CALDAZACharacterController p = Melderel.SceneManager.GetPlayer();
			CALDAZAAnimationController anim = p.caldazaRenderer.animationController;

			// The order is resume, respawn, drop any cinematic, then force a camera update before
			// the half-second transition focused on the player's trigger.
			Melderel.SceneManager.RespawnImmediate(p);

			// kill any cinematic we're currently in
			anim.cinematic = false;
			CameraController.ForceUpdate();

			// Input control and time scale are restored from DeathBehaviour's values only when the
			// transition's callback runs.
			CameraController.ShowTransition(false, 0.5f, p.trigger.transform, () => {
				p.inputControled = DeathBehaviour.inputControlled;
				p.timeScale = DeathBehaviour.characterTimeScale;
			}, TransitionType.DEFAULT);
		}
	}

	public void GoPremium() {
		Screenshot.Clear();
		canvasControl.openScreen("GOPREMIUMSCREEN");
	}

	/// <summary>
	/// closeAll shuts the open canvases before the challenge restarts.
	/// </summary>
	public void RestartGame() {
		Screenshot.Clear();
		CanvasSwitcher.instance.closeAll();
		Melderel.SceneManager.RestartChallenge();
	}
}
