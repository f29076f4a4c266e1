/*
 * Runs a looping drag tutorial for a movable object. While the CollisionTrigger is occupied, a
 * cursor swipes from movingObject to finalPosition with an outline shown, and a gamepad hint
 * prefab plays "drag-box". Update finishes the tutorial once the object lies within minDistance of
 * finalPosition, or drops to NONE when the trigger empties. The swipe loop lives in SwipeGesture's
 * tween callbacks, and OnInputEnabled re-applies the current state with force to rebuild it.
 */
using UnityEngine;

public class MoveToTutorialTrigger : MonoBehaviour {
    protected enum PuzzleState {
        NONE,
        START,
        STANDING_ON_CLOUD,
        FINISHED
    }

    public CollisionTrigger trigger;

    public Transform movingObject;

    public Transform finalPosition;

    public float minDistance = 0.5f;

    public TutorialCursor cursor;

    public Transform cloudOutline;

    public Transform targetParent;

    public GameObject gamepadPrefab;

    public GameObject appleTVPrefab;

    public GameObject standalonePrefab;

    private bool played;

    /// <summary>
    /// Starts as NONE, the enum's zero value, so only the public ChangeState methods and
    /// OnInputEnabled can start the tutorial.
    /// </summary>
    protected PuzzleState state;

    protected GameObject tutorialGO;

    void Awake() {
        this.cursor.Hide(0.1f);
    }

    protected void ChangeState(PuzzleState state, bool force = false) {
        if (!force && this.state == state)
            return;
        this.state = state;

        switch (state) {
            case PuzzleState.NONE:
                // none puzzle state, should hide and stop any additional info
                // just to clear possible active state handling
                DestroyGO();
                this.cursor.Hide(0.1f);
                this.cloudOutline.gameObject.SetActive(false);
                break;

            case PuzzleState.START:
                // first puzzle state, swipe gesture to drag a box
                DestroyGO();
                // Hides the cursor before the new swipe loop starts moving it.
                this.cursor.Hide(0.1f);
                this.SwipeGesture(this.movingObject, this.finalPosition);
                this.cloudOutline.gameObject.SetActive(true);
                if (PlayerInput.hasGamePad && this.gamepadPrefab != null) {
                    InstantiateGO(this.gamepadPrefab);
                }
                break;

            case PuzzleState.FINISHED:
                // finished puzzle state, stop this tutorial
                DestroyGO();
                this.cursor.Hide(0.1f);
                this.cloudOutline.gameObject.SetActive(false);
                // Stops Update and, through OnDisable, the OnInputEnabled hook.
                this.enabled = false;
                break;
        }
    }

    public void ChangeStateNone() {
        this.ChangeState(PuzzleState.NONE);
    }

    public void ChangeStateStart() {
        this.ChangeState(PuzzleState.START);
    }

    public void ChangeStateStandingOnCloud() {
        this.ChangeState(PuzzleState.STANDING_ON_CLOUD);
    }

    public void ChangeStateFinished() {
        this.ChangeState(PuzzleState.FINISHED);
    }

    /// <summary>
    /// One swipe moves the cursor to `to` over 1.5 s, releases, returns to `from` over 0.5 s, then
    /// makes a recursive call. A failed enabled or occupancy check in either callback sets NONE and
    /// ends the loop.
    /// </summary>
    private void SwipeGesture(Transform from, Transform to) {
        if (!this.enabled || !this.trigger.occupied)
            return;

        // Comparing squared lengths avoids a square root: the 2D gap must exceed 0.5, so the
        // squared length must exceed 0.25; the Vector2 cast drops z.
        if (((Vector2)(from.position - to.position)).sqrMagnitude > 0.5f * 0.5f) {
            this.cloudOutline.gameObject.SetActive(true);
        }

        this.cursor.MoveTo(to, 1.5f, delegate (TinyTween tween1) {
            if (this.enabled && this.trigger.occupied) {
                this.cloudOutline.gameObject.SetActive(false);
                this.cursor.MouseUp(0.1f);
                this.cursor.MoveTo(from, 0.5f, delegate(TinyTween tween2) {
                    if (this.enabled && this.trigger.occupied) {
                        this.SwipeGesture(from, to);
                    }
                    else {
                        this.ChangeState(PuzzleState.NONE);
                    }
                });
            }
            else {
                this.ChangeState(PuzzleState.NONE);
            }
        });

        this.cursor.MouseDown(1.0f);
    }

    void Update() {
        if (this.movingObject == null)
            return;

        switch (this.state) {
            case PuzzleState.NONE:
                break;

            case PuzzleState.START:
                if (this.trigger.occupied) {
                    var position = (Vector2)this.movingObject.position;
                    // Example: minDistance 0.5 gives a limit of 0.25, and an offset of (0.3, 0.4)
                    // has squared length 0.25, so the tutorial finishes.
                    if ((position - (Vector2)this.finalPosition.position).sqrMagnitude <= this.minDistance * this.minDistance) {
                        this.ChangeState(PuzzleState.FINISHED);
                    }
                    else if (PlayerInput.hasGamePad) {
                        // Repeated each frame until the object arrives; it does nothing without a
                        // hint object.
                        PlayAnimation("drag-box");
                    }
                }
                else {
                    this.ChangeState(PuzzleState.NONE);
                }
                break;

            case PuzzleState.FINISHED:
                break;
        }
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

    protected void PlayAnimation(string name) {
        if (this.tutorialGO == null)
            return;

        // should call InstantiateGO first

        var animator = this.tutorialGO.GetComponent<Animator>();
        if (animator == null)
            return;

        animator.Play(name);
    }

    void OnEnable() {
        Melderel.SceneManager.OnInputEnabled += OnInputEnabled;
    }

    void OnInputEnabled(CALDAZACharacterController character, CALDAZAInput input) {
        this.ChangeState(this.state, true);
    }

    void OnDisable() {
        Melderel.SceneManager.OnInputEnabled -= OnInputEnabled;
    }

    /// <summary>
    /// Nulling the field keeps PlayAnimation from reaching an object already queued for
    /// destruction.
    /// </summary>
    protected void DestroyGO() {
        if (this.tutorialGO != null) {
            GameObject.Destroy(this.tutorialGO);
            this.tutorialGO = null;
        }
    }
}
