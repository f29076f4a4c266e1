/*
 * On collision, when the colliding collider is the character's own, calls AddForce with the first
 * contact normal times force; for example, normal (0, 1) and force 10 give (0, 10).
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class DamageTrigger : MonoBehaviour
{
    public CALDAZACharacterController characterController;
    public float force = 10;

    void OnCollisionEnter2D(Collision2D collision) {
        Collider2D ourCollider = characterController.GetComponent<Collider2D>();

        if (collision.collider == ourCollider) {
            this.characterController.AddForce(collision.contacts[0].normal * this.force);
        }
    }
}
