/*
 * Each physics step, pushes every rigidbody in the trigger along movement by adding movement ×
 * fixedDeltaTime to its CorePlatform position.
 */
using UnityEngine;

public class CollisionTriggerMovePlatform : CollisionTrigger {
    public Vector2 movement;

    void FixedUpdate() {
        for (var i = 0; i < this.colliders.Count; i++) {
            if (this.colliders[i] == null)
                continue;

            this.colliders[i].attachedRigidbody.GetComponent<CorePlatform>().position += this.movement * Time.fixedDeltaTime;
        }
    }
}
