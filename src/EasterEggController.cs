/*
 * Runs a hidden easter egg in a level. On enable, its collider is switched on only when
 * SaveManager reports both the easter flag and premium, and Update rates how close the player is
 * on a clamped 1..6 scale. ShowEggButton starts a cutscene and shows the egg button. Submit then
 * leads to ShowEasterEgg, which reveals the target, shows the next and share buttons and reports
 * level achievements, and CloseEasterEgg resumes the cutscene. The share path captures a square
 * screenshot with the buttons hidden.
 */
using UnityEngine;
using System.Collections;

public class EasterEggController : MonoBehaviour {

	/// <summary>
	/// NONE ignores input, SHOW_EGG waits for Submit to reveal the egg, and PLAY_ANIMATION handles
	/// the next/share selection; selectedButton 0 means next and 1 means share.
	/// </summary>
	public enum EasterEggState {
		NONE,
		SHOW_EGG,
		PLAY_ANIMATION
	}

	public NWatchSync nwatchSync;
	public GameObject target;
	public MovingObject eggButton;
	public GameObject nextButton;
	public GameObject shareButton;
	public Cutscene cutscene;
	public Collider2D collider;
	public Animator nextButtonAnimator;
	public Animator shareButtonAnimator;
	public EasterEggState state;

	public float updateInterval = 1f;

	protected CALDAZACharacterController characterController;
	protected float lastTimeUpdated;

	private bool connected;
	private string message = "Waiting for Animation";

	protected int _displayValue;
	protected int _minimumDisplayValue = 1;
	protected int _maximumDisplayValue = 6;
	protected float maxDistance = 50f;

	protected bool discovered;
	protected int selectedButton;

	public int displayValue {
		get {
			return _displayValue;
		}
		set {
			// Clamped to 1..6, so even a distant player shows at least 1.
			_displayValue = Mathf.Clamp (value, _minimumDisplayValue, _maximumDisplayValue);
		}
	}

	void Awake () {
		state = EasterEggState.NONE;
		selectedButton = 0;
		target.SetActive (false);
		eggButton.gameObject.SetActive (false);
		ShowButtons (false);
	}

	void OnEnable () {
		state = EasterEggState.NONE;
		discovered = false;
		collider.enabled = SaveManager.isEaster () && SaveManager.isPremium ();
	}

	void Update () {
		if (state == EasterEggState.SHOW_EGG) {
			if (PlayerInput.Get.GetButtonDown (PlayerInput.Submit)) {
				ShowEasterEgg ();
			}
		} else if (state == EasterEggState.PLAY_ANIMATION) {
			// While the share button is visible, the negative direction of the selection axis
			// moves to share and the positive direction moves back to next; Submit acts on
			// whichever button is selected.
			if (shareButton.activeInHierarchy) {
				if (selectedButton == 0) {
					if (PlayerInput.Get.GetNegativeButtonDown (PlayerInput.SelectHorizontal)) {
						selectedButton = 1;
					} else if (PlayerInput.Get.GetButtonDown (PlayerInput.Submit)) {
						CloseEasterEgg ();
					}
				} else if (PlayerInput.Get.GetButtonDown (PlayerInput.SelectHorizontal)) {
					selectedButton = 0;
				} else if (PlayerInput.Get.GetButtonDown (PlayerInput.Submit)) {
					ClickShare ();
				}
				nextButtonAnimator.SetBool ("Selected", selectedButton == 0);
				shareButtonAnimator.SetBool ("Selected", selectedButton == 1);
			} else {
				selectedButton = 0;
				if (PlayerInput.Get.GetButtonDown (PlayerInput.Submit)) {
					CloseEasterEgg ();
				}
			}
		}

		// The proximity check below runs at most once per updateInterval of unscaled real time,
		// while the input above is read every frame.
		if (Time.realtimeSinceStartup - lastTimeUpdated < updateInterval) {
			return;
		}
		lastTimeUpdated = Time.realtimeSinceStartup;

		if (characterController == null) {
			characterController = Melderel.SceneManager.GetPlayer ();
		}
		if (characterController == null) {
			return;
		}

		Vector2 position = transform.position;
		Vector2 playerPosition = characterController.transform.position;
		float distance = Vector2.Distance (position, playerPosition);
		// Distance maps linearly onto 0..6: 25 units with maxDistance 50 gives 3 and 0 units gives
		// 6; beyond 50, Lerp clamps to 0 and displayValue raises that to 1.
		int value = Mathf.RoundToInt (Mathf.Lerp (0f, _maximumDisplayValue, 1f - distance / maxDistance));

		// Reaching 6 sets discovered, and displayValue then stays at 6; a later value below 6 only
		// clears the flag, and the lower value is shown from the next check.
		if (!discovered) {
			if (value < _maximumDisplayValue) {
				displayValue = value;
			} else if (value == _maximumDisplayValue) {
				displayValue = _maximumDisplayValue;
				discovered = true;
			}
		} else if (value < _maximumDisplayValue) {
			discovered = false;
		}
	}

	void OnDisable () {
	}

	void HandleChangedConnectivityStatus (bool isConnected) {
		Debug.Log ("WatchOS, isConnected: " + isConnected);
		connected = isConnected;
	}

	void HandleReceivedMessage (string message) {
		this.message = message;
		Debug.Log ("WatchOS, message: " + message);
		ShowEggButton ();
	}

	public void ShowEggButton () {
		state = EasterEggState.SHOW_EGG;
		cutscene.CutsceneStart ();
		target.gameObject.SetActive (false);
		eggButton.DeactivateMovement ();
		eggButton.SetProgress (0f);
		eggButton.gameObject.SetActive (true);
	}

	public void ShowEasterEgg () {
		state = EasterEggState.PLAY_ANIMATION;
		eggButton.ActivateMovement ();
		target.SetActive (true);
		ShowButtons (true);

		// Each listed level scene reports its own easter egg achievement; any other scene reports
		// none.
		switch (Melderel.SceneManager.loadedScene.level.levelSceneName) {
		case "001_tutorial":
			AchievementManager.ReportAchievement ("com.brarelia.melderel2.eastereggforest");
			break;
		case "002_ocean":
			AchievementManager.ReportAchievement ("com.brarelia.melderel2.eastereggocean");
			break;
		case "003_fairytale":
			AchievementManager.ReportAchievement ("com.brarelia.melderel2.eastereggfairytale");
			break;
		case "004_electricity":
			AchievementManager.ReportAchievement ("com.brarelia.melderel2.eastereggelectricity");
			break;
		case "005_castle":
			AchievementManager.ReportAchievement ("com.brarelia.melderel2.eastereggcastle");
			break;
		}

		// This is checked after every reveal, so once all five level achievements are unlocked the
		// combined one is reported again on each reveal.
		if (AchievementManager.GetUnlockedAchievement ("com.brarelia.melderel2.eastereggforest")
			&& AchievementManager.GetUnlockedAchievement ("com.brarelia.melderel2.eastereggocean")
			&& AchievementManager.GetUnlockedAchievement ("com.brarelia.melderel2.eastereggfairytale")
			&& AchievementManager.GetUnlockedAchievement ("com.brarelia.melderel2.eastereggelectricity")
			&& AchievementManager.GetUnlockedAchievement ("com.brarelia.melderel2.eastereggcastle")) {
			AchievementManager.ReportAchievement ("com.brarelia.melderel2.alleastereggs");
		}
	}

	public void CloseEasterEgg () {
		state = EasterEggState.NONE;
		cutscene.Continue ();
		// Hiding the target is delayed by a second so the DownTrigger animation set below has time
		// to play.
		Invoke ("DeactivateAnimation", 1f);
		ShowButtons (false);
		eggButton.gameObject.SetActive (false);
		target.GetComponent<Animator> ().SetTrigger ("DownTrigger");
	}

	void DeactivateAnimation () {
		target.gameObject.SetActive (false);
	}

	public void ClickShare () {
		// The button colliders stay off until the capture finishes, so a second press cannot start
		// another one.
		EnableButtons (false);
		StartCoroutine (ClickShareCoroutine ());
	}

	IEnumerator ClickShareCoroutine () {
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		StartCoroutine (ShareScreenShot ("I was born to be cool! #selfie #mimpidreams"));
	}

	void EnableButtons (bool value) {
		shareButton.GetComponent<Collider2D> ().enabled = value;
		nextButton.GetComponent<Collider2D> ().enabled = value;
	}

	void ShowButtons (bool value) {
		shareButton.gameObject.SetActive (value);
		nextButton.gameObject.SetActive (value);
	}

	IEnumerator ShareScreenShot (string text) {
		ShowButtons (false);
		// The two end-of-frame waits let a frame render without the buttons before ReadPixels
		// reads the screen.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		// A screen-height square is taken from the centre: on 1920x1080 the offset is 420, so the
		// capture covers x 420..1500.
		float offsetX = (Screen.width - Screen.height) * 0.5f;
		Texture2D texture = new Texture2D (Screen.height, Screen.height);
		texture.ReadPixels (new Rect (offsetX, 0f, Screen.height, Screen.height), 0, 0, false);
		texture.Apply ();

		ShowButtons (true);

		if (texture != null) {
			Destroy (texture);
		}

		EnableButtons (true);
	}
}
