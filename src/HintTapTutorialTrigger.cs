/*
 * Runs a tap tutorial: in START a cursor repeats a tap in place every 0.7 s, and FINISHED hides
 * the cursor, disables the component and raises onTutorialComplete. State changes only through the
 * public ChangeState methods and OnInputEnabled, which re-applies the current state with force. It
 * also carries helpers that spawn a hint prefab under targetParent and play animations on it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class HintTapTutorialTrigger : MonoBehaviour {
    public enum PuzzleState {
        NONE,
        START,
        FINISHED
    }

    public TutorialCursor cursor;

    private bool played;

    public HintRenderer hintRenderer;

    public Transform targetParent;

    public GameObject gamepadPrefab;

    public GameObject appleTVPrefab;

    public GameObject standalonePrefab;

    protected PuzzleState state;

    [FormerlySerializedAs("onTutorialComplete")]
    [SerializeField]
    protected UnityEvent m_onTutorialComplete = new UnityEvent();

    protected GameObject tutorialGO;

    public UnityEvent onTutorialComplete { get { return m_onTutorialComplete; } set { m_onTutorialComplete = value; } }

    void Awake() {
        this.cursor.Hide(0.1f);
    }

    /// <summary>
    /// Public here, so callers can pass a PuzzleState directly; same-state calls are ignored unless
    /// force is true.
    /// </summary>
    public void ChangeState(PuzzleState state, bool force = false) {
        if (!force && this.state == state)
            return;
        this.state = state;

        switch (state) {
            case PuzzleState.NONE:
                // none puzzle state, should hide and stop any additional info
                // just to clear possible active state handling
                this.cursor.Hide(0.1f);
                DestroyGO();
                break;

            case PuzzleState.START:
                // first puzzle state, tap gesture to collect the hint
                DestroyGO();
                // START restarts the tap loop from the cursor's current spot.
                this.TapGesture();
                break;

            case PuzzleState.FINISHED:
                // finished puzzle state, stop this tutorial
                this.cursor.Hide(0.1f);
                DestroyGO();
                // The component is disabled before the event is raised, so listeners see enabled
                // false and the tap loop stops at its next callback.
                this.enabled = false;
                this.onTutorialComplete.Invoke();
                break;
        }
    }

    void Update() {
        switch (this.state) {
            case PuzzleState.NONE:
                break;

            case PuzzleState.START:
                var played = true;
                if (this.hintRenderer.balloonAnimator != null && CALDAZAAppleTVInput.instance != null) {
                    played = this.hintRenderer.balloonAnimator.tapCollider != CALDAZAAppleTVInput.instance.selectedCollider;
                }
                break;

            case PuzzleState.FINISHED:
                break;
        }
    }

    public void ChangeStateNone() {
        this.ChangeState(PuzzleState.NONE);
    }

    public void ChangeStateStart() {
        this.ChangeState(PuzzleState.START);
    }

    public void ChangeStateFinished() {
        this.ChangeState(PuzzleState.FINISHED);
    }

    /// <summary>
    /// Taps, then uses a 0.7 s MoveTo to the cursor's own position as a wait before going idle and
    /// tapping again; the loop ends once the component is disabled.
    /// </summary>
    private void TapGesture() {
        if (!this.enabled)
            return;

        this.cursor.Tap(0.1f);

        this.cursor.MoveTo(this.cursor.transform.position, 0.7f, delegate(TinyTween tween1) {
            if (this.enabled) {
                this.cursor.Idle(0.1f);
                this.TapGesture();
            }
        });
    }

    /// <summary>
    /// Replaces any previous hint object under targetParent at local zero and returns its Animator,
    /// which may be null.
    /// </summary>
    protected Animator InstantiateGO(GameObject prefab) {
        this.DestroyGO();
        this.tutorialGO = GameObject.Instantiate(prefab) as GameObject;
        this.tutorialGO.transform.SetParent(this.targetParent);
        this.tutorialGO.transform.localPosition = Vector3.zero;

        return this.tutorialGO.GetComponent<Animator>();
    }

    /// <summary>
    /// Does nothing until a hint object exists and has an Animator.
    /// </summary>
    protected void PlayAnimation(string name) {
        if (this.tutorialGO == null)
            return;

        // should call InstantiateGO first

        var animator = this.tutorialGO.GetComponent<Animator>();
        if (animator == null)
            return;

        animator.Play(name);
    }

    /// <summary>
    /// Subscribed only while enabled, so FINISHED also drops the OnInputEnabled hook.
    /// </summary>
    void OnEnable() {
        Melderel.SceneManager.OnInputEnabled += OnInputEnabled;
    }

    void OnInputEnabled(CALDAZACharacterController character, CALDAZAInput input) {
        this.ChangeState(this.state, true);
    }

    void OnDisable() {
        Melderel.SceneManager.OnInputEnabled -= OnInputEnabled;
    }

    protected void DestroyGO() {
        if (this.tutorialGO != null) {
            Destroy(this.tutorialGO);
            this.tutorialGO = null;
        }
    }
}
