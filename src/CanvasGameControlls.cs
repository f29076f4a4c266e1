/*
 * Creates the phone control layout under the container when the component wakes, and briefly shows
 * bone and bulb counters whenever a collectible is picked up. While the component is enabled it
 * listens to Collectible.OnCollect; each event rewrites the matching "collected/total" label and
 * plays that counter's tween forward. The tween's update callback copies its normalized progress
 * into the group's alpha, and its other callback flips the direction and plays again, so the
 * counter fades back out. Every frame the pause button's visibility is driven by
 * PlayerInput.focusable.
 */
using UnityEngine;
using SVGImporter;
using UnityEngine.UI;

public class CanvasGameControlls : UnityEngine.EventSystems.UIBehaviour {

	public RectTransform container;
	public GameObject phonePrefab;
	public GameObject tabletPrefab;
	public VrSVGImage buttonBackground;
	public GameObject vignette;
	public Button pauseButton;

	public CanvasGroup boneGroup;
	public Text boneCountLabel;

	public CanvasGroup bulbGroup;
	public Text bulbCountLabel;

	protected CALDAZACharacterController characterController;
	protected Checkpoint firstCheckpoint;

	protected TinyTween boneTween;
	protected TinyTween bulbTween;

	protected float hilightAlpha;

	/// <summary>
	/// Init runs first, so the layout exists before the tweens are built; each tween is stopped and
	/// its group alpha set to 0 so both counters start hidden.
	/// </summary>
	protected override void Awake () {
		base.Awake ();
		Init ();

		boneTween = new TinyTween(1f, null, TinyTween.WrapMode.ONCE, null, (TinyTween t) => {
			boneGroup.alpha = boneTween.normalizedProgress; 
		}, (TinyTween t) => { boneTween.direction = false; boneTween.Play(); });
        boneTween.target = this;
		boneTween.Stop ();
		boneGroup.alpha = 0f;

		bulbTween = new TinyTween(1f, null, TinyTween.WrapMode.ONCE, null, (TinyTween t) => {
			bulbGroup.alpha = bulbTween.normalizedProgress; 
		}, (TinyTween t) => { bulbTween.direction = false; bulbTween.Play(); });
        bulbTween.target = this;
		bulbTween.Stop ();
		bulbGroup.alpha = 0f;
	}

	protected override void OnEnable () {
		base.OnEnable();

		Collectible.OnCollect+=onCollect;
	}

	protected override void OnDisable() {
		base.OnDisable ();
		Collectible.OnCollect-=onCollect;
	}

	/// <summary>
	/// The pause button is shown only while PlayerInput.focusable is false.
	/// </summary>
	void LateUpdate () {
		if (PlayerInput.focusable) {
			pauseButton.gameObject.SetActive(false);
		} else {
			pauseButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Both tweens are destroyed and cleared here, so onCollect must not run after this point.
	/// </summary>
	protected override void OnDestroy () {
		base.OnDestroy ();
		bulbTween.Destroy ();
		bulbTween = null;
		boneTween.Destroy ();
		boneTween = null;
	}

	public void Init () {
		CreatePhoneUI();
	}

	/// <summary>
	/// Zeroing offsetMin and offsetMax puts the instance's edges exactly on its anchors inside the
	/// container.
	/// </summary>
	private void CreatePhoneUI() {

		GameObject go = (GameObject)Instantiate (phonePrefab, container.position, container.rotation);
		go.transform.SetParent(container);
		go.transform.localScale = Vector3.one;

		RectTransform rt = (RectTransform)go.transform;
		rt.offsetMin = Vector3.zero;
		rt.offsetMax = Vector3.zero;
	}

	private void CreateTabletUI() {
		
		GameObject go = (GameObject)Instantiate (tabletPrefab, container.position, container.rotation);
		go.transform.SetParent(container);
		go.transform.localScale = Vector3.one;
		
		RectTransform rt = (RectTransform)go.transform;
		rt.offsetMin = Vector3.zero;
		rt.offsetMax = Vector3.zero;
	}

	/// <summary>
	/// For a bulb level with 10 bulbs and 3 saved, the label reads "3/10"; the total is the length
	/// of the level's bulbs array, and the same pattern applies to bones.
	/// </summary>
	private void onCollect(Collectible collectible)
	{
		if(collectible == null)
		{
			return;
		}

		
		
		if (collectible.collectibleAsset is BulbAsset) {
			int bulbCountInLevel = Melderel.SceneManager.loadedScene.level.bulbs.Length;

			bulbCountLabel.text = SaveManager.GetBulbsInLevel (Melderel.SceneManager.loadedScene.level).ToString () + "/" + bulbCountInLevel.ToString ();

			// Direction true plays the fade-in, even if a fade-out is already running.
			bulbTween.direction = true;
			bulbTween.Play ();
		}

		if (collectible.collectibleAsset is BoneAsset) {
			int boneCountInLevel = Melderel.SceneManager.loadedScene.level.bones.Length;

			boneCountLabel.text = SaveManager.GetBonesInLevel (Melderel.SceneManager.loadedScene.level).ToString () + "/" + boneCountInLevel.ToString ();

			boneTween.direction = true;
			boneTween.Play ();
		}
	}
}
