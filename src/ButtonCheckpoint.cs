/*
 * Drives one checkpoint button that pops in with a half-second scale tween after an optional delay
 * and shows a locked or unlocked state. Init supplies the level and checkpoint data. setUnlocked
 * wires the click to loadLevel, which forwards both assets to checkpointScreen, so that field must
 * be assigned before a click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCheckpoint : MonoBehaviour {

	public Button button;
	public SVGImporter.VrSVGImage lockImage;
	public CircleImage image;
	public CircleImage circle;

	public CheckpointAsset checkpointAsset;
	public LevelAsset levelAsset;
	[NonSerialized]public LevelCheckpointsScreen checkpointScreen;

	protected CanvasControl canvasControl;
	protected GameObject thumbnailPrefab;
	protected GameObject circlePrefab;
	protected ResourceRequest thumbnailRequest;
	protected ResourceRequest circleRequest;

	/// <summary>
	/// Built by the first Awake and shared by every later instance.
	/// </summary>
	protected static Texture2D whiteTexture;
	protected static Sprite whiteSprite;

	private TinyTween tween;

	private void Awake() {
		this.tween = new TinyTween(0.5f, null, TinyTween.WrapMode.ONCE, null, delegate(TinyTween tween) {
			float progress = Mathf.Clamp01(this.tween.normalizedProgress);
			this.transform.localScale = Vector3.one * progress;
		}, null);
		this.tween.target = this;
		this.tween.unscaledTime = true;
		// Kept stopped so nothing animates until StartAnimation runs. Unscaled time keeps it
		// independent of the time scale.
		this.tween.Stop();

		if(whiteTexture == null) {
			whiteTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false, false);
			whiteTexture.wrapMode = TextureWrapMode.Repeat;
			whiteTexture.SetPixels32(new Color32[]{Color.white, Color.white, Color.white, Color.white});
			whiteTexture.Apply();
			// The sprite covers only one pixel of the 2×2 texture.
			whiteSprite = Sprite.Create(whiteTexture, new Rect(0, 0, 1, 1), new Vector2(0.5F, 0.5F));
		}
		circle.sprite = whiteSprite;
		image.sprite = whiteSprite;
	}

	public void Init(CanvasControl canvasControl, LevelAsset levelAsset, CheckpointAsset checkpointAsset){
		this.canvasControl = canvasControl;
		this.levelAsset = levelAsset;
		this.checkpointAsset = checkpointAsset;

		enabled = true;
	}
	public void StartAnimation(float delay = 0){
		// Cancels any pending delayed start so only the latest call restarts the tween.
		StopAllCoroutines();
		StartCoroutine(StartAnimationCoroutine(delay));
	}

	private IEnumerator StartAnimationCoroutine(float delay = 0) {
		yield return new WaitForSeconds(delay);
		tween.Restart();
		image.enabled = true;

	}

	public void setUnlocked(){
		button.onClick.AddListener(loadLevel);
		image.color = Color.white;
		lockImage.enabled = false;
	}
	public void setLocked(){
		button.onClick.RemoveAllListeners();
		image.color = new Color(1, 1, 1, 0.25F);
		lockImage.enabled = true;
	}

	public void loadLevel(){
		checkpointScreen.loadLevel(levelAsset, checkpointAsset);
	}

	private void OnEnable() {
		// Each enable hides the button at zero scale until the tween grows it back to 1.
		transform.localScale = Vector3.zero;
		tween.Stop();
	}

	private void OnDisable(){
		StopAllCoroutines();
	}
	private void OnDestroy() {
		tween.Destroy();
	}

}
