/*
 * Lets one pointer pull a OneWayPlatform around by dragging. The drag is claimed by the first
 * left-button pointer and tracked by its id, with int.MinValue meaning no drag. Update turns the
 * latest screen position into world space. FixedUpdate adds a per-axis clamped pull toward that
 * point to the platform's velocity, or, with no drag, a push from each standing character's
 * horizontal input.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[SelectionBase]
public class SwingController : UIBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
    public OneWayPlatform platform;

    private Vector2 worldPosition;
    private Vector2 screenPosition;

    private Vector2 platformPosition;
    private Vector2 direction;
    private Vector2 normalized;
    private float distance;

    private Vector2 destinationPosition;
    public float walkForce = 1f;
    public Vector2 force = Vector2.zero;
    public float clampForce = 1f;
    public bool moveable = true;

    /// <summary>
    /// int.MinValue means no pointer owns the drag; it is reset on enable and disable so a drag cut
    /// off by deactivation is not kept.
    /// </summary>
    private int pointerId = int.MinValue;

    protected override void OnEnable()
    {
        base.OnEnable();

        pointerId = int.MinValue;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        pointerId = int.MinValue;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A second pointer is ignored while one already owns the drag.
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != int.MinValue)
        {
            return;
        }

        pointerId = eventData.pointerId;
        screenPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
        {
            return;
        }

        screenPosition = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsActive() || !moveable || eventData.button != PointerEventData.InputButton.Left || pointerId != eventData.pointerId)
        {
            return;
        }

        pointerId = int.MinValue;
        screenPosition = eventData.position;
    }

    void Update()
    {
        if (pointerId == int.MinValue)
        {
            return;
        }

        // Only refreshed in Update, so FixedUpdate pulls toward the position from the latest
        // Update.
        worldPosition = (Vector2)Touch2DRaycaster.ScreenToWorld(screenPosition, transform);
    }

    void FixedUpdate()
    {
        Vector2 originPosition = platform.position;
        Vector2 forceAdd = Vector2.zero;
        if (pointerId == int.MinValue)
        {
            for (int i = 0; i < platform.characters.Count; i++)
            {
                if (platform.characters[i] == null)
                {
                    continue;
                }

                // forceAdd.y stays 0 here, so characters only push the platform horizontally, each
                // adding its own input times walkForce.
                forceAdd.x = platform.characters[i].inputVelocity.x * walkForce;
                platform.velocity += forceAdd;
            }
        }
        else
        {
            direction = worldPosition - originPosition;
            distance = direction.magnitude;
            normalized = direction;

            if (distance != 0)
            {
                normalized.x /= distance;
                normalized.y /= distance;
            }

            forceAdd = normalized;

            // The pull strength is clamped before scaling the unit direction: distance 3, force.x
            // 0.5 and clampForce 1 give Clamp(1.5) = 1, so x adds normalized.x * 1.
            forceAdd.x = forceAdd.x * Mathf.Clamp(force.x * distance, -clampForce, clampForce);
            forceAdd.y = forceAdd.y * Mathf.Clamp(force.y * distance, -clampForce, clampForce);

            platform.velocity += forceAdd;
        }
    }
}
