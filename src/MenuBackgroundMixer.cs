/*
 * Builds one background vector asset per level and crossfades two images between neighbouring
 * backgrounds as a drum scroller moves. When LevelMenu.showChallengeScreen is set, slot 0 holds
 * the challenge background and the levels are shifted up by one. setScroller attaches to the
 * scroller's value changes; each change maps its horizontal float index onto the array and splits
 * alpha between the two images.
 */
using UnityEngine;
using SVGImporter;
using UnityEngine.UI;

public class MenuBackgroundMixer : MonoBehaviour {

	private const string resPath = "Resources/";
	private const string assetExtension = ".asset";

	public Canvas canvas;
	public DrumScroller scroller;
	public VrSVGImage image1;
	public VrSVGImage image2;

	protected VrSVGAsset[] svgs; //0 -> challenges, 1 - levels

	void Awake() {
		InitBackgrounds();
	}

	void InitBackgrounds () {
		if (LevelMenu.showChallengeScreen) {
			var levels = GameAsset.Instance.levels;
			// First is a challenge
			svgs = new VrSVGAsset[levels.Length + 1];

			// Skip first one - challenge
			for (int i = 1; i < svgs.Length; ++i) { 

				int lvlId = i - 1;
				
				// A null level leaves a null slot, which later shows as an empty image.
				if (levels[lvlId] == null)
					continue;

				// "Assets/Resources/Bg/L1.asset" yields "Bg/L1": the text after "Resources/" minus
				// the ".asset" extension, the form Resources.Load expects.
				int indexOfPath = levels[lvlId].background.IndexOf(resPath) + resPath.Length;
				string path = levels[lvlId].background.Substring(indexOfPath, levels[lvlId].background.Length - indexOfPath - assetExtension.Length);
				
				svgs[i] = Resources.Load<VrSVGAsset>(path); 
			}

			svgs[0] = GameAsset.Instance.challengeBackground;
		} else {
			var levels = GameAsset.Instance.levels;
			svgs = new VrSVGAsset[levels.Length]; 
			
			for (int i = 0; i < levels.Length; ++i) { 
				if (levels[i] == null)
					continue;

				int indexOfPath = levels[i].background.IndexOf(resPath) + resPath.Length;
				string path = levels[i].background.Substring(indexOfPath, levels[i].background.Length - indexOfPath - assetExtension.Length);
				
				svgs[i] = Resources.Load<VrSVGAsset>(path); 
			}		
		}
	}

	/// <summary>
	/// The canvas is enabled only while a scroller is set; RemoveAllListeners clears every runtime
	/// listener on the old scroller, and the immediate call syncs the backgrounds with the new one.
	/// </summary>
	public void setScroller (DrumScroller newScroller) {

		if (newScroller == null) 
		{
			canvas.enabled = false;
		}
		else
		{
			canvas.enabled = true;
		}

		if (newScroller != scroller)
		{
			if (scroller != null)
			{
				scroller.onValueChanged.RemoveAllListeners ();
			}

			scroller = newScroller;

            if (newScroller != null)
            {
                scroller.onValueChanged.AddListener(onDrumScrollerChange);
                onDrumScrollerChange(Vector2.zero);
            }
		}
	}

	/// <summary>
	/// The event value is ignored; the position is read from scroller.getFloatIndexX.
	/// </summary>
	public virtual void onDrumScrollerChange (Vector2 value) {
		setBackgrounds(scroller.getFloatIndexX());
	}

	void setBackgrounds (float backgroundIndex) {
		// With 5 backgrounds and index 0.6, t is 2.4, i0 is 2, i1 is 3 and lerp is 0.4, so image1
		// gets alpha 0.6 and image2 gets 0.4; when t is whole, i0 equals i1 and InverseLerp
		// returns 0, so image1 is fully opaque.
		float t = backgroundIndex * (svgs.Length - 1);

		int i0 = Mathf.FloorToInt(t);
		int i1 = Mathf.CeilToInt(t);
		
		float lerp = Mathf.InverseLerp(i0, i1, t);

		VrSVGAsset svg0 = null;
		// The bounds are checked against scroller.children.Length, and out-of-range indices give a
		// null graphic.
		if (i0 >= 0 && i0 < scroller.children.Length) {
			svg0 = svgs[i0];
		}

		image1.vectorGraphics = svg0;

		VrSVGAsset svg1 = null;
		if (i1 >= 0 && i1 < scroller.children.Length) {
			svg1 = svgs[i1];
		}

		image2.vectorGraphics = svg1;

		Color c0 = image1.color;
		Color c1 = image2.color;

		c0.a = 1 - lerp;
		c1.a = lerp;

		image1.color = c0;
		image2.color = c1;
	}
}
