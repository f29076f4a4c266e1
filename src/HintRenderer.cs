/*
 * Spawns a balloon from a prefab beside this object and ties its rope's ground end to this
 * transform, so the balloon hangs from the hint. A tween drives the balloon's inflation between
 * the deflated and inflated values and allows interaction only near full inflation. Popping the
 * balloon inflates it again and, after a quarter second, asks the current screen to show its hint
 * and fires onHintTap.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System.Collections;

public class HintRenderer: MonoBehaviour {
  public float ropeLength = 2f;
  public Transform overrideParentTransform;


  public GameObject BalloonHintPrefab;

  public BalloonAnimator balloonAnimator {
    get {
      return _balloonAnimator;
    }
  }

  private BalloonAnimator _balloonAnimator;


  [Range(0f, 1f)]
  public float inflated = 1f;
  [Range(0f, 1f)]
  public float deflated = 0.2f;
  public float duration = 1f;

  private TinyTween inflationTween;

  void Awake() {

    // Instantiate the balloon prefab
    GameObject balloonGO = GameObject.Instantiate(BalloonHintPrefab) as GameObject;
    // Without a parent, the balloon stays at the scene root at the prefab's position.
    if (transform.parent != null) {
      if (overrideParentTransform == null) {
        balloonGO.transform.SetParent(transform.parent);
      } else {
        balloonGO.transform.SetParent(overrideParentTransform);
      }
      balloonGO.transform.position = transform.position;
    }

    _balloonAnimator = balloonGO.GetComponent<BalloonAnimator>();
    // Moving the ground under this transform at local zero anchors the rope here, while the
    // balloon itself lives elsewhere in the hierarchy.
    _balloonAnimator.ground.transform.SetParent(this.transform);
    _balloonAnimator.ground.transform.localPosition = Vector3.zero;
    _balloonAnimator.inflation = deflated;
    _balloonAnimator.ropeLength = this.ropeLength;
    _balloonAnimator.collide = false;
    _balloonAnimator.interactable = false;
    _balloonAnimator.onPop.AddListener((x) => OnPop());

    // Tween ropeInflation when appeared or disappearing
    inflationTween = new TinyTween(duration, null, TinyTween.WrapMode.ONCE, null, 
      (z) => {
        // With the defaults, progress 0.5 gives 0.2 + 0.5 × 0.8 = 0.6.
        _balloonAnimator.inflation = Mathf.Lerp(deflated, inflated, inflationTween.normalizedProgress);

        // Taps are accepted only once progress reaches 0.9.
        if (inflationTween.normalizedProgress < 0.9f) {
          _balloonAnimator.interactable = false;
        } else {
          _balloonAnimator.interactable = true;
        }
      }, null);
    inflationTween.target = this;
    // The tween is stopped right away, so nothing animates until Inflate or Deflate calls Play.
    inflationTween.Stop();
  }

  void OnDrawGizmos() {
    // The gizmo points against gravity: with gravity straight down, ropeLength 2 and radius 0.25,
    // the sphere's centre sits 2.25 above, so its bottom is at the rope's end.
    Vector3 position = transform.position - Physics.gravity.normalized * (ropeLength + gizmoRadius);

    Gizmos.DrawLine(transform.position, position);
    Gizmos.DrawWireSphere(position, gizmoRadius);
  }

  public void OnPop() {
    StartCoroutine(ShowHintDelayed());
    Inflate();
  }

  IEnumerator ShowHintDelayed() {

    yield return new WaitForSeconds(0.25f);

    CanvasControl currentScreen = CanvasSwitcher.getCurrentScreen() as CanvasControl;
    if (currentScreen != null) {
      currentScreen.ShowHint();
    }

    onHintTap.Invoke();
  }

  [FormerlySerializedAs("onHintTap")]
  [SerializeField]
  protected UnityEvent m_onHintTap = new UnityEvent();

  public UnityEvent onHintTap { get { return m_onHintTap; } set { m_onHintTap = value; } }

  public void Inflate() {
    inflationTween.direction = true;
    inflationTween.Play();
    _balloonAnimator.OnStateEnterInflate();
  }

  public void Deflate() {
    inflationTween.direction = false;
    inflationTween.Play();
    _balloonAnimator.OnStateEnterDeflate();

  }

  void OnDestroy() {
    if (inflationTween != null) {
      inflationTween.Destroy();
      inflationTween = null;
    }
  }

  private EventSystem cachedSystem;

  private float gizmoRadius = 0.25f;
}
