/*
 * Turns touches on the remote's touch surface and a click button into a snapping on-screen cursor,
 * and otherwise into horizontal movement and jumps. Each in-game frame, Update either drives the
 * character or, while the cursor is active or the character can't move, computes a screen-space
 * goal (finPosition) around the selected collider, which the shared PlayerCursor eases toward. The
 * selection changes in three ways: pushing the finger far enough in one direction, a quick swipe
 * measured through a small velocity buffer, and a throttled re-pick when the selection leaves the
 * camera frustum. Every search scans colliders on the TouchColliders layer that overlap the
 * camera's frustum bounds. The static instance is set only by Activate and cleared by Deactivate.
 */
using UnityEngine;

public class CALDAZAAppleTVInput : CALDAZAInput
{
    /// <summary>
    /// Set in Activate and reset to null in Deactivate, so instance is null while this input is
    /// inactive.
    /// </summary>
    protected static CALDAZAAppleTVInput _instance;
    public static CALDAZAAppleTVInput instance
    {
        get { return CALDAZAAppleTVInput._instance; }
    }

    Vector2 lastMousePoisiton;

    /// <summary>
    /// Screen-space point in pixels, with y measured upward, that the cursor eases toward each
    /// frame; it starts at the screen centre measured when the component is created.
    /// </summary>
    protected Vector2 finPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    /// <summary>
    /// Base cursor size as a fraction of screen height; Update scales it by 2 while dragging, by up
    /// to 3 while nudging and by 10 when the cursor is switched on.
    /// </summary>
    protected float cursorSize = 0.05f;
    /// <summary>
    /// Collider the cursor is snapped to; the nearest-item searches skip it, so a search result is
    /// always a different collider.
    /// </summary>
    protected Collider2D _selectedCollider;
    public Collider2D selectedCollider
    {
        get { return _selectedCollider; }
    }

    #region SnapSwipe

    /// <summary>
    /// Next slot of swipeBuffer to overwrite; it wraps around, so the buffer keeps the latest five
    /// samples.
    /// </summary>
    private int lastSwipeIndex = 0;

    // mouse 
    private float mouseDownTime = 0f;
    /// <summary>
    /// True while a touch is in progress, as tracked by DetectSwipe; mouseDownTime above holds the
    /// moment that touch began.
    /// </summary>
    private bool mouseDown = false;

    // user input
    private bool touchDown = false;
    /// <summary>
    /// This and touchDown above hold the previous frame's state, so Update can act on the frame
    /// where each one changes.
    /// </summary>
    private bool cursorDown = false;
    float cursorDownTime = 0f;
    /// <summary>
    /// Finger positions captured when the touch and the click began; Update measures nudge and drag
    /// distances from them.
    /// </summary>
    private Vector2 localTouchStartPosition;
    private Vector2 localCursorStartPosition;

    //swipe detection
    // Looked up in Start: the engine rejects NameToLayer while the component is constructed.
    private int touchCollidersLayer;
    /// <summary>
    /// Recent per-frame finger velocities in pixels per second; SampleSwipeBuffer averages all five
    /// slots.
    /// </summary>
    private Vector2[] swipeBuffer = new Vector2[5];

    // controls how quickly you have to swipe in order for it to be detected (in pixels per second)
    private float minSwipeMagnitude = 10f;
    // how long the swipe has to take
    private float minSwipeDuration = 0.01f;
    /// <summary>
    /// A swipe counts only if the touch lasts between minSwipeDuration and this many seconds.
    /// </summary>
    private float maxSwipeDuration = 0.3f;

    // controls how quickly the player cursor jumps between colliders
    private float cursorDownDelay = 0.25f;
    /// <summary>
    /// Upper limit, in pixels, on how far a nudge moves the cursor from the selected target: a
    /// fifth of the screen height when the component is created, e.g. 216 on a 1080-pixel-high
    /// screen.
    /// </summary>
    private float maxCursorDistance = Screen.height * 0.2f;

    /// <summary>
    /// Finger positions of this frame and the previous one, refreshed by UpdateFingerDelta and
    /// reset by the swipe and snap code.
    /// </summary>
    private Vector2 currentFingerPosition;
    private Vector2 lastFingerPosition;
    private Vector2 fingerDelta;

    private float lastColliderRefreshTime;
    /// <summary>
    /// Minimum number of seconds between re-picks in RefreshSelectedCollider, timed against
    /// lastColliderRefreshTime.
    /// </summary>
    private float refreshColliderInterval = 0.5f;
    /// <summary>
    /// Reports whether the collider's aim point lies inside the camera frustum bounds; a null or
    /// inactive collider counts as hidden. The z of the point is copied from the bounds centre, so
    /// only x and y decide the result.
    /// </summary>
    protected bool TestColliderVisibility(Collider2D collider)
    {
        if (collider == null || !collider.isActiveAndEnabled) return false;

        Bounds bounds = CameraController.instance.frustumBounds;

        PlayerCursorTarget cursorTarget = collider.GetComponent<PlayerCursorTarget>();

        Vector3 center;

        if (cursorTarget == null)
        {
            center = collider.bounds.center;
            center.z = bounds.center.z;
        }
        else
        {
            center = cursorTarget.position;
            center.z = bounds.center.z;
        }

        return bounds.Contains(center);
    }

    /// <summary>
    /// Makes this the static instance and loads the pointer textures with the cursor hidden. Only
    /// then does it raise the base enable callback, so listeners see the configured state.
    /// </summary>
    public override void Activate()
    {

        _instance = this;
        Debug.Log("Activate AppleTV Controll");

        type = CALDAZAInputType.APPLE_TV;

        // tv peripheral features
        PlayerCursor.LoadPointer();
        PlayerCursor.active = false;
        AppleTVRemoteTouchesEnabled = false;
        AppleTVReportAbsoluteDpadValues = false;

        base.Activate();
    }
    private Vector2 debugOrigin = Vector2.zero;
    private Vector2 debugDirection = Vector2.zero;

    /// <summary>
    /// Converts a screen point to world space at the camera's near clip plane, drops z, and returns
    /// the closest visible target to that point.
    /// </summary>
    public Collider2D FindNearestItemAtScreen(Vector2 origin)
    {
        Camera camera = CameraController.instance.camera;
        origin = (Vector2)camera.ScreenToWorldPoint(new Vector3(origin.x, origin.y, camera.nearClipPlane));
        return FindNearestItem(origin);
    }
    /// <summary>
    /// Picks the collider whose aim point is closest to origin in world units. Candidates are
    /// active colliders on the touch layer whose point lies strictly inside the frustum bounds,
    /// excluding the current selection. Returns null when nothing qualifies; on equal distances the
    /// first one found wins.
    /// </summary>
    public Collider2D FindNearestItem(Vector2 origin)
    {
        Bounds bounds = CameraController.instance.frustumBounds;

        // The area query also returns colliders that only partly overlap the frustum, so each aim
        // point is checked again below.
        Collider2D[] overlaps = Physics2D.OverlapAreaAll(bounds.max, bounds.min, 1 << touchCollidersLayer);
        if (overlaps != null && overlaps.Length > 0)
        {
            float distance = 0;
            float closestDistance = float.MaxValue;
            Collider2D closestItem = null;

            for (int i = 0; i < overlaps.Length; i++)
            {
                if (!overlaps[i].isActiveAndEnabled) continue;

                Vector2 position = GetColliderPosition(overlaps[i]);
                if (!BoundsContainsPoint(bounds, position)) continue;

                if (_selectedCollider == overlaps[i]) continue;

                distance = (position - origin).magnitude;
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestItem = overlaps[i];
                }
            }
            return closestItem;
        }
        return null;
    }
    /// <summary>
    /// Searches from a screen point in a direction. A minAngle of 0 admits targets up to 90 degrees
    /// off. Using the frustum diagonal as maxDistance makes the nearness term fall from 1 at the
    /// origin to 0 a full diagonal away. The inputs are stored for the gizmo ray.
    /// </summary>
    public Collider2D FindNearestItemAtScreen(Vector2 origin, Vector2 direction)
    {
        Camera camera = CameraController.instance.camera;
        origin = (Vector2)camera.ScreenToWorldPoint(new Vector3(origin.x, origin.y, camera.nearClipPlane));

        debugOrigin = origin;
        debugDirection = direction;

        Bounds bounds = CameraController.instance.frustumBounds;

        return FindNearestItem(origin, direction, 0.0f, Vector2.Distance(bounds.min, bounds.max));
    }
    /// <summary>
    /// Strict comparisons: a point exactly on the frustum edge counts as outside.
    /// </summary>
    protected bool BoundsContainsPoint(Bounds bounds, Vector2 point)
    {
        return (point.x > bounds.min.x && point.x < bounds.max.x && point.y > bounds.min.y && point.y < bounds.max.y);
    }
    /// <summary>
    /// Picks the target that best matches a direction from origin, scoring each candidate by how
    /// well it lines up and how near it is. Both callers pass a normalized direction. Returns null
    /// if no candidate passes the minAngle dot test.
    /// </summary>
    public Collider2D FindNearestItem(Vector2 origin, Vector2 direction, float minAngle = 0.5f, float maxDistance = 10f)
    {
        Bounds bounds = CameraController.instance.frustumBounds;

        Collider2D[] overlaps = Physics2D.OverlapAreaAll(bounds.max, bounds.min, 1 << touchCollidersLayer);
        if (overlaps != null && overlaps.Length > 0)
        {
            Vector2 targetDir;
            float dot = 0;
            float distance = 0;
            float weight = 0;
            float closestWeight = 0;

            Collider2D closestItem = null;

            for (int i = 0; i < overlaps.Length; i++)
            {
                if (!overlaps[i].isActiveAndEnabled) continue;

                Vector2 position = GetColliderPosition(overlaps[i]);
                if (!BoundsContainsPoint(bounds, position)) continue;

                if (_selectedCollider == overlaps[i]) continue;

                targetDir = position - origin;
                distance = targetDir.magnitude;

                // A target exactly at origin keeps a zero vector, so its dot is 0 and it passes
                // only when minAngle is 0 or less.
                if (distance > 0f)
                {
                    targetDir.x /= distance;
                    targetDir.y /= distance;
                }

                dot = Vector2.Dot(targetDir, direction);
                // minAngle is a threshold on the dot product (the cosine), not an angle: 0.5
                // admits targets within 60 degrees, 0 within 90.
                if (dot < minAngle) continue;

                // The weight is 75% alignment (dot mapped from [-1,1] to [0,1]) and 25% nearness.
                // Example: dot 0.6 at half of maxDistance gives Lerp(0.8, 0.5, 0.25) = 0.725.
                weight = Mathf.Lerp(0.5f + dot * 0.5f, Mathf.Clamp01(1 - (distance / maxDistance)), 0.25f);

                // Equal weights replace the current best, so the last of several tied candidates
                // wins. A weight is never below 0, so the first candidate that passes always
                // replaces the initial null.
                if (weight < closestWeight) continue;


                closestWeight = weight;
                closestItem = overlaps[i];
            }
            return closestItem;
        }
        return null;
    }



    /// <summary>
    /// Zeroes every slot; the write index stays where it was, which has no effect because all slots
    /// are zero.
    /// </summary>
    public void ClearSwipeBuffer()
    {
        for (int i = 0, len = swipeBuffer.Length; i < len; i++)
            swipeBuffer[i] = Vector2.zero;
    }

    /// <summary>
    /// Overwrites the oldest sample; for example, with index 4 the write goes to slot 4 and the
    /// index wraps to 0.
    /// </summary>
    public void AddToSwipeBuffer(Vector2 velocity)
    {
        swipeBuffer[lastSwipeIndex] = velocity;
        lastSwipeIndex = (lastSwipeIndex + 1) % swipeBuffer.Length;
    }

    /// <summary>
    /// Averages all five slots, including zeroed ones, so a touch with fewer samples reads weaker:
    /// samples (100,0) and (200,0) alone give (60,0).
    /// </summary>
    public Vector2 SampleSwipeBuffer()
    {
        Vector2 total = Vector2.zero;
        float len = swipeBuffer.Length;
        for (int i = 0; i < len; i++)
            total += swipeBuffer[i];

        total.x /= len;
        total.y /= len;

        return total;
    }


    /// <summary>
    /// Called by DetectSwipe when a touch starts; it sets both finger positions to the new touch so
    /// later deltas begin from it.
    /// </summary>
    void StartSwipe()
    {
        lastFingerPosition = currentFingerPosition = GetFingerPosition();
        ClearSwipeBuffer();
    }

    void Swipe(Vector2 velocity)
    {
        currentFingerPosition = GetFingerPosition();
        AddToSwipeBuffer(velocity);
    }

    /// <summary>
    /// Runs on release. A swipe is accepted only if the touch lasted 0.01 to 0.3 seconds and the
    /// averaged velocity exceeds minSwipeMagnitude. Comparing squared values (100 for 10 px/s)
    /// avoids a square root.
    /// </summary>
    void StopSwipe()
    {
        float timeHeld = Time.realtimeSinceStartup - mouseDownTime;

        if (timeHeld >= minSwipeDuration && timeHeld <= maxSwipeDuration)
        {
            Debug.Log("Swipe Finished");
            Vector2 swipeDirection = SampleSwipeBuffer();
            Debug.Log("timeHeld: " + timeHeld + ", swipe magnitude: " + swipeDirection.sqrMagnitude + ", swipe direction: " + swipeDirection);

            if (swipeDirection.sqrMagnitude > minSwipeMagnitude * minSwipeMagnitude)
            {
                OnSwipeDetected(swipeDirection);
            }
        }
        else
            Debug.Log("Swipe Failed");

        // Re-anchors the finger positions; with no touch, GetFingerPosition returns (0,0).
        lastFingerPosition = currentFingerPosition = GetFingerPosition();
    }

    /// <summary>
    /// Edge detector on the touch count, called once per frame by Update only while the click
    /// button is up. The first frame with a touch starts a swipe, each later frame adds one
    /// velocity sample, and the first frame without touches ends it.
    /// </summary>
    void DetectSwipe()
    {
        if (!mouseDown)  //waiting for button to be down after being up
        {
            // condition is true for the frame in which the button is pressed
            if (Input.touchCount > 0) // wait for the apple tv remote to press down
            {
                mouseDownTime = Time.realtimeSinceStartup;  // cache the time the button was pressed
                mouseDown = true;  // set the flag so we recognize that the button is held down 
                StartSwipe();    // and start the swipe
            }
        }
        else // waiting for button to be released after being down
        {
            // condition is true for the frame in which the button is released
            if (Input.touchCount == 0) // Apple tv remote is not touched
            {
                mouseDown = false;    // set flag saying the button is Up
                StopSwipe();  // and finish the swipe.
            }
            else // will execute every frame after the button is pressed
            {
                // get the data needed to define the swipe
                Vector2 velocity = GetFingerDelta();
                // convert the delta into a velocity
                velocity.x /= Time.unscaledDeltaTime;
                // Dividing the per-frame pixel delta by the unscaled frame time gives pixels per
                // second, e.g. 5 px in a 1/60 s frame is 300 px/s. Unscaled time keeps this value
                // independent of the game's time scale.
                velocity.y /= Time.unscaledDeltaTime;

                Swipe(velocity); // record the swipe velocity
            }
        }
    }
    /// <summary>
    /// Moves the selection to the best target in the swipe direction from the cursor; if none is
    /// found, the selection stays as it was.
    /// </summary>
    void OnSwipeDetected(Vector2 swipeDirection)
    {
        Collider2D nearestItem = FindNearestItemAtScreen(PlayerCursor.position, swipeDirection.normalized);
        if (nearestItem != null)
        {
            _selectedCollider = nearestItem;
        }
        Debug.Log("nearest item: " + nearestItem);
    }
    #endregion

    /// <summary>
    /// The layer index has to be known before ResetFinPosition runs, because its search uses the
    /// layer to pick the first target and place the cursor.
    /// </summary>
    void Start()
    {
        touchCollidersLayer = LayerMask.NameToLayer("TouchColliders");
        ResetFinPosition();
    }
    /// <summary>
    /// World-space point used to aim at a collider: an enabled PlayerCursorTarget's position,
    /// otherwise the collider's bounds centre. A null or inactive collider falls back to the screen
    /// centre projected at the near clip plane.
    /// </summary>
    Vector2 GetColliderPosition(Collider2D collider)
    {
        if (collider == null || !collider.isActiveAndEnabled)
        {
            Camera camera = CameraController.instance.camera;
            return (Vector2)camera.ScreenToWorldPoint(new Vector3(
                                                      Screen.width * 0.5f,
                                                      Screen.height * 0.5f,
                                                      camera.nearClipPlane));
        }
        PlayerCursorTarget cursorTarget = collider.GetComponent<PlayerCursorTarget>();
        if (cursorTarget != null && cursorTarget.enabled)
        {
            return cursorTarget.position;
        }
        return collider.bounds.center;
    }
    /// <summary>
    /// Keeps the selection if it is still active and on the touch layer inside the frustum.
    /// Otherwise it selects the collider nearest the cursor and moves finPosition and the cursor
    /// straight to it, or to the screen centre when there is none. When the selection is kept,
    /// finPosition is left unchanged.
    /// </summary>
    void ResetFinPosition()
    {
        //check if lastCollider is still visible
        bool selectionVisible = false;
        if (_selectedCollider != null && _selectedCollider.isActiveAndEnabled)
        {
            Bounds bounds = CameraController.instance.frustumBounds;

            Collider2D[] overlaps = Physics2D.OverlapAreaAll(bounds.max, bounds.min, 1 << touchCollidersLayer);
            if (overlaps != null && overlaps.Length > 0)
            {
                for (int i = 0; i < overlaps.Length; i++)
                {
                    if (overlaps[i] == null || !overlaps[i].isActiveAndEnabled) continue;
                    if (overlaps[i] == _selectedCollider)
                    {
                        selectionVisible = true;
                        break;
                    }
                }
            }
        }
        if (!selectionVisible)
        {
            // Cleared first because FindNearestItem excludes whatever is currently selected.
            _selectedCollider = null;
            _selectedCollider = FindNearestItemAtScreen(PlayerCursor.position);
            if (_selectedCollider == null)
            {
                finPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            }
            else
            {
                Camera camera = CameraController.instance.camera;
                finPosition = (Vector2)camera.WorldToScreenPoint(GetColliderPosition(_selectedCollider));
            }
            // Set directly rather than eased, so the cursor appears at its target at once.
            PlayerCursor.position = finPosition;
        }
    }
    float QuadraticOut(float start, float end, float t)
    {
        return -end * t * (t - 2) + start;
    }
    /// <summary>
    /// Ease-out curve returning start + end·(1 − (1 − t)³): it rises quickly near t = 0 and
    /// flattens toward end at t = 1; for example, t = 0.5 gives 0.875·end.
    /// </summary>
    float CubicOut(float start, float end, float t)
    {
        t--;
        return end * (t * t * t + 1) + start;
    }
    /// <summary>
    /// Runs first in every in-game frame. GetFingerPosition returns (0,0) when there is no touch,
    /// so the delta jumps on the frame a touch begins or ends.
    /// </summary>
    void UpdateFingerDelta()
    {
        lastFingerPosition = currentFingerPosition;
        currentFingerPosition = GetFingerPosition();
        fingerDelta = currentFingerPosition - lastFingerPosition;
    }

    /// <summary>
    /// Re-picks the target nearest the cursor when the selection has left the frustum, at most once
    /// per refreshColliderInterval. The result may be null, which Update shows as a dotted pointer.
    /// </summary>
    void RefreshSelectedCollider()
    {
        if (!TestColliderVisibility(_selectedCollider) && Time.realtimeSinceStartup - lastColliderRefreshTime > refreshColliderInterval)
        {
            lastColliderRefreshTime = Time.realtimeSinceStartup;
            _selectedCollider = FindNearestItemAtScreen(PlayerCursor.position);
        }
    }

    /// <summary>
    /// Per-frame driver. Outside gameplay it hides the cursor and does nothing else. Otherwise the
    /// cursor-mode button toggles the cursor, and either the character is moved or, when the cursor
    /// is active or the character can't move, the cursor goal is computed. Fading, pointer style
    /// and player transparency are updated every in-game frame.
    /// </summary>
    void Update()
    {
        if (!CanvasSwitcher.isGame)
        {
            AppleTVRemoteTouchesEnabled = false;
            PlayerCursor.active = false;
            // Alpha is set to 0 at once here rather than faded.
            PlayerCursor.alpha = 0f;
            return;
        }

        AppleTVRemoteTouchesEnabled = PlayerCursor.active;

        UpdateFingerDelta();

        if (GetCursorModeDown())
        {
            PlayerCursor.active = !PlayerCursor.active;

            // Switching the cursor on re-selects a target and starts the pointer at ten times its
            // base size; the easing below then shrinks it.
            if (PlayerCursor.active)
            {
                ResetFinPosition();
                PlayerCursor.size = cursorSize * 10f;
            }
        }
        if (moveable && !PlayerCursor.active)
        {
            float motion = PlayerInput.Get.GetAxis(PlayerInput.MoveHorizontal);
            // Axis values within ±0.1 are treated as no input.
            if (motion < -0.1f) characterController.MoveHorizontal(-1f);
            if (motion > 0.1f) characterController.MoveHorizontal(1f);

            if (PlayerInput.Get.GetButtonDown(PlayerInput.Jump))
            {
                characterController.Jump();
            }
        }
        else if (!Cutscene.inCutscene)
        {
            // Anchor for this frame: the selected target's screen position, or the screen centre
            // when nothing is selected.
            Vector2 direction = Vector2.zero;
            Vector2 start = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

            if (_selectedCollider != null)
            {
                Camera camera = CameraController.instance.camera;
                start = camera.WorldToScreenPoint(GetColliderPosition(_selectedCollider));
            }

            bool down = GetFingerDown();
            // Edge checks: the start positions are captured only on the frame the touch or the
            // click begins.
            if (touchDown != down)
            {
                touchDown = down;
                if (touchDown)
                    localTouchStartPosition = GetFingerPosition();
            }

            bool cursorHeld = GetCursorDown();
            if (cursorDown != cursorHeld)
            {
                cursorDown = cursorHeld;
                if (cursorDown)
                {
                    cursorDownTime = Time.realtimeSinceStartup;
                    localCursorStartPosition = GetFingerPosition();
                }
            }

            float cursorSpeed = SaveManager.data.settings.cursorSensitivity;

            if (touchDown)
            {
                // Drag mode (click held): the cursor follows a quarter of the finger's travel
                // since the click began, offset from the target and clamped to the screen.
                if (cursorDown)
                {
                    direction = GetFingerPosition() - localCursorStartPosition;
                    direction *= 0.25f;
                    finPosition.x = Mathf.Clamp(start.x + direction.x, 0, Screen.width);
                    finPosition.y = Mathf.Clamp(start.y + direction.y, 0, Screen.height);

                    // base hud finger on absolute move distance
                    PlayerCursor.size = Mathf.Lerp(PlayerCursor.size, cursorSize * 2f, Time.unscaledDeltaTime * 10f);
                }
                else
                {
                    // Nudge mode: a quarter of the finger's travel since the touch began is eased
                    // with CubicOut, so the cursor leans toward the finger direction but stays
                    // within maxCursorDistance of the target. Example on a 1080-pixel-high screen
                    // (limit 216): 400 px of travel gives 100, t ≈ 0.463 and an offset of about
                    // 183 px.
                    direction = GetFingerPosition() - localTouchStartPosition;
                    Vector2 dir = direction.normalized;

                    float magnitude = direction.magnitude;

                    magnitude *= 0.25f;

                    float sizeLerp = Mathf.Clamp01(magnitude / maxCursorDistance);

                    magnitude = CubicOut(0, maxCursorDistance, sizeLerp);

                    float finalX = dir.x * magnitude;
                    float finalY = dir.y * magnitude;

                    finPosition.x = Mathf.Clamp(start.x + finalX, 0, Screen.width);
                    finPosition.y = Mathf.Clamp(start.y + finalY, 0, Screen.height);

                    // base hud finger on velocity
                    PlayerCursor.size = Mathf.Lerp(PlayerCursor.size, cursorSize + (sizeLerp * cursorSize * 2f), Time.unscaledDeltaTime * 10f);

                    // Beyond 90% of the limit (t above about 0.54, roughly 463 px of travel at
                    // 1080 px high), the selection jumps to the best target in that direction.
                    // Every finger anchor is then reset to the current finger, so the nudge
                    // restarts from zero around the new target.
                    if (magnitude > maxCursorDistance * 0.9f)
                    {
                        Collider2D nearestItem = FindNearestItemAtScreen(start, dir);

                        if (nearestItem != null)
                        {
                            _selectedCollider = nearestItem;
                            Camera camera = CameraController.instance.camera;
                            start = camera.WorldToScreenPoint(GetColliderPosition(_selectedCollider));
                            localCursorStartPosition = localTouchStartPosition = currentFingerPosition = lastFingerPosition = GetFingerPosition();

                        }
                    }
                }
            }
            else
            {
                // No touch: the pointer shrinks back to its base size and the goal returns to the
                // target.
                PlayerCursor.size = Mathf.Lerp(PlayerCursor.size, cursorSize, Time.unscaledDeltaTime * 10f);
                finPosition = start;
            }

            // finger is only free when cursor is free
            if (!cursorDown)
            {
                // Skipped while the click is held, so the target a drag is measured from stays
                // fixed.
                RefreshSelectedCollider();

                // player swip detection
                DetectSwipe();
            }

            // Eases on unscaled time, so the cursor still moves when the time scale is 0; Lerp
            // clamps the factor to at most 1.
            PlayerCursor.position = Vector2.Lerp(PlayerCursor.position, finPosition, Time.unscaledDeltaTime * 10f);
            PlayerCursor.cursorDown = cursorDown;
        }

        if (PlayerCursor.active && !Cutscene.inCutscene)
        {
            // Fades in five times faster than it fades out below.
            PlayerCursor.alpha = Mathf.Lerp(PlayerCursor.alpha, 1f, Time.unscaledDeltaTime * 10f);
        }
        else
        {
            PlayerCursor.alpha = Mathf.Lerp(PlayerCursor.alpha, 0f, Time.unscaledDeltaTime * 2f);
        }

        // The dotted pointer shows that no target is selected.
        PlayerCursor.dotted = _selectedCollider == null;

        // player fade out
        CALDAZACharacterController player = Melderel.SceneManager.GetPlayer();
        if (player != null)
        {
            // A fully visible cursor leaves the player at 25% opacity (1 − 1·0.75).
            player.caldazaRenderer.sharedMaterial.color = new Color(1, 1, 1, 1 - PlayerCursor.alpha * 0.75f);
        }
        // end player fade out
    }

    private void OnGUI()
    {
        PlayerCursor.Render();
    }

    /// <summary>
    /// Draws the origin and direction of the last directional search made from a screen point.
    /// </summary>
    private void OnDrawGizmos()
    {
        Debug.DrawRay(debugOrigin, debugDirection);
    }

    bool GetFingerDown()
    {
        return Input.touchCount > 0;
    }
    bool GetCursorModeDown()
    {
        return PlayerInput.Get.GetButtonDown(PlayerInput.CursorMode);
    }
    bool GetCursorDown()
    {
        return PlayerInput.Get.GetButton(PlayerInput.CursorClick);
    }
    /// <summary>
    /// Screen position of the first touch, or (0,0) when nothing touches.
    /// </summary>
    Vector2 GetFingerPosition()
    {
        if (Input.touchCount > 0)
        {
            return Input.touches[0].position;
        }
        return Vector2.zero;
    }
    Vector2 GetFingerDelta()
    {
        if (Input.touchCount > 0)
        {
            return Input.touches[0].deltaPosition;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Undoes Activate: resets the pointer flags, unloads the pointer textures, raises the base
    /// disable callback, and then clears the instance.
    /// </summary>
    public override void Deactivate()
    {
        PlayerCursor.dotted = false;
        PlayerCursor.cursorDown = false;
        AppleTVRemoteTouchesEnabled = false;
        PlayerCursor.active = false;
        PlayerCursor.DestroyPointer();
        base.Deactivate();
        _instance = null;
    }
    public static bool AppleTVRemoteTouchesEnabled
    {
        get { return false; }
        set { }
    }
    public static bool AppleTVReportAbsoluteDpadValues
    {
        get { return false; }
        set { }
    }
    public static bool AppleTVAllowRemoteRotation
    {
        get { return false; }
        set { }
    }
    public static bool AppleTVAllowExitToHome
    {
        get { return false; }
        set { }
    }
}
