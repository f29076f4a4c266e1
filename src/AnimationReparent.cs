/*
 * Eases a character's position and scale toward a target transform each late frame while reparent
 * is set. ReparentCharacter takes the character from a collider's rigidbody and turns off its
 * input and simulation.
 */
using UnityEngine;

public class AnimationReparent : MonoBehaviour
{
    public CALDAZACharacterController character;
    public Transform target;
    public float speed = 10f;
    public bool reparent;

    public void LateUpdate()
    {
        if (reparent && character != null)
        {
            // Each frame closes about deltaTime*speed of the remaining gap.
            character.transform.position = Vector3.Lerp(character.transform.position, target.position, Time.deltaTime * speed);
            character.transform.localScale = Vector3.Lerp(character.transform.localScale, target.localScale, Time.deltaTime * speed);
        }
    }

    public void ReparentCharacter(Collider2D collider)
    {
        if (collider == null)
            return;

        character = collider.attachedRigidbody.GetComponent<CALDAZACharacterController>();
        character.inputControled = false;
        character.simulate = false;
    }
}
