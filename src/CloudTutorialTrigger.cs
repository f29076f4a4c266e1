/*
 * Runs a looping on-screen tutorial that shows the player how to drag a cloud. A cursor swipes
 * from the cloud to a target while an outline is shown, and an optional gamepad hint prefab is
 * spawned under targetParent. ChangeState sets up the visuals for each PuzzleState. Update watches
 * the CollisionTrigger occupancy, the cloud's StandindOnPlatform flag and the cloud's distance to
 * finalCloudPosition to move between START, STANDING_ON_CLOUD, FINISHED and NONE. The cursor loop
 * lives in SwipeGesture's tween callbacks, and only the public ChangeState* methods and
 * OnInputEnabled can move the state out of NONE.
 */
using UnityEngine;

public class CloudTutorialTrigger : MonoBehaviour {
    protected enum PuzzleState {
        NONE,
        START,
        STANDING_ON_CLOUD,
        FINISHED
    }

    /// <summary>
    /// Its occupied flag gates both the swipe loop and Update's transitions, and its colliders[0]
    /// supplies the player position in START.
    /// </summary>
    public CollisionTrigger trigger;

    public CloudController cloud;

    public Transform cloudOutline;

    public Transform startCloudPosition;

    public Transform finalCloudPosition;

    public float targetCloudRadius = 0.5f;

    public TutorialCursor cursor;

    public Transform targetParent;

    public GameObject gamepadPrefab;

    public GameObject appleTVPrefab;

    public GameObject standalonePrefab;

    private bool played;

    /// <summary>
    /// Starts as NONE, the enum's zero value, so an initial ChangeStateNone call is skipped by the
    /// same-state check.
    /// </summary>
    protected PuzzleState state;

    protected GameObject tutorialGO;

    void Awake() {
        this.cursor.Hide(0.1f);
    }

    /// <summary>
    /// Re-entering the current state is ignored unless force is true; OnInputEnabled forces it to
    /// rebuild the cursor loop and hint prefab for the state already held.
    /// </summary>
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
                // first puzzle state, swipe gesture to drag a cloud
                DestroyGO();
                if (PlayerInput.hasGamePad && this.gamepadPrefab != null) {
                    InstantiateGO(this.gamepadPrefab);
                }
                // Passes the Transform rather than a position, so each new pass of the loop is
                // given startCloudPosition as Update has since moved it.
                this.SwipeGesture(this.cloud.transform, this.startCloudPosition);
                this.cloudOutline.gameObject.SetActive(true);
                break;

            case PuzzleState.STANDING_ON_CLOUD:
                // second puzzle state, swipe gesture to drag a player on the cloud
                DestroyGO();
                if (PlayerInput.hasGamePad && this.gamepadPrefab != null) {
                    InstantiateGO(this.gamepadPrefab);
                }
                this.SwipeGesture(this.cloud.transform, this.finalCloudPosition);
                this.cloudOutline.gameObject.SetActive(true);
                break;

            case PuzzleState.FINISHED:
                // finished puzzle state, stop this tutorial
                this.cursor.Hide(0.1f);
                DestroyGO();
                this.cloudOutline.gameObject.SetActive(false);
                // Disabling stops Update and, through OnDisable, unsubscribes from OnInputEnabled.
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
    /// One swipe: the cursor moves to `to` over 1.5 s, releases, returns to `from` over 0.5 s, then
    /// calls itself again. Each callback re-checks enabled and occupancy and sets NONE when either
    /// fails, which ends the loop.
    /// </summary>
    private void SwipeGesture(Transform from, Transform to) {
        if (!this.enabled || !this.trigger.occupied)
            return;
        
        // Vector2.Distance drops z, so only the 2D gap counts; the outline is shown when cloud and
        // target are more than 0.5 apart.
        if (Vector2.Distance(from.position, to.position) > 0.5f) {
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

        // The press is issued right after the move toward the target has been started.
        this.cursor.MouseDown(1.0f);
    }

    void Update() {
        if (this.cloud == null)
            return;

        // Runs every frame outside FINISHED; PlayAnimation does nothing until InstantiateGO has
        // created the gamepad prefab.
        if (state != PuzzleState.FINISHED && PlayerInput.hasGamePad) {
            PlayAnimation("drag-cloud");
        }
            
        switch (this.state) {
            case PuzzleState.NONE:
                break;

            case PuzzleState.START:
                // check that a player is standing on cloud
                if (this.trigger.occupied) {
                    // While the player is in the trigger, startCloudPosition follows the first
                    // occupant's rigidbody, passed through cloud.bounds.MovePoint together with
                    // the cloud's position when the cloud has bounds.
                    if (this.cloud.bounds != null) {
                        this.startCloudPosition.position = this.cloud.bounds.MovePoint(this.cloud.transform.position, this.trigger.colliders[0].attachedRigidbody.position);
                    }
                    else {
                        this.startCloudPosition.position = this.trigger.colliders[0].attachedRigidbody.position;
                    }
                    
                    // Once the player stands on the cloud, the swipe target switches to
                    // finalCloudPosition.
                    if (this.cloud.StandindOnPlatform) {
                        this.ChangeState(PuzzleState.STANDING_ON_CLOUD);
                    }
                }
                else {
                    this.ChangeState(PuzzleState.NONE);
                }
                break;

            case PuzzleState.STANDING_ON_CLOUD:
                // check that a cloud is moved to the destination position
                if (this.trigger.occupied) {
                    if (this.cloud.StandindOnPlatform) {
                        // check distance to the final cloud position
                        if (Vector2.Distance(this.cloud.transform.position, this.finalCloudPosition.position) <= this.targetCloudRadius) {
                            this.ChangeState(PuzzleState.FINISHED);
                        }
                    }
                    else {
                        // Stepping off the cloud while still inside the trigger returns to START
                        // and its swipe toward the player.
                        this.ChangeState(PuzzleState.START);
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
    /// Replaces any previous hint object, parents it under targetParent at local zero, and returns
    /// its Animator, which may be null.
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
        // Paired with the removal in OnDisable, so the static event never calls into a disabled
        // component.
        Melderel.SceneManager.OnInputEnabled += OnInputEnabled;
    }

    void OnInputEnabled(CALDAZACharacterController character, CALDAZAInput input) {
        this.ChangeState(this.state, true);
    }

    void OnDisable() {
        Melderel.SceneManager.OnInputEnabled -= OnInputEnabled;
    }

    /// <summary>
    /// Clearing the field makes PlayAnimation a no-op until InstantiateGO runs again.
    /// </summary>
    protected void DestroyGO() {
        if (this.tutorialGO != null) {
            Destroy(this.tutorialGO);
            this.tutorialGO = null;
        }
    }
}
