/*
 * Screen that plays a transition animation. Closing destroys the whole object, the escape key is
 * ignored, and the half and full animation hooks only log.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

public class TransitionControl : ScreenControl {
	// Overrides
	// ---------

	public Image image;
	public Animator animation;

	public override void Awake() {
		Debug.Log("starting transition animation");
	}

	public override void close(bool writeHistory = false) {
		Destroy(gameObject);
	}

	public override void escapePressed()
	{
		
	}

	public void onHalfAnimation()
	{
		Debug.Log("[HALF ANIMATION]");

	}

	public void onFullAnimation()
	{
		
		Debug.Log("[FULL ANIMATION]");
	}
}
