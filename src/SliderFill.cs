/*
 * Splits a slider's fill into two pieces, fill1 before the handle and fill2 after it, so that a
 * gap the size of the handle travels with it. Each value change recomputes the anchors from the
 * current rect sizes. Start repeats this once at the end of the first frame, after layout has
 * sized the rects. An optional CanvasGroup jumps to full opacity on each change and fades out
 * again over one second of unscaled time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SliderFill : MonoBehaviour
{
    public Slider slider;
    public RectTransform handleSlideArea;
    public RectTransform fillArea;
    public RectTransform fill1;
    public RectTransform fill2;
    public CanvasGroup canvasGroup;

    protected float handleSize;
    protected float railDiff;
    protected float min;
    protected float max;

    private void Awake()
    {
        slider.onValueChanged.AddListener(onSliderChange);
    }

    private void Start()
    {
        StartCoroutine(init());
    }

    protected IEnumerator init()
    {
        yield return new WaitForEndOfFrame();
        onSliderChange(slider.value);
    }

    void Update()
    {
        if (canvasGroup != null)
        {
            // The fade uses unscaled time, so it still runs while Time.timeScale is zero; the
            // alpha is clamped at 0.
            canvasGroup.alpha = Mathf.Clamp01(canvasGroup.alpha - Time.unscaledDeltaTime);
        }
    }

    public void onSliderChange(float val)
    {
        if (slider.direction == Slider.Direction.BottomToTop)
        {
            // Sizes are fractions of the fill area's length. For example, with a fill area of 200,
            // a slide area of 180 and a handle of 20: handleSize and railDiff are 0.1, min is 0
            // and max is 0.9. At 0.5, fill1 ends at 0.45 and fill2 starts at 0.55. Other slider
            // directions leave the fills untouched.
            handleSize = slider.handleRect.rect.width / fillArea.rect.height;
            railDiff = (fillArea.rect.height - handleSlideArea.rect.height) / fillArea.rect.height;
            min = (railDiff - handleSize) / 2;
            max = 1f - (handleSize / 2) - (railDiff / 2);
            fill1.anchorMax = new Vector2(1f, Mathf.Lerp(min, max, val));
            fill2.anchorMin = new Vector2(0f, Mathf.Lerp(min + handleSize, max + handleSize, val));
        }
        else if(slider.direction == Slider.Direction.LeftToRight)
        {
            handleSize = slider.handleRect.rect.height / fillArea.rect.width;
            railDiff = (fillArea.rect.width - handleSlideArea.rect.width) / fillArea.rect.width;
            min = (railDiff - handleSize) / 2;
            max = 1f - (handleSize / 2) - (railDiff / 2);
            fill1.anchorMax = new Vector2(Mathf.Lerp(min, max, val), 1f);
            fill2.anchorMin = new Vector2(Mathf.Lerp(min + handleSize, max + handleSize, val), 0f);
        }

        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1;
        }
    }
}
