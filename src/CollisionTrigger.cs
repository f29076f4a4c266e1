/*
 * Tracks which 2D colliders currently overlap a trigger and raises UnityEvents for each enter and
 * exit, and for the moments the trigger becomes occupied and becomes empty. OnTriggerEnter2D and
 * OnTriggerExit2D filter by layer mask, tag list and collider list before updating the colliders
 * list through ColliderEnter and ColliderExit, which can also be called directly. The occupied
 * property is just a non-empty check on that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

[RequireComponent(typeof(Collider2D))]
public class CollisionTrigger : UIBehaviour {
    [Serializable]
    public class TriggerEvent : UnityEvent<Collider2D> {}

    /// <summary>
    /// When set, the first accepted enter disables the component; later enter and exit messages are
    /// then ignored, so the colliders list and occupied keep their last values.
    /// </summary>
    public bool disableTriggerOnEnter;

    public bool disableTriggerOnExit;

    /// <summary>
    /// Null or empty means any tag is accepted.
    /// </summary>
    public String[] approveTags;

    public Collider2D[] approveColliders;

    /// <summary>
    /// Defaults to all bits set, which accepts every layer.
    /// </summary>
    public LayerMask approveLayers = ~0;

    // current colliders that are on this platform

    [NonSerialized]public List<Collider2D> colliders = new List<Collider2D>();

    [FormerlySerializedAs("onTriggerEnter")]
    [SerializeField]
    protected TriggerEvent m_onTriggerEnter = new TriggerEvent();

    [SerializeField]
    [FormerlySerializedAs("onTriggerExit")]
    protected TriggerEvent m_onTriggerExit = new TriggerEvent();

    [FormerlySerializedAs("onBeginBeingOccupied")]
    [SerializeField]
    protected TriggerEvent m_onBeginBeingOccupied = new TriggerEvent();

    [SerializeField]
    [FormerlySerializedAs("onStopBeingOccupied")]
    protected TriggerEvent m_onStopBeingOccupied = new TriggerEvent();

    public bool occupied {
        get { return colliders.Count > 0; }
    }

    public TriggerEvent onTriggerEnter { get { return m_onTriggerEnter; } set { m_onTriggerEnter = value; } }

    public TriggerEvent onTriggerExit { get { return m_onTriggerExit; } set { m_onTriggerExit = value; } }

    public TriggerEvent onBeginBeingOccupied { get { return m_onBeginBeingOccupied; } set { m_onBeginBeingOccupied = value; } }

    public TriggerEvent onStopBeingOccupied { get { return m_onStopBeingOccupied; } set { m_onStopBeingOccupied = value; } }

    protected override void Start() {
        base.Start();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (!this.enabled)
            return;
        // Layer test: an object on layer 8 needs bit 256 set in approveLayers.
        if ((this.approveLayers.value & (1 << collider.gameObject.layer)) == 0)
            return;
        if (!this.IsApprovedTag(collider))
            return;
        if (!this.IsApprovedCollider(collider))
            return;

        this.ColliderEnter(collider);
        this.m_onTriggerEnter.Invoke(collider);

        if (this.disableTriggerOnEnter)
            this.enabled = false;
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (!this.enabled)
            return;
        if ((this.approveLayers.value & (1 << collider.gameObject.layer)) == 0)
            return;
        if (!this.IsApprovedTag(collider))
            return;
        if (!this.IsApprovedCollider(collider))
            return;

        this.ColliderExit(collider);
        this.m_onTriggerExit.Invoke(collider);

        if (this.disableTriggerOnExit)
            this.enabled = false;
    }

    /// <summary>
    /// Adds a collider at most once, and a duplicate is ignored. onBeginBeingOccupied fires only
    /// when the list was empty after pruning, so entering a trigger whose old occupants were all
    /// destroyed still raises it.
    /// </summary>
    public void ColliderEnter(Collider2D collider) {
        // check non actual colliders
        // and make sure that this just a new colldier
        var found = false;
        for (var i = 0; i < this.colliders.Count; i++) {
            if (this.colliders[i] == null) {
                // Decrementing i after RemoveAt re-checks the element that shifted into this slot.
                this.colliders.RemoveAt(i--);
            }
            else if (this.colliders[i] == collider) {
                found = true;
                // Breaking here leaves any destroyed entries after the match for a later scan.
                break;
            }
        }

        if (!found) {
            var wasEmpty = this.colliders.Count == 0;

            this.colliders.Add(collider);

            if (wasEmpty)
                this.m_onBeginBeingOccupied.Invoke(collider);
        }
    }

    /// <summary>
    /// onStopBeingOccupied fires only when this call removed the collider and left the list empty;
    /// an unknown collider raises nothing even if pruning emptied the list.
    /// </summary>
    public void ColliderExit(Collider2D collider) {
        var removed = false;

        for (var i = 0; i < this.colliders.Count; i++) {
            if (this.colliders[i] == null) {
                this.colliders.RemoveAt(i--);
            }
            else if (this.colliders[i] == collider) {
                this.colliders.RemoveAt(i--);
                removed = true;
                break;
            }
        }

        if (removed && this.colliders.Count == 0) {
            this.m_onStopBeingOccupied.Invoke(collider);
        }
    }

    /// <summary>
    /// A null component is accepted, as is any component when no tags are listed.
    /// </summary>
    protected bool IsApprovedTag(Component component) {
        if (this.approveTags == null || this.approveTags.Length == 0 || component == null)
            return true;

        for (var i = 0; i < this.approveTags.Length; i++) {
            if (component.CompareTag(this.approveTags[i]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// A null collider is accepted, as is any collider when the list is null or empty.
    /// </summary>
    protected bool IsApprovedCollider(Collider2D collider) {
        if (this.approveColliders == null || this.approveColliders.Length == 0 || collider == null) {
            return true;
        }
        for (var i = 0; i < this.approveColliders.Length; i++) {
            if (this.approveColliders[i] == collider) {
                return true;
            }
        }
        return false;
    }
}
