/*
 * Turns a checkpoint graphic from startRotation to endRotation while fading its SVG in, and picks
 * the locked or unlocked graphic when triggered. For unvisited checkpoints, Awake hides both
 * graphics and builds a stopped tween at its start pose with the SVG transparent. Trigger rebuilds
 * that state and plays it, then chooses graphics by premium status and game type.
 */
using UnityEngine;
using Melderel;

public class CheckpointRenderer : MonoBehaviour 
{
	public Checkpoint checkpoint;

    public Transform graphicsTrasform;
    public GameObject graphicsUnlocked;
    public GameObject graphicsLocked;
    public float startRotation = -180;
    public float endRotation = 0;
    public SVGImporter.VrSVGRenderer svg;
    
    public AnimationCurve easing;
    private TinyTween tween;
	
    void Awake()
    {
        //fixing bug whe it dies and the checkpoints are not unlocked
        if (tween == null)
        {
            this.graphicsLocked.gameObject.SetActive(false);
            this.graphicsUnlocked.gameObject.SetActive(false);
            if (checkpoint.visited == false) {
                InitTween();
            }
        }
    }

    void InitTween()
    {
        if (tween == null)
        {
            // A half-second tween played once; only the update callback is supplied, and it drives
            // both rotation and alpha.
            tween = new TinyTween(0.5f, easing, TinyTween.WrapMode.ONCE, null, OnTweenUpdate, null);
        }
        tween.target = this;
        // Restart plus a manual update snaps the graphic to its start pose before Stop, so it
        // waits there until played.
        Reset();
        tween.Stop();

        // Alpha is forced to 0 after Reset, keeping the SVG invisible until the tween runs.
        Color color = svg.color;
        color.a = 0;
        svg.color = color;
    }
      
    void Reset()
    {
        if (tween != null)
        {
            tween.Restart();
            OnTweenUpdate(tween);
        }
    }

    void OnTweenUpdate(TinyTween tween)
    {
        // Example: start -180, end 0 gives -180 + 180 * progress, reaching 0.
        graphicsTrasform.localRotation = Quaternion.Euler(0, 0, startRotation + (endRotation-startRotation) * tween.easingProgress);

        Color color = svg.color;
        color.a = tween.easingProgress;
        svg.color = color;
    }

    void OnDestroy()
    {
        if (tween != null)
        {
            // Releases the tween together with this component.
            tween.Destroy();
            tween = null;
        }
    }

    public void Trigger()
    {
        InitTween();
        tween.Play();

        // Non-premium saves show the locked graphic. Premium saves show the unlocked one outside
        // challenge mode and neither graphic in challenge mode.
        if (SaveManager.isPremium())
        {
			if(Melderel.SceneManager.gameType == Melderel.SceneManager.GameType.CHALLENGE)
			{
				graphicsLocked.gameObject.SetActive(false);
				graphicsUnlocked.gameObject.SetActive(false);
			}
			else
			{
				graphicsLocked.gameObject.SetActive(false);
				graphicsUnlocked.gameObject.SetActive(true);
			}
        }
        else
        {
            graphicsLocked.gameObject.SetActive(true);
            graphicsUnlocked.gameObject.SetActive(false);
        }
	}
}
